using Newtonsoft.Json;

namespace CYVIVO.WMS.Receipt.Interfaces.Datas
{
    /// <summary>
    /// Submits the inspection result for one inbound notice IQC record. A null process type leaves
    /// the inspection flow unset.
    /// </summary>
    public class SubmitAsnIqcData
    {
        /// <summary>
        /// 收货通知单IQCID
        /// </summary>
        public double AsnIqcId { get; set; }
        /// <summary>
        /// 质检结果
        /// </summary>
        public int InspectionResult { get; set; }

        /// <summary>
        /// 收货通知单送检流程类型
        /// </summary>
        public int? QuaInspectionProcess { get; set; }
    }
}
