using System;

namespace CYVIVO.EventMessages.PQC.Models
{
    /// <summary>
    /// 创建生成调出单接口.
    /// </summary>
    [Serializable]
    public class GrassSilkAllocateModel
    {
        /// <summary>
        /// 生产检验单号.
        /// </summary>
        public string GrassSilkBillNo { get; set; }

        /// <summary>
        /// 用料计划id.
        /// </summary>
        public double ProductionUsagePlanId { get; set; }
    }
}
