using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Common;
using System;

namespace CYVIVO.WMS.Common
{
    public class ToolController : DomainController
    {
        /// <summary>
        /// Null or empty input returns null rather than failing; any other text that does not match
        /// the format throws ValidationException. Parsing uses the current culture.
        /// </summary>
        public static DateTime? StringToDateTime(string deliveryTime)
        {
            DateTime? executeDate = null;
            if (!string.IsNullOrEmpty(deliveryTime))
            {
                if (DateTime.TryParseExact(deliveryTime, DateTimeFormat.YYYMMdd2, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out DateTime d))
                {
                    executeDate = d;
                }
                else
                {
                    throw new ValidationException("交货日期格式必须为yyyy-MM-dd".L10N());
                }
            }

            return executeDate;
        }


        /// <summary>
        /// 获取当前时间
        /// </summary>
        /// <returns></returns>
        public virtual DateTime GetCurrentTime()
        {
            // Local server time, not UTC.
            return DateTime.Now;
        }

        /// <summary>
        /// 端头匹配
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public static string ConvertKeyword(string keyword)
        {
            // Prefix match: "abc" becomes "abc%"; an existing trailing % is not doubled, and null
            // or empty comes back unchanged.
            if (!string.IsNullOrEmpty(keyword))
            {
                if (!keyword.EndsWith("%"))
                    keyword += "%";
            }

            return keyword;
        }

        /// <summary>
        /// 包含匹配
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public static string ConvertContainsKeyword(string keyword)
        {
            // Contains match: "ab" becomes "%ab%", "%ab" becomes "%ab%"; null or empty comes back
            // unchanged.
            if (keyword.IsNullOrEmpty()) 
            { 
                return keyword; 
            }
            else
            {
                if (!keyword.StartsWith("%"))
                {
                    keyword = "%" + keyword;
                }

                if (!keyword.EndsWith("%"))
                {
                    keyword += "%";
                }

                return keyword;
            }
        }
    }
}
