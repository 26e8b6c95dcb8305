using System;
using System.Linq;
using System.Windows;
using RenvoTro.Common;

namespace RenvoTro.Utils
{
    /// <summary>
    /// The language dictionaries Resources/Language/{language}.xaml: which one is in use, loading and
    /// switching it, and reading its texts.
    /// </summary>
    public class LanguageUtils
    {
        public const string LANGUAGE_ZH_CN = "zh-CN";
        public const string LANGUAGE_EN_US = "en-US";
        private const string KEY_LANGUAGE = "KEY_LANGUAGE";
        private const string DICTIONARY_FOLDER = "/RenvoTro;component/Resources/Language/";

        /// <summary>
        /// The saved choice; else en-US for the international build, zh-CN for the other.
        /// </summary>
        public static string GetCurrentLanguage()
        {
            string lang = ConfigSetting.GetStringValByKey(KEY_LANGUAGE);
            if (!StringUtils.IsNullOrEmpty(lang))
            {
                return lang;
            }
            return ConfigSetting.GetInternational() ? LANGUAGE_EN_US : LANGUAGE_ZH_CN;
        }

        /// <summary>
        /// The text of key in the loaded dictionary; the key itself when it has none.
        /// </summary>
        public static string GetLanguageStr(string key)
        {
            try
            {
                return Application.Current?.Resources[key] as string ?? key;
            }
            catch (Exception)
            {
                return key;
            }
        }

        /// <summary>
        /// Loads the dictionary of the current language; the program's start calls it.
        /// </summary>
        public static void LoadLanguage()
        {
            Load(GetCurrentLanguage());
        }

        /// <summary>
        /// Replaces the loaded dictionary with lang's and saves the choice.
        /// </summary>
        public static void SwitchLanguage(string lang)
        {
            ConfigSetting.SetKeyAndVal(KEY_LANGUAGE, lang);
            Load(lang);
        }

        private static void Load(string lang)
        {
            var dictionaries = Application.Current.Resources.MergedDictionaries;
            var old = dictionaries.FirstOrDefault(d => d.Source != null && d.Source.OriginalString.StartsWith(DICTIONARY_FOLDER));
            dictionaries.Add(new ResourceDictionary { Source = new Uri(DICTIONARY_FOLDER + lang + ".xaml", UriKind.Relative) });
            if (old != null)
            {
                dictionaries.Remove(old);
            }
        }
    }
}
