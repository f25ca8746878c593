/*
 * Submits work-order feed shipping orders, and creates shipping orders from a remote work-feed
 * event and finishes them. The submit path runs confirm-assign, picking and delivery in that
 * order. The create path validates the events, writes each generated order number back to its
 * event, and saves the orders, their assign lines and the stock update in one WMS transaction
 * before uploading the orders to ERP.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.EventMessages.Shipment;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController
    {
        /// <summary>
        /// 工单投料单提交：确认分配、拣货、发货
        /// </summary>
        /// <param name="shippingOrderIdList">发货通知单Id</param>
        public virtual void SumbitWorkFeedSO(List<double> shippingOrderIdList)
        {
            if (shippingOrderIdList == null || shippingOrderIdList.Count == 0) return;
            // Duplicate ids are dropped so each order passes through the three steps once. The
            // steps then run in sequence over the same id list.
            var ids = shippingOrderIdList.Distinct().ToList();
            ConfirmAssignShippingOrder(ids, true);
            PickingShippingOrder(ids);
            DeliverShippingOrder(ids);
        }

        /// <summary>
        /// 创建发运单并完成出库（扣减库存），生成的单号回写到各事件的 ShippingOrderNo
        /// </summary>
        /// <param name="remoteData"></param>
        public virtual void CreateShippingOrderAndFinish(RemoteWorkFeedSOEvent remoteData)
        {
            List<RemoteSOEvent> remoteSOList = new List<RemoteSOEvent>();
            remoteSOList.AddRange(remoteData.RemoteSOEventList);

            // All validation, including building the orders and assign lines, happens before
            // anything is saved, so invalid events leave the store untouched.
            ValidateRemoteSOEventEmpty(remoteSOList);
            EntityList<ShippingOrder> shippingOrderList = ValidateRemoteSOEventData(remoteSOList);
            EntityList<ShippingOrderAssign> shippingOrderAssignList = ValidateRemoteSODTLEventData(remoteSOList, shippingOrderList);

            // 发运单与事件一一对应（同一顺序），回写单号
            for (int i = 0; i < remoteSOList.Count; i++)
                remoteSOList[i].ShippingOrderNo = shippingOrderList[i].No;

            // The two saves and the stock update either all commit or none do.
            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                RepositoryFactory.Save(shippingOrderList);
                RepositoryFactory.Save(shippingOrderAssignList);
                UpdateWmsOnhand(shippingOrderList, shippingOrderAssignList);
                scope.Complete();
            }

            // The ERP upload runs after the transaction has committed, so a failure here does not
            // undo the saved orders.
            AppRuntime.Service.Resolve<ShippingOrderUploadController>().ShippingOrderUploadErp(shippingOrderList.ToList());
        }
    }
}
