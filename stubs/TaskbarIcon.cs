// Stand-in for the Hardcodet.NotifyIcon.Wpf package (a WPF tray icon), which no registry here serves.
// It holds only the members RenvoTro uses and hands the real work on to WinForms' NotifyIcon.
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using Forms = System.Windows.Forms;

[assembly: XmlnsDefinition("http://www.hardcodet.net/taskbar", "Hardcodet.Wpf.TaskbarNotification")]

namespace Hardcodet.Wpf.TaskbarNotification
{
    public enum BalloonIcon { None, Info, Warning, Error }

    public class TaskbarIcon : FrameworkElement, IDisposable
    {
        public static readonly DependencyProperty LeftClickCommandProperty =
            DependencyProperty.Register("LeftClickCommand", typeof(ICommand), typeof(TaskbarIcon));
        public static readonly DependencyProperty DoubleClickCommandProperty =
            DependencyProperty.Register("DoubleClickCommand", typeof(ICommand), typeof(TaskbarIcon));

        private readonly Forms.NotifyIcon notifyIcon = new Forms.NotifyIcon();

        public ICommand LeftClickCommand
        {
            get { return (ICommand)GetValue(LeftClickCommandProperty); }
            set { SetValue(LeftClickCommandProperty, value); }
        }

        public ICommand DoubleClickCommand
        {
            get { return (ICommand)GetValue(DoubleClickCommandProperty); }
            set { SetValue(DoubleClickCommandProperty, value); }
        }

        public TaskbarIcon()
        {
            string exe = Assembly.GetEntryAssembly()?.Location;
            // Hardcodet takes the icon from IconSource; this stub always uses the program file's
            // icon.
            notifyIcon.Icon = exe == null ? System.Drawing.SystemIcons.Application : System.Drawing.Icon.ExtractAssociatedIcon(exe);
            notifyIcon.MouseClick += (s, e) =>
            {
                // Runs at once, so a double click also runs LeftClickCommand; Hardcodet delays it
                // by the double-click time and drops it on a double click.
                if (e.Button == Forms.MouseButtons.Left) Run(LeftClickCommand);
                else if (e.Button == Forms.MouseButtons.Right && ContextMenu != null)
                {
                    ContextMenu.DataContext = DataContext;
                    ContextMenu.Placement = PlacementMode.MousePoint;
                    ContextMenu.IsOpen = true;
                }
            };
            notifyIcon.MouseDoubleClick += (s, e) => Run(DoubleClickCommand);
            notifyIcon.Visible = true;
        }

        private static void Run(ICommand command)
        {
            if (command != null && command.CanExecute(null)) command.Execute(null);
        }

        public void ShowBalloonTip(string title, string message, BalloonIcon symbol)
        {
            notifyIcon.ShowBalloonTip(3000, title, message, (Forms.ToolTipIcon)Enum.Parse(typeof(Forms.ToolTipIcon), symbol.ToString()));
        }

        public void Dispose()
        {
            notifyIcon.Visible = false;
            notifyIcon.Dispose();
        }
    }
}
