/*
 * Holds the chart-type codes as string constants and sorts a code into groups: continuous versus
 * attribute, defective count versus defect count, and count-plotting versus rate-plotting. Every
 * check is a plain equality test, so a code outside the eight constants, or null, belongs to no
 * group.
 */
using System;
using System.Linq;

namespace CYVIVO.ControlChart.Common
{
    /// <summary>
    /// 控制图类型（ControlChartRule.Type 中保存的字符串）及其分类。
    /// 计量型：Xbar-R、Xbar-S、I-MR、Me-R；计数型：P、np（不良品）、C、U（缺陷）。
    /// </summary>
    public static class SpcChartType
    {
        public const string XbarR = "Xbar-R";
        public const string XbarS = "Xbar-S";
        public const string IMR = "I-MR";
        public const string MeR = "Me-R";
        public const string P = "P";
        public const string NP = "np";
        public const string C = "C";
        public const string U = "U";

        /// <summary>
        /// Matching is exact and case-sensitive: "NP" does not match the NP code "np", and neither
        /// does a differently spaced "Xbar - R".
        /// </summary>
        private static readonly string[] ContinuousTypes = { XbarR, XbarS, IMR, MeR };
        private static readonly string[] AttributeTypes = { P, NP, C, U };

        /// <summary>计量型（连续数据）控制图</summary>
        public static bool IsContinuousCharType(string type)
        {
            return ContinuousTypes.Contains(type);
        }

        /// <summary>计数型（离散数据）控制图</summary>
        public static bool IsAttributeCharType(string type)
        {
            return AttributeTypes.Contains(type);
        }

        /// <summary>按不良品数统计的控制图（P、np），需录入不良数</summary>
        public static bool IsFailQtyType(string type)
        {
            // Among the attribute types, P and NP fall here and C and U fall under defect counts.
            // Each of the four is also in exactly one of the count or rate groups below: NP and C
            // plot counts, P and U plot rates.
            return type == P || type == NP;
        }

        /// <summary>按缺陷数统计的控制图（C、U），需录入缺陷数</summary>
        public static bool IsDefectQtyType(string type)
        {
            return type == C || type == U;
        }

        /// <summary>描点为不良（缺陷）个数的控制图（np、C），各组样本量须一致</summary>
        public static bool IsNgNumCharType(string type)
        {
            return type == NP || type == C;
        }

        /// <summary>描点为不良（缺陷）比率的控制图（P、U），样本量可变</summary>
        public static bool IsNgPerCharType(string type)
        {
            return type == P || type == U;
        }
    }
}
