using System;
using System.Windows;
using System.Windows.Threading;
using CefSharp.WinForms;
using RenvoTro.Common;
using RenvoTro.Resources.Style;
using RenvoTro.Utils;

namespace RenvoTro.View
{
    /// <summary>
    /// A notice from the server: its title and web page in the bottom-right corner of the work area.
    /// </summary>
    public partial class NotificationWnd : WindowEx
    {
        public const string KEY_NO_TIP = "IMPORTANT_NOTIFY_NO_TIP";

        private ChromiumWebBrowser browser;
        private DispatcherTimer delayTimer;

        /// <summary>
        /// Seconds after which the shown window closes itself; 0 keeps it open.
        /// </summary>
        public int Delay { get; set; }

        public NotificationWnd()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the notice, unless the user has asked not to be reminded again.
        /// </summary>
        /// <param name="title">Title of the notice.</param>
        /// <param name="url">Page the notice shows.</param>
        public void ShowWnd(string title, string url)
        {
            if (StringUtils.ParseBool(ConfigSetting.GetStringValByKey(KEY_NO_TIP), false))
            {
                Log.Info("Notification - not shown, the user chose no more tips.");
                return;
            }
            Title = title;
            TitleText.Text = title;
            browser = new ChromiumWebBrowser(url);
            WebHost.Child = browser;

            // Width and Height may have been set by the caller, so the place is worked out here.
            Left = WindowUtils.GetWorkAreaWidth() - Width;
            Top = WindowUtils.GetWorkAreaHeight() - Height;

            Constants.NOTIFY_WNDS.Add(this);
            Show();

            if (Delay > 0)
            {
                delayTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(Delay) };
                delayTimer.Tick += (sender, e) => Close();
                delayTimer.Start();
            }
        }

        /// <summary>
        /// Saves whether the notice is shown again: checked stores true, unchecked stores false.
        /// </summary>
        private void NoTipCheckBox_Click(object sender, RoutedEventArgs e)
        {
            ConfigSetting.SetKeyAndVal(KEY_NO_TIP, (NoTipCheckBox.IsChecked == true).ToString());
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void NotificationWnd_Closed(object sender, EventArgs e)
        {
            if (delayTimer != null)
            {
                delayTimer.Stop();
                delayTimer = null;
            }
            Constants.NOTIFY_WNDS.Remove(this);
            if (browser != null)
            {
                browser.Dispose();
                browser = null;
            }
        }
    }
}
