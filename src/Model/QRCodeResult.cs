using System.Collections.Generic;

namespace RenvoTro.Model
{
    /// <summary>
    /// What the phone reads from the QR code, as JSON: the field names are the format it scans.
    /// </summary>
    public class QRCodeResult
    {
        public string name;
        public int port;
        public int width;
        public int height;
        public string apkVersion;
        public List<QRCodeResultIps> addresses;

        public QRCodeResult(string name, int port, int width, int height, string apkVersion)
        {
            this.name = name;
            this.port = port;
            this.width = width;
            this.height = height;
            this.apkVersion = apkVersion;
        }
    }
}
