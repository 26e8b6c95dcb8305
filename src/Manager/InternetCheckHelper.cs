using System.Collections.Generic;

namespace RenvoTro.Manager
{
    /// <summary>
    /// The addresses whose reachability tells whether the internet can be reached.
    /// </summary>
    public class InternetCheckHelper
    {
        public static List<string> InternetUrls { get; } = new List<string>();

        public static void AddInternetUrls(string ip)
        {
            lock (InternetUrls)
            {
                if (!InternetUrls.Contains(ip))
                {
                    InternetUrls.Add(ip);
                }
            }
        }
    }
}
