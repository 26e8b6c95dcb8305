using System.Windows;

// The default styles of the custom controls (Themes/Generic.xaml) live in this assembly.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace RenvoTro.Resources.Style
{
    /// <summary>
    /// The window of the client: its default template (Themes/Generic.xaml) shows the function bar
    /// above the window's content.
    /// </summary>
    public class WindowEx : Window
    {
        /// <summary>
        /// The bar shown above the content; none when null.
        /// </summary>
        public static readonly DependencyProperty FunctionBarProperty =
            DependencyProperty.Register("FunctionBar", typeof(FrameworkElement), typeof(WindowEx), new PropertyMetadata(null));

        static WindowEx()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WindowEx), new FrameworkPropertyMetadata(typeof(WindowEx)));
        }

        public FrameworkElement FunctionBar
        {
            get { return (FrameworkElement)GetValue(FunctionBarProperty); }
            set { SetValue(FunctionBarProperty, value); }
        }
    }
}
