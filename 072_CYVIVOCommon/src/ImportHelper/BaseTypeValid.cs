/*
 * Provides static checks for imported cell values, all with the same shape: take the raw cell
 * value, return whether it is valid, and on failure put a localized message in tip. Each check
 * turns the value into text with ToString and parses it with the framework's TryParse or
 * TryParseExact, so a null value throws instead of failing. Date and date-time checks try the
 * patterns in the format lists in order. When they fail, their message names every accepted
 * pattern.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace CYVIVO.Common.ImportHelper
{
    public class BaseTypeValid
    {
        public static bool ValidInt(object content, out string tip, DataRow dr)
        {
            tip = string.Empty;
            int result;
            if (int.TryParse(content.ToString(), out result))
            {
                return true;
            }
            tip = "不是整型".L10N();
            return false;
        }
        public static bool ValidPositiveInt(object content, out string tip, DataRow dr)
        {
            tip = string.Empty;
            int result;
            // Both the parse and the sign test must pass: "0" parses but is rejected, "-5" is
            // rejected, and "3000000000" fails because it does not fit in an int.
            if (int.TryParse(content.ToString(), out result) && result > 0)
            {
                return true;
            }
            tip = "不是正整型".L10N();
            return false;
        }

        /// <summary>
        /// Order matters: ValidDate tries these patterns from first to last after a general parse
        /// fails, and the failure message joins this same list.
        /// </summary>
        public static readonly List<string> DateFormatList = new List<string>() { "yyyy-MM-dd", "yyyyMMdd", "yyyy/MM/dd", "d-MMM-yyyy" };

        public static bool ValidFloat(object content, out string tip, DataRow dr)
        {
            tip = string.Empty;
            float result;
            // float.TryParse uses the current culture, so which decimal separator is accepted
            // depends on that culture.
            if (float.TryParse(content.ToString(), out result))
            {
                return true;
            }
            tip = "不是单精度浮点型".L10N();
            return false;
        }
        public static bool ValidPositiveFloat(object content, out string tip, DataRow dr)
        {
            tip = string.Empty;
            float result;
            if (float.TryParse(content.ToString(), out result) && result > 0)
            {
                return true;
            }
            tip = "不是正单精度浮点型".L10N();
            return false;
        }
        public static bool ValidPositiveDouble(object content, out string tip, DataRow dr)
        {
            tip = string.Empty;
            double result;
            if (double.TryParse(content.ToString(), out result) && result > 0)
            {
                return true;
            }
            tip = "不是正双精度浮点型".L10N();
            return false;
        }
        public static bool ValidDouble(object content, out string tip, DataRow dr)
        {
            tip = string.Empty;
            double result;
            if (double.TryParse(content.ToString(), out result))
            {
                return true;
            }
            tip = "不是双精度浮点型".L10N();
            return false;
        }


        public static bool ValidDate(object content, out string tip, DataRow dr)
        {
            tip = string.Empty;
            List<string> DtFormarts = DateFormatList;
            DateTime result;
            int idx = 0;
            // A general culture-aware parse runs first, so any form the current culture recognises
            // passes before the exact patterns are tried.
            bool parsed = DateTime.TryParse(content.ToString(), out result);
            if (!parsed)
            {
                // The do-while runs at least once, so the list must hold at least one pattern;
                // idx++ moves to the next pattern after each try, and the loop stops at the first
                // match or after the last pattern. For example, a value that matches only
                // "yyyy/MM/dd" succeeds on the third try.
                do
                {
                    // The "MMM" pattern reads month abbreviations through
                    // CultureInfo.CurrentCulture, so which month names match depends on the
                    // thread's culture.
                    parsed = DateTime.TryParseExact(content.ToString(), DtFormarts[idx++], CultureInfo.CurrentCulture, DateTimeStyles.None, out result);
                } while (!parsed && idx < DtFormarts.Count);
            }
            if (!parsed)
            {
                tip = string.Format("不是{0}格式".L10N(), string.Join("、", DtFormarts));
            }
            return parsed;
        }

        /// <summary>
        /// "HH" is the 24-hour field, so an hour such as 13 matches these patterns.
        /// </summary>
        public static readonly List<string> DateTimeFormatList = new List<string>() { "yyyy-MM-dd HH:mm:ss", "yyyyMMdd HHmmss", "yyyy/MM/dd HH:mm:ss" };
        public static bool ValidDateTime(object content, out string tip, DataRow dr)
        {
            tip = string.Empty;
            List<string> dtFormarts = DateTimeFormatList;
            DateTime result;
            int idx = 0;
            bool parsed = false;
            // Unlike ValidDate, there is no general parse first: only the exact patterns are
            // accepted, so a value with a date but no time part fails.
            do
            {
                parsed = DateTime.TryParseExact(content.ToString(), dtFormarts[idx++], CultureInfo.CurrentCulture, DateTimeStyles.None, out result);
            } while (!parsed && idx < dtFormarts.Count);
            if (!parsed)
            {
                tip = string.Format("不是{0}格式".L10N(), string.Join("、", dtFormarts));
            }
            return parsed;
        }

        public static bool ValidBool(object content, out string tip, DataRow dr)
        {
            tip = string.Empty;
            // The value is trimmed before the comparison, so surrounding spaces are tolerated, but
            // only the two literal values pass.
            var strContent = content.ToString().Trim();
            if (strContent == "是" || strContent == "否")
            {
                return true;
            }
            tip = "只能选择是或否".L10N();
            return false; ;
        }

    }
}
