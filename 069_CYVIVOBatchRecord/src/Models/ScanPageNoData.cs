using CYVIVO.WMS;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.BatchRecord.Models
{
    /// <summary>
    /// One scanned line on the boxing screen. A non-empty ShippingOrderNo marks a paper record
    /// scanned in this session. An empty one marks a record that is already in the box, as returned
    /// by SanBoxNo.
    /// </summary>
    public class ScanPageNoData
    {
        /// <summary>
        /// 批记录单号
        /// </summary>
        public string ShippingOrderNo { get; set; }
 
        /// <summary>
        /// 生产工单号
        /// </summary>
        public string WorkOrderNo { get; set; }
        /// <summary>
        /// 工单ID
        /// </summary>
        public double WorkOrderId { get; set; }
    }
}
