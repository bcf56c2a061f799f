/*
 * Static helpers for resource strings, hex conversion, rounding and character checks, none of
 * which keep state.
 */
using System.Text.RegularExpressions;
using System;
using System.Windows;

namespace WelleTia.Common
{
    /// <summary>
    /// 一些方法工具类
    /// </summary>
    public class Universal
    {

        // 获取多语言的字符串
        public static string LanguageString(string key)
        {
            // Looks the key up through the application's resources; a missing key gives null, and
            // the cast throws if the resource found is not a string.
            return (string)Application.Current.Resources[key];
        }


        /// <summary>
        /// 16进制字符串转number数组
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static byte[] HexStringToBytes(string hexString)
        {
            hexString = hexString.Replace(" ", "");
            // An odd length gets a leading zero, so "ABC" becomes "0ABC" and yields 0x0A, 0xBC.
            if ((hexString.Length % 2) != 0)
                hexString = "0" + hexString;

            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < hexString.Length; i++)
            {
                string byteStr = hexString.Substring(i, 2);
                byte value = System.Convert.ToByte(byteStr, 16);
                // With the loop's own increment this steps two characters at a time, and
                // afterwards i/2 is the pair's index: the pair at 2-3 leaves i at 3 and fills slot
                // 1.
                i = i + 1;
                returnBytes[i / 2] = value;
                
            }
            return returnBytes;
        }

        /// <summary>
        /// number数组转16
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        public static string BytesToHexString(byte[] datas, string split = " ")
        {
            string outInfo = "";
            if (datas != null)
            {
                for (int i = 0; i < datas.Length; i++)
                {
                    // Every byte, the last included, is followed by split, so {0x0A, 0xBC} gives
                    // "0A BC ".
                    outInfo += datas[i].ToString("X2") + split; //空格
                }
            }
            else
            {
                outInfo = "null";
            }
            return outInfo;
        }

        public static int Round(int i, int nearest)
        {
            if (nearest <= 0 || nearest % 10 != 0)
                throw new ArgumentOutOfRangeException("nearest", "Must round to a positive multiple of 10");

            // Adds half of nearest before the integer division, so halves round up: 1250 to 100
            // gives 1300 and 1249 gives 1200. The division truncates toward zero, so -120 gives 0.
            return ((i + 5 * nearest / 10) / nearest) * nearest;
        }

        // 判断字符串中的数字
        public static bool IsNumber(string str)
        {
            for (int i = 0; i < str.Length; i++)
            {
                // Returns true on the first numeric character anywhere in the string.
                // Char.IsNumber also accepts non-ASCII numerals, and an empty string gives false.
                if (Char.IsNumber(str, i))
                {
                    return true;
                }
            }
            return false;
        }

        // 判断字符串中的字母
        public static bool isLetter(string str)
        {
            return Regex.Matches(str, "[a-zA-Z]").Count > 0;
        }

        // 判断字符串中的中文
        public static bool isChinese(string str)
        {
            bool found = false;
            for (int i = 0; i < str.Length; i++)
            {
                // Any character above 127 counts, not only Chinese ones.
                if (str[i] > 127)
                {
                    found = true;
                }
            }
            return found;
        }
    }
}
