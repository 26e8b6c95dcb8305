using System;
using System.Windows.Controls;
using CefSharp;
using CefSharp.WinForms;
using RenvoTro.Common;
using RenvoTro.ViewModel;

namespace RenvoTro.View
{
    /// <summary>
    /// The web account centre: a Chromium browser hosted in WPF.
    /// </summary>
    public partial class WebBrowserPage : Page
    {
        private readonly WebBrowserPageViewModel webBrowserPageViewModel = new WebBrowserPageViewModel();
        private readonly ChromiumWebBrowser browser;

        public WebBrowserPage()
        {
            InitializeComponent();
            DataContext = webBrowserPageViewModel;
            browser = new ChromiumWebBrowser("about:blank");
            browser.FrameLoadEnd += Browser_FrameLoadEnd;
            BrowserHost.Child = browser;
        }

        /// <summary>
        /// Loads the url into the browser.
        /// </summary>
        /// <param name="url">Page to show.</param>
        public void LoadURL(string url)
        {
            browser.Load(url);
        }

        /// <summary>
        /// Tells the loaded page that the user has logged out, through its logout script function.
        /// </summary>
        public void CallJsByUserLogout()
        {
            browser.ExecuteScriptAsync(Constants.WEB_CALL_JS_LOGOUT);
        }

        /// <summary>
        /// The browser reports loads on its own thread, so the view model is called on the UI thread.
        /// </summary>
        private void Browser_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                webBrowserPageViewModel.OnPageLoaded();
            }));
        }
    }
}
