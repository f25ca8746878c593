using System;

namespace CYVIVO.EventMessages.WMS.Shipment.Data
{
    /// <summary>
    /// OOB检验审核结果
    /// </summary>
    [Serializable]
    public class OobAuditOqcData
    {
        /// <summary>
        /// 出货检验单Id
        /// </summary>
        public double ShippingOqcInspectionId { get; set; }

        /// <summary>
        /// 检验结果（InspectionResult 的值）
        /// </summary>
        public int InspectionResult { get; set; }
    }
}
