using System.Windows;
using RenvoTro.Utils;

namespace RenvoTro.View
{
    /// <summary>
    /// Shows message windows over the window the user is working in.
    /// </summary>
    public class MessageWindowManager
    {
        private static MainWindow mainWindow;

        public MessageWindowManager(MainWindow mainWindow)
        {
            MessageWindowManager.mainWindow = mainWindow;
        }

        /// <summary>
        /// Shows a small tip centred over the window that last had focus (the main window when none
        /// did).
        /// </summary>
        /// <param name="isModal">Whether the call waits until the tip is closed.</param>
        /// <param name="title">Title of the tip.</param>
        /// <param name="msgKey">Language key of the message.</param>
        /// <param name="btnKey">Language key of the button text.</param>
        public static void ShowMiniSimpleTip(bool isModal, string title, string msgKey, string btnKey)
        {
            MiniSimpleTipWnd tipWnd = new MiniSimpleTipWnd(title, LanguageUtils.GetLanguageStr(msgKey), LanguageUtils.GetLanguageStr(btnKey));
            // The tip goes over the window the user works in; a hidden or closed one is passed
            // over for the main window, and with neither visible the tip is centred on the screen.
            Window owner = null;
            if (mainWindow != null)
            {
                if (mainWindow.ShowMsgWnd != null && mainWindow.ShowMsgWnd.IsVisible)
                {
                    owner = mainWindow.ShowMsgWnd;
                }
                else if (mainWindow.IsVisible)
                {
                    owner = mainWindow;
                }
            }
            if (owner != null)
            {
                tipWnd.Owner = owner;
                tipWnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                tipWnd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            if (isModal)
            {
                tipWnd.ShowDialog();
            }
            else
            {
                tipWnd.Show();
            }
        }
    }
}
