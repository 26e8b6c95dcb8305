namespace RenvoTro.Model
{
    /// <summary>
    /// One address of this PC in the QR code's JSON.
    /// </summary>
    public class QRCodeResultIps
    {
        public string ip;

        public QRCodeResultIps(string ip)
        {
            this.ip = ip;
        }
    }
}
