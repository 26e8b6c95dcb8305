using System.Windows;
using RenvoTro.Common;
using RenvoTro.Resources.Style;

namespace RenvoTro.View
{
    /// <summary>
    /// Tells the user that registering the web protocol failed and that the program has to run as
    /// administrator; offers to try again.
    /// </summary>
    public partial class RegisterProtocolFailedWnd : WindowEx
    {
        public RegisterProtocolFailedWnd()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the window while the last registry access failed for lack of rights.
        /// </summary>
        /// <returns>Whether the window is shown.</returns>
        public bool ShowWnd()
        {
            if (!RegisterWebListener.GET_PERMISSION_EXCEPTION)
            {
                return false;
            }
            Show();
            return true;
        }

        /// <summary>
        /// Registers again, rewriting the keys; a new failure shows a new window.
        /// </summary>
        private void RetryBtn_Click(object sender, RoutedEventArgs e)
        {
            RegisterWebListener.StartReg(true);
            Close();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
