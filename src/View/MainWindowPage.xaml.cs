using System.Windows;
using System.Windows.Controls;
using RenvoTro.Common;
using RenvoTro.ViewModel;

namespace RenvoTro.View
{
    /// <summary>
    /// The main page: the PC name, the QR code the phone scans and the links to the other pages.
    /// </summary>
    public partial class MainWindowPage : Page
    {
        private readonly MainWindowPageViewModel mainWindowPageViewModel = new MainWindowPageViewModel();

        public MainWindowPage()
        {
            InitializeComponent();
            DataContext = mainWindowPageViewModel;
            // The view model raises its page messages without a null check, so the handler is
            // attached before any command can run.
            mainWindowPageViewModel.MainWindowPageMessages += MainWindowPageMessageHandle;
            PcNameText.MouseLeftButtonDown += mainWindowPageViewModel.DoubleClickEditNameCommand;
            PcNameEditBox.KeyDown += mainWindowPageViewModel.ExecuteEditBoxKeyDownCommand;
        }

        /// <summary>
        /// Switches the PC name between showing and editing, as the view model asks.
        /// </summary>
        void MainWindowPageMessageHandle(object sender, object model, object obj)
        {
            switch ((int)model)
            {
                // Enters edit mode: the edit box replaces the name and gets focus with all of its
                // text selected, so typing overwrites the current name.
                case Constants.V_OPEN_EDITBOX:
                    PcNameText.Visibility = Visibility.Collapsed;
                    PcNameEditBox.Visibility = Visibility.Visible;
                    EditBtn.Visibility = Visibility.Collapsed;
                    SaveBtn.Visibility = Visibility.Visible;
                    PcNameEditBox.Focus();
                    PcNameEditBox.SelectAll();
                    break;
                case Constants.V_CLOSE_EDITBOX:
                    PcNameText.Visibility = Visibility.Visible;
                    PcNameEditBox.Visibility = Visibility.Collapsed;
                    EditBtn.Visibility = Visibility.Visible;
                    SaveBtn.Visibility = Visibility.Collapsed;
                    break;
                // The edit box is bound one way, so the typed text reaches the view model only here.
                case Constants.V_REFRESH_EDITBOX:
                    mainWindowPageViewModel.PcNameEdit = PcNameEditBox.Text;
                    break;
            }
        }
    }
}
