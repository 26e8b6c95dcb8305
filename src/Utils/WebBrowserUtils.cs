using CefSharp;
using RenvoTro.Common;

namespace RenvoTro.Utils
{
    public class WebBrowserUtils
    {
        /// <summary>
        /// Starts the embedded browser with its cache folder and the current language.
        /// </summary>
        public static void LoadBaseParams()
        {
            if (Cef.IsInitialized)
            {
                return;
            }
            Cef.Initialize(new CefSettings
            {
                CachePath = Constants.WEB_BROWSER_CACHE_PATH,
                Locale = LanguageUtils.GetCurrentLanguage()
            });
        }

        public static void CloseCefSharp()
        {
            Cef.Shutdown();
        }
    }
}
