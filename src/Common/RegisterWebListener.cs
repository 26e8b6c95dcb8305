/*
 * Registers the running executable as the handler for the custom URL scheme tcds under
 * HKEY_CLASSES_ROOT, so Windows starts it with the clicked link as its argument. StartReg works on
 * a background thread: it checks for an existing non-empty open command and writes the keys when
 * none is found or when forced. A registry exception on that thread sets GET_PERMISSION_EXCEPTION
 * and goes through the UI dispatcher to show a failure window. That flag is shared state, and the
 * check and the write also reset it.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using RenvoTro.Utils;
using RenvoTro.View;

namespace RenvoTro.Common
{
    internal class RegisterWebListener
    {
        /// <summary>
        /// Holds at most one failure window; ShowRegFailedWnd closes any earlier one before it
        /// creates a new one.
        /// </summary>
        private static RegisterProtocolFailedWnd regFailedWnd = null;
        private static string REG_SUBKEY_LEVEL_1 = "tcds";
        private static string REG_SUBKEY_LEVEL_2 = "shell";
        private static string REG_SUBKEY_LEVEL_3 = "open";
        private static string REG_SUBKEY_LEVEL_4 = "command";
        public static bool GET_PERMISSION_EXCEPTION = false;

        public static void StartReg(bool forced)
        {
            (new Thread(() =>
            {
                try
                {
                    Log.Info("Start Reg Protocol.");
                    bool result = IsRegeditUserProtocol();
                    if (forced || !result) Reg();
                    // Logs the result of the check made before Reg, so a fresh registration still
                    // logs false.
                    Log.Info("Are registered: " + result);
                    Log.Info("End Reg Protocol.");
                }
                catch (Exception ex)
                {
                    GET_PERMISSION_EXCEPTION = true;
                    Log.Info("Reg Custom Protocol Error." + ex.Message);
                    // The failure window is a WPF object and must be created on the UI thread, so
                    // the call goes through the application dispatcher and waits for it to finish.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        ShowRegFailedWnd();
                    }));
                }
            }) { Name = "StartReg", IsBackground = true }).Start();
        }

        private static void ShowRegFailedWnd()
        {
            if (regFailedWnd != null) { regFailedWnd.Close(); regFailedWnd = null; }
            regFailedWnd = new RegisterProtocolFailedWnd();
            // When ShowWnd returns false the window is not kept: it is closed and the field is
            // cleared.
            if (!regFailedWnd.ShowWnd()) { regFailedWnd.Close(); regFailedWnd = null; }
        }

        public static bool IsRegeditUserProtocol()
        {
            try
            {
                RegistryKey lv1 = Registry.ClassesRoot;
                if (lv1 != null)
                {
                    // Opening with write access makes a process without rights to change
                    // HKEY_CLASSES_ROOT throw here, and the catch turns that into
                    // GET_PERMISSION_EXCEPTION = true. Reaching the next line clears the flag.
                    RegistryKey lv2 = lv1.OpenSubKey(REG_SUBKEY_LEVEL_1, true);
                    GET_PERMISSION_EXCEPTION = false;
                    if (lv2 != null)
                    {
                        RegistryKey lv3 = lv2.OpenSubKey(REG_SUBKEY_LEVEL_2, true);
                        lv2.Close();
                        if (lv3 != null)
                        {
                            RegistryKey lv4 = lv3.OpenSubKey(REG_SUBKEY_LEVEL_3, true);
                            lv3.Close();
                            if (lv4 != null)
                            {
                                RegistryKey lv5 = lv4.OpenSubKey(REG_SUBKEY_LEVEL_4, true);
                                lv4.Close();
                                object command = lv5?.GetValue("");
                                lv5?.Close();
                                // Only a non-empty default value on the command key counts as
                                // registered. A key tree without a command string returns false
                                // and is rewritten by StartReg.
                                if (!StringUtils.IsNullOrEmpty(command))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                GET_PERMISSION_EXCEPTION = true;
            }
            return false;
        }

        public static void Reg()
        {
            // CreateSubKey opens keys that already exist and creates the rest, so a forced
            // registration overwrites the command in place. Any exception here propagates to the
            // catch in StartReg.
            RegistryKey lv1 = Registry.ClassesRoot.CreateSubKey(REG_SUBKEY_LEVEL_1);
            RegistryKey lv5 = lv1.CreateSubKey(REG_SUBKEY_LEVEL_2
                 + "\\" + REG_SUBKEY_LEVEL_3
                 + "\\" + REG_SUBKEY_LEVEL_4);
            // The empty "URL Protocol" value is what marks the key as a URL scheme for Windows.
            lv1.SetValue("URL Protocol", "");
            string displayPath = Process.GetCurrentProcess().MainModule.FileName;
            // Quoting the path keeps any spaces in it intact, and Windows replaces %1 with the
            // clicked URL, passed as one quoted argument.
            lv5.SetValue("", "\"" + displayPath + "\" \"%1\"");
            lv5.Close();
            lv1.Close();
            GET_PERMISSION_EXCEPTION = false;
        }

        public static void UnReg()
        {
            // This overload throws when the tcds key does not exist, so a caller must allow for a
            // missing registration.
            Registry.ClassesRoot.DeleteSubKeyTree(REG_SUBKEY_LEVEL_1);
        }
    }
}
