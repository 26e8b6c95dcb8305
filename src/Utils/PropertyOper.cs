using System.Collections;
using System.IO;

namespace RenvoTro.Utils
{
    /// <summary>
    /// The key=value lines of a properties file; '#' starts a comment and a missing file is empty.
    /// </summary>
    public class PropertyOper : Hashtable
    {
        public PropertyOper(string path)
        {
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                int eq = line.IndexOf('=');
                if (line.StartsWith("#") || eq <= 0)
                {
                    continue;
                }
                this[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
        }

        public string getProperty(string key, string defaultValue)
        {
            return ContainsKey(key) ? this[key].ToString() : defaultValue;
        }
    }
}
