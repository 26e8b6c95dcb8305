using System.IO;
using System.Linq;
using RenvoTro.Utils;

namespace RenvoTro.Common
{
    /// <summary>
    /// The program's own key=value settings in Constants.CONFIG_FILE, read once and rewritten whole
    /// on every change. Device files go through DeviceConfigSetting instead.
    /// </summary>
    public class ConfigSetting
    {
        private const string KEY_INTERNATIONAL = "INTERNATIONAL";
        private const string KEY_DEFAULT_BROWSER = "KEY_DEFAULT_BROWSER";
        private const string KEY_WATERMARK_COLOR = "KEY_WATERMARK_COLOR";
        private const string KEY_CLICK_TO_SCREENCAST_TIP = "KEY_CLICK_TO_SCREENCAST_TIP";
        private const string KEY_UNIQUE_CODE = "KEY_UNIQUE_CODE";
        private const string KEY_COMPUTER_NAME = "KEY_COMPUTER_NAME";

        private static readonly object locker = new object();
        private static PropertyOper config;

        private static PropertyOper Config
        {
            get { return config ?? (config = new PropertyOper(Constants.CONFIG_FILE)); }
        }

        public static void SetKeyAndVal(string key, string val)
        {
            lock (locker)
            {
                Config[key] = val ?? "";
                Directory.CreateDirectory(Path.GetDirectoryName(Constants.CONFIG_FILE));
                File.WriteAllLines(Constants.CONFIG_FILE, Config.Keys.Cast<string>().Select(k => k + "=" + Config[k]));
            }
        }

        /// <summary>
        /// The value of key, or null when it has none.
        /// </summary>
        public static string GetStringValByKey(string key)
        {
            lock (locker)
            {
                return Config.getProperty(key, null);
            }
        }

        public static bool GetInternational()
        {
            return StringUtils.ParseBool(GetStringValByKey(KEY_INTERNATIONAL), false);
        }

        public static void SetInternational(string val)
        {
            SetKeyAndVal(KEY_INTERNATIONAL, val);
        }

        public static string GetDefaultBrowser()
        {
            string browser = GetStringValByKey(KEY_DEFAULT_BROWSER);
            return StringUtils.IsNullOrEmpty(browser) ? Constants.SOFT_DEFAULT_BROWSER : browser;
        }

        public static void SetDefaultBrowser(string val)
        {
            SetKeyAndVal(KEY_DEFAULT_BROWSER, val);
        }

        public static string GetWatermarkColor()
        {
            string color = GetStringValByKey(KEY_WATERMARK_COLOR);
            return StringUtils.IsNullOrEmpty(color) ? GetWatermarkDefColor() : color;
        }

        public static void SetWatermarkColor(string val)
        {
            SetKeyAndVal(KEY_WATERMARK_COLOR, val);
        }

        public static string GetWatermarkDefColor()
        {
            return Constants.WATERMARK_DEF_COLOR;
        }

        /// <summary>
        /// Whether the "click to screencast" tip has been shown once.
        /// </summary>
        public static bool GetClickToScreencastTip()
        {
            return StringUtils.ParseBool(GetStringValByKey(KEY_CLICK_TO_SCREENCAST_TIP), false);
        }

        public static void SetClickToScreencastTip(string val)
        {
            SetKeyAndVal(KEY_CLICK_TO_SCREENCAST_TIP, val);
        }

        public static string GetUniqueCode()
        {
            return GetStringValByKey(KEY_UNIQUE_CODE);
        }

        public static void SetUniqueCode(string val)
        {
            SetKeyAndVal(KEY_UNIQUE_CODE, val);
        }

        public static bool ContainsUniqueCode()
        {
            lock (locker)
            {
                return Config.ContainsKey(KEY_UNIQUE_CODE);
            }
        }

        public static string GetComputerName()
        {
            return GetStringValByKey(KEY_COMPUTER_NAME);
        }

        public static void SetComputerName(string val)
        {
            SetKeyAndVal(KEY_COMPUTER_NAME, val);
        }
    }
}
