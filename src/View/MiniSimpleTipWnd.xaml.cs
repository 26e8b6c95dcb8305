using System.Windows;
using RenvoTro.Resources.Style;

namespace RenvoTro.View
{
    /// <summary>
    /// A small tip: a title, a message and one button that closes it.
    /// </summary>
    public partial class MiniSimpleTipWnd : WindowEx
    {
        /// <param name="title">Title of the tip.</param>
        /// <param name="message">Text of the tip.</param>
        /// <param name="btnText">Text of the closing button.</param>
        public MiniSimpleTipWnd(string title, string message, string btnText)
        {
            InitializeComponent();
            Title = title;
            TitleText.Text = title;
            MessageText.Text = message;
            TipBtn.Content = btnText;
        }

        private void TipBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
