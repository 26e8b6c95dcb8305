using RenvoTro.Common;

namespace RenvoTro.ViewModel
{
    /// <summary>
    /// View model of the web account centre page.
    /// </summary>
    public class WebBrowserPageViewModel : ViewModelBase
    {
        public event MessagesHandler MessagesHandlerEvent;

        public RelayCommand BackCommand { get; set; }

        public WebBrowserPageViewModel()
        {
            BackCommand = new RelayCommand(ExBackCommand);
        }

        public void ExBackCommand(object parm)
        {
            MessagesHandlerEvent((int)SignalID.ChangePage, Constants.V_CHANGE_PAGE, (int)SignalID.GoMain);
        }

        /// <summary>
        /// A page has loaded: the main window updates the login state it shows.
        /// </summary>
        public void OnPageLoaded()
        {
            MessagesHandlerEvent((int)SignalID.ChangePage, Constants.V_LOGINSTATE_CHANGE, WebUserHandler.LoginStatus);
        }
    }
}
