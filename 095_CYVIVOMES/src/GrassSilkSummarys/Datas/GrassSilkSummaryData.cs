using System;

namespace CYVIVO.MES.GrassSilkSummarys.Datas
{
    /// <summary>
    /// 半成品产出汇总数据
    /// </summary>
    [Serializable]
    public class GrassSilkSummaryData
    {
        /// <summary> Id </summary>
        public double Id { get; set; }
        /// <summary> 投料量 </summary>
        public decimal FeedingWeight { get; set; }
        /// <summary> 成品完成数量 </summary>
        public decimal FinishedQty { get; set; }
        /// <summary> 产出重量 </summary>
        public decimal OutputWeight { get; set; }
        /// <summary> 成品入库量 </summary>
        public decimal? WarehousingQty { get; set; }
        /// <summary> 批次水分 </summary>
        public decimal BatchMoisture { get; set; }
        /// <summary> 批次水分显示 </summary>
        public string BatchMoistureView { get; set; }
        /// <summary> 机台Id</summary>
        public double MachineId { get; set; }
        /// <summary>
        /// 生产工单报工Id
        /// </summary>
        public double ProdNoteId { get; set; }
    }
}
