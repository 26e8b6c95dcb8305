using RenvoTro.Common;
using RenvoTro.Utils;

namespace RenvoTro.ViewModel
{
    /// <summary>
    /// View model of the page that explains how a phone connects.
    /// </summary>
    public class ConnectHelpPageViewModel : ViewModelBase
    {
        private string _supportTitle;
        private string _supportText;

        public event MessagesHandler MessagesHandlerEvent;

        public RelayCommand BackCommand { get; set; }

        /// <summary>
        /// Read from the language dictionary on first use; set to null after a language change, it
        /// reloads.
        /// </summary>
        public string SupportTitle
        {
            get { return _supportTitle ?? (_supportTitle = LanguageUtils.GetLanguageStr("software.connect.help.page.support.title")); }
            set
            {
                _supportTitle = value;
                OnPropertyChanged();
            }
        }

        public string SupportText
        {
            get { return _supportText ?? (_supportText = LanguageUtils.GetLanguageStr("software.connect.help.page.support.text")); }
            set
            {
                _supportText = value;
                OnPropertyChanged();
            }
        }

        public ConnectHelpPageViewModel()
        {
            BackCommand = new RelayCommand(ExBackCommand);
        }

        public void ExBackCommand(object parm)
        {
            MessagesHandlerEvent((int)SignalID.ChangePage, Constants.V_CHANGE_PAGE, (int)SignalID.GoMain);
        }
    }
}
