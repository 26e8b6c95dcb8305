using System;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using RenvoTro.Common;
using RenvoTro.Resources.Style;
using RenvoTro.Utils;
using RenvoTro.ViewModel;

namespace RenvoTro.View
{
    /// <summary>
    /// The mirror window of one phone: the function bar, the picture the engine draws and a
    /// settings button below it.
    /// </summary>
    public partial class DisplayWindow : WindowEx
    {
        /// <summary>
        /// Height of a landscape picture and width of a portrait one when no size was saved.
        /// </summary>
        private const double DEFAULT_LONG_SIDE = 800d;

        private readonly MainWindow mainWindow;

        public int MobileWidth { get; set; }
        public int MobileHeight { get; set; }
        /// <summary>
        /// The phone's width over its height.
        /// </summary>
        public float AspectRatio { get; set; }
        public ScreenConfigure ScreenConfigure { get; set; }
        public string DeviceConfigPath { get; set; }
        public DisplayScreenPageViewModel DisplayScreenPageVM { get; set; } = new DisplayScreenPageViewModel();
        public WindowFunctionBarViewModel WindowFunctionBarVM { get; set; }

        /// <summary>
        /// The handle the engine draws the phone's screen into.
        /// </summary>
        public IntPtr WndHandle
        {
            get { return DisplayPanel.Handle; }
        }

        /// <summary>
        /// The height the window adds around the picture: the function bar, the settings bar and
        /// the window frame. It is read before the window is shown, so it comes from fixed sizes.
        /// </summary>
        public double NCHeight
        {
            get
            {
                double functionBarHeight = (FunctionBar == null || double.IsNaN(FunctionBar.Height)) ? 0d : FunctionBar.Height;
                Thickness frame = SystemParameters.WindowNonClientFrameThickness;
                return functionBarHeight + SettingBar.Height + frame.Top + frame.Bottom;
            }
        }

        public DisplayWindow(MainWindow mainWindow)
        {
            InitializeComponent();
            this.mainWindow = mainWindow;
            DisplayPanel.BackColor = System.Drawing.Color.Black;
            InitFunctionBar();
        }

        /// <summary>
        ///     Its own function bar, whose messages go to the main window, showing the main window's
        ///     login state.
        /// </summary>
        private void InitFunctionBar()
        {
            FunctionBar = new WindowFunctionBarView();
            WindowFunctionBarVM = FunctionBar.DataContext as WindowFunctionBarViewModel;
            WindowFunctionBarVM.WindowMessages += new ViewModelBase.MessagesHandler(mainWindow.MainWindowMessageHandle);
            if (mainWindow.WindowFunctionBarVM != null)
            {
                WindowFunctionBarVM.LoginStateImage = mainWindow.WindowFunctionBarVM.LoginStateImage;
                WindowFunctionBarVM.IsLogined = mainWindow.WindowFunctionBarVM.IsLogined;
            }
        }

        #region 窗口位置大小

        /// <summary>
        ///     Restores the saved size and centre once the device file is known.
        /// </summary>
        public void InitWindowState()
        {
            ApplyWindowState();
        }

        /// <summary>
        ///     Resizes the window for the phone's new orientation.
        /// </summary>
        public void ChangeOrientation()
        {
            ApplyWindowState();
        }

        /// <summary>
        ///     Sets the height saved for the current orientation, the width that keeps the picture's
        ///     ratio and the saved centre. Without saved values the height is the default one and the
        ///     window keeps its centre.
        /// </summary>
        private void ApplyWindowState()
        {
            if (WindowState != WindowState.Normal)
            {
                WindowState = WindowState.Normal;
            }

            double ncHeight = NCHeight;
            bool horizontal = ScreenConfigure == ScreenConfigure.HorizontalScreen;
            bool validRatio = AspectRatio > 0f && !float.IsInfinity(AspectRatio) && !float.IsNaN(AspectRatio);

            double currentWidth = ActualWidth > 0 ? ActualWidth : Width;
            double currentHeight = ActualHeight > 0 ? ActualHeight : Height;
            double centerX = double.IsNaN(Left) ? WindowUtils.GetWorkAreaWidth() / 2 : Left + currentWidth / 2;
            double centerY = double.IsNaN(Top) ? WindowUtils.GetWorkAreaHeight() / 2 : Top + currentHeight / 2;

            int savedX = ReadInt(DeviceConfigSetting.KEY_WINDOW_CENTER_LOCATION_X, int.MinValue);
            int savedY = ReadInt(DeviceConfigSetting.KEY_WINDOW_CENTER_LOCATION_Y, int.MinValue);
            // A centre off every screen (a monitor that is gone) is not used.
            if (savedX >= SystemParameters.VirtualScreenLeft && savedX < SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth
                && savedY >= SystemParameters.VirtualScreenTop && savedY < SystemParameters.VirtualScreenTop + SystemParameters.VirtualScreenHeight)
            {
                centerX = savedX;
                centerY = savedY;
            }

            double height = ReadInt(horizontal ? DeviceConfigSetting.KEY_WINDOW_HEIGHT_HOR : DeviceConfigSetting.KEY_WINDOW_HEIGHT_VER, 0);
            if (height <= ncHeight)
            {
                if (horizontal && validRatio)
                {
                    height = DEFAULT_LONG_SIDE / AspectRatio + ncHeight;
                }
                else if (!horizontal)
                {
                    height = DEFAULT_LONG_SIDE;
                }
                else
                {
                    height = currentHeight;
                }
            }

            //不超出工作区
            double workHeight = WindowUtils.GetWorkAreaHeight();
            double workWidth = WindowUtils.GetWorkAreaWidth();
            if (height > workHeight)
            {
                height = workHeight;
            }
            double width = validRatio ? (height - ncHeight) * AspectRatio : currentWidth;
            if (validRatio && width > workWidth)
            {
                width = workWidth;
                height = width / AspectRatio + ncHeight;
            }

            Width = width;
            Height = height;
            Left = centerX - width / 2;
            Top = centerY - height / 2;
        }

        /// <summary>
        ///     Saves the centre and the height for the current orientation into the device file.
        /// </summary>
        private void SaveWindowState()
        {
            if (StringUtils.IsNullOrEmpty(DeviceConfigPath) || WindowState != WindowState.Normal)
            {
                return;
            }
            string heightKey = ScreenConfigure == ScreenConfigure.HorizontalScreen ? DeviceConfigSetting.KEY_WINDOW_HEIGHT_HOR : DeviceConfigSetting.KEY_WINDOW_HEIGHT_VER;
            DeviceConfigSetting.SetKeyAndVal(DeviceConfigPath, DeviceConfigSetting.KEY_WINDOW_CENTER_LOCATION_X, ((int)(Left + ActualWidth / 2)).ToString());
            DeviceConfigSetting.SetKeyAndVal(DeviceConfigPath, DeviceConfigSetting.KEY_WINDOW_CENTER_LOCATION_Y, ((int)(Top + ActualHeight / 2)).ToString());
            DeviceConfigSetting.SetKeyAndVal(DeviceConfigPath, heightKey, ((int)ActualHeight).ToString());
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null)
            {
                source.AddHook(WndProc);
            }
        }

        /// <summary>
        ///     A move or resize by the user ends with WM_SIZE_END; sizes set from code do not
        ///     send it, so only the user's choice is saved.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == Constants.WM_SIZE_END)
            {
                SaveWindowState();
            }
            return IntPtr.Zero;
        }

        #endregion 窗口位置大小

        #region 设置

        /// <summary>
        ///     Makes this window the one the settings window acts on, loads its saved settings into
        ///     the settings view model when it has a device file and, when show is true, shows the
        ///     settings window.
        /// </summary>
        /// <param name="show">Whether to show the settings window.</param>
        public void RefreshSettingsDataAndUI(bool show)
        {
            mainWindow.SettingDisWnd = this;
            SettingWindowViewModel settingWindowVM = mainWindow.SettingWindowVM;

            //有设备文件时才显示设备相关的设置
            bool hasDeviceFile = !StringUtils.IsNullOrEmpty(DeviceConfigPath) && File.Exists(DeviceConfigPath);
            if (hasDeviceFile)
            {
                if (WebUserHandler.IsVip())
                {
                    settingWindowVM.ResolutionRadioChecked = ReadInt(DeviceConfigSetting.KEY_RESOLUTION_SETTIG_VIP, Constants.DEFAULT_RESOLUTION_VAL);
                    settingWindowVM.QualityRadioChecked = ReadInt(DeviceConfigSetting.KEY_QUALITY_SETTIG_VIP, Constants.DEFAULT_QUALITY_VAL);
                    settingWindowVM.Fps = ReadInt(DeviceConfigSetting.KEY_FPS_SETTIG_VIP, Constants.DEFAULT_FPS_VAL);
                    settingWindowVM.SoundRadioChecked = ReadInt(DeviceConfigSetting.KEY_SOUND_SETTIG_VIP, Constants.DEFAULT_SOUND_MODE_VAL);
                    settingWindowVM.Brightness = ReadInt(DeviceConfigSetting.KEY_BRIGHTNESS_VIP, Constants.DEFAULT_BRIGHTNESS_VIP_VAL);
                    settingWindowVM.Saturation = ReadInt(DeviceConfigSetting.KEY_SATURATION_VIP, Constants.DEFAULT_SATURATION_VIP_VAL);
                    settingWindowVM.Contrast = ReadInt(DeviceConfigSetting.KEY_CONTRAST_VIP, Constants.DEFAULT_CONTRAST_VIP_VAL);
                    settingWindowVM.IsShowWatermark = StringUtils.ParseBool(ConfigSetting.GetStringValByKey(DeviceConfigSetting.KEY_WATER_MARK_VIP), Constants.DEFAULT_WATER_MASK_SHOW_VAL);
                    string waterMask = DeviceConfigSetting.GetStringValByKey(DeviceConfigPath, DeviceConfigSetting.KEY_WATER_MASK_SHOW_TEXT_VIP);
                    if (!StringUtils.IsNullOrEmpty(waterMask))
                    {
                        settingWindowVM.WaterMask = waterMask;
                    }
                }
                else
                {
                    // Sound volume, brightness, saturation and contrast are saved for VIP users only.
                    settingWindowVM.ResolutionRadioChecked = ReadInt(DeviceConfigSetting.KEY_RESOLUTION_SETTIG_NOT_VIP, Constants.DEFAULT_RESOLUTION_VAL);
                    settingWindowVM.QualityRadioChecked = ReadInt(DeviceConfigSetting.KEY_QUALITY_SETTIG_NOT_VIP, Constants.DEFAULT_QUALITY_VAL);
                    settingWindowVM.Fps = ReadInt(DeviceConfigSetting.KEY_FPS_SETTIG_NOT_VIP, Constants.DEFAULT_FPS_VAL);
                    settingWindowVM.SoundRadioChecked = Constants.DEFAULT_SOUND_MODE_VAL;
                    settingWindowVM.Brightness = Constants.DEFAULT_BRIGHTNESS_VAL;
                    settingWindowVM.Saturation = Constants.DEFAULT_SATURATION_VAL;
                    settingWindowVM.Contrast = Constants.DEFAULT_CONTRAST_VAL;
                    settingWindowVM.IsShowWatermark = Constants.DEFAULT_WATER_MASK_SHOW_VAL;
                }

                //所有用户
                settingWindowVM.SoundIsOpened = DeviceConfigSetting.GetBoolValByKey(DeviceConfigPath, DeviceConfigSetting.KEY_SOUND_OPEN_FLAG, Constants.DEFAULT_SOUND_OPENED_VAL);
                settingWindowVM.DecodingModeRadioChecked = ReadInt(DeviceConfigSetting.KEY_DECODING_MODE, Constants.DEFAULT_DECODING_MODE_VAL);
                DisplayScreenPageVM.SoundIsOpened = settingWindowVM.SoundIsOpened;
            }

            settingWindowVM.SendSettingWndMessage(Constants.V_SETTING_CHANGE_ENABLE, hasDeviceFile);

            if (show)
            {
                mainWindow.MainWindowMessageHandle((int)SignalID.ShowSettingWnd, 0, null);
            }
        }

        /// <summary>
        ///     Reads a number from the device file; the default while there is no device file. The
        ///     file store keeps one cache loaded on first read, so it is not read without a path.
        /// </summary>
        private int ReadInt(string key, int defaultValue)
        {
            if (StringUtils.IsNullOrEmpty(DeviceConfigPath))
            {
                return defaultValue;
            }
            return DeviceConfigSetting.GetIntValByKey(DeviceConfigPath, key, defaultValue);
        }

        private void SettingBtn_Click(object sender, RoutedEventArgs e)
        {
            RefreshSettingsDataAndUI(true);
        }

        #endregion 设置

        /// <summary>
        ///     Asks the main window to stop this phone's mirror; the engine then reports the phone
        ///     offline and the main window removes this window.
        /// </summary>
        private void DisplayWindow_Closed(object sender, EventArgs e)
        {
            mainWindow.SettingDisWnd = this;
            mainWindow.MainWindowMessageHandle((int)SignalID.ChangeSettings, 49176, null);
        }
    }
}
