/*
 * Updates and summarises stock order details. It loads details by Id, applies shipped and received
 * quantities and derives each detail's state, syncs states from delivery plans, totals the open
 * quantity per item and warehouse, and totals shipped quantity per work order item. The update
 * methods only change the entities in memory, so the caller must save them. The state sync calls
 * the same state logic used for quantity updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;

namespace CYVIVO.LES.StockOrders.Service
{
    /// <summary>
    /// 备料单明细服务
    /// </summary>
    public class StockOrderDetailService : DomainService
    {
        /// <summary>
        /// 按Id获取备料单明细
        /// </summary>
        public virtual EntityList<StockOrderDetail> GetStockOrderDetails(List<double> ids)
        {
            // Null or empty input returns an empty list without a query.
            if (ids == null || ids.Count == 0) return new EntityList<StockOrderDetail>();
            // Duplicate Ids are removed before the query. The parent stock order is eager loaded
            // along with the view properties.
            var distinctIds = ids.Distinct().ToList();
            return RF.Query<StockOrderDetail>().Where(p => distinctIds.Contains(p.Id))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty().LoadWith(StockOrderDetail.StockOrderProperty));
        }

        /// <summary>
        /// 按出货计划（单号+行号对应备料单号+明细行号）更新备料单明细状态（不保存）：计划关闭的明细置为行关闭，其余按发货、接收数量更新
        /// </summary>
        public virtual void UpdateDetailStateBySecSpecify(StockOrder stockOrder, EntityList<CYVIVO.ShipPlan.DeliveryPlan> plans)
        {
            // Plans are tied to this order by matching the plan number to the stock order number.
            var orderPlans = plans.Where(p => p.No == stockOrder.No).ToList();
            foreach (var detail in stockOrder.StockOrderDetailList)
            {
                var plan = orderPlans.FirstOrDefault(p => p.LineNo.ToString() == detail.LineNo);
                // A detail with no matching plan keeps its current state.
                if (plan == null) continue;
                // A closed plan forces the line closed no matter what the quantities are.
                // Otherwise the state is recalculated from the quantities.
                if (plan.State == CYVIVO.ShipPlan.DeliveryState.ClosePlan) detail.StockState = StockState.ItemClosed;
                else UpdateStockDetailState(detail);
            }
        }

        /// <summary>
        /// 发货数量累加到明细（不保存）；非手工接收的明细同时计为已接收
        /// </summary>
        public virtual void UpdateStockDetailQty(StockOrderDetail stockOrderDetail, decimal qty)
        {
            // The quantity is added, not assigned, so each call adds to the total. Repeating a
            // call counts it twice.
            stockOrderDetail.ShipQty += qty;
            // When manual reception is off, shipping also counts as receiving, so ReceiveQty moves
            // together with ShipQty.
            if (!stockOrderDetail.IsManualRec)
            {
                stockOrderDetail.ReceiveQty += qty;
            }
        }

        /// <summary>
        /// 按发货、接收数量更新明细状态（不保存）。接收的判断在后，覆盖发货的状态；数量为 0 时状态不变。
        /// </summary>
        public virtual void UpdateStockDetailState(StockOrderDetail stockOrderDetail)
        {
            // Worked example: with Qty 10, ShipQty 10 and ReceiveQty 4, this sets AllShipped, and
            // the next check then replaces it with PartiallyReceived.
            if (stockOrderDetail.ShipQty > 0)
            {
                stockOrderDetail.StockState = stockOrderDetail.ShipQty >= stockOrderDetail.Qty ? StockState.AllShipped : StockState.PartiallyShipped;
            }
            // Receiving is checked last, so any received quantity decides the final state.
            if (stockOrderDetail.ReceiveQty > 0)
            {
                stockOrderDetail.StockState = stockOrderDetail.ReceiveQty >= stockOrderDetail.Qty ? StockState.AllReceived : StockState.PartiallyReceived;
            }
        }

        /// <summary>
        /// 未完结的备料单明细上尚未接收的数量，按“物料Id,仓库Id”汇总
        /// </summary>
        public virtual Dictionary<string, decimal> GetStockOrderDtlQtyDic(List<double> itemIds, List<double> warehouseIds)
        {
            var result = new Dictionary<string, decimal>();
            // If either list is missing or empty, an empty dictionary is returned without a query.
            if (itemIds == null || itemIds.Count == 0 || warehouseIds == null || warehouseIds.Count == 0) return result;
            // Warehouse Ids are lifted to nullable values to compare with the detail's nullable
            // WarehouseId.
            var whIds = warehouseIds.Select(p => (double?)p).ToList();
            var details = RF.Query<StockOrderDetail>()
                .Where(p => itemIds.Contains(p.ItemId) && whIds.Contains(p.WarehouseId) 
                    && p.StockState != StockState.AllReceived && p.StockState != StockState.ItemClosed
                    && p.StockState != StockState.ForceClosed && p.StockState != StockState.Cancelled)
                .ToList();
            // The key is the item Id and the warehouse Id joined by a comma, for example "12,5".
            // Callers must build keys the same way.
            foreach (var g in details.GroupBy(p => p.ItemId + "," + p.WarehouseId))
            {
                // Sums what is still to be received. Example: Qty 10 with 4 received gives 6, and
                // Qty 3 with 5 received gives -2, so the group total is 4.
                var qty = g.Sum(p => p.Qty - p.ReceiveQty);
                // Groups whose total is zero or negative are left out of the result.
                if (qty > 0) result[g.Key] = qty;
            }
            return result;
        }

        /// <summary>
        /// 工单某物料（ERP行）在备料单上已发出的数量
        /// </summary>
        public virtual decimal GetStockDetailStockQty(double workOrderId, double itemId, string erpKey)
        {
            // Stock order Ids are loaded first, and the details are then limited to those orders
            // and the given item.
            var orderIds = RF.Query<StockOrder>().Where(p => p.WorkOrderId == workOrderId).ToList().Select(p => p.Id).ToList();
            // A work order with no stock orders returns 0 without querying details.
            if (orderIds.Count == 0) return 0;
            var query = RF.Query<StockOrderDetail>().Where(p => orderIds.Contains(p.StockOrderId) && p.ItemId == itemId);
            if (!string.IsNullOrEmpty(erpKey))
                query.Where(p => p.ErpKey == erpKey);
            // Adds up ShipQty in memory over the details that were loaded.
            return query.ToList().Sum(p => p.ShipQty);
        }
    }
}
