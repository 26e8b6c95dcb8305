using System;
using System.Windows;
using RenvoTro.Utils;
using RenvoTro.ViewModel.Check;

namespace RenvoTro
{
    /// <summary>
    /// The program's start: the startup picture, the language, the startup check and the main window.
    /// </summary>
    public partial class App : Application
    {
        private static SplashScreen startupScreen;

        /// <summary>
        /// The startup check, kept so its resources are cleared on exit.
        /// </summary>
        public static Initialization Initialization { get; private set; }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // The startup picture stays until the main window has loaded and calls CloseStartupUI.
            startupScreen = new SplashScreen("Resources/Images/startup.png");
            startupScreen.Show(false);

            // The views take their texts from the dictionary, so it is loaded before any is built.
            LanguageUtils.LoadLanguage();

            Initialization = new Initialization();
            Initialization.StartInit();

            MainWindow mainWindow = new MainWindow();
            mainWindow.Show();
        }

        /// <summary>
        /// Closes the startup picture; later calls do nothing.
        /// </summary>
        public static void CloseStartupUI()
        {
            if (startupScreen != null)
            {
                startupScreen.Close(TimeSpan.Zero);
                startupScreen = null;
            }
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            if (Initialization != null)
            {
                Initialization.ClearResource();
            }
        }
    }
}
