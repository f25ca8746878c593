/*
 * Runs the normal create-and-finish shipment, then, when a packing label is given, reloads the
 * shipping orders named in the event list and links the label's serial number, quantity and id to
 * each order's line with the same item, saving those links together.
 */
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController
    {
        /// <summary>
        /// 按包装标签出库：创建发运单并完成出库，再把出库的标签序列号记到发运单明细（同物料）上
        /// </summary>
        public virtual void CreateShippingOrderAndFinish_New(RemoteWorkFeedSOEvent remoteData, PackingLabelSn packingLabelSn)
        {
            CreateShippingOrderAndFinish(remoteData);
            // A null label stops after the normal shipment, so no serial records are written.
            if (packingLabelSn == null) return;

            var nos = remoteData.RemoteSOEventList.Select(p => p.ShippingOrderNo).Distinct().ToList();
            var orders = Query<ShippingOrder>().Where(p => nos.Contains(p.No)).ToList();
            var sns = new EntityList<ShippingOrderSn>();
            foreach (var order in orders)
            {
                // Only the first line carrying the label's item is used; orders without that item
                // get no serial record.
                var detail = order.ShippingOrderDetailList.FirstOrDefault(p => p.ItemId == packingLabelSn.ItemId);
                if (detail == null) continue;
                sns.Add(new ShippingOrderSn
                {
                    ShippingOrderId = order.Id,
                    ShippingOrderDetailId = detail.Id,
                    ItemId = packingLabelSn.ItemId,
                    SN = packingLabelSn.Sn,
                    Qty = packingLabelSn.Qty,
                    PackingLabelSnId = packingLabelSn.Id,
                    IsShipment = true,
                });
            }
            if (sns.Count > 0) RepositoryFactory.Save(sns);
        }
    }
}
