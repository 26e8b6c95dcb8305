using System.Windows.Controls;

namespace RenvoTro.Resources.Style
{
    /// <summary>
    /// The button of the client; it keeps the look of a plain button.
    /// </summary>
    public class ButtonEx : Button
    {
    }
}
