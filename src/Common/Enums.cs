namespace RenvoTro.Common
{
    /// <summary>
    /// The kinds of message the main window handles (the sender of MainWindowMessageHandle), and the
    /// page codes sent with Constants.V_CHANGE_PAGE.
    /// </summary>
    public enum SignalID
    {
        ChangePage = Constants.VM_CHANGE_UI,
        ShowSettingWnd = Constants.VM_OPEN_SETTING,
        ReceiveWebCall = Constants.VM_CHANGE_MOBILE,
        ChangeSettings = Constants.VM_CHANGE_SETTINGS,
        GoMain = Constants.V_CHANGE_PAGE_MAIN,
        GoDownload = Constants.V_CHANGE_PAGE_DOWNLOAD,
        GoConnectHelp = Constants.V_CHANGE_PAGE_HELP,
        GoIndex = Constants.V_CHANGE_PAGE_BROWSER_LOGIN,
        GoVip = Constants.V_CHANGE_PAGE_BROWSER_BUY,
        SwitchToIos = Constants.V_CHANGE_PAGE_IOS_MIRROR
    }

    /// <summary>
    /// Who sends a message to the main window; every view model sends as a page change.
    /// </summary>
    public enum MessageSource
    {
        ViewModelMain = Constants.VM_CHANGE_UI,
        ViewModelNotifyIcon = Constants.VM_CHANGE_UI
    }

    public enum MessageType
    {
        ShowMainWindow = Constants.V_WND_SHOW_OR_HIDE,
        ShowSettingWindow = Constants.V_WND_SHOW_OR_HIDE,
        ExitApplication = Constants.V_WND_CLOSE,
        LaunchWebBrowser = Constants.V_CHANGE_PAGE,
        SettingWindowMessage = Constants.V_SETTING_SHOW_OR_HIDE
    }

    /// <summary>
    /// The web pages the function bar opens, as page codes of Constants.V_CHANGE_PAGE.
    /// </summary>
    public enum WebContentType
    {
        TC_HOME = Constants.V_CHANGE_PAGE_MAIN,
        LOGIN_PAGE = Constants.V_CHANGE_PAGE_BROWSER_LOGIN,
        HOME_INDEX = Constants.V_CHANGE_PAGE_BROWSER_BUY
    }

    /// <summary>
    /// Messages of the function bar to its own view.
    /// </summary>
    public enum MSG
    {
        HIDE_HOME_TOOLTIP_POPUP_SHOW
    }

    public enum ScreenConfigure
    {
        HorizontalScreen,
        VerticalScreen
    }
}
