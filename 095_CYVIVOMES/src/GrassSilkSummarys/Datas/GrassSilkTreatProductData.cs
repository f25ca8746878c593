using System;

namespace CYVIVO.MES.GrassSilkSummarys.Datas
{
    /// <summary>
    /// 半成品待上料量
    /// </summary>
    [Serializable]
    public class GrassSilkTreatProductData
    {
        /// <summary> 工单Id </summary>
        public double WorkOrderId { get; set; }
        /// <summary> 待上料量 </summary>
        public decimal InvQty { get; set; }
    }
}
