using System;
using Newtonsoft.Json.Linq;

namespace RenvoTro.Utils
{
    public class TimeUtils
    {
        private const string TaoBaoTimeUrl = "https://api.m.taobao.com/rest/api3.do?api=mtop.common.getTimestamp";

        /// <summary>
        /// Milliseconds since the Unix epoch.
        /// </summary>
        public static long GetCurrentTimeMillis()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// Network time in milliseconds from the public Taobao timestamp API; local time when that
        /// fails.
        /// </summary>
        public static long GetTaoBaoTime()
        {
            try
            {
                using (var client = new System.Net.WebClient())
                {
                    var json = JObject.Parse(client.DownloadString(TaoBaoTimeUrl));
                    return long.Parse(json["data"]["t"].ToString());
                }
            }
            catch (Exception e)
            {
                Log.Warning("Get network time failed, local time used. " + e.Message);
            }
            return GetCurrentTimeMillis();
        }
    }
}
