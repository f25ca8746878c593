namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 出货单OQC执行
    /// </summary>
    public class SubmitOqcInspectData
    {
        /// <summary>
        /// 出货单OQC检验Id
        /// </summary>
        public double ShippingOqcInspectionId { get; set; }

        /// <summary>
        /// OQC结果
        /// </summary>
        public int InspectionResult { get; set; }
    }
}
