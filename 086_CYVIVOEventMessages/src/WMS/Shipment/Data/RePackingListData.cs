using System;

namespace CYVIVO.EventMessages.WMS.Shipment.Data
{
    /// <summary>
    /// 装箱单数据
    /// </summary>
    [Serializable]
    public class RePackingListData
    {
        /// <summary>
        /// 装箱单Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 需求日期
        /// </summary>
        public DateTime? RequireDate { get; set; }
    }
}
