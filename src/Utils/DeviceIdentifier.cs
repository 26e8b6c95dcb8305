using System;
using System.Management;
using System.Text;
using Microsoft.Win32;

namespace RenvoTro.Utils
{
    /// <summary>
    /// This PC's id: {machine guid}_MD5 of its hardware ids, in capitals.
    /// </summary>
    public class DeviceIdentifier
    {
        public static string Value()
        {
            string guid = "";
            try
            {
                using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
                {
                    guid = key?.GetValue("MachineGuid")?.ToString() ?? "";
                }
            }
            catch (Exception e)
            {
                Log.Error("Read machine guid failed. ", e);
            }
            var ids = new StringBuilder();
            ids.Append(Wmi("Win32_Processor", "ProcessorId"));
            ids.Append(Wmi("Win32_BaseBoard", "SerialNumber"));
            ids.Append(Wmi("Win32_BIOS", "SerialNumber"));
            ids.Append(Wmi("Win32_DiskDrive", "SerialNumber"));
            return "{" + guid.ToUpper() + "}_" + DesUtils.generateMd5Str(ids.ToString()).ToUpper();
        }

        private static string Wmi(string wmiClass, string property)
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT " + property + " FROM " + wmiClass))
                {
                    foreach (ManagementBaseObject obj in searcher.Get())
                    {
                        object value = obj[property];
                        if (value != null)
                        {
                            return value.ToString().Trim();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("Read " + wmiClass + "." + property + " failed. ", e);
            }
            return "";
        }
    }
}
