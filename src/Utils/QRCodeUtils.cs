using QRCoder;

namespace RenvoTro.Utils
{
    public class QRCodeUtils
    {
        /// <summary>
        /// The QR code of content as PNG bytes; drawQuietZones draws the blank border around it.
        /// </summary>
        public static byte[] GenerateQrCode(string content, bool drawQuietZones)
        {
            using (var generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(content, QRCodeGenerator.ECCLevel.M))
            {
                return new PngByteQRCode(data).GetGraphic(10, drawQuietZones);
            }
        }
    }
}
