/*
 * Backs the main window's function bar: the user popup menu, the login and logout buttons, and
 * links to home, VIP purchase, settings and FAQ. Most commands do not act on the window
 * themselves. They raise WindowMessages for the main window, such as showing settings or launching
 * a page of a given WebContentType, and WindowFunctionBarViewMessages to control the home tooltip
 * popup. The popup passed in when the menu opens is kept so later commands can close it, and each
 * bound property calls OnPropertyChanged when set.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using RenvoTro.Common;
using RenvoTro.Properties;
using RenvoTro.Utils;
using RenvoTro.View;

namespace RenvoTro.ViewModel
{
    public class WindowFunctionBarViewModel : ViewModelBase
    {
        /// <summary>
        /// The home button stays hidden until something sets HomeVisibility.
        /// </summary>
        private Visibility _homeVisibility = Visibility.Collapsed;
        private bool _homePopupTip = false;
        /// <summary>
        /// Starts with the logged-out icon and changes only through LoginStateImage.
        /// </summary>
        private System.Windows.Media.ImageSource _loginStateImage = ImageUtils.BitmapToBitmapImage(Properties.Resources.icon_unlogin);
        /// <summary>
        /// Left at the enum default, Visible, like _loginBtnVisibility. With the logout button
        /// collapsed, this matches the logged-out state.
        /// </summary>
        private System.Windows.Visibility _buyVipVisibility;
        private System.Windows.Visibility _loginBtnVisibility;
        private System.Windows.Visibility _logoutBtnVisibility = System.Windows.Visibility.Collapsed;
        /// <summary>
        /// The registry fix menu item stays hidden until the menu opens in develop mode.
        /// </summary>
        private System.Windows.Visibility _regeditFixVisibility = System.Windows.Visibility.Collapsed;
        /// <summary>
        /// Set when the popup menu opens and null until then, so the closing code checks it first.
        /// </summary>
        public Popup PopupUserMenu { get; set; }
        /// <summary>
        /// Both events are raised without null checks, so the view must subscribe before any
        /// command runs.
        /// </summary>
        public event MessagesHandler WindowMessages;
        public event MessagesHandler WindowFunctionBarViewMessages;

        public WindowFunctionBarViewModel()
        {
            BuyVipClickCommand = new RelayCommand(ExBuyVipClickCommand);
            LoginStateClickCommand = new RelayCommand(ExLoginStateClickCommand);
            LogoutBtnClickCommand = new RelayCommand(ExLogoutBtnClickCommand);
            OpenPopupMenuCommand = new RelayCommand(ExOpenPopupMenuCommand);
            SettingWindowCommand = new RelayCommand(ExSettingWindowCommand);
            FAQCommand = new RelayCommand(ExFAQCommand);
            RegeditFixCommand = new RelayCommand(ExRegeditFixCommand);
            HomeCommand = new RelayCommand(ExHomeCommand);
        }

        #region  command
        public RelayCommand BuyVipClickCommand { get; set; }
        public RelayCommand LoginStateClickCommand { get; set; }
        public RelayCommand LogoutBtnClickCommand { get; set; }
        public RelayCommand OpenPopupMenuCommand { get; set; }
        public RelayCommand SettingWindowCommand { get; set; }
        public RelayCommand FAQCommand { get; set; }
        public RelayCommand RegeditFixCommand { get; set; }
        public RelayCommand HomeCommand { get; set; }
        #endregion
        #region attribute
        /// <summary>
        /// Each setter below stores the value and calls OnPropertyChanged on every set, with no
        /// equality check here.
        /// </summary>
        public System.Windows.Visibility HomeVisibility
        {
            get { return _homeVisibility; }
            set
            {
                this._homeVisibility = value;
                OnPropertyChanged();
            }
        }
        public bool HomePopupTip
        {
            get { return _homePopupTip; }
            set
            {
                this._homePopupTip = value;
                OnPropertyChanged();
            }
        }
        public System.Windows.Media.ImageSource LoginStateImage
        {
            get { return _loginStateImage; }
            set
            {
                this._loginStateImage = value;
                OnPropertyChanged();
            }
        }


        public System.Windows.Visibility BuyVipVisibility
        {
            get { return _buyVipVisibility; }
            set
            {
                this._buyVipVisibility = value;
                OnPropertyChanged();
            }
        }

        public System.Windows.Visibility LoginBtnVisibility
        {
            get { return _loginBtnVisibility; }
            set
            {
                this._loginBtnVisibility = value;
                OnPropertyChanged();
            }
        }
        public System.Windows.Visibility LogoutBtnVisibility
        {
            get { return _logoutBtnVisibility; }
            set
            {
                this._logoutBtnVisibility = value;
                OnPropertyChanged();
            }
        }

        public System.Windows.Visibility RegeditFixVisibility
        {
            get { return _regeditFixVisibility; }
            set
            {
                this._regeditFixVisibility = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Setting IsLogined raises no change notification for itself; only the two button
        /// visibilities it updates notify their bindings.
        /// </summary>
        private bool isLogined;
        public bool IsLogined
        {
            get
            {
                return isLogined;
            }

            set
            {
                this.isLogined = value;
                // Ties the buttons to the login state: true shows logout and hides login.
                this.ShowLoginOrLogoutBtn(value);
            }
        }
        #endregion

        #region Command Action

        private void ExOpenPopupMenuCommand(object parm)
        {
            // The binding's CommandParameter must be the Popup itself. Anything else leaves the
            // menu closed and PopupUserMenu unchanged.
            if (parm is Popup popup)
            {
                popup.IsOpen = true;
                PopupUserMenu = popup;
            }

            // 开发模式


            if (Constants.DEVELOP_MODE)
            {
                // Visibility is reset each time the menu opens, so it follows the current
                // DEVELOP_MODE value.
                RegeditFixVisibility = System.Windows.Visibility.Visible;
            }
            else
            {
                RegeditFixVisibility = System.Windows.Visibility.Collapsed;
            }

            // Opening the menu sends true with the home tooltip message; the other commands send
            // false.
            this.WindowFunctionBarViewMessages(
                   (int)MessageSource.ViewModelMain,
                   (int)MSG.HIDE_HOME_TOOLTIP_POPUP_SHOW,
                   true);
        }

        private void ExSettingWindowCommand(object parm)
        {

            // Settings is opened by the main window's handler with a null payload. This command
            // does not close the user popup.
            this.WindowMessages(
                (int)MessageSource.ViewModelMain,
                (int)MessageType.ShowSettingWindow,
                null);
            this.WindowFunctionBarViewMessages(
                  (int)MessageSource.ViewModelMain,
                  (int)MSG.HIDE_HOME_TOOLTIP_POPUP_SHOW,
                  false);
        }

        private void ExFAQCommand(object parm)
        {
            // Closes the user menu before handing off to the browser.
            if (PopupUserMenu != null && PopupUserMenu.IsOpen)
            {
                PopupUserMenu.IsOpen = false;
            }

            // The FAQ page opens through OpenDefaultBrowserUrl directly rather than through
            // WindowMessages.
            BrowserUtils.OpenDefaultBrowserUrl(Constants.GetFAQURL());
        }

        private void ExRegeditFixCommand(object parm)
        {
            if (PopupUserMenu != null && PopupUserMenu.IsOpen)
            {
                PopupUserMenu.IsOpen = false;
            }

            // Calls RegisterWebListener.StartReg with true before showing the tip.
            RegisterWebListener.StartReg(true);
            // Only the title goes through LanguageUtils here; ShowMiniSimpleTip looks up the
            // message key and "Close" itself.
            MessageWindowManager.ShowMiniSimpleTip(false, LanguageUtils.GetLanguageStr("Tip"), "software.develop.mode.regedit.fix.tip", "Close");
        }

        private void ExBuyVipClickCommand(object parm)
        {
            // The payload is a WebContentType cast to int and tells the main window which page to
            // launch; here it is the home index page.
            this.WindowMessages(
                        (int)MessageSource.ViewModelMain,
                        (int)MessageType.LaunchWebBrowser,
                        (int)WebContentType.HOME_INDEX);
        }

        private void ExLoginStateClickCommand(object parm)
        {
            if (PopupUserMenu != null && PopupUserMenu.IsOpen)
            {
                PopupUserMenu.IsOpen = false;
            }

            // Opens the login page only; the buttons change when IsLogined is set later.
            this.WindowMessages(
                       (int)MessageSource.ViewModelMain,
                       (int)MessageType.LaunchWebBrowser,
                       (int)WebContentType.LOGIN_PAGE);
            this.WindowFunctionBarViewMessages(
                        (int)MessageSource.ViewModelMain,
                       (int)MSG.HIDE_HOME_TOOLTIP_POPUP_SHOW,
                       false);
        }


        private void ExLogoutBtnClickCommand(object parm)
        {
            // Only requests the logout; the login and logout buttons change when IsLogined is set,
            // not here.
            WebUserHandler.AccountLogout();

            this.WindowFunctionBarViewMessages(
                                (int)MessageSource.ViewModelMain,
                               (int)MSG.HIDE_HOME_TOOLTIP_POPUP_SHOW,
                               false);
        }


        /// <summary>
        /// Opens the TC_HOME page without touching the user popup.
        /// </summary>
        public void ExHomeCommand(object param)
        {
            this.WindowMessages(
                        (int)MessageSource.ViewModelMain,
                        (int)MessageType.LaunchWebBrowser,
                        (int)WebContentType.TC_HOME);
        }
        #endregion

        #region Method
        /// <summary>
        /// Can be called directly to set the buttons without changing IsLogined; afterwards exactly
        /// one of the two buttons is visible.
        /// </summary>
        public void ShowLoginOrLogoutBtn(bool isLogin)
        {
            if (isLogin == true)
            {
                LoginBtnVisibility = Visibility.Collapsed;
                LogoutBtnVisibility = Visibility.Visible;
            }
            else
            {
                LoginBtnVisibility = Visibility.Visible;
                LogoutBtnVisibility = Visibility.Collapsed;
            }
        }
        #endregion
    }
}
