/*
 * Message that carries only the id of a sales outbound order.
 */
namespace CYVIVO.EventMessages.WMS.Receipt
{
    public class SaleOutToOtherInEvent
    {
        /// <summary>
        /// 销售出库单Id
        /// </summary>
        public double ShippingOrderId { get; set; }
    }
}
