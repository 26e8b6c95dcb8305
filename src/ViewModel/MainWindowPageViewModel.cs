using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using System.Windows.Media;
using RenvoTro.Common;
using RenvoTro.Model;
using RenvoTro.Utils;

namespace RenvoTro.ViewModel
{
    /// <summary>
    /// Main window page view model.
    /// </summary>
    public class MainWindowPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Message: start editing the PC name.
        /// </summary>
        private const int EditBtnMessage = Constants.V_OPEN_EDITBOX;

        /// <summary>
        /// Message: show the PC name (leave edit mode).
        /// </summary>
        private const int ShowEditPcNameMessage = Constants.V_CLOSE_EDITBOX;

        /// <summary>
        /// Message: the edited PC name is being saved.
        /// </summary>
        private const int SaveEditNameMessage = Constants.V_REFRESH_EDITBOX;

        /// <summary>
        /// Command: switch the action page by code.
        /// </summary>
        private const int SwitchActionPageByCode = Constants.V_CHANGE_PAGE;

        /// <summary>
        /// Page code of the download app page.
        /// </summary>
        private const int DownloadAppPageCode = Constants.V_CHANGE_PAGE_DOWNLOAD;

        /// <summary>
        /// Page code of the connect help page.
        /// </summary>
        private const int ConnectHelpPageCode = Constants.V_CHANGE_PAGE_HELP;

        /// <summary>
        /// Page code of the iOS mirror page.
        /// </summary>
        private const int IosMirrorPageCode = Constants.V_CHANGE_PAGE_IOS_MIRROR;

        /// <summary>
        /// System message: reconnect with new settings.
        /// </summary>
        private const int SysSetConnect = Constants.V_MOBILE_CHANGE_SHOW_NAME;

        /// <summary>
        /// Timestamp of the last click on the name box.
        /// </summary>
        private int _clickTime;

        /// <summary>
        /// QR code image.
        /// </summary>
        private ImageSource _qrImage;

        #region Public fields
        /// <summary>
        /// The tc game web page jump command.
        /// </summary>
        public RelayCommand TCGameWebPageJumpCommand
        {
            get;
            set;
        }

        /// <summary>
        /// The refresh qr code command.
        /// </summary>
        public RelayCommand RefreshQrCodeCommand
        {
            get;
            set;
        } 

        /// <summary>
        /// The download app command.
        /// </summary>
        public RelayCommand DownloadAppCommand
        {
            get;
            set;
        }

        /// <summary>
        /// The connect help command.
        /// </summary>
        public RelayCommand ConnectHelpCommand
        {
            get;
            set;
        }

        /// <summary>
        /// The edit button command.
        /// </summary>
        public RelayCommand EditBtnCommand
        {
            get;
            set;
        }

        /// <summary>
        /// The save button command.
        /// </summary>
        public RelayCommand SaveBtnCommand
        {
            get;
            set;
        }

        /// <summary>
        /// The switch to ios mirror command.
        /// </summary>
        public RelayCommand SwitchToIosMirrorCommand
        {
            get;
            set;
        }

        /// <summary>
        /// QR code image.
        /// </summary>
        public ImageSource QRImage
        {
            get
            {
                return _qrImage;
            }
            set
            {
                _qrImage = value;
                // Raising with null notifies every binding on the view model, not just this
                // property.
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// The PC name.
        /// </summary>
        public string PcName
        {
            get
            {
                return _pcName;
            }
            set
            {
                _pcName = value;
                OnPropertyChanged(null);
            }
        }

        ///<summary>
        /// The PC name edit.
        /// </summary> 
        public string PcNameEdit
        {
            get
            {
                return _pcNameEdit;
            }

            set
            {
                _pcNameEdit = value;
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// Occurs when messages handler event.
        /// </summary>
        public event MessagesHandler MessagesHandlerEvent;

        /// <summary>
        /// Occurs when main window page messages.
        /// </summary>
        public event MessagesHandler MainWindowPageMessages; 
        #endregion

        /// <summary>
        /// PC Name.
        /// </summary>
        private string _pcName = "DISPLAY-PC";

        /// <summary>
        /// PC Name edit.
        /// </summary>
        private string _pcNameEdit = string.Empty;


        /// <summary>
        /// Initializes a new instance of the RenvoTro.ViewModel.MainWindowPageViewModel class.
        /// </summary>
        public MainWindowPageViewModel()
        {
            TCGameWebPageJumpCommand = new RelayCommand(ExTCGameWebPageJumpCommand);
            RefreshQrCodeCommand = new RelayCommand(ExRefreshQrCodeCommand);
            DownloadAppCommand = new RelayCommand(ExDownloadAppCommand);
            ConnectHelpCommand = new RelayCommand(ExConnectHelpCommand);
            EditBtnCommand = new RelayCommand(ExEditBtnCommand);
            SaveBtnCommand = new RelayCommand(ExSaveBtnCommand);
            SwitchToIosMirrorCommand = new RelayCommand(ExSwitchToIosMirrorCommand);

            // If the stored name is null or empty, the constructor falls back to the default. The
            // QR code is built last, once the name is final.
            PcName = ConfigSetting.GetComputerName();
            if(StringUtils.IsNullOrEmpty(PcName))
            {
                PcName = "DISPLAY-PC";
            }
            RefreshQrCode();
        }

        /// <summary>
        /// 文本框的双击事件
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event.</param>
        public void DoubleClickEditNameCommand(object sender, MouseButtonEventArgs e)
        {
            // The gap is taken from the event timestamp in milliseconds, and it is stored on every
            // click, not only on double clicks. Example: clicks at 1000 and 1200 give a gap of
            // 200, so they pass; clicks at 1000 and 1300 give 300, so they are ignored.
            int timestamp = e.Timestamp;  //每次双击的事件戳
            int timestampDif = timestamp - _clickTime; //与上次双击的时间差
            _clickTime = timestamp;
            if (timestampDif > 250)  //如果间断时间大于250则不是双击
                return;
            // Both checks must pass. ClickCount must be 2 and the gap from the previous click must
            // be 250 or less.
            if (e.ClickCount == 2)
            {
                // The event is marked handled so the TextBox does not also treat the double click
                // as a word selection.
                e.Handled = true;
                // The edit box starts from the current name, so saving without typing keeps the
                // name as it is.
                PcNameEdit = PcName;
                // MainWindowPageMessages and MessagesHandlerEvent are raised without a null check.
                // A subscriber must be attached before any command or key handler runs.
                MainWindowPageMessages(Constants.VM_CHANGE_UI, EditBtnMessage, null);
            }
        }

        /// <summary>
        /// 编辑按钮时 TextBox KeyDown command
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Sender.</param>
        public void ExecuteEditBoxKeyDownCommand(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape leaves edit mode without copying PcNameEdit, so the shown name stays as
                // it was.
                MainWindowPageMessages(Constants.VM_CHANGE_UI, ShowEditPcNameMessage, null);
                e.Handled = true;
            }
            else if (e.Key == Key.Enter)
            {
                SaveEditName();
                // Enter saves but leaves the event unhandled, so it still reaches other handlers.
                e.Handled = false;
            }
        }

        /// <summary>
        /// Runs the edit button command.
        /// </summary>
        /// <param name="obj">Object.</param>
        public void ExEditBtnCommand(object obj)
        {
            MainWindowPageMessages(Constants.VM_CHANGE_UI, EditBtnMessage, null);
        }

        /// <summary>
        /// Runs the save button command.
        /// </summary>
        /// <param name="obj">Object.</param>
        public void ExSaveBtnCommand(object obj)
        {
            SaveEditName();
        }

        /// <summary>
        /// 跳转游戏网页的执行命令
        /// </summary>
        /// <param name="obj">Object.</param>
        public void ExTCGameWebPageJumpCommand(object obj)
        {
            try
            {
                if (Common.Constants.INTERNATIONAL)
                    Process.Start("www.vendor.example/tcgames");
                else
                    Process.Start("www.vendor-cn.example/tcgames");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 刷新二维码的执行命令
        /// </summary>
        /// <param name="param">Parameter.</param>
        public void ExRefreshQrCodeCommand(object param)
        {
            RefreshQrCode();
        }

        /// <summary>
        /// 去下载应用界面的执行命令
        /// </summary>
        /// <param name="param">Parameter.</param>
        public void ExDownloadAppCommand(object param)
        {
            // The download, help and iOS mirror commands all send the same switch command and
            // differ only in the page code passed with it.
            MessagesHandlerEvent(Constants.VM_CHANGE_UI, SwitchActionPageByCode, DownloadAppPageCode);
        }

        /// <summary>
        /// 去连接帮助的执行命令
        /// </summary>
        /// <param name="param">Parameter.</param>
        public void ExConnectHelpCommand(object param)
        {
            MessagesHandlerEvent(Constants.VM_CHANGE_UI, SwitchActionPageByCode, ConnectHelpPageCode);
        }

        /// <summary>
        /// 切换到IOS镜像显示界面的执行命令
        /// </summary>
        /// <param name="param">Parameter.</param>
        public void ExSwitchToIosMirrorCommand(object param)
        {
            MessagesHandlerEvent(Constants.VM_CHANGE_UI, SwitchActionPageByCode, IosMirrorPageCode);
        }

        /// <summary>
        ///  保存编辑好的计算机名字
        /// </summary>
        private void SaveEditName()
        {
            // The order matters. The save message goes out before the name changes, the name is
            // committed, edit mode is left, the QR code is rebuilt with the new name, the name is
            // stored, and only then is a reconnect requested.
            MainWindowPageMessages(Constants.VM_CHANGE_UI, SaveEditNameMessage, null);
            // An empty edit keeps the current name, so PcName never becomes empty through saving.
            // A name of only spaces still gets through.
            if (String.IsNullOrEmpty(PcNameEdit))
            {
                PcNameEdit = PcName;
            }
            PcName = PcNameEdit;
            MainWindowPageMessages(Constants.VM_CHANGE_UI, ShowEditPcNameMessage, null);
            RefreshQrCode();
            ConfigSetting.SetComputerName(PcName);
            //PC名称进行了修改，需要重新连接
            MessagesHandlerEvent(Constants.VM_CHANGE_MOBILE, SysSetConnect, PcName);
        }

        /// <summary>
        /// 刷新计算机二维码
        /// </summary> 
        public void RefreshQrCode()
        {
            // The QR payload carries the PC name, the fixed port 20057, a 1920x1080 size and the
            // APK version, and its address list comes from the current network state. Rebuild it
            // whenever the name or addresses change, or the phone scans stale data.
            var resultVo = new QRCodeResult(PcName, 20057, 1920, 1080, Common.Constants.GetApkVersion());
            var ips = new List<QRCodeResultIps>();
            // GetAllIpAddress returns one '|'-joined string; each piece becomes its own address
            // entry. An empty result still splits into one empty entry, so the list is never
            // empty.
            string[] address = NetUtils.GetAllIpAddress().Split('|');
            foreach (string ip in address)
            {
                ips.Add(new QRCodeResultIps(ip));
            }
            resultVo.addresses = ips;
            // The phone reads this JSON, so the field names on QRCodeResult and QRCodeResultIps
            // are part of the format it scans.
            string content = JsonConvert.SerializeObject(resultVo);
            QRImage = ImageUtils.ByteArrayToBitmapImage(QRCodeUtils.GenerateQrCode(content, true));
        }
    }
}
