/*
 * Reports the primary screen's work area size, excluding the taskbar, in device-independent units.
 */
using System.Windows;

namespace RenvoTro.Utils
{
    public class WindowUtils
    {
        public static double GetWorkAreaWidth()
        {
            return SystemParameters.WorkArea.Width;
        }

        public static double GetWorkAreaHeight()
        {
            return SystemParameters.WorkArea.Height;
        }
    }
}
