/*
 * Confirms a shipping order's pending assignments and books each one as a stock allocation. It
 * first picks the pick-to location of the order's shipping warehouse. Each qualifying assignment
 * is marked confirmed, its picking fields are filled from the source fields only where they are
 * still empty, and one allocation record is built for it. It then rebuilds each affected line's
 * assigned quantity from its confirmed assignments and refreshes the line and order states.
 * Finally it posts all records in one call and returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController
    {
        /// <summary>
        /// 确认分配：发运单未确认的分配明细置为已确认（带出拣货库位/LPN/批次与仓库的拣货至库位），
        /// 并登记其库存分配交易（分配量增加）。交易在此直接登记，返回值为空。
        /// </summary>
        /// <param name="shippingOrder">发运单</param>
        /// <param name="pickToLocations">各仓库的拣货至库位</param>
        /// <param name="employeeCode">操作员工号</param>
        protected virtual InvCollectData GetAssignTransaction(ShippingOrder shippingOrder, EntityList<StorageLocation> pickToLocations, string employeeCode)
        {
            // A null list, or no location for the shipping warehouse, leaves pickTo null; the
            // target location then stays as it was.
            var pickTo = pickToLocations?.FirstOrDefault(p => p.WarehouseId == shippingOrder.ShippingWareHouseId);
            var datas = new List<InvCollectData>();
            foreach (var assign in shippingOrder.ShippingOrderAssignList.Where(a => !a.IsConfirm && !a.IsUnconfirmAssigning && a.AssignQty > 0))
            {
                var detail = assign.ShippingOrderDetail;
                assign.IsConfirm = true;
                // Each ??= fills a field only while it is null, so earlier values survive; a
                // picking quantity of 5 stays 5 even when the assigned quantity is 8.
                assign.AssignerId ??= AppRuntime.IdentityId;
                assign.AssignDate ??= DateTime.Now;
                assign.PickingQty ??= assign.AssignQty;
                assign.PickingStorageLocationId ??= assign.SourceStorageLocationId;
                // The LPN is a string, so an empty value is also treated as unset, not just null.
                if (string.IsNullOrEmpty(assign.PickingLpn)) assign.PickingLpn = assign.Lpn;
                assign.PickingLotId ??= assign.LotId;
                assign.PickingLotLpnOnhandId ??= assign.LotLpnOnhandId;
                if (pickTo != null) assign.TargetStorageLocationId ??= pickTo.Id;

                // 同手工分配：按发运单采集数据登记，类型为分配、数量为分配数
                var data = AddSoCollectData(shippingOrder, detail, assign, 1, employeeCode);
                // Type and quantity are set on the returned record, so the posted amount equals
                // the assignment's quantity.
                data.baseTransactionData.TransactionType = TransactionType.Allot;
                data.stockTrans.Qty = assign.AssignQty;
                datas.Add(data);
            }

            // 明细的分配数为已确认分配之和，明细与单头的状态随之（部分分配、分配），拣货按它们判断
            var service = AppRuntime.Service.Resolve<ShippingOrderService>();
            foreach (var detail in shippingOrder.ShippingOrderDetailList.Where(d => shippingOrder.ShippingOrderAssignList.Any(a => a.ShippingOrderDetailId == d.Id && a.IsConfirm)))
            {
                // Deleted assignments are left out of the sum; confirmed 3 and 4 plus a deleted 2
                // gives 7.
                detail.AssignQty = shippingOrder.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == detail.Id && a.IsConfirm && a.PersistenceStatus != PersistenceStatus.Deleted).Sum(a => a.AssignQty);
                service.UpdateSoDtlState(detail);
            }
            service.UpdateShippingOrderState(new List<ShippingOrder> { shippingOrder });

            // With nothing newly confirmed, no transaction is posted, but the states above are
            // still refreshed.
            if (datas.Any())
                AppRuntime.Service.Resolve<InvTransactionController>().AllotInvTransaction(datas);
            return null;
        }
    }
}
