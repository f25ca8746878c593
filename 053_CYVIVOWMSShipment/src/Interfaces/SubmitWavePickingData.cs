using CYVIVO.Inventory.Task;
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// Wave picking submission with a review list. SnList starts out empty rather than null, so
    /// serial numbers can be added to it without checking for null first.
    /// </summary>
    public class SubmitWavePickingData : SubmitTaskData
    {
        /// <summary>
        /// 明细库存Id
        /// </summary>
        public double PickOnhandId { get; set; }

        /// <summary>
        /// 是否SN物料
        /// </summary>
        public bool IsSerialNumber { get; set; }

        /// <summary>
        /// 是否有库位
        /// </summary>
        public bool IsLocation { get; set; }

        /// <summary>
        /// 复核数据
        /// </summary>
        public List<SnData> SnList { get; set; } = new List<SnData>();
    }
}
