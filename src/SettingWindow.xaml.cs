/*
 * Code-behind for the settings window, which binds a new view model as its DataContext and reacts
 * to messages the view model raises through its handler event. Messages of type
 * SettingWindowMessage carry an int code and an optional payload, which switch the watermark text
 * between display and edit mode, copy the edited text back, or show or hide three settings tabs. A
 * color picker change pushes the color's ARGB channels into the view model and, for VIP users,
 * saves it to the config.
 */
using System;
using System.ComponentModel;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RenvoTro.Common;
using RenvoTro.Model;
using RenvoTro.Resources.Style;
using RenvoTro.View;
using RenvoTro.ViewModel;

namespace RenvoTro
{
    public partial class SettingWindow : WindowEx
    {
        public SettingWindowViewModel SettingWindowViewModel { get; set; } = new SettingWindowViewModel();
        public MainWindow MainWindow { get; set; }
        public SettingWindow(MainWindow mw)
        {
            InitializeComponent();
            DataContext = SettingWindowViewModel;
            MainWindow = mw;
            // The subscription is made after DataContext is set, so later view model messages
            // reach ChangePageUI.
            SettingWindowViewModel.SettingWndHandlerEvent += SettingWindowMessageHandle;
            CheckVer();
        }


        private void CheckVer()
        {
            if (Constants.INTERNATIONAL)
            {
                // In international builds the Tha send sound option is hidden and the external
                // recording texts use the international resource keys.
                SettingWindowViewModel.ThaSendSoundVisibility = Visibility.Collapsed;
                ExternalRecordingTitle.SetResourceReference(TextBlock.TextProperty, "software.setting.tab.header.sounds.send.international.tha");
                ExternalRecordingTip.SetResourceReference(TextBlock.TextProperty, "software.setting.tab.header.sounds.send.tha.international.tip");
            }
        }

        void SettingWindowMessageHandle(object sender, object model, object obj)
        {
            switch ((MessageType)sender)
            {
                case MessageType.SettingWindowMessage:
                    // The model argument must be an int code; obj is passed through unchanged and
                    // only V_SETTING_CHANGE_ENABLE reads it.
                    ChangePageUI((int)model, obj);
                    break;
            }
        }

        void ChangePageUI(int model, object obj)
        {
            switch (model)
            {
                case Constants.V_OPEN_EDITBOX:
                    ShowTb.Visibility = Visibility.Collapsed;
                    EditTb.Visibility = Visibility.Visible;
                    EditBtn.Visibility = Visibility.Collapsed;
                    SaveBtn.Visibility = Visibility.Visible;
                    // Focusing and selecting all lets the first keystroke replace the current
                    // watermark text.
                    EditTb.Focus();
                    EditTb.SelectAll();
                    break;
                case Constants.V_CLOSE_EDITBOX:
                    ShowTb.Visibility = Visibility.Visible;
                    EditTb.Visibility = Visibility.Collapsed;
                    EditBtn.Visibility = Visibility.Visible;
                    SaveBtn.Visibility = Visibility.Collapsed;
                    break;
                case Constants.V_REFRESH_EDITBOX:
                    SettingWindowViewModel.WaterMaskEdit = EditTb.Text;
                    break;
                case Constants.V_SETTING_CHANGE_ENABLE:
                    // The payload must be a bool here, or the cast throws.
                    bool visible = (bool)obj;
                    ScreenSetTab.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
                    SoundSetTab.Visibility = ScreenSetTab.Visibility;
                    ClientSettingsTab.Visibility = ScreenSetTab.Visibility;
                    if (!visible)
                    {
                        // With the three tabs collapsed, selection moves to the tab at index 2.
                        tabControl.SelectedIndex = 2;
                    }
                    break;
            }
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            if (MainWindow != null)
            {
                // On each activation this window is registered as the main window's ShowMsgWnd.
                MainWindow.ShowMsgWnd = this;
            }
        }

        private void ColorPicker_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetWatermarkColorVal(ColorPicker.SelectColor.Color);
        }

        /// <summary>
        /// The window is shown again later, so closing only hides it.
        /// </summary>
        private void SettingWindow_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }

        public void SetWatermarkColorVal(Color color)
        {
            // All four channels are set before ChangeWaterMaskColor is called, so it sees the
            // whole new color.
            SettingWindowViewModel.WaterMaskA = color.A;
            SettingWindowViewModel.WaterMaskR = color.R;
            SettingWindowViewModel.WaterMaskG = color.G;
            SettingWindowViewModel.WaterMaskB = color.B;
            SettingWindowViewModel.ChangeWaterMaskColor();
            // Invoke runs the update on the UI thread and waits until it is done.
            App.Current.Dispatcher.Invoke(() =>
            {
                ColorPicker.SelectColor.Color = color;
            });
            // The view model is updated for every user, but the color string is saved only when
            // IsVip returns true.
            if(WebUserHandler.IsVip())
            ConfigSetting.SetWatermarkColor(color.ToString());
        }

    }
}
