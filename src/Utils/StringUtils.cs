/*
 * Turns text into numbers and booleans, returning the caller's default when parsing fails, and
 * tests objects for empty text.
 */
namespace RenvoTro.Utils
{
    public class StringUtils
    {
        /// <summary>
        /// True for null and for an object whose text is empty.
        /// </summary>
        public static bool IsNullOrEmpty(object obj)
        {
            return obj == null || obj.ToString().Length == 0;
        }

        public static int ParseInt(string str, int defaultValue)
        {
            int value;
            // On failure, such as "abc" or "3000000000" which overflows int, TryParse leaves value
            // 0, so the default is returned instead.
            return int.TryParse(str, out value) ? value : defaultValue;
        }

        public static long ParseLong(string str, long defaultValue)
        {
            long value;
            return long.TryParse(str, out value) ? value : defaultValue;
        }

        public static bool ParseBool(string str, bool defaultValue)
        {
            bool value;
            return bool.TryParse(str, out value) ? value : defaultValue;
        }
    }
}
