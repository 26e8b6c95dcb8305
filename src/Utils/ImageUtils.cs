/*
 * Converts a GDI+ bitmap or encoded image bytes into a WPF BitmapImage: the bitmap is encoded to
 * PNG in memory, and those bytes are decoded in full and frozen.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;

namespace RenvoTro.Utils
{
    public class ImageUtils
    {
        public static BitmapImage BitmapToBitmapImage(Bitmap bitmap)
        {
            using (var ms = new MemoryStream())
            {
                bitmap.Save(ms, ImageFormat.Png);
                return ByteArrayToBitmapImage(ms.ToArray());
            }
        }

        /// <summary>
        /// The image is loaded at once and frozen, so it can be used from any thread.
        /// </summary>
        public static BitmapImage ByteArrayToBitmapImage(byte[] bytes)
        {
            var image = new BitmapImage();
            using (var ms = new MemoryStream(bytes))
            {
                image.BeginInit();
                // OnLoad decodes the whole image during EndInit, so disposing the stream right
                // after the using block leaves the image intact.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = ms;
                image.EndInit();
            }
            image.Freeze();
            return image;
        }
    }
}
