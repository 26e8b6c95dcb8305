using System;
using System.IO;
using RenvoTro.Common;

namespace RenvoTro.Utils
{
    /// <summary>
    /// Appends timestamped lines to the log file, rolling it over past Constants.MAX_LOG_SIZE. A
    /// failing write never throws.
    /// </summary>
    public static class Log
    {
        private static readonly object locker = new object();

        public static void Info(string msg) { Write("INFO", msg); }

        public static void Debug(string msg) { Write("DEBUG", msg); }

        public static void Warning(string msg) { Write("WARN", msg); }

        public static void Error(string msg) { Write("ERROR", msg); }

        public static void Error(string msg, Exception e) { Write("ERROR", msg + e); }

        public static void Error(Exception e) { Write("ERROR", e == null ? "" : e.ToString()); }

        private static void Write(string level, string msg)
        {
            try
            {
                lock (locker)
                {
                    Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + level + "] " + msg + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }

        private static void Append(string line)
        {
            string dir = Constants.LOG_PATH;
            Directory.CreateDirectory(dir);
            string file = dir + Constants.LOG_NAME;
            FileInfo info = new FileInfo(file);
            if (info.Exists && info.Length > Constants.MAX_LOG_SIZE)
            {
                info.MoveTo(dir + string.Format(Constants.LOG_NEW_NAME, DateTime.Now.ToString("yyyyMMddHHmmss")));
            }
            File.AppendAllText(file, line);
        }
    }
}
