/*
 * A serializable data holder that pairs an energy type with its total and adjusted consumption
 * amounts, keyed by a double-valued ProductionNoteId.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using CYVIVO.MES.Instruments.Enum;

namespace CYVIVO.MES.EnergyRecords
{
    /// <summary>
    /// The suppression silences a rule requiring read-write properties on Data types; all four
    /// properties here have setters.
    /// </summary>
    [Serializable]
    [SuppressMessage("默认公有属性特性检查", "NP0029: Entity、EntityCriteria 或者 Data 类型的属性应声明为可读写")]
    public class EnergyRecordAverageConsumeData
    {
        /// <suppission>生产通知单Id或创建时间</suppission>
        public double ProductionNoteId { set; get; }

        /// <suppission>能源类型</suppission>
        public EnergyType EnergyType { set; get; }

        /// <suppission>总损耗量</suppission>
        public decimal TotalConsume { set; get; }
        
        /// <suppission>原路径损耗量</suppission>
        public decimal AdjustConsume { set; get; }
    }
}
