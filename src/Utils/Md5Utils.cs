using System;

namespace RenvoTro.Utils
{
    public class Md5Utils
    {
        /// <summary>
        /// Checks that MD5 can be computed here (a FIPS-only system refuses it) and logs the outcome.
        /// </summary>
        public static bool CheckMD5()
        {
            try
            {
                DesUtils.generateMd5Str("tcds");
                Log.Info("MD5 is supported.");
                return true;
            }
            catch (Exception e)
            {
                Log.Error("MD5 is not supported. ", e);
                return false;
            }
        }
    }
}
