/*
 * Turns tray-icon clicks into messages for whatever handles MessagesHandlerEvent, each tagged with
 * the notify-icon source and the value true. Left and double clicks both ask for the main window
 * to be shown, and the exit command asks for the application to exit.
 */
using RenvoTro.Common;

namespace RenvoTro.ViewModel
{
    public class NotifyIconViewModel : ViewModelBase
    {
        #region Attribute
        /// <summary>
        /// Raised without a null check, so a handler must be attached before any command runs.
        /// </summary>
        public event MessagesHandler MessagesHandlerEvent;
        #endregion

        #region Command
        public RelayCommand LeftClickCommand { get; set; }
        public RelayCommand DoubleClickCommand { get; set; }
        public RelayCommand ExitApplicationCommand { get; set; }
        #endregion
        public NotifyIconViewModel()
        {
            LeftClickCommand = new RelayCommand(ExLeftClickCommand);
            DoubleClickCommand = new RelayCommand(ExDoubleClickCommand);
            ExitApplicationCommand = new RelayCommand(ExExitApplicationCommand);
        }
        #region Command Action

        public void ExLeftClickCommand(object parm)
        {
            MessagesHandlerEvent((int)MessageSource.ViewModelNotifyIcon,
                                (int)MessageType.ShowMainWindow,
                                true);
        }
        /// <summary>
        /// Sends the same message as a left click, so either gesture brings the main window back.
        /// </summary>
        public void ExDoubleClickCommand(object parm)
        {
            MessagesHandlerEvent((int)MessageSource.ViewModelNotifyIcon,
                                (int)MessageType.ShowMainWindow,
                                true);
        }
        public void ExExitApplicationCommand(object parm)
        {
            MessagesHandlerEvent((int)MessageSource.ViewModelNotifyIcon,
                                (int)MessageType.ExitApplication,
                                true);
        }
        #endregion
    }
}
