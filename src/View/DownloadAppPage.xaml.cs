using System.Windows.Controls;
using RenvoTro.ViewModel;

namespace RenvoTro.View
{
    /// <summary>
    /// The page that tells where to download the phone app.
    /// </summary>
    public partial class DownloadAppPage : Page
    {
        public DownloadAppPage()
        {
            InitializeComponent();
            DataContext = new DownloadAppPageViewModel();
        }
    }
}
