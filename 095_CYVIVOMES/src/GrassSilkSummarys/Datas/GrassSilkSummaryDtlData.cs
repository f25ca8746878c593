using System;

namespace CYVIVO.MES.GrassSilkSummarys.Datas
{
    /// <summary>
    /// 半成品产出汇总数据明细
    /// </summary>
    [Serializable]
    public class GrassSilkSummaryDtlData
    {
        /// <summary> Id </summary>
        public double Id { get; set; }
        /// <summary> 加捻入库量Qty </summary>
        public decimal OutputQty { get; set; }
        /// <summary> 烟草含水投料量 </summary>
        public decimal FeedingTotal { get; set; }
        /// <summary> 烟草投料量（不含水） </summary>
        public decimal NotMoisture { get; set; }
        /// <summary> 烟草所含水份量 </summary>
        public decimal Moisture { get; set; }
        /// <summary> 实际投料量 </summary>
        public decimal ActualFeeding { get; set; }
        /// <summary> 投料量 </summary>
        public decimal FeedingWeight { get; set; }
        /// <summary> 占比 </summary>
        public decimal Proportion { get; set; }
        /// <summary> 占比显示 </summary>
        public string ProportionView { get; set; }
    }
}
