using System.Windows.Controls;
using RenvoTro.Common;
using RenvoTro.ViewModel;

namespace RenvoTro.View
{
    /// <summary>
    /// The bar on top of a window: home, buy VIP, settings and the user menu.
    /// </summary>
    public partial class WindowFunctionBarView : UserControl
    {
        public WindowFunctionBarView()
        {
            InitializeComponent();
            WindowFunctionBarViewModel windowFunctionBarVM = new WindowFunctionBarViewModel();
            // The view model raises this event without a null check, so it is joined before the
            // view model becomes the DataContext and any command can run.
            windowFunctionBarVM.WindowFunctionBarViewMessages += new ViewModelBase.MessagesHandler(WindowFunctionBarViewMessageHandle);
            DataContext = windowFunctionBarVM;
        }

        /// <summary>
        ///     Hides the home tip and opens or closes the user menu with the bool the message carries.
        /// </summary>
        private void WindowFunctionBarViewMessageHandle(object sender, object model, object obj)
        {
            if ((int)model != (int)MSG.HIDE_HOME_TOOLTIP_POPUP_SHOW)
            {
                return;
            }
            if (DataContext is WindowFunctionBarViewModel windowFunctionBarVM)
            {
                windowFunctionBarVM.HomePopupTip = false;
            }
            UserMenuPopup.IsOpen = obj is bool isOpen && isOpen;
        }
    }
}
