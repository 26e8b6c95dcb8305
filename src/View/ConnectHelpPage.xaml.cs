using System.Windows.Controls;
using RenvoTro.ViewModel;

namespace RenvoTro.View
{
    /// <summary>
    /// The page that explains how a phone connects.
    /// </summary>
    public partial class ConnectHelpPage : Page
    {
        public ConnectHelpPage()
        {
            InitializeComponent();
            DataContext = new ConnectHelpPageViewModel();
        }
    }
}
