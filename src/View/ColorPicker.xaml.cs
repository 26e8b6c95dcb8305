using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using RenvoTro.Common;

namespace RenvoTro.View
{
    /// <summary>
    /// Picks the watermark colour from a few swatches; the chosen colour is shown beside them.
    /// </summary>
    public partial class ColorPicker : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The chosen colour. The brush is never replaced and never frozen, so its Color can be set
        /// from outside and the preview follows.
        /// </summary>
        public SolidColorBrush SelectColor { get; private set; } = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Constants.WATERMARK_DEF_COLOR));

        public ColorPicker()
        {
            InitializeComponent();
            PreviewBorder.Background = SelectColor;
        }

        /// <summary>
        ///     Takes the colour of the clicked swatch and tells the listeners.
        /// </summary>
        private void Swatch_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as Button)?.Content is Rectangle swatch && swatch.Fill is SolidColorBrush brush)
            {
                SelectColor.Color = brush.Color;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectColor)));
            }
        }
    }
}
