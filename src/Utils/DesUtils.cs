using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace RenvoTro.Utils
{
    /// <summary>
    /// Random strings, MD5 digests and the DES encryption that keeps the client session id on disk.
    /// </summary>
    public class DesUtils
    {
        private const string Chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("RvTr2024");
        private static readonly byte[] IV = Encoding.ASCII.GetBytes("tcds0824");

        public static string generateString(int len)
        {
            byte[] bytes = new byte[len];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            var sb = new StringBuilder(len);
            foreach (byte b in bytes)
            {
                sb.Append(Chars[b % Chars.Length]);
            }
            return sb.ToString();
        }

        public static string generateMd5Str(string str)
        {
            using (var md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
                return BitConverter.ToString(hash).Replace("-", "");
            }
        }

        public static string Encrypt(string str)
        {
            using (var des = new DESCryptoServiceProvider())
            using (var ms = new MemoryStream())
            {
                using (var cs = new CryptoStream(ms, des.CreateEncryptor(Key, IV), CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(str);
                    cs.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        public static string Decrypt(string str)
        {
            using (var des = new DESCryptoServiceProvider())
            using (var ms = new MemoryStream())
            {
                using (var cs = new CryptoStream(ms, des.CreateDecryptor(Key, IV), CryptoStreamMode.Write))
                {
                    byte[] data = Convert.FromBase64String(str);
                    cs.Write(data, 0, data.Length);
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }
    }
}
