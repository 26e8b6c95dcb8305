using System;
using System.Diagnostics;

namespace RenvoTro.Utils
{
    public class CommandUtils
    {
        /// <summary>
        /// Runs a command line of the form "exe" args, waits for it and returns its exit code; -1 when it cannot be started.
        /// </summary>
        public static int ProcessInfoReturnValue(string commandLine)
        {
            string exe = commandLine.Trim();
            string args = "";
            int end = exe.StartsWith("\"") ? exe.IndexOf('"', 1) : exe.IndexOf(' ');
            if (end > 0)
            {
                args = exe.Substring(end + 1).Trim();
                exe = exe.Substring(0, end).Trim('"');
            }
            var info = new ProcessStartInfo(exe, args)
            {
                UseShellExecute = false,
                CreateNoWindow = true
            };
            try
            {
                using (Process process = Process.Start(info))
                {
                    process.WaitForExit();
                    return process.ExitCode;
                }
            }
            catch (Exception e)
            {
                Log.Error("Run command failed: " + commandLine + " ", e);
            }
            return -1;
        }
    }
}
