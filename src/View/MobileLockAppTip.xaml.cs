using System.Windows;
using RenvoTro.Resources.Style;

namespace RenvoTro.View
{
    /// <summary>
    /// Tells the user to keep the phone app open and the phone unlocked while it is mirrored.
    /// </summary>
    public partial class MobileLockAppTip : WindowEx
    {
        private readonly Window owner;

        /// <param name="owner">The mirror window the tip is shown over.</param>
        public MobileLockAppTip(Window owner)
        {
            InitializeComponent();
            this.owner = owner;
        }

        /// <summary>
        ///     Shows the tip centred over its owner, or over the screen when the owner is no longer
        ///     shown.
        /// </summary>
        public void ShowWnd()
        {
            // A window that was closed or never shown cannot own another one.
            if (owner != null && owner.IsVisible)
            {
                Owner = owner;
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            Show();
        }

        /// <summary>
        ///     Closes the tip.
        /// </summary>
        public void CloseWnd()
        {
            Close();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }
    }
}
