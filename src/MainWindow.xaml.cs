/*
 * Runs the main window of a phone screen-mirroring client: it builds its pages, setting window,
 * tray icon, device manager and a background TCP listener, then routes every view-model message
 * and every device callback through two central handlers. View models raise
 * MainWindowMessageHandle, which dispatches to ChangePage for navigation and login state or to
 * ChangeSettingsApi for per-device mirror settings. Device events arrive in ScreenMessageHandle,
 * which marshals work onto the UI thread and keeps DeviceDictionary, the map from each
 * DisplayWindow to its device sink handle, in step with connects, disconnects and errors. Settings
 * always target SettingDisWnd, and most of them are written to that device's config file, with
 * separate keys for VIP and non-VIP users. OnWebPage and the saved web size let the window move
 * between a fixed default layout and a resizable web layout without losing the user's web size.
 */
using Hardcodet.Wpf.TaskbarNotification;
using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Threading;
using RenvoTro.Common;
using RenvoTro.Properties;
using System.Timers;
using RenvoTro.View;
using RenvoTro.Utils;
using System.Threading.Tasks;
using RenvoTro.ViewModel;
using RenvoTro.Resources.Style;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Interop;

namespace RenvoTro
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : WindowEx
    {
        /// <summary>
        /// Created once in InitSettingWnd and only shown or hidden afterwards, so its view model
        /// keeps the current settings for whichever display window is being configured.
        /// </summary>
        public SettingWindow SettingWindow { get; set; }
        public SettingWindowViewModel SettingWindowVM { get; set; }
        public WindowFunctionBarViewModel WindowFunctionBarVM { get; set; }
        public MainWindowPage MainWindowPage { get; set; }
        public MainWindowPageViewModel MainWindowPageVM { get; set; }
        public DownloadAppPage DownloadAppPage { get; set; }
        public DownloadAppPageViewModel DownloadAppPageVM { get; set; }
        public WebBrowserPage WebBrowserPage { get; set; }
        public WebBrowserPageViewModel WebBrowserPageVM { get; set; }
        public ConnectHelpPage ConnectHelpPage { get; set; }
        public ConnectHelpPageViewModel ConnectHelpPageVM { get; set; }
        /// <summary>
        /// Wraps the device library; created in InitDevice and used for every mirror, audio,
        /// quality and effect call.
        /// </summary>
        public DeviceManagerAPI DeviceManagerAPI { get; set; }
        /// <summary>
        /// The callback passed to DeviceManagerAPI.Init; keeping it in a property holds a reference
        /// to the delegate for as long as the window lives.
        /// </summary>
        public DeviceManagerAPI.ScreenCallback ScreenMessage { get; set; }
        public NotifyIconViewModel NotifyIconVM { get; set; } = new NotifyIconViewModel();
        /// <summary>
        /// Maps each open mirror window to the sink handle the device library reports for it; a
        /// sink is found by scanning values, and a window by key.
        /// </summary>
        public Dictionary<DisplayWindow, IntPtr> DeviceDictionary { get; set; } = new Dictionary<DisplayWindow, IntPtr>();
        /// <summary>
        /// True while the web page is shown; the size-state methods read it before the caller
        /// updates it, so they can tell a switch to or from the web layout from a reload within it.
        /// </summary>
        public bool OnWebPage { get; set; }
        /// <summary>
        /// Last web-layout size, restored by SetMainWndWebState; SetMainWndDefState saves the
        /// current size here only when leaving the web page.
        /// </summary>
        public double WebWndLastWidth { get; set; } = Constants.MAIN_WND_WEB_W;
        public double WebWndLastHeight { get; set; } = Constants.MAIN_WND_WEB_H;

        /// <summary>
        /// The display window whose settings the setting window is editing; every ChangeSettingsApi
        /// branch does nothing when it is null or no longer in DeviceDictionary.
        /// </summary>
        public DisplayWindow SettingDisWnd { get; set; }
        /// <summary>
        /// Set to this window each time it is activated.
        /// </summary>
        public WindowEx ShowMsgWnd { get; set; } = null;
        public MobileLockAppTip MobileLockAppTip { get; set; } = null;

        /// <summary>
        /// Created inside the listener thread, so it is only assigned once that thread has started
        /// running.
        /// </summary>
        private BackgroundTCPListener backgroundTCPListener; //后台TCP侦听窗口
        private Thread threadBackgroundTCPListener;//后台TCP侦听线程
        /// <summary>
        /// InitializeComponent must run first because Init reaches XAML-created elements such as
        /// DisplayNotifyIcon, and ChangeSoftTitle must follow Init because it writes into the pages
        /// and view models Init creates. The render mode set last is process-wide, so it also
        /// affects every window opened later.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            // <<<< 初始化组件数据
            Init();
            // <<<< 改变软件标题和文案
            ChangeSoftTitle();
            //临时解决：写死为软件渲染
            RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
        }

        #region Init软件初始化

        /// <summary>
        ///     初始化组件数据
        /// </summary>
        public void Init()
        {
            //初始化消息处理
            new MessageWindowManager(this);
            // Web user events are routed into the same handler as the view models, so all messages
            // share one dispatch path.
            WebUserHandler.HandleMainWindowMessage += new WebUserHandler.MessagesHandler(MainWindowMessageHandle);
            Log.Info("Message handle initialized");

            //初始化环境参数
            Constants.InitEnvParam();
            Log.Info("Initialize software parameters completed");

            //注册协议
            RegisterWebListener.StartReg(false);
            Log.Info("Registration account agreement completed");

            //检测是否支持MD5算法
            Md5Utils.CheckMD5();
            Log.Info("Check whether the system supports MD5 encryption completed");

            //加载Browser基础参数
            WebBrowserUtils.LoadBaseParams();
            Log.Info("Browser initialized completed");

            //初始化FunctionBar
            InitFunctionBar();
            Log.Info("Function bar initialized");

            //初始化SettingWindow
            InitSettingWnd();
            Log.Info("Setting wnd initialized");

            //设置App页面、下载页面、SwitchUserPage
            InitPage();
            // Pages have to exist before the device step that follows, because InitDevice reads
            // MainWindowPageVM.PcName, and before ChangeSoftTitle, which writes into
            // MainWindowPage and ConnectHelpPage.
            Log.Info("Main page initialized");

            //设备管理初始化
            InitDevice();
            Log.Info("Main device initialized");

            //任务盘气泡设置
            InitNotifyIcon();
            Log.Info("Notify Icon initialized");

            //开启线程后台监听设备TCP连接
            RunThreadOfBackgroundTCPListener();
            Log.Info("RunThreadOfBackgroundTCPListener initialized");

            //定时获取是否注册成功
            WebUserHandler.InitClientTimer();
            Log.Info("User status regular check operation completed");

            //调用服务器API
            ServerAPICall.AllRequestToServerOnStartup();
            Log.Info("Server api call completed");
            // These lines only record build and environment values in the log; nothing else reads
            // them here.
            Log.Info("The software level is [" + Constants.TEST_LEVEL.ToString() + "]");
            Log.Info("The software code is [" + Constants.GetComputerId() + "]");
            Log.Info("The software version is [" + Constants.GetVersion() + "]");
            Log.Info("The software international is [" + ConfigSetting.GetInternational().ToString() + "]");
            Log.Info("The software server is [" + Constants.SIGMA_REPORT_SERVER_DOMAIN + "]");
        }

        /// <summary>
        ///     开启线程后台监听设备TCP连接
        /// </summary>
        private void RunThreadOfBackgroundTCPListener()
        {
            // The listener is built and started on its own thread, so its start-up work stays off
            // the UI thread.
            threadBackgroundTCPListener = new Thread(new ThreadStart(() =>
            {
                backgroundTCPListener = new BackgroundTCPListener();
                backgroundTCPListener.Start();
            }));
            threadBackgroundTCPListener.Name = "Backgroud_TCP_Listerer";
            // A background thread does not keep the process alive, so it never blocks exit on its
            // own; Window_Closed still stops it explicitly.
            threadBackgroundTCPListener.IsBackground = true;
            // From here on backgroundTCPListener is set asynchronously, once the thread's delegate
            // runs.
            threadBackgroundTCPListener.Start();
        }

        /// <summary>
        ///     任务栏图标数据配置
        /// </summary>
        private void InitNotifyIcon() { this.DisplayNotifyIcon.DataContext = this.NotifyIconVM; NotifyIconVM.MessagesHandlerEvent += new ViewModel.ViewModelBase.MessagesHandler(this.MainWindowMessageHandle); }

        /// <summary>
        ///     初始化FunctionBar
        /// </summary>
        private void InitFunctionBar()
        {
            // The function bar view creates its own view model, which is read back from its
            // DataContext.
            FunctionBar = new WindowFunctionBarView();
            // The view's DataContext must be a WindowFunctionBarViewModel, since the next line
            // subscribes to it without a null check.
            WindowFunctionBarVM = FunctionBar.DataContext as WindowFunctionBarViewModel;
            // Function-bar commands such as page switches and opening settings reach
            // MainWindowMessageHandle through this event.
            WindowFunctionBarVM.WindowMessages += new ViewModel.ViewModelBase.MessagesHandler(this.MainWindowMessageHandle);
        }

        /// <summary>
        ///     初始化SettingWindow
        /// </summary>
        private void InitSettingWnd()
        {
            // The setting window receives this window, and its view model reports setting changes
            // back through MainWndHandlerEvent.
            SettingWindow = new SettingWindow(this);
            // The same DataContext rule applies here: the subscription on the next line needs a
            // SettingWindowViewModel.
            SettingWindowVM = this.SettingWindow.DataContext as SettingWindowViewModel;
            SettingWindowVM.MainWndHandlerEvent += new ViewModel.ViewModelBase.MessagesHandler(this.MainWindowMessageHandle);
        }

        /// <summary>
        ///     初始化Pages
        /// </summary>
        private void InitPage()
        {
            //pages初始化
            MainWindowPage = new MainWindowPage();
            // The pages are created once and reused; switching pages only replaces Content, so
            // page state survives navigation.
            DownloadAppPage = new DownloadAppPage();
            WebBrowserPage = new WebBrowserPage();
            ConnectHelpPage = new ConnectHelpPage();

            //pagesVM初始化
            MainWindowPageVM = this.MainWindowPage.DataContext as MainWindowPageViewModel;
            // Each page view model is subscribed only when the DataContext has the expected type,
            // so a page without one simply sends no messages.
            if (MainWindowPageVM != null)
            {
                MainWindowPageVM.MessagesHandlerEvent += new ViewModel.ViewModelBase.MessagesHandler(this.MainWindowMessageHandle);
            }

            // Download page messages follow the same route as the main page's.
            DownloadAppPageVM = DownloadAppPage.DataContext as DownloadAppPageViewModel;
            if (DownloadAppPageVM != null)
            {
                DownloadAppPageVM.MessagesHandlerEvent += new ViewModel.ViewModelBase.MessagesHandler(this.MainWindowMessageHandle);
            }

            WebBrowserPageVM = WebBrowserPage.DataContext as WebBrowserPageViewModel;
            if (WebBrowserPageVM != null)
            {
                WebBrowserPageVM.MessagesHandlerEvent += new ViewModel.ViewModelBase.MessagesHandler(this.MainWindowMessageHandle);
            }

            // After subscribing, MainWindowPage becomes the window content and hosts
            // WebBrowserPage in its WebFrame, and the purchase URL is loaded at start-up.
            ConnectHelpPageVM = ConnectHelpPage.DataContext as ConnectHelpPageViewModel;
            if (ConnectHelpPageVM != null)
            {
                ConnectHelpPageVM.MessagesHandlerEvent += new ViewModel.ViewModelBase.MessagesHandler(this.MainWindowMessageHandle);
            }
            //主Frame的默认页面设置为MainWindowPage
            Content = MainWindowPage;
            //webFrame的页面设置为webBrowserPage
            MainWindowPage.WebFrame.Content = WebBrowserPage;
            //加载登录页面
            WebBrowserPage.LoadURL(Constants.GetBuyURLWithParams(Constants.BuyVipUrl));
        }

        /// <summary>
        ///     初始化设备
        /// </summary>
        private void InitDevice()
        {
            // Order matters: the log path is set and the callback delegate built before Init hands
            // both the PC name and the callback to the device library.
            DeviceManagerAPI = new DeviceManagerAPI();
            // All device status messages come back through ScreenMessageHandle.
            ScreenMessage = new DeviceManagerAPI.ScreenCallback(this.ScreenMessageHandle);
            // The device library writes its log into the application's log folder.
            this.DeviceManagerAPI.SetDisplayLog(Constants.LOG_PATH);
            // Requires MainWindowPageVM, so InitPage must have run and the page's DataContext must
            // be a MainWindowPageViewModel.
            this.DeviceManagerAPI.Init(this.MainWindowPageVM.PcName, ScreenMessage);
        }

        /// <summary>
        ///     设备的各种状态消息回调处理
        /// </summary>
        /// <param name="sink">设备ID</param>
        /// <param name="message">状态类型</param>
        /// <param name="wparam">宽度和其它信息</param>
        /// <param name="lparam">高度和其它信息</param>
        public void ScreenMessageHandle(IntPtr sink, uint message, int wparam, ulong lparam)
        {
            // Each case that touches windows or DeviceDictionary runs inside Dispatcher.Invoke,
            // which executes on the UI thread and blocks the calling thread until it finishes.
            // Message codes not listed here are ignored.
            switch (message)
            {
                // A connect event opens one new mirror window, sized from the phone's reported
                // width (wparam) and height (lparam), and then starts mirroring into that window's
                // handle.
                case Constants.MW_SINK_ON_LINE: //设备连接
                    if (this.DeviceDictionary == null)
                    {
                        break;
                    }
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {

                        //判断显示或缓存窗口大小
                        if (WebUserHandler.IsVip())
                        {
                            // VIP users may mirror up to four devices at once; once four windows
                            // are open further devices are not shown.
                            if (this.DeviceDictionary != null && this.DeviceDictionary.Count == 4)
                            {
                                return;
                            }
                        }
                        else
                        {
                            // Non-VIP users get a single mirror window, so any connect while one
                            // is open is dropped.
                            if (this.DeviceDictionary != null && this.DeviceDictionary.Count > 0)
                            {
                                return;
                            }
                        }

                        // A connect event for a sink that is already mirrored opens no second
                        // window.
                        if (this.DeviceDictionary.ContainsValue(sink))
                        {
                            return;
                        }

                        //创建新窗口
                        DisplayWindow displayWindow = new DisplayWindow(this);
                        //添加字典
                        this.DeviceDictionary.Add(displayWindow, sink);
                        //更新当前获取的phone大小
                        displayWindow.MobileWidth = wparam;
                        // lparam is a ulong and is cast to int for the height; the aspect ratio is
                        // width over height, computed in float.
                        displayWindow.MobileHeight = (int)lparam;
                        // For a 1080x2340 phone the ratio is 1080 / 2340 ≈ 0.4615; for 2340x1080
                        // it is ≈ 2.1667.
                        displayWindow.AspectRatio = wparam * 1.0f / (int)lparam; //计算实时宽高比

                        //调整窗体默认大小，先算宽再算高
                        if (displayWindow.MobileWidth > displayWindow.MobileHeight)
                        {
                            // Landscape: the width is fixed at 800 and the height follows the
                            // ratio, so 2340x1080 gives 800 / 2.1667 ≈ 369.2.
                            displayWindow.Width = 800d;
                            displayWindow.Height = 800f / displayWindow.AspectRatio;
                        }
                        else if (displayWindow.MobileWidth < displayWindow.MobileHeight)
                        {
                            // Portrait: the height is fixed at 800 and NCHeight is taken off
                            // before the width is derived; with a ratio of 0.4615 and an NCHeight
                            // of 40, the width is 760 × 0.4615 ≈ 350.8. A square screen matches
                            // neither branch and keeps the window's default size.
                            displayWindow.Height = 800d;
                            displayWindow.Width = (800d - displayWindow.NCHeight) * displayWindow.AspectRatio;
                        }

                        //判断手机横竖屏
                        CheckHorOrVerScreen(displayWindow);

                        //显示窗口就需要调整窗口位置
                        displayWindow.Show();
                        // The main window is hidden once a mirror window is up, and a tray balloon
                        // is shown.
                        displayWindow.Activate();
                        //隐藏主窗口
                        this.Hide();
                        //弹出提示气泡
                        this.DisplayNotifyIcon.ShowBalloonTip(LanguageUtils.GetLanguageStr("Tip"), LanguageUtils.GetLanguageStr("software.notify.hide.tip"), BalloonIcon.Info);

                        //开启投屏
                        DeviceManagerAPI.StartMirror(sink, displayWindow.WndHandle);
                        // Mirroring starts only after the window is shown, since it is given the
                        // window's handle.
                        Log.Info("Device Strat Mirror Display...");

                        //检测APP
                        CheckLockAppTip(displayWindow);
                    }));
                    break;

                // A disconnect is ignored when no device is tracked; otherwise the window for that
                // sink is torn down on the UI thread.
                case Constants.MW_SINK_OFF_LINE: //设备断开
                    if (this.DeviceDictionary == null || this.DeviceDictionary.Count <= 0)
                    {
                        break;
                    }
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        DisplayWindowOffline(sink);
                    }));
                    Log.Info("Device off line...");
                    break;

                // Reports the device's ID string: wparam holds its length and lparam the address
                // of its ANSI bytes. The ID names the per-device config file, and audio mirroring
                // is started with the current sound setting.
                case Constants.MW_VIDEO_DEVICE_ID: //设备认证信息更新
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        if (this.DeviceDictionary.ContainsValue(sink))
                        {
                            // The window is found by scanning for the entry whose value equals the
                            // sink; FirstOrDefault returns a default pair with a null key when
                            // none matches, which the next line checks.
                            var displayWindow = this.DeviceDictionary.Where(q => q.Value == sink).FirstOrDefault().Key;
                            if (displayWindow != null)
                            {
                                unsafe
                                {
                                    // Reads exactly wparam bytes at the address in lparam and
                                    // converts them as ANSI text.
                                    String reportInfoStr = Marshal.PtrToStringAnsi((IntPtr)lparam, wparam);
                                    Log.Info("Device id: " + reportInfoStr);
                                    // The ID becomes part of a file name, so an empty ID or one
                                    // containing either directory separator is not used; audio
                                    // mirroring below still starts in that case.
                                    if (!String.IsNullOrEmpty(reportInfoStr)
                                        && reportInfoStr.IndexOfAny(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }) < 0)
                                    {
                                        //手机信息解析
                                        displayWindow.DeviceConfigPath = Constants.DEVICE_CONFIG_FILE + reportInfoStr + ".ini";
                                        // The config file is created for this device ID before
                                        // InitWindowState restores the window's saved position and
                                        // size from it.
                                        Constants.CreateDeviceIdConfig(displayWindow.DeviceConfigPath);
                                        //窗体位置大小保存
                                        displayWindow.InitWindowState();
                                    }

                                    //开启声音监控
                                    this.DeviceManagerAPI.PlayAudioMirror(sink, 1, SettingWindowVM.SoundRadioChecked);
                                }
                            }
                        }
                    }));
                    break;

                // A size change updates the stored phone size only on the first report or on a
                // rotation; in every case where the sink is known, the settings UI is refreshed.
                case Constants.MW_VIDEO_SIZE_CHANGE: //设备画面大小改变
                    if (this.DeviceDictionary == null)
                    {
                        break;
                    }
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        if (this.DeviceDictionary.ContainsValue(sink))
                        {
                            var displayWindow = this.DeviceDictionary.Where(q => q.Value == sink).FirstOrDefault().Key;
                            // Because && binds tighter than ||, this means: both stored sizes are
                            // zero, or both width and height differ. For example 1080x2340 to
                            // 2340x1080 passes, while 1080x2340 to 1080x1920 changes only the
                            // height and is skipped, leaving only the refresh below.
                            if ((displayWindow.MobileWidth == 0 && displayWindow.MobileHeight == 0)  //初始化
                                || displayWindow.MobileWidth != wparam && displayWindow.MobileHeight != (int)lparam) //横竖屏
                            {
                                // The old orientation is kept so that ChangeOrientation runs only
                                // when the new size actually flips landscape and portrait.
                                ScreenConfigure lastScreen = displayWindow.ScreenConfigure;

                                //获取phone宽高并处理显示
                                displayWindow.MobileWidth = wparam;
                                displayWindow.MobileHeight = (int)lparam;
                                displayWindow.AspectRatio = wparam * 1.0f / (int)lparam; //计算实时宽高比

                                //判断手机横竖屏
                                CheckHorOrVerScreen(displayWindow);
                                displayWindow.DisplayScreenPageVM.CloseRecord();
                                Log.Info("Device size change: [" + displayWindow.MobileWidth.ToString() + "-" + displayWindow.MobileHeight.ToString() + "]");

                                // Any recording is closed before this comparison, whether or not
                                // the orientation changed.
                                ScreenConfigure currScreen = displayWindow.ScreenConfigure;
                                if (lastScreen != currScreen)
                                {
                                    displayWindow.ChangeOrientation();
                                }
                            }
                            //更新当前获取的phone分辨率大小
                            displayWindow.RefreshSettingsDataAndUI(false);
                        }
                    }));
                    break;

                // Accepted but ignored.
                case Constants.MW_VIDEO_QUALITY_CHANGE: //录制时间更新
                    break;

                // A device error is handled the same way as a disconnect: its window is closed and
                // the main window comes back.
                case Constants.MW_ERROR: //设备错误
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        DisplayWindowOffline(sink);
                    }));
                    Log.Error("Device error...");
                    break;


            }
        }

        /// <summary>
        ///     判断横竖屏
        /// </summary>
        public void CheckHorOrVerScreen(DisplayWindow dw)
        {
            // Width greater than height is landscape; equal width and height count as portrait.
            if (dw.MobileWidth > dw.MobileHeight)
            {
                dw.ScreenConfigure = ScreenConfigure.HorizontalScreen;
            }
            else
            {
                dw.ScreenConfigure = ScreenConfigure.VerticalScreen;
            }
        }

        /// <summary>
        ///     设备下线处理
        /// </summary>
        public void DisplayWindowOffline(IntPtr sink)
        {
            //查找出设备
            if (this.DeviceDictionary.ContainsValue(sink))
            {
                // Recording is closed before the window, and the entry is removed last, so the
                // dictionary never holds a closed window after this point.
                var displayWindow = this.DeviceDictionary.Where(q => q.Value == sink).FirstOrDefault().Key;
                displayWindow.DisplayScreenPageVM.CloseRecord();
                displayWindow.Close();
                this.DeviceDictionary.Remove(displayWindow);
            }

            // Runs even when the sink was not found: the setting panel and lock-app tip are closed
            // and the main window is shown again.
            if (this.SettingWindow.IsVisible)
            {
                this.SettingWindow.Hide();
            }

            //关闭app投屏锁定提示
            if (this.MobileLockAppTip != null && this.MobileLockAppTip.IsVisible)
            {
                this.MobileLockAppTip.CloseWnd();
            }

            // Only re-shown when hidden, which is the state a connect left it in.
            if (!this.IsVisible)
            {
                this.Show();
                this.Activate();
            }
        }
        #endregion Init软件初始化

        #region 消息处理和函数处理

        /// <summary>
        ///     主窗口消息处理
        /// </summary>
        /// <param name="sender">1-切换页面; 2-显示设置面板; 3-接收web调用; 4-设置参数</param>
        /// <param name="model">消息类型</param>
        /// <param name="obj">消息参数</param>
        public void MainWindowMessageHandle(object sender, object model, object obj)
        {
            // sender and model must both be boxed ints; any other type makes these casts throw.
            // Unknown sender codes are ignored.
            switch ((int)sender)
            {
                // Covers navigation, but also login state, VIP refresh, logout and window show or
                // close, all decided by the model code.
                case (int)SignalID.ChangePage://切换页面
                    ChangePage((int)model, obj);
                    break;

                case (int)SignalID.ShowSettingWnd://显示设置面板
                    this.SettingWindow.Show();
                    this.SettingWindow.Activate();
                    break;

                // Only the display-name change is acted on; it passes the new name to the device
                // library as a string.
                case (int)SignalID.ReceiveWebCall://接收web js调用
                    if ((int)model == Constants.V_MOBILE_CHANGE_SHOW_NAME)
                    {
                        this.DeviceManagerAPI.SetDetectName(obj.ToString());
                    }
                    break;

                // model picks the setting and obj carries its value; the target is always
                // SettingDisWnd.
                case (int)SignalID.ChangeSettings://改变设置参数
                    ChangeSettingsApi((int)model, obj);
                    break;
            }
        }

        /// <summary>
        ///     设置主窗口为默认状态
        /// </summary>
        private void SetMainWndDefState()
        {
            //记录Web大小
            if (OnWebPage)
            {
                // The web size is saved only while leaving the web page, before the caller clears
                // OnWebPage, so the next web visit restores it.
                WebWndLastWidth = Width;
                WebWndLastHeight = Height;
            }
            //判断窗口显示状态
            if (Visibility == Visibility.Hidden)
            {
                Visibility = Visibility.Visible;
            }

            //判断窗口最大最小化状态
            if (WindowState == WindowState.Maximized)
            {
                // Here a maximised window is restored, while the web state restores a minimised
                // one instead.
                WindowState = WindowState.Normal;
            }

            //判断窗口的长宽
            ResizeMode = ResizeMode.CanMinimize;

            ////判断窗口改变状态
            WindowFunctionBarVM.HomeVisibility = Visibility.Collapsed;
            // The default layout hides the home button and its tip, and shows the buy-VIP button.
            WindowFunctionBarVM.HomePopupTip = false;
            WindowFunctionBarVM.BuyVipVisibility = Visibility.Visible;
            ////设定窗口大小和位置

            double middleX = Left + Width / 2;
            // The centre is taken before resizing so the window shrinks around it: with Left 100
            // and Width 1000 the centre is 600, and a new width of 800 puts Left at 200.
            double middleY = Top + Height / 2;

            // The default layout always uses the fixed default size, and its resize mode only
            // allows minimising.
            Width = Constants.MAIN_WND_DEF_W;
            Height = Constants.MAIN_WND_DEF_H;

            // Top is recalculated the same way from the saved vertical centre.
            Left = middleX - Width / 2;
            Top = middleY - Height / 2;
        }

        /// <summary>
        ///     设置主窗口为Web状态
        /// </summary>
        private void SetMainWndWebState(string url)
        {
            //判断窗口显示状态
            if (Visibility == Visibility.Hidden)
            {
                // A hidden window is made visible before the web content is loaded into it.
                Visibility = Visibility.Visible;
            }

            //判断窗口最大最小化状态
            if (WindowState == WindowState.Minimized)
            {
                // Restores a minimised window; a maximised one stays maximised.
                WindowState = WindowState.Normal;
            }

            //判断窗口的长宽
            ResizeMode = ResizeMode.CanResize;

            ////判断窗口改变状态
            WindowFunctionBarVM.HomeVisibility = Visibility.Visible;
            // The web layout is resizable and swaps the buy-VIP button for the home button.
            WindowFunctionBarVM.BuyVipVisibility = Visibility.Collapsed;

            //判断是否已提示过，未提示则弹出提示
            if (!ConfigSetting.GetClickToScreencastTip())
            {
                // The tip flag is saved before the popup is shown, so the tip appears only the
                // first time the web layout opens.
                ConfigSetting.SetClickToScreencastTip(bool.TrueString);
                WindowFunctionBarVM.HomePopupTip = true;
            }

            //设定窗口大小和位置
            double middleX = Left + Width / 2;
            // Same centring as the default layout, but applied only when arriving from another
            // page.
            double middleY = Top + Height / 2;

            // The saved web size starts at the web defaults and later holds whatever size the user
            // last left the web page at.
            Width = WebWndLastWidth;
            Height = WebWndLastHeight;

            // OnWebPage is still the old value here; when already on the web page the position is
            // left alone, so loading a new URL does not move the window.
            if (!OnWebPage)
            {
                Left = middleX - Width / 2;
                Top = middleY - Height / 2;
            }

            //加载URL页面
            WebBrowserPage.LoadURL(url);
        }

        /// <summary>
        ///     其他地方跳转至浏览器页面
        /// </summary>
        public void JumpToWebPage()
        {
            //设置MainFrame的Content
            Content = WebBrowserPage;
            //设置窗体大小
            SetMainWndWebState(Constants.GetBuyURLWithParams(Constants.BuyVipUrl));
        }

        /// <summary>
        /// 切换页面处理
        /// </summary>
        /// <param name="model">页面消息类型</param>
        /// <param name="parm">页面消息参数</param>
        private void ChangePage(int model, object parm)
        {
            // Non-navigation codes are handled first and return; only V_CHANGE_PAGE falls through
            // to the page switch below.
            switch (model)
            {
                // After an account refresh every open mirror window reloads its settings, since
                // VIP status changes which values apply.
                case Constants.V_VIP_STATUS_CHANGED:  //刷新账户后更新界面参数设置
                    if (null != DeviceDictionary && DeviceDictionary.Count > 0)
                    {
                        foreach (var displayWindow in DeviceDictionary.Keys)
                        {
                            displayWindow.RefreshSettingsDataAndUI(false);
                        }
                    }
                    return;

                // parm is the login status as a boxed int. The icon is updated on the main bar and
                // on every mirror window's bar, and the watermark colour is reset: VIP users get
                // their saved colour, everyone else the default.
                case Constants.V_LOGINSTATE_CHANGE: //Web页面加载完成，更新登录状态
                    if (this.WindowFunctionBarVM != null)
                    {
                        switch ((int)parm)
                        {
                            // A logged-in non-VIP user still gets the default watermark colour.
                            case Constants.LOGIN_STATUS_LOGINED://注册
                                UpdateLoginShowImage(ImageUtils.BitmapToBitmapImage(Properties.Resources.icon_logined));
                                WindowFunctionBarVM.IsLogined = true;
                                this.SettingWindow.SetWatermarkColorVal((Color)ColorConverter.ConvertFromString(ConfigSetting.GetWatermarkDefColor()));
                                break;

                            case Constants.LOGIN_STATUS_VIP://VIP
                                UpdateLoginShowImage(ImageUtils.BitmapToBitmapImage(Properties.Resources.icon_logined_vip));
                                WindowFunctionBarVM.IsLogined = true;
                                this.SettingWindow.SetWatermarkColorVal((Color)ColorConverter.ConvertFromString(ConfigSetting.GetWatermarkColor()));
                                break;

                            default:
                                UpdateLoginShowImage(ImageUtils.BitmapToBitmapImage(Properties.Resources.icon_unlogin));
                                WindowFunctionBarVM.IsLogined = false;
                                this.SettingWindow.SetWatermarkColorVal((Color)ColorConverter.ConvertFromString(ConfigSetting.GetWatermarkDefColor()));
                                break;
                        }
                    }
                    return;

                // Only the logout value is acted on; any other web call is ignored.
                case Constants.V_WEB_CALL_JS:  //Web页面用户退出
                    if (!Constants.WEB_CALL_JS_LOGOUT.Equals(parm.ToString()))
                    {
                        return;
                    }
                    this.WebBrowserPage.CallJsByUserLogout();
                    return;

                // Brings the hidden main window back to the front.
                case Constants.V_WND_SHOW_OR_HIDE: //设置按钮
                    this.Show();
                    this.Activate();
                    return;

                // Shutdown closes the application, which raises Window_Closed on this window.
                case Constants.V_WND_CLOSE:    //退出按钮
                    Application.Current.Shutdown();
                    return;
            }

            // Model codes not handled above are page switches only when they equal V_CHANGE_PAGE.
            // Any other code is ignored.
            if (model != Constants.V_CHANGE_PAGE)
            {
                return;
            }

            // parm must be a boxed SignalID value; unknown values change nothing.
            switch ((int)parm)
            {
                // Each native page uses the default layout; OnWebPage is cleared after
                // SetMainWndDefState so that method still sees whether the web page was left.
                case (int)SignalID.GoMain: //主界面
                    Content = MainWindowPage;
                    SetMainWndDefState();
                    OnWebPage = false;
                    break;

                case (int)SignalID.GoDownload: //下载页面
                    Content = DownloadAppPage;
                    SetMainWndDefState();
                    OnWebPage = false;
                    break;

                case (int)SignalID.GoConnectHelp://使用指南页面
                    Content = ConnectHelpPage;
                    SetMainWndDefState();
                    OnWebPage = false;
                    break;

                // OnWebPage is set only after SetMainWndWebState, so the first switch to the web
                // page centres the window and later ones keep its position.
                case (int)SignalID.GoIndex: //Web官网
                    Content = WebBrowserPage;
                    SetMainWndWebState(Constants.GetWebURLWithParams(Constants.IndexUrl));
                    OnWebPage = true;
                    break;

                // Same order as above, through JumpToWebPage with the purchase URL.
                case (int)SignalID.GoVip://购买VIP
                    JumpToWebPage();
                    OnWebPage = true;
                    break;

                case (int)SignalID.SwitchToIos://切换到IOS
                    // The iOS executable is looked up in the program's own folder, whatever the
                    // current directory.
                    string dir = AppDomain.CurrentDomain.BaseDirectory;
                    // The iOS executable is expected next to this program.
                    if (String.IsNullOrEmpty(dir))
                    {
                        break;
                    }
                    // The file name is PROCESS_NAME_IOS plus ".exe".
                    string path = Path.Combine(dir, Constants.PROCESS_NAME_IOS + ".exe");
                    if (File.Exists(path))
                    {
                        // The other program is started alongside this one; this window stays open.
                        Process.Start(path);
                    }
                    else
                    {
                        Log.Info("ios exe path not found = " + path);
                        MessageWindowManager.ShowMiniSimpleTip(false, LanguageUtils.GetLanguageStr("Tip"), "software.switch.to.ios.not.found", "Close");
                    }
                    break;
            }
        }

        /// <summary>
        /// 设置的各种UI改变处理
        /// </summary>
        /// <param name="model">参数设置类型</param>
        /// <param name="parm">参数值</param>
        private void ChangeSettingsApi(int model, object parm)
        {
            // Every branch checks that SettingDisWnd is set and still present in DeviceDictionary
            // before touching the device, so settings for a window that has gone are dropped.
            // Numeric values come in as text and int.Parse throws on anything that is not a
            // number.
            switch (model)
            {
                // Sends the new resolution to the device and stores it in that device's config
                // file under the VIP or non-VIP key, whichever matches the user at this moment.
                case Constants.V_SETTING_CHANGE_RESOLUTION://改变分辨率
                    {
                        if (null == this.SettingDisWnd)
                        {
                            break;
                        }
                        int iResolution = int.Parse(parm.ToString());
                        if (!this.DeviceDictionary.ContainsKey(this.SettingDisWnd))
                        {
                            break;
                        }
                        //改变设备镜像分辨率
                        IntPtr sink = this.DeviceDictionary[this.SettingDisWnd];
                        // The value is not range-checked here before being passed on.
                        this.DeviceManagerAPI.MirrorQuality(sink, Constants.CMD_RESOLUTION, iResolution);
                        //存储配置
                        if (WebUserHandler.IsVip())
                        {
                            DeviceConfigSetting.SetKeyAndVal(this.SettingDisWnd.DeviceConfigPath, DeviceConfigSetting.KEY_RESOLUTION_SETTIG_VIP, parm.ToString());
                        }
                        else
                        {
                            DeviceConfigSetting.SetKeyAndVal(this.SettingDisWnd.DeviceConfigPath, DeviceConfigSetting.KEY_RESOLUTION_SETTIG_NOT_VIP, parm.ToString());
                        }
                        Log.Info("change resolution end...");

                        //通过进程名称判断是否启动了虎牙直播
                        Process[] processes = Process.GetProcessesByName("HuyaClient");
                        // The resize step below runs only while a process with the listed name is
                        // running.
                        if (processes == null || processes.Length == 0) { break; }
                        //是虎牙进程，启动任务
                        Log.Warning("change resolution find “huya” refresh size...");
                        // After a one-second wait on a worker thread, the window is widened by one
                        // unit and narrowed back on the UI thread, which forces a relayout without
                        // changing its final size.
                        Task task = new Task(() =>
                        {
                            //延迟等待1秒投屏正常显示后窗体宽高做轻微改变（虎牙直播会出现只有画面闪现了一次显示不出来的问题）
                            Task.Delay(1000).Wait(); //延迟1秒
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                // SettingDisWnd is read again when the action runs, so it targets
                                // whichever window is selected after the delay.
                                SettingDisWnd.Width += 1f;
                                SettingDisWnd.Width -= 1f;
                            }));
                        });
                        task.Start();
                    }
                    break;

                // Same pattern as resolution: apply the quality to the device, then store it under
                // the key for the user's current status.
                case Constants.V_SETTING_CHANGE_QUALITY://改变画质
                    {
                        if (null == this.SettingDisWnd)
                        {
                            break;
                        }
                        int iQuality = int.Parse(parm.ToString());
                        if (!this.DeviceDictionary.ContainsKey(this.SettingDisWnd))
                        {
                            break;
                        }
                        //改变设备镜像画质
                        IntPtr sink = this.DeviceDictionary[this.SettingDisWnd];
                        this.DeviceManagerAPI.MirrorQuality(sink, Constants.CMD_QUALITY, iQuality);
                        //存储配置
                        if (WebUserHandler.IsVip())
                        {
                            DeviceConfigSetting.SetKeyAndVal(this.SettingDisWnd.DeviceConfigPath, DeviceConfigSetting.KEY_QUALITY_SETTIG_VIP, parm.ToString());
                        }
                        else
                        {
                            DeviceConfigSetting.SetKeyAndVal(this.SettingDisWnd.DeviceConfigPath, DeviceConfigSetting.KEY_QUALITY_SETTIG_NOT_VIP, parm.ToString());
                        }
                    }
                    break;

                // The rate is clamped into the allowed range, and a non-VIP user is further capped
                // at DEFAULT_FPS_VAL before it is stored and sent.
                case Constants.V_SETTING_CHANGE_FPS: //改变刷新率
                    {
                        if (null == this.SettingDisWnd)
                        {
                            break;
                        }

                        if (!this.DeviceDictionary.ContainsKey(this.SettingDisWnd))
                        {
                            break;
                        }
                        // Presence in DeviceDictionary is checked before parsing here, unlike the
                        // other branches; the outcome is the same when the window is missing.
                        int iFps = int.Parse(parm.ToString());
                        //判断刷新率大小
                        if (iFps < Constants.DEFAULT_FPS_MIN_VAL)
                        {
                            iFps = Constants.DEFAULT_FPS_MIN_VAL;
                        }
                        else if (iFps > Constants.DEFAULT_FPS_MAX_VAL)
                        {
                            iFps = Constants.DEFAULT_FPS_MAX_VAL;
                        }
                        //非VIP刷新率只能20
                        if (!WebUserHandler.IsVip())
                        {
                            // For example, with a range of 10 to 60 and DEFAULT_FPS_VAL of 20: a
                            // request of 5 becomes 10, 90 becomes 60, and a non-VIP 30 becomes 20
                            // while a VIP 30 stays 30.
                            if (iFps > Constants.DEFAULT_FPS_VAL)
                            {
                                iFps = Constants.DEFAULT_FPS_VAL;
                            }
                            // The capped value is what is stored, so a non-VIP config never holds
                            // a rate above the cap.
                            DeviceConfigSetting.SetKeyAndVal(this.SettingDisWnd.DeviceConfigPath, DeviceConfigSetting.KEY_FPS_SETTIG_NOT_VIP, iFps.ToString());
                        }
                        else
                        {
                            DeviceConfigSetting.SetKeyAndVal(this.SettingDisWnd.DeviceConfigPath, DeviceConfigSetting.KEY_FPS_SETTIG_VIP, iFps.ToString());
                        }
                        Log.Info(string.Format("Device Set FPS = {0}", iFps));
                        //改变设备镜像刷新率
                        IntPtr sink = this.DeviceDictionary[this.SettingDisWnd];
                        this.DeviceManagerAPI.MirrorQuality(sink, Constants.CMD_FPS, iFps);
                    }
                    break;

                // The volume is always applied to the device with the current mute state, but it
                // is only saved for VIP users.
                case Constants.V_SETTING_CHANGE_SOUND_MODE:   //声音音量，VIP
                    {
                        if (null == this.SettingDisWnd)
                        {
                            break;
                        }
                        int iVolume = int.Parse(parm.ToString());
                        if (!this.DeviceDictionary.ContainsKey(this.SettingDisWnd))
                        {
                            break;
                        }
                        // The mute state comes from the setting window, so volume and mute stay
                        // consistent in one call.
                        int iPause = SettingWindowVM.GetPauseSoundStatus();//判断当前声音是否为静音
                        //改变设备声音
                        IntPtr sink = this.DeviceDictionary[this.SettingDisWnd];
                        this.DeviceManagerAPI.PlayAudioMirror(sink, iPause, iVolume);
                        //判断用户是否为VIP
                        if (!WebUserHandler.IsVip())
                            return;
                        DeviceConfigSetting.SetKeyAndVal(this.SettingDisWnd.DeviceConfigPath, DeviceConfigSetting.KEY_SOUND_SETTIG_VIP, parm.ToString());
                    }
                    break;

                // Reapplies audio with the current mute state and stored volume, saves the flag,
                // and copies the open state onto the display page.
                case Constants.V_SETTING_PAUSE_SOUND_FLAG:    //加载投屏页面静音按键的设置
                    {
                        if (null == this.SettingDisWnd)
                        {
                            break;
                        }

                        if (!this.DeviceDictionary.ContainsKey(this.SettingDisWnd))
                        {
                            break;
                        }
                        int iPause = SettingWindowVM.GetPauseSoundStatus();//判断当前声音是否为静音
                        //改变设备声音
                        IntPtr sink = this.DeviceDictionary[this.SettingDisWnd];
                        this.DeviceManagerAPI.PlayAudioMirror(sink, iPause, SettingWindowVM.SoundRadioChecked);
                        // Saved for every user, unlike volume.
                        DeviceConfigSetting.SetKeyAndVal(this.SettingDisWnd.DeviceConfigPath, DeviceConfigSetting.KEY_SOUND_OPEN_FLAG, parm.ToString());
                        //保存Open状态
                        this.SettingDisWnd.DisplayScreenPageVM.SoundIsOpened = SettingWindowVM.SoundIsOpened;
                    }
                    break;

                // Toggles the watermark using the decoding mode, text and colour already held by
                // the setting window.
                case Constants.V_SETTING_CHANGE_WATERMARK: //垂直水印开关，VIP
                    {
                        if (null != this.SettingDisWnd)
                        {
                            // parm must be "True" or "False" text; bool.Parse throws otherwise.
                            bool isChecked = bool.Parse(parm.ToString());
                            if (this.DeviceDictionary.ContainsKey(this.SettingDisWnd))
                            {
                                int isShow = isChecked ? 1 : 0;
                                UpdateMirrorPar(this.DeviceDictionary[this.SettingDisWnd], SettingWindowVM.DecodingModeRadioChecked, isShow, SettingWindowVM.WaterMask);
                            }
                        }
                        //判断用户是否为VIP
                        if (!WebUserHandler.IsVip())
                            return;
                        // The on/off flag goes to the application-wide config, not the device
                        // file, and only for VIP users.
                        ConfigSetting.SetKeyAndVal(DeviceConfigSetting.KEY_WATER_MARK_VIP, parm.ToString());
                    }
                    break;

                // Applies new watermark text while keeping the current on/off state, then saves
                // the text to the device file for VIP users.
                case Constants.V_SETTING_CHANGE_WATER_MASK_FLAG://水印自定义内容，VIP
                    {
                        if (null != this.SettingDisWnd)
                        {
                            if (this.DeviceDictionary.ContainsKey(this.SettingDisWnd))
                            {
                                String mask = parm.ToString();
                                // The shown flag comes from the view model, not from parm, which
                                // here carries the text.
                                int isShow = SettingWindowVM.IsShowWatermark ? 1 : 0;
                                //水印参数(自定义文字，颜色自定义)
                                UpdateMirrorPar(this.DeviceDictionary[this.SettingDisWnd], SettingWindowVM.DecodingModeRadioChecked, isShow, mask);
                                //判断用户是否为VIP
                                if (!WebUserHandler.IsVip())
                                    return;
                                DeviceConfigSetting.SetKeyAndVal(this.SettingDisWnd.DeviceConfigPath, DeviceConfigSetting.KEY_WATER_MASK_SHOW_TEXT_VIP, mask);
                            }
                        }
                    }
                    break;

                // Colour changes are applied to the mirror right away but are not saved in this
                // branch.
                case Constants.V_SETTING_CHANGE_WATER_MASK_COLOR://垂直水印颜色，VIP
                    {
                        if (null != this.SettingDisWnd)
                        {
                            if (this.DeviceDictionary.ContainsKey(this.SettingDisWnd))
                            {
                                int isShow = SettingWindowVM.IsShowWatermark ? 1 : 0;
                                UpdateMirrorPar(this.DeviceDictionary[this.SettingDisWnd], SettingWindowVM.DecodingModeRadioChecked, isShow, SettingWindowVM.WaterMask);
                            }
                        }
                    }
                    break;

                // The decoding mode is applied and saved for every user; UpdateMirrorPar sends it
                // together with the watermark state.
                case Constants.V_SETTING_CHANGE_DECODING_MODE://设置的解码模式，VIP
                    {
                        if (null != this.SettingDisWnd)
                        {
                            if (this.DeviceDictionary.ContainsKey(this.SettingDisWnd))
                            {
                                int isShow = SettingWindowVM.IsShowWatermark ? 1 : 0;
                                UpdateMirrorPar(this.DeviceDictionary[this.SettingDisWnd], SettingWindowVM.DecodingModeRadioChecked, isShow, SettingWindowVM.WaterMask);
                                DeviceConfigSetting.SetKeyAndVal(this.SettingDisWnd.DeviceConfigPath, DeviceConfigSetting.KEY_DECODING_MODE, parm.ToString());
                            }
                        }
                    }
                    break;

                // Brightness, saturation and contrast each resend all three effect values
                // together, so changing one never resets the others; only the changed value is
                // saved, and only for VIP users.
                case Constants.V_SETTING_CHANGE_BRIGHTNESS: //亮度改变，VIP
                    {
                        if (null != this.SettingDisWnd)
                        {
                            if (this.DeviceDictionary.ContainsKey(this.SettingDisWnd))
                            {
                                // The true flag turns the effect on along with the three values.
                                this.DeviceManagerAPI.EffectMirror(this.DeviceDictionary[this.SettingDisWnd], true, SettingWindowVM.Brightness, SettingWindowVM.Contrast, SettingWindowVM.Saturation);
                                //判断用户是否为VIP
                                if (!WebUserHandler.IsVip())
                                    return;
                                DeviceConfigSetting.SetKeyAndVal(this.SettingDisWnd.DeviceConfigPath, DeviceConfigSetting.KEY_BRIGHTNESS_VIP, parm.ToString());
                            }
                        }
                    }
                    break;

                case Constants.V_SETTING_CHANGE_SATURATION://饱和度，VIP
                    {
                        if (null != this.SettingDisWnd)
                        {
                            if (this.DeviceDictionary.ContainsKey(this.SettingDisWnd))
                            {
                                this.DeviceManagerAPI.EffectMirror(this.DeviceDictionary[this.SettingDisWnd], true, SettingWindowVM.Brightness, SettingWindowVM.Contrast, SettingWindowVM.Saturation);
                                //判断用户是否为VIP
                                if (!WebUserHandler.IsVip())
                                    return;
                                DeviceConfigSetting.SetKeyAndVal(this.SettingDisWnd.DeviceConfigPath, DeviceConfigSetting.KEY_SATURATION_VIP, parm.ToString());
                            }
                        }
                    }
                    break;

                case Constants.V_SETTING_CHANGE_CONTRAST://对比度，VIP
                    {
                        if (null != this.SettingDisWnd)
                        {
                            if (this.DeviceDictionary.ContainsKey(this.SettingDisWnd))
                            {
                                this.DeviceManagerAPI.EffectMirror(this.DeviceDictionary[this.SettingDisWnd], true, SettingWindowVM.Brightness, SettingWindowVM.Contrast, SettingWindowVM.Saturation);
                                //判断用户是否为VIP
                                if (!WebUserHandler.IsVip())
                                    return;
                                DeviceConfigSetting.SetKeyAndVal(this.SettingDisWnd.DeviceConfigPath, DeviceConfigSetting.KEY_CONTRAST_VIP, parm.ToString());
                            }
                        }
                    }
                    break;

                // This branch is selected by a literal code rather than a named constant.
                case 49176: //停止投屏
                    {
                        if (this.SettingDisWnd == null)
                        {
                            break;
                        }
                        if (!this.DeviceDictionary.ContainsKey(this.SettingDisWnd))
                        {
                            break;
                        }
                        //调用异步停止设备镜像
                        IntPtr sink = this.DeviceDictionary[this.SettingDisWnd];
                        // Stops mirroring for the selected device; the window itself is not closed
                        // here.
                        this.DeviceManagerAPI.StopMirror(sink);
                    }
                    break;

                // A language change reloads the title and page texts in the new language.
                case Constants.V_SETTING_CHANGE_LANG: //切换语言
                    ChangeSoftTitle();
                    break;

                default:
                    return;
            }
        }
        #endregion 消息处理和函数处理

        /// <summary>
        ///     修改软件的标题
        /// </summary>
        private void ChangeSoftTitle()
        {
            // The international build and the Chinese build read different text keys, and both
            // append the version to the title.
            if (Constants.INTERNATIONAL)
            {
                //国际版改变标题
                Title = Constants.SOFT_INTERNATIONAL_NAME + " " + Constants.GetVersion();
                MainWindowPage.ShowText.Text = LanguageUtils.GetLanguageStr("software.tip.open.app.international");
                ConnectHelpPage.ShowText1.Text = LanguageUtils.GetLanguageStr("software.connect.help.page.wifi.tip.1.international");
                ConnectHelpPage.ShowText2.Text = LanguageUtils.GetLanguageStr("software.connect.help.page.wifi.tip.2.international");
            }
            else
            {
                //中文版改变标题
                Title = LanguageUtils.GetLanguageStr("software.name") + " " + Constants.GetVersion();
                MainWindowPage.ShowText.Text = LanguageUtils.GetLanguageStr("software.tip.open.app");
                ConnectHelpPage.ShowText1.Text = LanguageUtils.GetLanguageStr("software.connect.help.page.wifi.tip.1");
                ConnectHelpPage.ShowText2.Text = LanguageUtils.GetLanguageStr("software.connect.help.page.wifi.tip.2");
            }
            // Clearing these after the text update leaves the download and help view models
            // holding null for these values.
            DownloadAppPageVM.OfficialUrl = null;
            ConnectHelpPageVM.SupportTitle = null;
            ConnectHelpPageVM.SupportText = null;
        }

        /// <summary>
        /// 更新水印
        /// </summary>
        /// <param name="sink"></param>
        private void UpdateMirrorPar(IntPtr sink, int decodingMode, int isShow, String waterMask)
        {
            //构建水印
            DeviceManagerAPI.Logo logo = new DeviceManagerAPI.Logo(waterMask, isShow, SettingWindowVM.WaterMaskA, SettingWindowVM.WaterMaskR, SettingWindowVM.WaterMaskG, SettingWindowVM.WaterMaskB);
            //设置镜像参数
            this.DeviceManagerAPI.MirrorPar(sink, decodingMode, 9, 0, 0, logo);
        }

        /// <summary>
        ///     更新登录后用户信息图片
        /// </summary>
        /// <param name="image"></param>
        private void UpdateLoginShowImage(ImageSource image)
        {
            // Without a function bar view model nothing is updated, including the mirror windows.
            if (this.WindowFunctionBarVM != null)
            {
                this.WindowFunctionBarVM.LoginStateImage = image;
                // Every open mirror window shows the same login image as the main window.
                if (null != DeviceDictionary && DeviceDictionary.Count > 0)
                {
                    foreach (DisplayWindow disWnd in DeviceDictionary.Keys)
                    {
                        disWnd.WindowFunctionBarVM.LoginStateImage = image;
                    }
                }
            }
        }

        /// <summary>
        ///     窗口激活时记录当前消息窗口
        /// </summary>
        /// <param name="e"></param>
        protected override void OnActivated(EventArgs e)
        {
            // Each activation records this window in ShowMsgWnd and, when the setting panel is
            // open, gives it focus so it does not fall behind the main window.
            base.OnActivated(e);
            // Other windows overwrite ShowMsgWnd when they are activated, so it holds whichever
            // window was activated last.
            this.ShowMsgWnd = this;
            if (this.SettingWindow.IsVisible)
            {
                this.SettingWindow.Focus();
            }
        }

        /// <summary>
        ///     关闭窗口退出程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            // The listener is asked to stop and its thread is given up to 500 ms to finish; any
            // error is logged and the thread reference is cleared either way.
            try
            {
                if (threadBackgroundTCPListener != null && threadBackgroundTCPListener.IsAlive)
                {
                    backgroundTCPListener.Stop();
                    // A bounded wait: exit continues after half a second even if the thread is
                    // still running.
                    threadBackgroundTCPListener.Join(500);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Stop threadBackgroundTCPListener: " + ex.ToString());
            }
            finally
            {
                // Runs whether or not stopping succeeded.
                threadBackgroundTCPListener = null;
            }

            Log.Info("Close the system message window.");
            // Only the notification windows that are still visible are closed.
            if (Constants.NOTIFY_WNDS != null && Constants.NOTIFY_WNDS.Count > 0)
            {
                for (int i = 0; i < Constants.NOTIFY_WNDS.Count; i++)
                {
                    if (Constants.NOTIFY_WNDS[i].IsVisible)
                    {
                        Constants.NOTIFY_WNDS[i].Close();
                    }
                }
            }
            //完全退出程序，操作托盘图标清除其占用
            Log.Info("Close DisplayNotifyIcon...");
            // Disposing removes the tray icon, which would otherwise stay in the tray after exit.
            DisplayNotifyIcon.Dispose();

            //完全退出程序，关闭CefSharp
            Log.Info("Close CefSharp...");
            // The embedded browser is shut down before the process ends.
            WebBrowserUtils.CloseCefSharp();

            // Kill then ends the process at once, whatever threads or windows are still open, so
            // nothing after it runs.
            Log.Info("Close Process...");

            //完全退出程序，关闭自己占用的进程
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        ///     判断是否安装对应APP 提示连接APP
        /// </summary>
        private void CheckLockAppTip(Window displayWindow)
        {
            // A tip already showing is closed first, so a new connection never leaves two tips
            // open.
            if (this.MobileLockAppTip != null && this.MobileLockAppTip.IsVisible)
            {
                this.MobileLockAppTip.CloseWnd();
                this.MobileLockAppTip = null;
            }

            // The tip is shown 1.5 seconds after the connection instead of at once.
            System.Timers.Timer disTimer = new System.Timers.Timer();
            disTimer.Interval = 1500;//1.5秒后显示
            // Elapsed fires on a thread-pool thread, so the tip is created through the dispatcher.
            disTimer.Elapsed += delegate
            {
                // BeginInvoke queues the work and returns, so the timer thread does not wait for
                // the UI.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.MobileLockAppTip = new MobileLockAppTip(displayWindow);
                        this.MobileLockAppTip.ShowWnd();
                    }));
                // Stopping inside the handler makes the timer fire once, although AutoReset is
                // left at its default.
                disTimer.Stop();
            };
            disTimer.Start();
        }

        /// <summary>
        /// Once the window has loaded, the start-up screen is closed and this window is brought to
        /// the front and focused.
        /// </summary>
        private void WindowEx_Loaded(object sender, RoutedEventArgs e) { App.CloseStartupUI(); this.Activate(); this.Focus(); }
    }
}
