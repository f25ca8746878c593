/*
 * Builds the rows of the stock allocation report. Each private Set...Data method queries one kind
 * of document line that still holds stock in the chosen warehouse, filters it by the criteria, and
 * appends one AssignDetailOnhandViewModel per line to the list it is given, so several can fill
 * one report list. All of them read criteria.WarehouseId.Value, so a warehouse must be set before
 * any is called. The five assign-based sources share FilterAssigns, while move and adjust lines
 * apply the same filters with their own field names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.WMS.INV.Adjust;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.INV.Move;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Statistics.AssignDetailOnhands;

namespace CYVIVO.WMS.Statistics
{
    /// <summary>
    /// 统计查询控制器：库存分配占用明细（各单据尚未执行完的分配，按查询条件的仓库、物料、库位、批次、LPN过滤）
    /// </summary>
    public partial class StatisticsController
    {
        /// <summary>
        /// 移库单：未完工、未关闭的移库明细占用来源库位的库存
        /// </summary>
        private void SetInvMoveDetailData(EntityList<AssignDetailOnhandViewModel> list, AssignDetailOnhandCriteria criteria)
        {
            // Lines in the Create, Audit or Executing state count as holding stock. Any other
            // state drops out, and a line with Qty 0 is skipped even in these states.
            var states = new List<InvState> { InvState.Create, InvState.Audit, InvState.Executing };
            // The warehouse comes from the move header. The location and LPN filters use the
            // source side, because the summary counts the stock held at the source location.
            var query = Query<InventoryMoveDetail>().Where(p => p.InvMoveWarehouseId == criteria.WarehouseId.Value && states.Contains(p.InvState) && p.Qty > 0);
            if (criteria.ItemId.HasValue) query.Where(p => p.ItemId == criteria.ItemId.Value);
            if (criteria.StorageLocationId.HasValue) query.Where(p => p.SourceLocationId == criteria.StorageLocationId.Value);
            if (!string.IsNullOrEmpty(criteria.Lpn)) query.Where(p => p.SourceLpn == criteria.Lpn);
            // The source location is eager-loaded so that SourceLocation?.Code below needs no
            // further load. A line without a source location gives a null location code.
            var details = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty().LoadWith(InventoryMoveDetail.SourceLocationProperty));
            // The lot filter runs in memory after loading, and with an empty LotCode every loaded
            // line passes.
            foreach (var p in details.Where(p => string.IsNullOrEmpty(criteria.LotCode) || p.LotCode == criteria.LotCode))
            {
                list.Add(NewAssignDetailOnhand("移库单", p.InventoryMoveNo, p.LineNo, p.WarehouseCode, p.ItemCode, p.ItemName, p.ItemSpecificationModel, p.ItemUnitName,
                    p.SourceLocation?.Code, p.LotCode, p.SourceLpn, p.Qty, p.CreateDate));
            }
        }

        /// <summary>
        /// 库存调整单：未完工、未关闭且调减的调整明细占用调整库位的库存（占用数量为调减数量）
        /// </summary>
        private void SetInvAdjustDetailData(EntityList<AssignDetailOnhandViewModel> list, AssignDetailOnhandCriteria criteria)
        {
            // Adjust lines add Auditing to the open states, a state that the move lines do not
            // list.
            var states = new List<AdjustState> { AdjustState.Create, AdjustState.Audit, AdjustState.Auditing, AdjustState.Executing };
            // Only decreases (AdjustQty < 0) hold stock, so an increase or a zero adjustment never
            // appears.
            var query = Query<InventoryAdjustDetail>().Where(p => p.InvAdjustWarehouseId == criteria.WarehouseId.Value && states.Contains(p.AdjustState) && p.AdjustQty < 0);
            if (criteria.ItemId.HasValue) query.Where(p => p.ItemId == criteria.ItemId.Value);
            if (criteria.StorageLocationId.HasValue) query.Where(p => p.StorageLocationId == criteria.StorageLocationId.Value);
            if (!string.IsNullOrEmpty(criteria.Lpn)) query.Where(p => p.Lpn == criteria.Lpn);
            var details = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty().LoadWith(InventoryAdjustDetail.StorageLocationProperty));
            foreach (var p in details.Where(p => string.IsNullOrEmpty(criteria.LotCode) || p.LotCode == criteria.LotCode))
            {
                // The held quantity is the decrease made positive: an AdjustQty of -5 is reported
                // as 5.
                list.Add(NewAssignDetailOnhand("库存调整单", p.InvAdjustNo, p.LineNo, p.WarehouseCode, p.ItemCode, p.ItemName, p.ItemSpecificationModel, p.ItemUnitName,
                    p.StorageLocation?.Code, p.LotCode, p.Lpn, -(p.AdjustQty ?? 0), p.CreateDate));
            }
        }

        /// <summary>
        /// 库存调拨单：未完工、未关闭的调拨分配
        /// </summary>
        private void SetInvAllotDetailData(EntityList<AssignDetailOnhandViewModel> list, AssignDetailOnhandCriteria criteria)
        {
            // Here the states are excluded rather than listed. Every state except Finish and Close
            // counts, so a new AllocateState value would be included.
            var doneStates = new List<AllocateState> { AllocateState.Finish, AllocateState.Close };
            // Matches on the source warehouse and AssignQty > 0. FilterAssigns then adds the item,
            // location and LPN conditions, loads the lines and applies the lot filter.
            var query = Query<InventoryAllocateDetail>().Where(p => p.SourceWarehouseId == criteria.WarehouseId.Value && !doneStates.Contains(p.AllocateState) && p.AssignQty > 0);
            var details = FilterAssigns(query, criteria);
            foreach (var p in details)
            {
                list.Add(NewAssignDetailOnhand("库存调拨单", p.InventoryAllocateNo, p.LineNo, p.WarehouseCode, p.ItemCode, p.ItemName, p.ItemSpecificationModel, p.ItemUnitName,
                    p.SourceStorageLocation?.Code, p.LotCode, p.Lpn, p.AssignQty, p.CreateDate));
            }
        }

        /// <summary>
        /// 补货计划：未执行、未关闭的补货分配
        /// </summary>
        private void SetReplenishDetailData(EntityList<AssignDetailOnhandViewModel> list, AssignDetailOnhandCriteria criteria)
        {
            // The warehouse is matched through the assign's LotLpnOnhand rather than a warehouse
            // column on the assign itself.
            var whId = criteria.WarehouseId.Value;
            // A plan assign counts while it is neither executed nor closed and still assigns a
            // positive quantity.
            var query = Query<ReplenishPlanAssign>().Where(p => p.LotLpnOnhand.WarehouseId == whId && !p.IsExecute && !p.IsClose && p.AssignQty > 0);
            var details = FilterAssigns(query, criteria);
            foreach (var p in details)
            {
                list.Add(NewAssignDetailOnhand("补货计划", p.ReplenishPlanCode, p.DetailLineNo, p.WarehouseCode, p.ItemCode, p.ItemName, p.ItemSpecificationModel, p.ItemUnitName,
                    p.SourceStorageLocation?.Code, p.LotCode, p.Lpn, p.AssignQty, p.CreateDate));
            }
        }

        /// <summary>
        /// 出库单：未拣货的出库分配
        /// </summary>
        private void SetSoAssignDetailData(EntityList<AssignDetailOnhandViewModel> list, AssignDetailOnhandCriteria criteria)
        {
            // An assign drops out once IsPicking is true, so only non-picking assigns with a
            // positive AssignQty are listed.
            var query = Query<ShippingOrderAssign>().Where(p => p.WarehouseId == criteria.WarehouseId.Value && !p.IsPicking && p.AssignQty > 0);
            var details = FilterAssigns(query, criteria);
            foreach (var p in details)
            {
                list.Add(NewAssignDetailOnhand("出库单", p.ShippingOrderNo, p.ShippingOrderDetailLineNo, p.WarehouseCode, p.ItemCode, p.ItemName, p.ItemSpecificationModel, p.ItemUnitName,
                    p.SourceStorageLocation?.Code, p.LotCode, p.Lpn, p.AssignQty, p.CreateDate));
            }
        }

        /// <summary>
        /// 虚拟仓出库单：未拣货的出库分配
        /// </summary>
        private void SetVirtualWhOutSoAssignDetailData(EntityList<AssignDetailOnhandViewModel> list, AssignDetailOnhandCriteria criteria)
        {
            // Same rule as for shipping orders, but the warehouse is taken from the assign's
            // ShippingWarehouseId.
            var query = Query<VirtualWhOutSoAssign>().Where(p => p.ShippingWarehouseId == criteria.WarehouseId.Value && !p.IsPicking && p.AssignQty > 0);
            var details = FilterAssigns(query, criteria);
            foreach (var p in details)
            {
                list.Add(NewAssignDetailOnhand("虚拟仓出库单", p.ShippingOrderNo, p.ShippingOrderDetailLineNo, p.WarehouseCode, p.ItemCode, p.ItemName, p.ItemSpecificationModel, p.ItemUnitName,
                    p.SourceStorageLocation?.Code, p.LotCode, p.Lpn, p.AssignQty, p.CreateDate));
            }
        }

        /// <summary>
        /// 波次计划：未拣货的波次分配
        /// </summary>
        private void SetWavePlanAssignDetailData(EntityList<AssignDetailOnhandViewModel> list, AssignDetailOnhandCriteria criteria)
        {
            var whId = criteria.WarehouseId.Value;
            // As with replenish plans, the warehouse is read through LotLpnOnhand, and the open
            // test is !IsPicking, as for shipping assigns.
            var query = Query<WavePlanAssign>().Where(p => p.LotLpnOnhand.WarehouseId == whId && !p.IsPicking && p.AssignQty > 0);
            var details = FilterAssigns(query, criteria);
            foreach (var p in details)
            {
                list.Add(NewAssignDetailOnhand("波次计划", p.WavePlanCode, p.LineNo, p.WarehouseCode, p.ItemCode, p.ItemName, p.ItemSpecificationModel, p.ItemUnitName,
                    p.SourceStorageLocation?.Code, p.LotCode, p.Lpn, p.AssignQty, p.CreateDate));
            }
        }

        /// <summary>
        /// 分配行的公共过滤：物料、来源库位、LPN 在查询中过滤，批次在取出后按批次号过滤
        /// </summary>
        private EntityList<T> FilterAssigns<T>(IEntityQueryer<T> query, AssignDetailOnhandCriteria criteria) where T : BaseAssign
        {
            // Item, source location and LPN conditions are added before loading, so only matching
            // rows come from the database. Each condition is skipped when the criteria leaves that
            // field empty.
            if (criteria.ItemId.HasValue) query.Where(p => p.ItemId == criteria.ItemId.Value);
            if (criteria.StorageLocationId.HasValue) query.Where(p => p.SourceStorageLocationId == criteria.StorageLocationId.Value);
            if (!string.IsNullOrEmpty(criteria.Lpn)) query.Where(p => p.Lpn == criteria.Lpn);
            // The source storage location is eager-loaded so callers can read
            // SourceStorageLocation?.Code without another load.
            var details = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty().LoadWith(BaseAssign.SourceStorageLocationProperty));
            // With no lot given, the loaded list is returned as it is. Otherwise a new list keeps
            // only exact LotCode matches, so "L1" keeps L1 rows and drops L10 rows.
            if (string.IsNullOrEmpty(criteria.LotCode)) return details;
            var rst = new EntityList<T>();
            rst.AddRange(details.Where(p => p.LotCode == criteria.LotCode));
            return rst;
        }

        /// <summary>
        /// Copies the given values into a new row. SourceBillType is the document-kind text each
        /// caller passes, and qty is the amount that line holds, which the adjust caller has
        /// already made positive.
        /// </summary>
        private static AssignDetailOnhandViewModel NewAssignDetailOnhand(string billType, string billNo, string lineNo, string warehouseCode, string itemCode, string itemName,
            string specificationModel, string unitName, string locationCode, string lotCode, string lpn, decimal qty, DateTime createDate)
        {
            return new AssignDetailOnhandViewModel
            {
                SourceBillType = billType,
                BillNo = billNo,
                LineNo = lineNo,
                WarehouseCode = warehouseCode,
                ItemCode = itemCode,
                ItemName = itemName,
                ItemSpecificationModel = specificationModel,
                ItemUnitName = unitName,
                StorageLocationCode = locationCode,
                LotCode = lotCode,
                Lpn = lpn,
                AssignQty = qty,
                CreateDate = createDate
            };
        }
    }
}
