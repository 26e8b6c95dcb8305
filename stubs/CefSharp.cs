// Stand-in for the CefSharp package (Chromium embedded), which no registry here serves.
// It holds only the members RenvoTro calls; the browser control hands on to WinForms' WebBrowser.
using System;

namespace CefSharp
{
    public class CefSettings
    {
        public string CachePath { get; set; }
        public string Locale { get; set; }
    }

    /// <summary>
    /// Empty here; CefSharp's arguments carry the frame, URL and status code.
    /// </summary>
    public class FrameLoadEndEventArgs : EventArgs
    {
    }

    public static class Cef
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Only makes the cache folder; CefSharp's Initialize starts Chromium.
        /// </summary>
        public static bool Initialize(CefSettings settings)
        {
            if (settings != null && !string.IsNullOrEmpty(settings.CachePath))
            {
                System.IO.Directory.CreateDirectory(settings.CachePath);
            }
            IsInitialized = true;
            return true;
        }

        public static void Shutdown()
        {
            IsInitialized = false;
        }
    }
}

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : System.Windows.Forms.WebBrowser
    {
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        public ChromiumWebBrowser(string address)
        {
            ScriptErrorsSuppressed = true;
            DocumentCompleted += (s, e) => FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs());
            Load(address);
        }

        public void Load(string url)
        {
            Navigate(url);
        }

        public void ExecuteScriptAsync(string methodName, params object[] args)
        {
            Document?.InvokeScript(methodName, args);
        }
    }
}
