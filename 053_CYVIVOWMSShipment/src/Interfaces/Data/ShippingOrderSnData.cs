/*
 * Plain data carrier for one serial number on a shipping order's assignment detail. It holds the
 * record id, line, assignment id, serial, quantity and item fields, and has no logic.
 */
namespace CYVIVO.WMS.Shipment.Interfaces.Data
{
    /// <summary>
    /// 发运单分配明细的序列号
    /// </summary>
    public class ShippingOrderSnData
    {
        /// <summary>发运单序列号记录Id</summary>
        public double AssignDetailId { get; set; }

        /// <summary>行号</summary>
        public string LineNo { get; set; }

        /// <summary>分配Id</summary>
        public string AssignId { get; set; }

        /// <summary>序列号</summary>
        public string Sn { get; set; }

        public decimal Qty { get; set; }

        /// <summary>
        /// ItemId, ItemCode and ItemName describe the same item. The id is a double, like the other
        /// ids here.
        /// </summary>
        public double ItemId { get; set; }

        public string ItemCode { get; set; }

        public string ItemName { get; set; }
    }
}
