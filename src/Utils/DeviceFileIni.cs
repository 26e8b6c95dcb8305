using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RenvoTro.Common;

namespace RenvoTro.Utils
{
    /// <summary>
    /// Static key=value store: one cache is shared by every caller and every path, and it is loaded
    /// on first use.
    /// </summary>
    public class DeviceFileIni
    {

        // The buffer to cache INI file.
        private static Dictionary<string, string> ConfigBuf = new Dictionary<string, string>();
        // The flag to mark the INI file has been read or not.
        private static Boolean IsReadAll = false;

        public class LineStruct
        {
            public string Left;
            public string Right;
        }

        /// <summary>
        /// Write text to target file.
        /// </summary>
        /// <param name="FilePath">The target file path</param>
        /// <param name="data">The text to write</param>
        /// <returns>The file that has been wrote</returns>
        private static string WriteText(string FilePath, string data)
        {
            try
            {
                // A write error is logged, not thrown: the cache keeps the new value, and the next
                // write that succeeds saves it.
                using (StreamWriter Sw = new StreamWriter(FilePath, false))//是否追加(no)  
                {
                    Sw.Write(data);
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }

            return FilePath;
        }

        /// <summary>
        /// Read text from a file to list.
        /// </summary>
        /// <param name="filePath">The file path to read.</param>
        /// <returns>The content of the data file.</returns>
        private static List<string> ReadTextToList(string filePath)
        {
            List<string> content = new List<string>();

            try
            {
                string line;
                using (StreamReader sr = new StreamReader(filePath))
                {
                    while ((line = sr.ReadLine()) != null)
                    {
                        content.Add(line);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }

            return content;
        }

        private static Boolean IsSpaceOrTabChar(char ch)
        {
            if ((ch == ' ') || (ch == '\t')) return true;
            else return false;
        }

        /// <summary>
        /// Split one line string to key, value, split by "=".
        /// </summary>
        /// <param name="line">The target string.</param>
        /// <returns>The key and the value of the string, they are split by '='.</returns>
        private static LineStruct AnalyseOneLine(string line)
        {
            int cp = 0;
            LineStruct lineBuf = new LineStruct();

            for (int i = 0; i < line.Length; i++)
            {
                char ch = line[i];

                switch (cp)
                {
                    case 0://如果指针在第0项                      
                        // The first character always joins the key, even a blank or '=', so a
                        // non-empty line never leaves Left null.
                        lineBuf.Left = lineBuf.Left + ch.ToString();
                        cp++;
                        break;

                    case 1: //如果指针在key必须经过空格才会进入等号的判断。aaa===123
                        if (IsSpaceOrTabChar(ch)) cp++;
                        else if (ch == '=') cp += 2;
                        else lineBuf.Left = lineBuf.Left + ch.ToString();
                        break;

                    case 2:
                        if (ch == '=') cp++;
                        else if (IsSpaceOrTabChar(ch)) continue;
                        else return lineBuf;
                        break;

                    case 3:
                        if (IsSpaceOrTabChar(ch)) continue;
                        lineBuf.Right = ch.ToString();
                        cp++;
                        break;

                    case 4:
                        lineBuf.Right = lineBuf.Right + ch.ToString();
                        break;
                }
            }

            return lineBuf;
        }

        /// <summary>
        /// Read all configs from target file.
        /// </summary>
        /// <param name="path">The path to save the config.</param>
        private static void ReadAllConfig(string path)
        {
            // If the data file does not exist, clear the ConfigBuf and return.
            if (!File.Exists(path))
            {
                // A missing file gives an empty cache, and it is still marked read, so later calls
                // do not retry until a write creates it.
                ConfigBuf.Clear();
                IsReadAll = true;
                return;
            }

            LineStruct lineBuf = null;
            List<string> tempBuf = ReadTextToList(path);

            for (int i = 0; i < tempBuf.Count; i++)
            {
                lineBuf = AnalyseOneLine(tempBuf.ElementAt(i));
                if (lineBuf.Left == null) continue;
                // Duplicate keys keep the last value in the file.
                ConfigBuf[lineBuf.Left] = lineBuf.Right;
            }

            IsReadAll = true;
        }

        /// <summary>
        /// Read config by key from target file.
        /// </summary>
        /// <param name="path">The file to save configs.</param>
        /// <param name="key">The key to read.</param>
        /// <returns></returns>
        public static string ReadConfig(string path, string key)
        {
            // Once loaded, later calls use the cache and never reread the file, even when a
            // different path is passed.
            if (!IsReadAll) ReadAllConfig(path);

            string data = "";
            // TryGetValue sets data to null on a miss, so a missing key returns null, not "".
            ConfigBuf.TryGetValue(key, out data);
            return data;
        }

        /// <summary>
        /// Convert the config Dictionary to string
        /// </summary>
        /// <param name="dic">The dictionary contains Key and Value</param>
        /// <returns>The Key and Value string.</returns>
        private static string DictionaryToString(Dictionary<string, string> dic)
        {
            string ainfo = "";
            string ss = null;
            for (int i = 0; i < dic.Count; i++)
            {
                // Null or empty keys are skipped, and null or empty values are written as "key=".
                // Lines that were not key=value pairs are lost on rewrite.
                if (StringUtils.IsNullOrEmpty(dic.ElementAt(i).Key)) continue;

                ss = dic.ElementAt(i).Key + "=";

                if (!StringUtils.IsNullOrEmpty(dic.ElementAt(i).Value))
                    ss += dic.ElementAt(i).Value;

                ainfo = ainfo + ss + "\r\n";
            }

            return ainfo;
        }

        /// <summary>
        /// Write with key and value to specified file.
        /// </summary>
        /// <param name="path">The file to write.</param>
        /// <param name="key">The key to mark the value.</param>
        /// <param name="data">The data to write into file with key-value format.</param>
        public static void WriteConfig(string path, string key, string data)
        {
            // Loading first keeps every existing key in the full-file rewrite that follows.
            if (!IsReadAll) ReadAllConfig(path);

            UpdateKeyValue(key, data);
            // The whole file is rewritten from the cache in dictionary order, with "\r\n" line
            // endings.
            WriteText(path, DictionaryToString(ConfigBuf));

        }

        /// <summary>
        /// Write the key-value into global cache.
        /// </summary>
        /// <param name="key">The key to mark the value.</param>
        /// <param name="data">The data to write.</param>
        private static void UpdateKeyValue(string key, string data)
        {
            if (ConfigBuf == null) return;

            if (!ConfigBuf.ContainsKey(key))
            {
                ConfigBuf.Add(key, data);
            }
            else
            {
                ConfigBuf[key] = data;
            }

        }

        /// <summary>
        /// Check if the key is in the global cache.
        /// </summary>
        /// <param name="key">The key to search.</param>
        /// <returns>True if the key is in the global cache.</returns>
        public static Boolean ContainsKey(string key)
        {
            // Checks only the cache; it returns false before any ReadConfig or WriteConfig has
            // loaded the file.
            if (ConfigBuf != null && ConfigBuf.ContainsKey(key)) return true;

            return false;
        }
    }
}
