/*
 * Lists lot/LPN stock with a positive available quantity in one warehouse for work-order issuing.
 * One method returns a page and the other returns every match; both share a single query method.
 * Given a work order, the query is limited to that order's BOM items, and each row carries that
 * item's BOM required quantity, reservation number and line, and issued quantity. Each optional
 * criterion adds one more filter, text fields mostly by substring match.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Shipment.ViewModels;
using WorkOrderBom = CYVIVO.Core.WorkOrders.WorkOrderBom;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController
    {
        /// <summary>
        /// 工单发料选择库存（分页）
        /// </summary>
        public virtual EntityList<SelectOnhandViewModel> GetSelectOnhandWoViewModels(SelectOnhandWoCritreia criteria)
        {
            // Paged through the criteria's own PagingInfo; the total count set on the result lets
            // the grid page.
            return QuerySelectOnhandWo(criteria, criteria.PagingInfo);
        }

        /// <summary>
        /// 工单发料导入：按条件取全部可选库存
        /// </summary>
        public virtual EntityList<SelectOnhandViewModel> GetSelectOnhandWoViewModelsIm(SelectOnhandWoCritreia criteria)
        {
            // A null PagingInfo loads every matching row, as import needs the full set.
            return QuerySelectOnhandWo(criteria, null);
        }

        /// <summary>
        /// 仓库内有可用量的库存；指定工单时只取工单BOM物料，并带出BOM需求数、预留单号行号、已发数量
        /// </summary>
        private EntityList<SelectOnhandViewModel> QuerySelectOnhandWo(SelectOnhandWoCritreia c, PagingInfo pagingInfo)
        {
            var models = new EntityList<SelectOnhandViewModel>();
            // Only stock in the chosen warehouse with available quantity above zero is a
            // candidate; every later filter narrows this further.
            var query = Query<LotLpnOnhand>().Where(p => p.WarehouseId == c.WarehouseId && p.AvailableQty > 0);
            var boms = new List<WorkOrderBom>();
            if (c.WorkOrderId.HasValue)
            {
                var woId = c.WorkOrderId.Value;
                boms = Query<WorkOrderBom>().Where(p => p.WorkOrderId == woId).ToList().ToList();
                var itemIds = boms.Select(p => p.ItemId).Distinct().ToList();
                // A work order whose BOM has no items returns an empty list at once instead of
                // querying stock.
                if (!itemIds.Any()) return models;
                query.Where(p => itemIds.Contains(p.ItemId));
                // 仅显示工单库存：任务号为工单号
                if (c.OnlyWork)
                {
                    // If the work order cannot be found, the task-number filter is skipped and
                    // BOM-item stock from any task stays in the result.
                    var wo = RF.GetById<CYVIVO.Core.WorkOrders.WorkOrder>(woId);
                    if (wo != null) query.Where(p => p.TaskNo == wo.No);
                }
            }
            if (!string.IsNullOrEmpty(c.ShipperCode)) query.Where(p => p.StorerCode == c.ShipperCode);
            // Nulls become empty strings, and Contains with an empty string matches any value, so
            // giving only a code or only a name still filters on that one field. The item join is
            // added only when at least one is given.
            var itemCode = c.ItemCode ?? string.Empty;
            var itemName = c.ItemName ?? string.Empty;
            if (itemCode.Length > 0 || itemName.Length > 0)
                query.Join<Item>((x, i) => x.ItemId == i.Id && i.Code.Contains(itemCode) && i.Name.Contains(itemName));
            if (!string.IsNullOrEmpty(c.LocCode)) query.Join<StorageLocation>((x, s) => x.StorageLocationId == s.Id && s.Code.Contains(c.LocCode));
            if (!string.IsNullOrEmpty(c.Lpn)) query.Where(p => p.Lpn.Contains(c.Lpn));
            if (!string.IsNullOrEmpty(c.LotCode)) query.Where(p => p.LotCode.Contains(c.LotCode));
            if (c.OnhandState.HasValue) query.Where(p => p.State == c.OnhandState.Value);
            if (!string.IsNullOrEmpty(c.ProjectNo)) query.Where(p => p.ProjectNo.Contains(c.ProjectNo));
            if (!string.IsNullOrEmpty(c.TaskNo)) query.Where(p => p.TaskNo.Contains(c.TaskNo));
            // "*" 为公共库存，任何项目可用
            if (!string.IsNullOrEmpty(c.OnlyProjectNo)) query.Where(p => p.ProjectNo == c.OnlyProjectNo || p.ProjectNo == "*");
            // A null IsIgnoreItemExtProp counts as not ignoring, so the property is matched
            // exactly whenever it is given.
            if (c.IsIgnoreItemExtProp != true && !string.IsNullOrEmpty(c.ItemExtProp)) query.Where(p => p.ItemExtProp == c.ItemExtProp);

            // Ordering by Id keeps pages stable between requests.
            var onhands = query.OrderBy(p => p.Id).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            foreach (var o in onhands)
            {
                // Without a work order the BOM list is empty, so the four BOM fields stay null.
                // With several BOM lines for one item, the first one found supplies them.
                var bom = boms.FirstOrDefault(b => b.ItemId == o.ItemId);
                models.Add(new SelectOnhandViewModel
                {
                    AvailableQty = o.AvailableQty,
                    ItemId = o.ItemId,
                    ItemCode = o.ItemCode,
                    ItemName = o.ItemName,
                    ItemExtProp = o.ItemExtProp,
                    ItemExtPropName = o.ItemExtPropName,
                    ItemUnitName = o.ItemUnit,
                    WarehouseId = o.WarehouseId,
                    WarehouseCode = o.WarehouseCode,
                    StorageLocationId = o.StorageLocationId,
                    LocCode = o.StorageLocationCode,
                    Lpn = o.Lpn,
                    LotId = o.LotId,
                    LotCode = o.LotCode,
                    OnhandState = o.State,
                    StorerCode = o.StorerCode,
                    ProjectNo = o.ProjectNo,
                    TaskNo = o.TaskNo,
                    LotAtt01 = o.LotAtt01,
                    LotAtt02 = o.LotAtt02,
                    LotAtt03 = o.LotAtt03,
                    LotAtt04 = o.LotAtt04,
                    LotAtt05 = o.LotAtt05,
                    Qty = o.Qty,
                    AllottedQty = o.AllottedQty,
                    FreezingQty = o.FreezingQty,
                    CreateBy = o.CreateByName,
                    CreateDate = o.CreateDate,
                    UpdateBy = o.UpdateByName,
                    UpdateDate = o.UpdateDate,
                    OnhandId = o.Id,
                    WoBomQty = bom?.RequireQty,
                    ReservationNo = bom?.ReserveNo,
                    ReservationLineNo = bom?.ReserveLineNo,
                    IssuedQty = bom?.FirstIssuanceQty
                });
            }
            // When the load is not paged, TotalCount may be 0, so the number of loaded rows is
            // used instead.
            models.SetTotalCount(onhands.TotalCount > 0 ? onhands.TotalCount : onhands.Count);
            return models;
        }
    }
}
