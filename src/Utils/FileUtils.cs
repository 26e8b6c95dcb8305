using System.IO;

namespace RenvoTro.Utils
{
    public class FileUtils
    {
        /// <summary>
        /// Copies src to dst, creating dst's folder and overwriting dst.
        /// </summary>
        public static void FileCopy(string src, string dst)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(dst));
            File.Copy(src, dst, true);
        }

        public static string ReadFile(string path)
        {
            return File.ReadAllText(path);
        }

        public static void WriteFile(string path, string text)
        {
            File.WriteAllText(path, text);
        }
    }
}
