/*
 * Serializable carrier for one inspection item of a process standard. It holds whether the item
 * applies, its category and name, and lower and upper limits, each with a compare code and a
 * display text. It also holds the unit, accuracy, check equipment and inspection basis.
 */
using System;

namespace CYVIVO.PQC.FinInspBills
{
    /// <summary>
    /// 工序检验标准的检验项目
    /// </summary>
    [Serializable]
    public class StandardDetailInfo
    {
        public bool IsSuitable { get; set; }
        public string Category { get; set; }
        public string Name { get; set; }
        /// <summary>下限比较符（CompareType 的值）</summary>
        public int LimitLowCompare { get; set; }
        public decimal? LimitLow { get; set; }
        public string LimitLowDisplay { get; set; }
        /// <summary>上限比较符（CompareType 的值）</summary>
        public int LimitMaxCompare { get; set; }
        public decimal? LimitMax { get; set; }
        public string LimitMaxDisplay { get; set; }
        public double? UnitId { get; set; }
        public int Accuracy { get; set; }
        public string CheckEquipCodes { get; set; }
        public string CheckEquipNames { get; set; }
        public string InspectionBasis { get; set; }
    }
}
