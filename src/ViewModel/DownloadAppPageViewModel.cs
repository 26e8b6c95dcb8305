using RenvoTro.Common;
using RenvoTro.Utils;

namespace RenvoTro.ViewModel
{
    /// <summary>
    /// View model of the page that tells where to download the phone app.
    /// </summary>
    public class DownloadAppPageViewModel : ViewModelBase
    {
        private string _officialUrl;

        public event MessagesHandler MessagesHandlerEvent;

        public RelayCommand BackCommand { get; set; }

        /// <summary>
        /// Read from the language dictionary on first use; set to null after a language change, it
        /// reloads.
        /// </summary>
        public string OfficialUrl
        {
            get { return _officialUrl ?? (_officialUrl = LanguageUtils.GetLanguageStr("software.download.page.offical.url")); }
            set
            {
                _officialUrl = value;
                OnPropertyChanged();
            }
        }

        public DownloadAppPageViewModel()
        {
            BackCommand = new RelayCommand(ExBackCommand);
        }

        public void ExBackCommand(object parm)
        {
            MessagesHandlerEvent((int)SignalID.ChangePage, Constants.V_CHANGE_PAGE, (int)SignalID.GoMain);
        }
    }
}
