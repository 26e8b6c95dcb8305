/*
 * Holds the settings window's values, each starting from its Constants default, and passes changes
 * on through two events: MainWndHandlerEvent to the main window and SettingWndHandlerEvent to the
 * settings window. Numeric and switch settings all go through SetSetting, which acts only on a
 * real change. The watermark text is edited in a separate buffer and committed by the save
 * command, with open, refresh and close messages to the settings window around it. Language and
 * browser skip SetSetting and write straight to LanguageUtils, Constants and ConfigSetting.
 */
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows;
using RenvoTro.Common;
using RenvoTro.Model;
using RenvoTro.Utils;

namespace RenvoTro.ViewModel
{
    /// <summary>
    /// The mirror settings of the settings window. Each setting the user changes is sent to the main
    /// window as (SignalID.ChangeSettings, code, value), which applies it to the mirrored phone and
    /// saves it.
    /// </summary>
    public class SettingWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// The watermark flow renames the generic edit-box codes: edit opens the box, save first
        /// refreshes it, and show closes it back to the plain text.
        /// </summary>
        private const int EditWaterMaskMessage = Constants.V_OPEN_EDITBOX;
        private const int ShowWaterMaskMessage = Constants.V_CLOSE_EDITBOX;
        private const int SaveWaterMaskMessage = Constants.V_REFRESH_EDITBOX;

        private int _resolutionRadioChecked = Constants.DEFAULT_RESOLUTION_VAL;
        private int _qualityRadioChecked = Constants.DEFAULT_QUALITY_VAL;
        private int _fps = Constants.DEFAULT_FPS_VAL;
        private int _soundRadioChecked = Constants.DEFAULT_SOUND_MODE_VAL;
        private bool _soundIsOpened = Constants.DEFAULT_SOUND_OPENED_VAL;
        private bool _isShowWatermark = Constants.DEFAULT_WATER_MASK_SHOW_VAL;
        private int _decodingModeRadioChecked = Constants.DEFAULT_DECODING_MODE_VAL;
        private int _brightness = Constants.DEFAULT_BRIGHTNESS_VAL;
        private int _saturation = Constants.DEFAULT_SATURATION_VAL;
        private int _contrast = Constants.DEFAULT_CONTRAST_VAL;
        private string _waterMask = string.Empty;
        /// <summary>
        /// Buffer bound to the edit box; it is filled from WaterMask when editing starts, and
        /// WaterMask takes it back only on save.
        /// </summary>
        private string _waterMaskEdit = string.Empty;
        private Visibility _thaSendSoundVisibility = Visibility.Visible;

        /// <summary>
        /// ExSaveWaterMaskCommand raises this without a null check, so the main window must
        /// subscribe before a save; the other senders skip it when no one listens.
        /// </summary>
        public event MessagesHandler MainWndHandlerEvent;
        /// <summary>
        /// Raised without a null check by SendSettingWndMessage, so the settings window must
        /// subscribe before any watermark command runs.
        /// </summary>
        public event MessagesHandler SettingWndHandlerEvent;

        public RelayCommand EditWaterMaskCommand { get; set; }
        public RelayCommand SaveWaterMaskCommand { get; set; }
        public RelayCommand UpdateCommand { get; set; }

        public SettingWindowViewModel()
        {
            EditWaterMaskCommand = new RelayCommand(ExEditWaterMaskCommand);
            SaveWaterMaskCommand = new RelayCommand(ExSaveWaterMaskCommand);
            UpdateCommand = new RelayCommand(ExUpdateCommand);
        }

        /// <summary>
        /// With Fps at 30, setting 60 raises PropertyChanged("Fps") and sends (ChangeSettings,
        /// V_SETTING_CHANGE_FPS, 60); setting 60 again does nothing.
        /// </summary>
        public int ResolutionRadioChecked { get { return _resolutionRadioChecked; } set { SetSetting(ref _resolutionRadioChecked, value, Constants.V_SETTING_CHANGE_RESOLUTION); } }
        public int QualityRadioChecked { get { return _qualityRadioChecked; } set { SetSetting(ref _qualityRadioChecked, value, Constants.V_SETTING_CHANGE_QUALITY); } }
        public int Fps { get { return _fps; } set { SetSetting(ref _fps, value, Constants.V_SETTING_CHANGE_FPS); } }
        public int SoundRadioChecked { get { return _soundRadioChecked; } set { SetSetting(ref _soundRadioChecked, value, Constants.V_SETTING_CHANGE_SOUND_MODE); } }
        /// <summary>
        /// The flag sent is the opened state, true meaning sound on, which is the inverse of
        /// GetPauseSoundStatus.
        /// </summary>
        public bool SoundIsOpened { get { return _soundIsOpened; } set { SetSetting(ref _soundIsOpened, value, Constants.V_SETTING_PAUSE_SOUND_FLAG); } }
        public bool IsShowWatermark { get { return _isShowWatermark; } set { SetSetting(ref _isShowWatermark, value, Constants.V_SETTING_CHANGE_WATERMARK); } }
        public int DecodingModeRadioChecked { get { return _decodingModeRadioChecked; } set { SetSetting(ref _decodingModeRadioChecked, value, Constants.V_SETTING_CHANGE_DECODING_MODE); } }
        public int Brightness { get { return _brightness; } set { SetSetting(ref _brightness, value, Constants.V_SETTING_CHANGE_BRIGHTNESS); } }
        public int Saturation { get { return _saturation; } set { SetSetting(ref _saturation, value, Constants.V_SETTING_CHANGE_SATURATION); } }
        public int Contrast { get { return _contrast; } set { SetSetting(ref _contrast, value, Constants.V_SETTING_CHANGE_CONTRAST); } }

        public string[] Languages { get; } = { LanguageUtils.LANGUAGE_ZH_CN, LanguageUtils.LANGUAGE_EN_US };

        /// <summary>
        /// Switches the loaded dictionary and tells the main window the language changed.
        /// </summary>
        public string SelectedLanguage
        {
            get { return LanguageUtils.GetCurrentLanguage(); }
            set
            {
                // Null and the current language are ignored, so picking the shown language again
                // neither reloads the dictionary nor notifies the main window.
                if (value == null || value.Equals(LanguageUtils.GetCurrentLanguage())) return;
                LanguageUtils.SwitchLanguage(value);
                OnPropertyChanged();
                // Sent after the switch, so a handler that reads strings from LanguageUtils
                // already gets the new language.
                MainWndHandlerEvent?.Invoke((int)SignalID.ChangeSettings, Constants.V_SETTING_CHANGE_LANG, value);
            }
        }

        public ObservableCollection<InstalledBrowser> Browsers
        {
            get { return Constants.BROWSERS_COMBOBOX; }
        }

        /// <summary>
        /// The path of the browser that opens web links; saved for the next start.
        /// </summary>
        public string SelectedBrowser
        {
            get { return Constants.USE_BROWSER; }
            set
            {
                // Only null is skipped; choosing the same browser again still rewrites the saved
                // setting and raises a change.
                if (value == null) return;
                Constants.USE_BROWSER = value;
                ConfigSetting.SetDefaultBrowser(value);
                OnPropertyChanged();
            }
        }

        public string WaterMask
        {
            get { return _waterMask; }
            set
            {
                _waterMask = value;
                OnPropertyChanged();
            }
        }

        public string WaterMaskEdit
        {
            get { return _waterMaskEdit; }
            set
            {
                _waterMaskEdit = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Plain properties that raise no change notification; ChangeWaterMaskColor sends a null
        /// value, so the colour itself is not part of its message.
        /// </summary>
        public byte WaterMaskA { get; set; }
        public byte WaterMaskR { get; set; }
        public byte WaterMaskG { get; set; }
        public byte WaterMaskB { get; set; }

        public Visibility ThaSendSoundVisibility
        {
            get { return _thaSendSoundVisibility; }
            set
            {
                _thaSendSoundVisibility = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 1 (paused) while the sound is not opened, else 0.
        /// </summary>
        public int GetPauseSoundStatus()
        {
            // For example, SoundIsOpened true gives 0 and false gives 1.
            return SoundIsOpened ? 0 : 1;
        }

        public void ChangeWaterMaskColor()
        {
            MainWndHandlerEvent?.Invoke((int)SignalID.ChangeSettings, Constants.V_SETTING_CHANGE_WATER_MASK_COLOR, null);
        }

        public void ExEditWaterMaskCommand(object parm)
        {
            WaterMaskEdit = WaterMask;
            SendSettingWndMessage(EditWaterMaskMessage, null);
        }

        /// <summary>
        /// Saves the edited watermark the way the main page saves the PC name: the edit box's text
        /// is copied in, an empty edit keeps the old text, edit mode is left, then the text is
        /// applied.
        /// </summary>
        public void ExSaveWaterMaskCommand(object parm)
        {
            // Order is refresh the box, fall back, commit, close the box, then apply; with
            // WaterMask "Live" and the edit cleared to "", the buffer gets "Live" back and the
            // main window is sent "Live" again rather than an empty watermark.
            SendSettingWndMessage(SaveWaterMaskMessage, null);
            if (string.IsNullOrEmpty(WaterMaskEdit))
            {
                WaterMaskEdit = WaterMask;
            }
            WaterMask = WaterMaskEdit;
            SendSettingWndMessage(ShowWaterMaskMessage, null);
            MainWndHandlerEvent((int)SignalID.ChangeSettings, Constants.V_SETTING_CHANGE_WATER_MASK_FLAG, WaterMask);
        }

        /// <summary>
        /// Sends a message to the settings window, such as V_SETTING_CHANGE_ENABLE with whether the device tabs show.
        /// </summary>
        public void SendSettingWndMessage(int code, object obj)
        {
            // The sender slot carries MessageType.SettingWindowMessage, not a SignalID as the
            // main-window messages do.
            SettingWndHandlerEvent(MessageType.SettingWindowMessage, code, obj);
        }

        /// <summary>
        /// The settings window's quick-update button.
        /// </summary>
        public void ExUpdateCommand(object parm)
        {
            // Calls the updater directly instead of sending a message; the parameter is ignored.
            App.Initialization.ManualUpdate();
        }

        private void SetSetting<T>(ref T field, T value, int code, [CallerMemberName] string name = null)
        {
            // Object.Equals on the boxed values compares ints and bools by value, so only a real
            // change goes further.
            if (Equals(field, value)) return;
            field = value;
            // The name is passed on explicitly; left to CallerMemberName inside OnPropertyChanged
            // it would be "SetSetting" instead of the property's name.
            OnPropertyChanged(name);
            MainWndHandlerEvent?.Invoke((int)SignalID.ChangeSettings, code, value);
        }
    }
}
