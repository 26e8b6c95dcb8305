/*
 * Opens a URL in a web browser and lists the browsers installed on Windows. OpenDefaultBrowserUrl
 * is the hub: it tries the browser chosen in the software's settings, then the handler registered
 * for http links, then Firefox, Chrome and Internet Explorer in turn, and finally lets the shell
 * open the URL itself. The Edge and 360 openers fall back to it when their lookup fails.
 * GetBrowsers reads the registry's start-menu browser list and returns it with a Default entry
 * first and an Edge entry last.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using RenvoTro.Common;
using RenvoTro.Model;

namespace RenvoTro.Utils
{
    public class BrowserUtils
    {
        /// <summary>
        /// Registry App Paths key, appended to a hive name; its default value holds the
        /// executable's full path.
        /// </summary>
        private const string MSEdgeAppKey = @"\Software\Microsoft\Windows\CurrentVersion\App Paths\msedge.exe";
        private const string Chrome360AppKey = @"\Software\Microsoft\Windows\CurrentVersion\App Paths\360chrome.exe";

        /// <summary>
        /// 打开默认浏览器
        /// </summary>
        /// <param name="url">url</param>
        public static void OpenDefaultBrowserUrl(string url)
        {
            try
            {
                try
                {
                    // A configured browser other than the software's default value is started
                    // directly and ends the method. If starting it throws, the error is logged and
                    // the registry lookup below runs instead.
                    if (!Constants.USE_BROWSER.Equals(Constants.SOFT_DEFAULT_BROWSER))
                    {
                        Process.Start(Constants.USE_BROWSER, url);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("Failed to open the address using the default browser set by the software. " + ex.ToString());
                }

                // The default value of this key is the command line registered for http links.
                RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"http\shell\open\command\");
                // 针对老版本win系统处理
                if (null != key)
                {
                    // Taking the executable from the command line assumes it starts with a quote.
                    // Example: for "C:\b.exe" %1 the ".exe" index is 5, so Substring(1, 8) gives
                    // C:\b.exe, dropping the quotes and the arguments.
                    string path = key.GetValue("").ToString();
                    key.Close();
                    var fileExIndex = path.IndexOf(".exe", StringComparison.Ordinal);
                    if (fileExIndex == -1)
                    {
                        fileExIndex = path.IndexOf(".EXE", StringComparison.Ordinal);
                    }

                    // Process.Start returns null when it starts no new process, for example when a
                    // running browser takes the URL. That case counts as failure and falls back to
                    // IE, then to the shell.
                    if (null == Process.Start(path.Substring(1, fileExIndex + 3), url))
                    {
                        // 原来的浏览器没有打开或者在打开IE浏览器中遇到异常。
                        if (!OpenIEBrowserUrl(url))
                            Process.Start(url);
                    }
                }
                else
                {
                    // With no http handler key, each browser is tried in turn until one reports
                    // success.
                    if (!OpenFireFoxBrowserUrl(url))
                    {
                        if (!OpenGoogleBrowserUrl(url))
                        {
                            if (!OpenIEBrowserUrl(url))
                                Process.Start(url);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception after the configured-browser attempt, including a failed
                // Process.Start, ends in the same IE-then-shell fallback.
                Log.Error("OpenDefaultBrowserUrl - Error. " + e);
                if (!OpenIEBrowserUrl(url))
                    Process.Start(url);
            }
        }

        /// <summary>
        /// 打开默认浏览器
        /// </summary>
        /// <param name="url">url</param>
        public static bool OpenIEBrowserUrl(string url)
        {
            try
            {
                // First lets the shell resolve iexplore.exe by name; the fixed paths below are
                // tried only if that throws.
                Process.Start("iexplore.exe", url);
                return true;
            }
            catch (Exception pe)
            {
                Log.Error("OpenIEBrowserUrl - Error. " + pe);

                try
                {
                    // 解决IE9浏览器Process.Start("iexplorer.exe");无法打开放问主页问题。
                    var systemIE = @"C:\Program Files\Internet Explorer\iexplore.exe";
                    // The 64-bit Program Files path is tried first, then the 32-bit one. Both
                    // start IE without the shell and without a console window.
                    if (File.Exists(systemIE))
                    {
                        Process.Start(new ProcessStartInfo
                        {
                            FileName = systemIE,
                            Arguments = url,
                            UseShellExecute = false,
                            CreateNoWindow = true
                        });
                        return true;
                    }

                    systemIE = @"C:\Program Files (x86)\Internet Explorer\iexplore.exe";
                    if (File.Exists(systemIE))
                    {
                        Process.Start(new ProcessStartInfo
                        {
                            FileName = systemIE,
                            Arguments = url,
                            UseShellExecute = false,
                            CreateNoWindow = true
                        });
                        return true;
                    }

                    // Throwing here sends the not-installed case into the catch below, where it is
                    // logged and the method returns false.
                    throw new Exception("系统未安装IE浏览器");
                }
                catch (Exception e)
                {
                    Log.Error("OpenIEBrowserUrl - Error. " + e);
                }
            }

            return false;
        }

        /// <summary>
        /// 打开Google浏览器
        /// </summary>
        /// <param name="url">url</param>
        public static bool OpenGoogleBrowserUrl(string url)
        {
            try
            {
                // Started by executable name only, so this works only if the shell can resolve
                // chrome.exe. A null return or an exception gives false.
                if (null == Process.Start("chrome.exe", url))
                {
                    return false;
                }
                return true;
            }
            catch (Exception pe)
            {
                Log.Error("OpenGoogleBrowserUrl - Error. " + pe);
            }

            return false;
        }

        /// <summary>
        /// 打开FireFox浏览器
        /// </summary>
        /// <param name="url">url</param>
        public static bool OpenFireFoxBrowserUrl(string url)
        {
            try
            {
                if (null == Process.Start("firefox.exe", url))
                {
                    return false;
                }
                return true;
            }
            catch (Exception pe)
            {
                // Failure here is logged at info level, unlike the other openers.
                Log.Info("OpenFireFoxBrowserUrl - Error. " + pe);
            }

            return false;
        }

        public static void OpenMSEdgeBrowserUrl(string url)
        {
            try
            {
                // The machine-wide registration is read first, and the current user's only when
                // the machine key is absent. GetValue returns null for a missing key, so the cast
                // yields null.
                String path = (string)(Registry.GetValue("HKEY_LOCAL_MACHINE" + MSEdgeAppKey, "", null) ??
                                       Registry.GetValue("HKEY_CURRENT_USER" + MSEdgeAppKey, "", null));
                if (string.IsNullOrWhiteSpace(path))
                {
                    // A missing or blank path, or any exception below, hands the URL to
                    // OpenDefaultBrowserUrl.
                    OpenDefaultBrowserUrl(url);
                    return;
                }

                Process.Start(path, url);
            }
            catch
            {
                OpenDefaultBrowserUrl(url);
            }
        }

        public static void OpenChrome360BrowserUrl(string url)
        {
            try
            {
                // Same lookup order and fallbacks as OpenMSEdgeBrowserUrl, for the 360 Chrome App
                // Paths key.
                String path = (string)(Registry.GetValue("HKEY_LOCAL_MACHINE" + Chrome360AppKey, "", null) ??
                                       Registry.GetValue("HKEY_CURRENT_USER" + Chrome360AppKey, "", null));
                if (string.IsNullOrWhiteSpace(path))
                {
                    OpenDefaultBrowserUrl(url);
                    return;
                }

                Process.Start(path, url);
            }
            catch
            {
                OpenDefaultBrowserUrl(url);
            }
        }

        public static ObservableCollection<InstalledBrowser> GetBrowsers()
        {
            // The Default entry is always first, so the list is never empty even when the registry
            // read fails.
            ObservableCollection<InstalledBrowser> browsers =
                new ObservableCollection<InstalledBrowser> { new InstalledBrowser { Name = "Default", Path = "default" } };

            try
            {

                // The WOW6432Node view is preferred, and the native key is used only when it is
                // absent. If neither exists, subKey is null, the exception lands in the catch, and
                // only the Default entry is returned.
                var subKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Clients\StartMenuInternet");
                if (subKey == null)
                    subKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Clients\StartMenuInternet");
                var browserKeys = subKey.GetSubKeyNames();
                for (int i = 0; i < browserKeys.Length; i++)
                {
                    InstalledBrowser browser = new InstalledBrowser();

                    var browserKey = subKey.OpenSubKey(browserKeys[i]);
                    // The browser key's default value is its display name.
                    browser.Name = (string)browserKey.GetValue(null);

                    var key = browserKey.OpenSubKey(@"shell\open\command");
                    // Surrounding quotes are trimmed from the open command; any arguments after
                    // the closing quote stay in Path.
                    browser.Path = key.GetValue(null).ToString().TrimStart('"').TrimEnd('"');
                    key.Close();
                    browserKey.Close();

                    browsers.Add(browser);
                }
                subKey.Close();

                // 获取Edge浏览器
                InstalledBrowser edgeBrowser = GetEdgeBrowser();
                // Edge is appended after the registry entries. An exception inside the loop skips
                // it but keeps the entries already added.
                if (edgeBrowser != null)
                {
                    browsers.Add(edgeBrowser);
                }
            }
            catch (Exception ne)
            {
                Log.Error("Failed to read the browser installed on the computer. " + ne);
            }

            return browsers;
        }

        /// <summary>
        /// Detects the Store Edge package for the current user and returns an entry with an empty
        /// Path. Returns null when the key, its PackageFullName value or the pattern is missing, or
        /// when any read throws.
        /// </summary>
        private static InstalledBrowser GetEdgeBrowser()
        {
            try
            {
                var key = Registry.CurrentUser.OpenSubKey(
                    @"SOFTWARE\Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\AppModel\SystemAppData\Microsoft.MicrosoftEdge_8wekyb3d8bbwe\Schemas"
                );
                if (key != null)
                {
                    string packageName = key.GetValue("PackageFullName").ToString();
                    key.Close();
                    // The pattern succeeds when the name contains a digit or a dot followed by a
                    // digit, as in a version part.
                    if (Regex.Match(packageName,
                                    @"(((([0-9.])\d)+){1})").Success)
                    {
                        return new InstalledBrowser
                        {
                            Name = "MicrosoftEdge",
                            Path = ""
                        };
                    }
                }

            }
            catch (Exception)
            {
                //ignore
            }
            return null;
        }
    }
}
