/*
 * Parses a semicolon-separated device frame into an InspectionDeviceMessage. Each field is
 * trimmed, and there must be at least three fields. The second field must be a positive integer,
 * and the rest must be invariant-culture decimals; otherwise a ValidationException is thrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    /// <summary>
    /// 检测仪器报文。
    /// 数据格式：[设备类型];[数据项数量];[检测值1];[检测值2]...
    /// 例如：3D视觉;2;1.2;3.4
    /// </summary>
    public class InspectionDeviceMessage
    {
        /// <summary>设备类型</summary>
        public string DeviceType { get; set; }

        /// <summary>报文中声明的数据项数量</summary>
        public int DeclaredCount { get; set; }

        /// <summary>解析出的检测值集合</summary>
        public List<decimal> Values { get; set; }
    }

    /// <summary>
    /// 检测仪器报文解析器
    /// </summary>
    public static class InspectionDeviceMessageParser
    {
        /// <summary>
        /// 解析检测仪器报文
        /// </summary>
        /// <param name="frame">报文字符串</param>
        /// <exception cref="ValidationException">报文格式验证不通过时抛出</exception>
        public static InspectionDeviceMessage Parse(string frame)
        {
            // A null frame becomes "", which splits into one empty part and fails the count check.
            var parts = (frame ?? string.Empty).Split(';').Select(p => p.Trim()).ToList();
            if (parts.Count < 3)
            {
                throw new ValidationException("检测仪器报文格式不正确，至少需要[设备类型];[数据项数量];[检测值]三段，收到：{0}".L10nFormat(frame));
            }

            int declaredCount;
            // Values such as "0", "-1" or "abc" are rejected.
            if (!int.TryParse(parts[1], out declaredCount) || declaredCount <= 0)
            {
                throw new ValidationException("检测仪器报文的数据项数量[{0}]不是有效的正整数，收到：{1}".L10nFormat(parts[1], frame));
            }

            var values = new List<decimal>();
            for (int i = 2; i < parts.Count; i++)
            {
                decimal dec;
                // Under the invariant culture, "1.2" uses a dot. Float allows a sign and an
                // exponent, so "1.5e3" gives 1500, but thousands separators are not allowed.
                if (!decimal.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out dec))
                {
                    // i - 1 gives a 1-based value index: parts[2] is value 1.
                    throw new ValidationException("检测仪器报文的第{0}个检测值[{1}]不是有效数值，收到：{2}".L10nFormat(i - 1, parts[i], frame));
                }
                values.Add(dec);
            }

            // For example, "X;2;1.2;3.4" gives DeviceType "X", DeclaredCount 2 and Values [1.2,
            // 3.4].
            return new InspectionDeviceMessage{DeviceType=parts[0], DeclaredCount = declaredCount, Values = values };
        }
    }
}
