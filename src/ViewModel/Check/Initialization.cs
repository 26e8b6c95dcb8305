/*
 * Keeps the updater tools current and runs the update check in the background. StartInit launches
 * a thread that copies the installer and the update-check executable from the bin folder into the
 * update folder when they are missing or older there. The thread then runs the checker and stores
 * its exit code in VersionState. ManualUpdate runs the checker in update mode on its own thread,
 * and ClearResource aborts the check thread if it is still running.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using RenvoTro.Common;
using RenvoTro.Utils;

namespace RenvoTro.ViewModel.Check
{
    public class Initialization
    {
        /// <summary>
        /// Kept so ClearResource can abort the check thread; threads started by ManualUpdate are
        /// not stored here.
        /// </summary>
        private Thread threadCheckVersionUpdate = null;

        /// <summary>
        /// Starts at -1. The check thread overwrites it with the checker's exit code, or with -2 if
        /// the thread throws.
        /// </summary>
        public int VersionState { get; set; } = -1;

        /**
         * 启动检查程序 
         */
        public void StartInit()
        {
            RunThreadOfCheckVersionUpdate();
        }

        /*
        * 该线程用来检查软件版本更新
        */
        private void RunThreadOfCheckVersionUpdate()
        {
            threadCheckVersionUpdate = new Thread(() =>
            {
                try
                {
                    // The folder is created first because File.Copy does not create missing
                    // folders.
                    if (!Directory.Exists(Constants.EXE_UPDATE_PATH))
                    {
                        Directory.CreateDirectory(Constants.EXE_UPDATE_PATH);
                    }

                    // Installer exe
                    String installerExeOri = Environment.CurrentDirectory + Path.DirectorySeparatorChar + "bin" + Path.DirectorySeparatorChar + "DortanexInstaller.exe";
                    // Source paths are built from Environment.CurrentDirectory, so the working
                    // directory must be the application folder.
                    String installerExeDest = Constants.INSTALLER_EXE;

                    // A missing destination is copied outright; an existing one is replaced only
                    // when the bin copy has a newer version.
                    if (!File.Exists(installerExeDest))
                    {
                        File.Copy(installerExeOri, installerExeDest, true);
                    }
                    else
                    {
                        var installerExeOriVersion = FileVersionInfo.GetVersionInfo(installerExeOri);
                        String installerExeOriVersionStr = string.Format("{0}.{1}.{2}.{3}", installerExeOriVersion.FileMajorPart, installerExeOriVersion.FileMinorPart, installerExeOriVersion.FileBuildPart, installerExeOriVersion.FilePrivatePart);
                        var installerExeDestVersion = FileVersionInfo.GetVersionInfo(installerExeDest);
                        String installerExeDestVersionStr = string.Format("{0}.{1}.{2}.{3}", installerExeDestVersion.FileMajorPart, installerExeDestVersion.FileMinorPart, installerExeDestVersion.FileBuildPart, installerExeDestVersion.FilePrivatePart);

                        System.Version installerOriVersion = new System.Version(installerExeOriVersionStr);
                        System.Version installerDestVersion = new System.Version(installerExeDestVersionStr);
                        if (installerOriVersion > installerDestVersion)
                        {
                            File.Copy(installerExeOri, installerExeDest, true);
                        }
                    }


                    // Update exe
                    String updateExeOri = Environment.CurrentDirectory + Path.DirectorySeparatorChar + "bin" + Path.DirectorySeparatorChar + "DortanexCheckUpdate.exe";
                    String updateExeDest = Constants.UPDATE_EXE;

                    // Same copy rule as for the installer, applied to the update checker.
                    if (!File.Exists(updateExeDest))
                    {
                        File.Copy(updateExeOri, updateExeDest, true);
                    }
                    else
                    {
                        var updateExeOriVersion = FileVersionInfo.GetVersionInfo(updateExeOri);
                        String updateExeOriVersionStr = string.Format("{0}.{1}.{2}.{3}", updateExeOriVersion.FileMajorPart, updateExeOriVersion.FileMinorPart, updateExeOriVersion.FileBuildPart, updateExeOriVersion.FilePrivatePart);
                        var updateExeDestVersion = FileVersionInfo.GetVersionInfo(updateExeDest);
                        String updateExeDestVersionStr = string.Format("{0}.{1}.{2}.{3}", updateExeDestVersion.FileMajorPart, updateExeDestVersion.FileMinorPart, updateExeDestVersion.FileBuildPart, updateExeDestVersion.FilePrivatePart);

                        System.Version updateOriVersion = new System.Version(updateExeOriVersionStr);
                        System.Version updateDestVersion = new System.Version(updateExeDestVersionStr);
                        if (updateOriVersion > updateDestVersion)
                        {
                            File.Copy(updateExeOri, updateExeDest, true);
                        }
                    }
                    //检查是否需要联网升级

                    string autoUpdateParams = "\"" + updateExeDest + "\" -p 24 -c -a \""
                        + Environment.CurrentDirectory + "\"";
                    // The executable and the working folder are wrapped in quotes so paths with
                    // spaces stay single arguments.
                    Log.Debug("AutoUpdate send command: " + autoUpdateParams);
                    // Runs the checker and waits for its exit code through CommandUtils.
                    int result = CommandUtils.ProcessInfoReturnValue(autoUpdateParams);

                    // -121 is only logged as a critical upgrade. Codes from -1 to -99 are logged
                    // and shown to the user in a message box. All other codes are only logged
                    // below.
                    if (result == -121)
                    {
                        Log.Warning("AutoUpdate critical upgrade. retureVaule " + result);
                    }
                    else if ((result < 0) && (result > -100))
                    {
                        Log.Warning("AutoUpdate invalid. retureVaule " + result);
                        string appName = LanguageUtils.GetLanguageStr("software.name");
                        // International builds take the message box title from a constant instead
                        // of the language file.
                        if (Constants.INTERNATIONAL)
                        {
                            appName = Constants.SOFT_INTERNATIONAL_NAME;
                        }
                        MessageBox.Show(
                             LanguageUtils.GetLanguageStr("software.update.check.failed"),
                             appName
                            );
                    }

                    // Every code, including error codes, is stored before UpdateSoftwareFlag runs.
                    VersionState = result;
                    UpdateSoftwareFlag();

                    Log.Info("AutoUpdate execute process. retureVaule " + result);
                }
                catch (Exception e)
                {
                    Log.Warning("Run check update thread Exception:  " + e.ToString());
                    // Any exception, such as a missing bin executable, ends the thread with
                    // VersionState -2 and no message box.
                    VersionState = -2;
                }
            })
            {
                // A background thread does not keep the process alive at exit.
                Name = "Check_Update",
                IsBackground = true,
            };

            threadCheckVersionUpdate.Start();
        } 

        public void ClearResource()
        {
            try
            {
                // Abort is issued only while the thread is alive. The field is cleared in finally
                // either way, so a later call does nothing.
                if ((threadCheckVersionUpdate != null) && (threadCheckVersionUpdate.IsAlive))
                {
                    Log.Info("clear threadCheckVersionUpdate.Abort...");
                    threadCheckVersionUpdate.Abort();
                }
            }
            catch (Exception e)
            {
                Log.Error("Abort threadCheckVersionUpdate: " + e.ToString());
            }
            finally
            {
                threadCheckVersionUpdate = null;
            }
        }

        /*
        * 手动升级, 目前设置界面的快速升级按钮调用
        */
        public void ManualUpdate()
        {
            // Each call starts a new, untracked background thread, so calls can overlap and
            // ClearResource cannot stop them.
            new Thread(() =>
            {
                String path = Constants.UPDATE_EXE;
                Log.Info("Path==>" + path);
                // Unlike the startup check, this passes a product info file, Constants.PRODUCT_ID
                // and -u. The same command line is logged after the process returns.
                int result = CommandUtils.ProcessInfoReturnValue("\"" + path + "\" -i resource\\product_info_tg.txt -p "
                    + Constants.PRODUCT_ID + " -u -a \"" + Environment.CurrentDirectory + "\"");

                Log.Info("\"" + path + "\" -i resource\\product_info_tg.txt -p "
                    + Constants.PRODUCT_ID + " -u -a \"" + Environment.CurrentDirectory + "\"" + "");
                Log.Info("ManualUpdate execute process. retureVaule " + result);
            })
            {
                Name = "Check_Update",
                IsBackground = true,
            }.Start();
        }

        public void UpdateSoftwareFlag()
        {
            // Dispatcher.Invoke is synchronous, so the calling thread waits until the UI thread
            // has run the delegate, which reads VersionState.
            Application.Current.Dispatcher.Invoke(() =>
            {
                int state = VersionState;
            });
        }
    }
}
