/*
 * Loads shipping orders for the shipment module. The lookups go by detail ids, by assign ids, by
 * requirement line numbers, or by warehouse for orders waiting to be waved, and a general criteria
 * search serves the shipping order type and its derived types. Filters on header fields apply
 * directly. Filters that live on child records (wave links, detail lines, requirement details) are
 * first resolved to a distinct list of order ids, which then limits the header query. Results are
 * loaded with view properties, and the criteria search is sorted and paged from the criteria.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 发运单数据访问：按明细、分配、仓库取单
    /// </summary>
    public partial class ShippingOrderDao
    {
        /// <summary>
        /// 根据发运单明细Id查询发运单
        /// </summary>
        public virtual EntityList<ShippingOrder> GetShippingOrdersByDetail(List<double> shippingOrderDetailIdList, EagerLoadOptions elo = null)
        {
            // Detail ids are turned into the ids of their owning orders. Distinct makes sure an
            // order with several matching details is loaded once.
            var soIds = shippingOrderDetailIdList.SplitContains<ShippingOrderDetail, double>(ids => Query<ShippingOrderDetail>().Where(p => ids.Contains(p.Id)).ToList())
                .Select(p => p.ShippingOrderId).Distinct().ToList();
            // The eager-load options passed by the caller reach the final order load unchanged.
            return GetShippingOrders(soIds, elo);
        }

        /// <summary>
        /// 根据发运单分配Id查询发运单
        /// </summary>
        public virtual EntityList<ShippingOrder> GetShippingOrdersByAssign(List<double> shippingAssignIdList, EagerLoadOptions elo = null)
        {
            // Same path as the detail lookup, starting from assign lines instead.
            var soIds = shippingAssignIdList.SplitContains<ShippingOrderAssign, double>(ids => Query<ShippingOrderAssign>().Where(p => ids.Contains(p.Id)).ToList())
                .Select(p => p.ShippingOrderId).Distinct().ToList();
            return GetShippingOrders(soIds, elo);
        }

        /// <summary>
        /// 按查询条件获取发运单（T 为发运单或其派生单据）
        /// </summary>
        public virtual EntityList<T> GetShippingOrderForCriter<T>(ShippingOrderCriteria criteria) where T : ShippingOrderBase
        {
            // Each given criterion adds one more condition, so all given criteria must hold. Most
            // text fields match by substring.
            var query = Query<T>();
            if (!string.IsNullOrEmpty(criteria.No)) query.Where(p => p.No.Contains(criteria.No));
            if (!string.IsNullOrEmpty(criteria.TransportNo)) query.Where(p => p.TransportNo.Contains(criteria.TransportNo));
            if (criteria.Type.HasValue) query.Where(p => p.OrderType == criteria.Type.Value);
            if (!string.IsNullOrEmpty(criteria.CustomerCode)) query.Where(p => p.Customer.Code.Contains(criteria.CustomerCode));
            if (!string.IsNullOrEmpty(criteria.ShipperCode)) query.Where(p => p.ShipperCode.Contains(criteria.ShipperCode));
            if (criteria.State.HasValue) query.Where(p => p.OrderState == criteria.State.Value);
            if (criteria.States != null && criteria.States.Count > 0)
            {
                // States arrive as loosely typed values; each is converted to an int and cast to
                // the enum. Example: a boxed 3 or the string "3" both become
                // (ShippingOrderState)3.
                var states = criteria.States.Cast<object>().Select(s => (ShippingOrderState)Convert.ToInt32(s)).ToList();
                query.Where(p => states.Contains(p.OrderState));
            }
            // ShippingWareHouseId takes precedence. WarehouseId is used only when the former is
            // null and WarehouseId is above 0, so 0 means no warehouse filter.
            if (criteria.ShippingWareHouseId.HasValue) query.Where(p => p.ShippingWareHouseId == criteria.ShippingWareHouseId.Value);
            else if (criteria.WarehouseId > 0) query.Where(p => p.ShippingWareHouseId == criteria.WarehouseId);
            if (criteria.IsRelease.HasValue) query.Where(p => p.IsRelease == criteria.IsRelease.Value);
            if (!string.IsNullOrEmpty(criteria.ItemManager)) query.Where(p => p.ItemManagerName.Contains(criteria.ItemManager));
            if (!string.IsNullOrEmpty(criteria.WorkOrderNo)) query.Where(p => p.WorkOrder.No.Contains(criteria.WorkOrderNo));
            if (!string.IsNullOrEmpty(criteria.ErpWorkOrderNo)) query.Where(p => p.WorkOrder.ErpWorkOrderNo.Contains(criteria.ErpWorkOrderNo));
            if (!string.IsNullOrEmpty(criteria.ErpNo)) query.Where(p => p.ErpNo.Contains(criteria.ErpNo));
            if (!string.IsNullOrEmpty(criteria.SourceNo)) query.Where(p => p.SourceNo.Contains(criteria.SourceNo));
            if (!string.IsNullOrEmpty(criteria.SalesDepartment)) query.Where(p => p.SalesDepartment.Contains(criteria.SalesDepartment));
            if (criteria.FinishedPrintStatus.HasValue) query.Where(p => p.FinishedPrintStatus == criteria.FinishedPrintStatus.Value);
            if (criteria.PickingStatus.HasValue) query.Where(p => p.PickingStatus == criteria.PickingStatus.Value);
            if (criteria.CreateById.HasValue) query.Where(p => p.CreateBy == criteria.CreateById.Value);
            // Both date bounds are inclusive, and each bound applies on its own, so giving only a
            // begin value leaves the range open at the end.
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue.HasValue) query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue.HasValue) query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            if (criteria.ReleaseDate != null && criteria.ReleaseDate.BeginValue.HasValue) query.Where(p => p.ReleaseDate >= criteria.ReleaseDate.BeginValue.Value);
            if (criteria.ReleaseDate != null && criteria.ReleaseDate.EndValue.HasValue) query.Where(p => p.ReleaseDate <= criteria.ReleaseDate.EndValue.Value);
            if (criteria.DeliveryDate != null && criteria.DeliveryDate.BeginValue.HasValue) query.Where(p => p.DeliveryDate >= criteria.DeliveryDate.BeginValue.Value);
            if (criteria.DeliveryDate != null && criteria.DeliveryDate.EndValue.HasValue) query.Where(p => p.DeliveryDate <= criteria.DeliveryDate.EndValue.Value);

            // 波次计划：取波次中的发运单
            if (criteria.WaveplanId.HasValue)
            {
                var waveplanId = criteria.WaveplanId.Value;
                // Wave membership is read into memory first; a wave with no orders gives an empty
                // id list, which matches no order.
                var waveSoIds = Query<WaveShippingOrder>().Where(p => p.WavePlanId == waveplanId).ToList().Select(p => p.ShippingOrderId).Distinct().ToList();
                query.Where(p => waveSoIds.Contains(p.Id));
            }

            // 物料、相关单号、采购订单、项目、任务、行号、ERP子库、属性名在明细上：先取符合的明细所属单据
            bool byDetail = !string.IsNullOrEmpty(criteria.ItemCode) || !string.IsNullOrEmpty(criteria.OrderNo) || !string.IsNullOrEmpty(criteria.PurchaseOrderNo)
                || !string.IsNullOrEmpty(criteria.ProjectNo) || !string.IsNullOrEmpty(criteria.TaskNo) || !string.IsNullOrEmpty(criteria.LineNo)
                || !string.IsNullOrEmpty(criteria.CrossItems) || criteria.SourceErpWarehouseId.HasValue || criteria.ToErpWarehouseId.HasValue;
            // This is true when any criterion that lives on detail lines is given. The detail
            // query is built and run only then, so searches on header fields alone skip it.
            if (byDetail)
            {
                var dtlQuery = Query<ShippingOrderDetail>();
                // ItemCode matches either the item code or the item name of a detail line.
                if (!string.IsNullOrEmpty(criteria.ItemCode)) dtlQuery.Where(p => p.Item.Code.Contains(criteria.ItemCode) || p.Item.Name.Contains(criteria.ItemCode));
                if (!string.IsNullOrEmpty(criteria.OrderNo)) dtlQuery.Where(p => p.OrderNo.Contains(criteria.OrderNo));
                if (!string.IsNullOrEmpty(criteria.PurchaseOrderNo)) dtlQuery.Where(p => p.PurchaseOrder.No.Contains(criteria.PurchaseOrderNo));
                // ProjectNo and TaskNo are compared with the detail's appointed project and task,
                // not with header fields.
                if (!string.IsNullOrEmpty(criteria.ProjectNo)) dtlQuery.Where(p => p.AppointProject.Contains(criteria.ProjectNo));
                if (!string.IsNullOrEmpty(criteria.TaskNo)) dtlQuery.Where(p => p.AppointTaskNo.Contains(criteria.TaskNo));
                if (!string.IsNullOrEmpty(criteria.LineNo)) dtlQuery.Where(p => p.LineNo == criteria.LineNo);
                if (!string.IsNullOrEmpty(criteria.CrossItems)) dtlQuery.Where(p => p.ItemExtPropName.Contains(criteria.CrossItems));
                if (criteria.SourceErpWarehouseId.HasValue) dtlQuery.Where(p => p.SourceErpWarehouseId == criteria.SourceErpWarehouseId.Value);
                if (criteria.ToErpWarehouseId.HasValue) dtlQuery.Where(p => p.ToErpWarehouseId == criteria.ToErpWarehouseId.Value);
                // Detail filters are combined with AND on the same detail line. The owning order
                // ids then restrict the header query.
                var soIds = dtlQuery.ToList().Select(p => p.ShippingOrderId).Distinct().ToList();
                query.Where(p => soIds.Contains(p.Id));
            }

            // Sort order and paging both come from the criteria, so the caller controls page size
            // and order.
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据仓库Id查询待组波次的发运单（已下发，审核、部分分配或部分波次）
        /// </summary>
        public virtual EntityList<ShippingOrder> GetShippingOrderByWarehouses(double warehouseId)
        {
            // An order qualifies only when it is released and in one of these three states; all
            // matching rows load, unpaged.
            return Query().Where(p => p.ShippingWareHouseId == warehouseId && p.IsRelease
                    && (p.OrderState == ShippingOrderState.Audited || p.OrderState == ShippingOrderState.PartAssign || p.OrderState == ShippingOrderState.PartWaving))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按需求单行号查询出货订单（需求行号在发运单需求明细上）
        /// </summary>
        private EntityList<ShippingOrder> QueryByRequireLineNos(List<string> reqNoLines)
        {
            // Requirement line numbers must match SoRequireDtlNo exactly, not by substring.
            var soIds = Query<ShippingOrderRequireDetail>().Where(p => reqNoLines.Contains(p.SoRequireDtlNo)).ToList()
                .Select(p => p.ShippingOrderId).Distinct().ToList();
            // With no matching requirement details, the order query is skipped and an empty list
            // is returned.
            if (soIds.Count == 0) return new EntityList<ShippingOrder>();
            return Query().Where(p => soIds.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
