/*
 * Holds one chart's upper, center and lower lines. It merges a user-defined line over a calculated
 * one field by field, where double.MinValue or NaN marks a field as not given.
 */
using System;

namespace CYVIVO.ControlChart.SpcUtils
{
    /// <summary>
    /// 一张图的控制线：上控制限、中心线、下控制限。
    /// 定制控制线中取 double.MinValue 的值表示“未指定”，由计算值补上。
    /// </summary>
    [Serializable]
    public class ControlLine
    {
        /// <summary>上控制限</summary>
        public double Ucl { get; set; }

        /// <summary>中心线</summary>
        public double Cl { get; set; }

        /// <summary>下控制限</summary>
        public double Lcl { get; set; }

        /// <summary>
        /// 值是否已指定（不是 double.MinValue / NaN）
        /// </summary>
        public static bool IsSet(double value)
        {
            // Any other value, including 0 or infinity, counts as specified.
            return value != double.MinValue && !double.IsNaN(value);
        }

        /// <summary>
        /// 以定制线覆盖计算线：定制线中指定了的值优先
        /// </summary>
        public static ControlLine Merge(ControlLine calculated, ControlLine defined)
        {
            // Without a defined line the calculated instance itself is returned, not a copy;
            // otherwise a new object is built. For example, a defined line with only Ucl 12 keeps
            // the calculated Cl and Lcl.
            if (defined == null) return calculated;
            return new ControlLine
            {
                Ucl = IsSet(defined.Ucl) ? defined.Ucl : calculated.Ucl,
                Cl = IsSet(defined.Cl) ? defined.Cl : calculated.Cl,
                Lcl = IsSet(defined.Lcl) ? defined.Lcl : calculated.Lcl,
            };
        }
    }
}
