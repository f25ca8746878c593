/*
 * Provides controller helpers for parsing a delivery date string, reading the current time and
 * turning a search keyword into a trailing-wildcard pattern. The parser and the keyword converter
 * are static and keep no state. GetCurrentTime is virtual, so subclasses may override the clock.
 */
using System;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.WMS.Common
{
    #region 工具
    public partial class ToolController : DomainController
    {
        /// <summary>
        /// 字符串转换为日期
        /// </summary>
        /// <param name="deliveryTime">yyyy-MM-dd格式的日期</param>
        public static DateTime? StringToDateTime(string deliveryTime)
        {
            // Null or empty input returns null rather than failing, so the date stays optional.
            DateTime? deliveryDate = null;
            if (!string.IsNullOrEmpty(deliveryTime))
            {
                DateTime dateTimeValue;
                // The whole string must match the DateTimeFormat.YYYMMdd2 pattern exactly in the
                // current culture, so extra text makes the parse fail and leads to the exception.
                if (DateTime.TryParseExact(deliveryTime, DateTimeFormat.YYYMMdd2, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out dateTimeValue))
                {
                    deliveryDate = dateTimeValue;
                }
                else
                {
                    throw new ValidationException("交货日期格式必须为yyyy-MM-dd".L10N());
                }
            }
            return deliveryDate;
        }
        /// <summary>
        /// 获取当前时间
        /// </summary>
        /// <returns></returns>
        public virtual DateTime GetCurrentTime()
        {
            return DateTime.Now;
        }
        /// <summary>
        /// 封装查询参数转换逻辑
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public static string ConvertKeyword(string keyword)
        {
            // Adds a trailing % wildcard, so "AB" becomes "AB%". Null, empty or already-terminated
            // values come back unchanged.
            if (!string.IsNullOrEmpty(keyword) && !keyword.EndsWith("%"))
                keyword = keyword + "%";
            return keyword;
        }
    }
    #endregion 
}
