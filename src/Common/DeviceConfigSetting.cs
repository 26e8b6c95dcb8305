/*
 * Static helpers that read and write single text settings in a config file chosen by path, plus
 * the key names used for those settings. Writes go to DeviceFileIni.WriteConfig with null turned
 * into an empty string. Reads come from DeviceFileIni.ReadConfig and can be parsed to bool or int.
 * The typed readers catch any exception from reading or parsing, log it and return the caller's
 * default, so a value can be read back as text or as a number without the caller handling errors.
 */
using System;
using RenvoTro.Utils;

namespace RenvoTro.Common
{
    /// <summary>
    /// Each key constant's value is the same text as its name, so the key written to the file
    /// matches the identifier. VIP and non-VIP variants are separate keys, so the two kinds of
    /// setting are stored and read independently.
    /// </summary>
    public class DeviceConfigSetting
    {
        /// <summary>
        /// VIP-接口关联-声音配置
        /// </summary>
        public const string KEY_SOUND_SETTIG_VIP = "KEY_SOUND_SETTIG_VIP";
        /// <summary>
        /// 声音开关
        /// </summary>
        public const string KEY_SOUND_OPEN_FLAG = "KEY_SOUND_OPEN_FLAG";

        /// <summary>
        /// VIP-接口关联-画面质量
        /// </summary>
        public const string KEY_QUALITY_SETTIG_VIP = "KEY_QUALITY_SETTIG_VIP";
        /// <summary>
        /// 非VIP-接口关联-画面质量
        /// </summary>
        public const string KEY_QUALITY_SETTIG_NOT_VIP = "KEY_QUALITY_SETTIG_NOT_VIP";
        /// <summary>
        /// VIP-接口关联-分辨率
        /// </summary>
        public const string KEY_RESOLUTION_SETTIG_VIP = "KEY_RESOLUTION_SETTIG_VIP";
        /// <summary>
        /// 非VIP-接口关联-分辨率
        /// </summary>
        public const string KEY_RESOLUTION_SETTIG_NOT_VIP = "KEY_RESOLUTION_SETTIG_NOT_VIP";

        /// <summary>
        /// VIP-接入关联-画面右下角文本配置
        /// </summary>
        public const string KEY_WATER_MARK_VIP = "KEY_WATER_MARK_VIP";
        /// <summary>
        /// VIP-接入关联-是否显示右下角文本
        /// </summary>
        public const string KEY_WATER_MASK_SHOW_TEXT_VIP = "KEY_WATER_MASK_SHOW_TEXT_VIP";

        /// <summary>
        /// 解码模式
        /// </summary>
        public const string KEY_DECODING_MODE = "KEY_DECODING_MODE";

        /// <summary>
        /// 亮度-VIP
        /// </summary>
        public const string KEY_BRIGHTNESS_VIP = "KEY_BRIGHTNESS_VIP";
        /// <summary>
        /// 饱和度-VIP
        /// </summary>
        public const string KEY_SATURATION_VIP = "KEY_SATURATION_VIP";
        /// <summary>
        /// 清晰度-VIP
        /// </summary>
        public const string KEY_CONTRAST_VIP = "KEY_CONTRAST_VIP";

        /// <summary>
        /// VIP-接口关联-帧率
        /// </summary>
        public const string KEY_FPS_SETTIG_VIP = "KEY_FPS_SETTIG_VIP";
        /// <summary>
        /// 非VIP-接口关联-帧率
        /// </summary>
        public const string KEY_FPS_SETTIG_NOT_VIP = "KEY_FPS_SETTIG_NOT_VIP";

        /// <summary>
        /// 显示窗口中心点横坐标
        /// </summary>
        public const string KEY_WINDOW_CENTER_LOCATION_X = "KEY_WINDOW_CENTER_LOCATION_X";
        /// <summary>
        /// 显示窗口中心点纵坐标
        /// </summary>
        public const string KEY_WINDOW_CENTER_LOCATION_Y = "KEY_WINDOW_CENTER_LOCATION_Y";
        /// <summary>
        /// 窗口水平缩放比例
        /// </summary>
        public const string KEY_WINDOW_HEIGHT_HOR = "KEY_WINDOW_HEIGHT_HOR";
        /// <summary>
        /// 窗口垂直缩放比例
        /// </summary>
        public const string KEY_WINDOW_HEIGHT_VER = "KEY_WINDOW_HEIGHT_VER";

        #region 设置配置

        /// <summary>
        /// 设置配置
        /// </summary>
        /// <param name="key"></param>
        /// <param name="val"></param>
        public static void SetKeyAndVal(string path, string key, string val)
        {
            // Null is written as an empty string, so WriteConfig is never handed null.
            DeviceFileIni.WriteConfig(path, key, (val == null ? "" : val));
        }

        #endregion

        #region 读取配置

        /// <summary>
        /// 读取配置
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetStringValByKey(string path, string key)
        {
            // Returns the raw stored text with no default or conversion; what a missing key or
            // file gives back is decided inside DeviceFileIni.ReadConfig.
            return DeviceFileIni.ReadConfig(path, key);
        }

        /// <summary>
        /// 读取配置
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static bool GetBoolValByKey(string path, string key, bool defaultValue = false)
        {
            try
            {
                // defaultValue is passed to ParseBool as its fallback and is also what the catch
                // path returns, so the caller's default covers both a failed parse and a thrown
                // exception.
                return StringUtils.ParseBool(DeviceFileIni.ReadConfig(path, key), defaultValue);
            }
            catch (Exception ex)
            {
                Log.Error("The numeric format conversion of the read configuration file failed. " + ex);
            }
            return defaultValue;
        }

        /// <summary>
        /// 读取配置
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static int GetIntValByKey(string path, string key, int defaultValue = 0)
        {
            try
            {
                // Same pattern as the bool reader: a stored value that cannot be read as an int
                // ends in defaultValue, either through ParseInt's fallback or through the catch
                // below.
                return StringUtils.ParseInt(DeviceFileIni.ReadConfig(path, key), defaultValue);
            }
            catch (Exception ex)
            {
                Log.Error("The numeric format conversion of the read configuration file failed. " + ex);
            }
            // Reached only after an exception; the log line is the only trace that the stored
            // value was unusable.
            return defaultValue;
        }

        #endregion
    }
}
