/*
 * Query overloads for manual picking, order-line stock selection and scanning, plus the allocation
 * engine. The allocation methods walk an ordered list of on-hand rows and create one assignment
 * per row through NewAssign, which copies a template and stamps it with the row's dimensions,
 * until the demand is covered. assignOnhandDic carries each row's remaining usable quantity
 * between calls, so demands sharing stock do not use the same quantity twice. The three public
 * allocation methods differ only in which rows they pass, the allow-more flag and the lot cap they
 * give AssignOnhandCore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Warehouses;

namespace CYVIVO.Inventory.Onhands
{
    public partial class InvOnhandController
    {
        /// <summary>
        /// 人工拣货：按仓库、物料及库位编号/LPN/物料扩展属性（为空不限）分页查询有可用量的库存
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhands(double warehouseId, double itemId, string locationCode, string lpn, string itemExtProp, PagingInfo pagingInfo)
        {
            var query = Query<LotLpnOnhand>().Where(p => p.WarehouseId == warehouseId && p.ItemId == itemId && p.AvailableQty > 0);
            // The location code must match exactly, through a join with StorageLocation.
            if (!string.IsNullOrEmpty(locationCode)) query.Join<StorageLocation>((a, b) => a.StorageLocationId == b.Id && b.Code == locationCode);
            if (!string.IsNullOrEmpty(lpn)) query.Where(p => p.Lpn == lpn);
            if (!string.IsNullOrEmpty(itemExtProp)) query.Where(p => p.ItemExtProp == itemExtProp);
            // The StorageLocation entity is loaded in addition to the view properties.
            return query.OrderBy(p => p.Id).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty().LoadWith(LotLpnOnhand.StorageLocationProperty));
        }
            /// <summary>
        /// 出库行选择库存：按仓库及物料编码/名称、库位、批次、货主、LPN、项目、任务、状态（为空不限）分页查询；
        /// 不忽略物料扩展属性时按其精确匹配；onlyAvailable 为 true 时只取有可用量的库存，否则取现有量大于零的库存
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhandsBySo(double warehouseId, string itemCode, string itemName, string locCode, string lotCode,
            string storerCode, string lpn, string projectNo, string taskNo, OnhandState? onhandState, bool isIgnoreItemExtProp, string itemExtProp,
            PagingInfo pagingInfo, bool onlyAvailable)
        {
            var query = Query<LotLpnOnhand>().Where(p => p.WarehouseId == warehouseId);
            // With onlyAvailable false, rows that are fully allotted or frozen are included, as
            // long as their quantity is positive.
            if (onlyAvailable) query.Where(p => p.AvailableQty > 0);
            else query.Where(p => p.Qty > 0);
            if (!string.IsNullOrEmpty(itemCode)) query.Where(p => p.Item.Code.Contains(itemCode));
            if (!string.IsNullOrEmpty(itemName)) query.Where(p => p.Item.Name.Contains(itemName));
            if (!string.IsNullOrEmpty(locCode)) query.Join<StorageLocation>((a, b) => a.StorageLocationId == b.Id && b.Code.Contains(locCode));
            if (!string.IsNullOrEmpty(lotCode)) query.Where(p => p.LotCode.Contains(lotCode));
            if (!string.IsNullOrEmpty(storerCode)) query.Where(p => p.StorerCode == storerCode);
            if (!string.IsNullOrEmpty(lpn)) query.Where(p => p.Lpn.Contains(lpn));
            if (!string.IsNullOrEmpty(projectNo)) query.Where(p => p.ProjectNo == projectNo);
            if (!string.IsNullOrEmpty(taskNo)) query.Where(p => p.TaskNo == taskNo);
            if (onhandState.HasValue) query.Where(p => p.State == onhandState.Value);
            // This condition applies whenever the property is not ignored, even when itemExtProp
            // is empty, unlike the other conditions here.
            if (!isIgnoreItemExtProp) query.Where(p => p.ItemExtProp == itemExtProp);
            return query.OrderBy(p => p.Id).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
            /// <summary>
        /// 按分配参数（物料、批次、LPN、库位、扩展属性、货主、项目、任务，为空不限）查询仓库内有可用量的库存
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhands(double warehouseId, List<CYVIVO.WMS.AssignParam> assignParams)
        {
            // The Id set removes duplicates across parameters. The first parameter to reach a row
            // decides where it sits in the result.
            var rst = new EntityList<LotLpnOnhand>();
            var ids = new HashSet<double>();
            foreach (var param in assignParams)
            {
                var query = Query<LotLpnOnhand>().Where(p => p.WarehouseId == warehouseId && p.ItemId == param.ItemId && p.AvailableQty > 0);
                if (!string.IsNullOrEmpty(param.LotCode)) query.Where(p => p.LotCode == param.LotCode);
                if (param.AppointLotId.HasValue) query.Where(p => p.LotId == param.AppointLotId.Value);
                // The appointed LPN takes precedence. For example, Lpn "P1" with AppointLpn "P2"
                // filters on "P2".
                var lpn = !string.IsNullOrEmpty(param.AppointLpn) ? param.AppointLpn : param.Lpn;
                if (!string.IsNullOrEmpty(lpn)) query.Where(p => p.Lpn == lpn);
                if (param.AppointStorageLocationId.HasValue) query.Where(p => p.StorageLocationId == param.AppointStorageLocationId.Value);
                if (param.AppointStorageAreaId.HasValue) query.Where(p => p.StorageAreaId == param.AppointStorageAreaId.Value);
                // Only null skips this condition. An empty InvItemExtProp still filters on an
                // empty property, unlike GetAssignLotLpnOnhand, which treats empty as no limit.
                if (!param.IsIgnoreItemExtProp && param.InvItemExtProp != null) query.Where(p => p.ItemExtProp == param.InvItemExtProp);
                if (!string.IsNullOrEmpty(param.StorerCode)) query.Where(p => p.StorerCode == param.StorerCode);
                if (!string.IsNullOrEmpty(param.ProjectNo)) query.Where(p => p.ProjectNo == param.ProjectNo);
                if (!string.IsNullOrEmpty(param.TaskNo)) query.Where(p => p.TaskNo == param.TaskNo);
                foreach (var onhand in query.OrderBy(p => p.Id).ToList(null, new EagerLoadOptions().LoadWithViewProperty()))
                {
                    if (ids.Add(onhand.Id)) rst.Add(onhand);
                }
            }
            return rst;
        }

        /// <summary>
        /// 按库存定位参数批量获取指定仓库内的库存（每个参数定位一行，重复去掉）
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhandByOnhandDatas(List<double> warehouseIds, List<OnhandData> onhandDatas)
        {
            var rst = new EntityList<LotLpnOnhand>();
            var ids = new HashSet<double>();
            foreach (var data in onhandDatas)
            {
                var query = QueryLocationItemLot(data.LocationId, data.ItemId, data.LotCode, data.Param);
                // Null or empty warehouseIds leaves the warehouse unrestricted.
                if (warehouseIds != null && warehouseIds.Any()) query.Where(p => warehouseIds.Contains(p.WarehouseId));
                // Each entry contributes at most one row, the first row its locating query
                // returns.
                var onhand = query.FirstOrDefault();
                if (onhand != null && ids.Add(onhand.Id)) rst.Add(onhand);
            }
            return rst;
        }

        /// <summary>
        /// 按序列号（RID）定位参数获取仓库内的库存
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhandByRID(double warehouseId, List<OnhandData> onhandDatas)
        {
            return GetLotLpnOnhandByOnhandDatas(new List<double> { warehouseId }, onhandDatas);
        }

        /// <summary>
        /// 扫描库位/LPN：按关键字（库位编码、LPN、物料编码、扩展属性、批次、货主、项目、任务、状态，为空不限）查询仓库内现有量大于零的库存
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLocItemLotLpnOnhands(double warehouseId, BaseKeywordData keyword)
        {
            // The condition is on quantity, not available quantity, so allotted or frozen stock
            // still appears when scanning.
            var query = Query<LotLpnOnhand>().Where(p => p.WarehouseId == warehouseId && p.Qty > 0);
            if (!string.IsNullOrEmpty(keyword.LocationCode)) query.Join<StorageLocation>((a, b) => a.StorageLocationId == b.Id && b.Code == keyword.LocationCode);
            // Item code matches exactly through a join, as the location code does above.
            if (!string.IsNullOrEmpty(keyword.ItemCode)) query.Join<CYVIVO.Items.Item>((a, b) => a.ItemId == b.Id && b.Code == keyword.ItemCode);
            if (!string.IsNullOrEmpty(keyword.LpnCode)) query.Where(p => p.Lpn == keyword.LpnCode);
            // Matched against the extended property's name, not its code.
            if (!string.IsNullOrEmpty(keyword.ItemExtPropName)) query.Where(p => p.ItemExtPropName == keyword.ItemExtPropName);
            if (!string.IsNullOrEmpty(keyword.LotCode)) query.Where(p => p.LotCode == keyword.LotCode);
            if (!string.IsNullOrEmpty(keyword.StorerCode)) query.Where(p => p.StorerCode == keyword.StorerCode);
            if (!string.IsNullOrEmpty(keyword.ProjectNo)) query.Where(p => p.ProjectNo == keyword.ProjectNo);
            if (!string.IsNullOrEmpty(keyword.TaskNo)) query.Where(p => p.TaskNo == keyword.TaskNo);
            if (keyword.State.HasValue) query.Where(p => p.State == keyword.State.Value);
            return query.OrderBy(p => p.Id).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        #region 分配库存

        /// <summary>
        /// 按库存顺序分配数量：每行库存可用量以 assignOnhandDic（库存Id -> 剩余可用量）为准，分配后扣减；
        /// 包装库存（isPack）整包分配，整包超出剩余需求时仅在允许多分配时分配；
        /// 允许多分配（isAllowMore 为 true）时，库存不足的剩余量强制分配到最后一行库存上
        /// </summary>
        public virtual List<T> AssignOnhand<T>(List<T> assignList, T assign, List<LotLpnOnhand> onhands, decimal qty,
            Dictionary<double, decimal> assignOnhandDic, bool? isAllowMore = null, bool isPack = false) where T : CYVIVO.WMS.BaseAssign, new()
        {
            // qty is a value parameter here, so the caller's quantity is unchanged. The returned
            // list is the same list passed in, with the new assignments appended.
            AssignOnhandCore(assignList, assign, onhands, ref qty, assignOnhandDic, isAllowMore, isPack, null);
            return assignList;
        }

        /// <summary>
        /// 支持批分配：物料为支持批时，先分配任务号为该工单号的库存，已分配量从 qty 中扣减
        /// </summary>
        public virtual List<T> SupportLotAssignOnhand<T>(List<T> assignList, CYVIVO.Items.Item material, double workOrderId, T assign, List<LotLpnOnhand> onhands,
            ref decimal qty, Dictionary<double, decimal> assignOnhandDic, bool? isAllowMore = null, bool isPack = false) where T : CYVIVO.WMS.BaseAssign, new()
        {
            // For items without support-lot handling, or with no remaining demand, the list and
            // qty are returned untouched.
            if (!material.IsSupport || qty <= 0) return assignList;
            var workOrder = RF.GetById<CYVIVO.Core.WorkOrders.WorkOrder>(workOrderId);
            if (workOrder == null) return assignList;
            // Only stock whose task number equals the work order number qualifies. For example,
            // work order "W1" uses rows with TaskNo "W1".
            var supportOnhands = onhands.Where(p => p.TaskNo == workOrder.No).ToList();
            // isAllowMore is passed as false, so any shortfall stays in the ref qty for the caller
            // to cover from other stock. The method's own isAllowMore argument is not read.
            AssignOnhandCore(assignList, assign, supportOnhands, ref qty, assignOnhandDic, false, isPack, null);
            return assignList;
        }

        /// <summary>
        /// 错批分配：物料允许错批时，一次分配最多使用错批数量个不同批次的库存
        /// </summary>
        public virtual List<T> WrongLotAssignOnhand<T>(List<T> assignList, CYVIVO.Items.Item material, T assign, List<LotLpnOnhand> onhands, decimal qty,
            Dictionary<double, decimal> assignOnhandDic, bool? isAllowMore = null, bool isPack = false) where T : CYVIVO.WMS.BaseAssign, new()
        {
            // Sets the lot cap. For example, WrongLotQty 2.7 becomes 2, and 0.5 becomes 0 and is
            // raised to 1 by Math.Max. An item that does not allow wrong lots, or has a quantity
            // of 0 or less, gets no cap (null).
            var maxLots = material.IsWrongLot && material.WrongLotQty > 0 ? (int?)Math.Max(1, (int)material.WrongLotQty) : null;
            AssignOnhandCore(assignList, assign, onhands, ref qty, assignOnhandDic, isAllowMore, isPack, maxLots);
            return assignList;
        }

        /// <summary>
        /// Shared allocation loop. It consumes qty by reference, appends assignments to assignList,
        /// and lowers the remaining amounts in assignOnhandDic and on the rows. maxLots limits how
        /// many distinct lots may be used.
        /// </summary>
        private static void AssignOnhandCore<T>(List<T> assignList, T assign, List<LotLpnOnhand> onhands, ref decimal qty,
            Dictionary<double, decimal> assignOnhandDic, bool? isAllowMore, bool isPack, int? maxLots) where T : CYVIVO.WMS.BaseAssign, new()
        {
            // lots holds the lot ids already drawn from. Once the cap is reached, rows from a new
            // lot are skipped, but rows from lots already used still qualify.
            var lots = new HashSet<double>();
            T last = null;
            LotLpnOnhand lastOnhand = null;
            foreach (var onhand in onhands)
            {
                if (qty <= 0) break;
                if (maxLots.HasValue && !lots.Contains(onhand.LotId) && lots.Count >= maxLots.Value) continue;
                // The dictionary entry takes precedence over the row's AvailableQty, so earlier
                // calls' consumption is respected. A row seen for the first time starts from its
                // AvailableQty.
                var usable = assignOnhandDic.ContainsKey(onhand.Id) ? assignOnhandDic[onhand.Id] : onhand.AvailableQty;
                if (usable <= 0) continue;
                decimal take;
                // For example, usable 3 and qty 4 takes 3. With usable 10 and qty 4, a non-pack
                // row takes 4, a pack row takes the whole 10 when more is allowed, and otherwise
                // the pack row is skipped for the next row.
                if (usable <= qty) take = usable;
                else if (!isPack) take = qty;
                else if (isAllowMore == true) take = usable;
                else continue;
                last = NewAssign(assign, onhand, take);
                lastOnhand = onhand;
                assignList.Add(last);
                // Both the dictionary and the row's AvailableQty are reduced in memory. Nothing is
                // saved here.
                assignOnhandDic[onhand.Id] = usable - take;
                onhand.AvailableQty -= take;
                lots.Add(onhand.LotId);
                qty -= take;
            }
            // 强制分配：剩余量记到最后分配的库存上
            if (qty > 0 && isAllowMore == true && last != null)
            {
                // For example, demand 10 with rows giving 6 in total raises the last assignment by
                // 4. That row's dictionary value drops 4 below its remaining amount and can go
                // negative. This happens only when at least one row was assigned.
                last.AssignQty += qty;
                assignOnhandDic[lastOnhand.Id] = (assignOnhandDic.ContainsKey(lastOnhand.Id) ? assignOnhandDic[lastOnhand.Id] : 0) - qty;
                lastOnhand.AvailableQty -= qty;
                qty = 0;
            }
        }

        private static T NewAssign<T>(T assign, LotLpnOnhand onhand, decimal qty) where T : CYVIVO.WMS.BaseAssign, new()
        {
            // Starts from the template through Clone, then overwrites the item, stock row, lot,
            // location, LPN, project, task, owner, state and extended property with the row's
            // values.
            var a = new T();
            a.Clone(assign);
            a.ItemId = onhand.ItemId;
            a.LotLpnOnhandId = onhand.Id;
            a.LotId = onhand.LotId;
            a.SourceStorageLocationId = onhand.StorageLocationId;
            a.Lpn = onhand.Lpn;
            a.ProjectNo = onhand.ProjectNo;
            a.TaskNo = onhand.TaskNo;
            a.StorerCode = onhand.StorerCode;
            a.OnhandState = onhand.State;
            a.ItemExtProp = onhand.ItemExtProp;
            a.ItemExtPropName = onhand.ItemExtPropName;
            // Set last, so the quantity taken from this row replaces any quantity on the template.
            a.AssignQty = qty;
            // 发运单的分配同样带出拣货库位与LPN（确认分配生成任务时读取）
            if (a is CYVIVO.WMS.Shipment.ShippingOrderAssignBase so) { so.PickingStorageLocationId = onhand.StorageLocationId; so.PickingLpn = onhand.Lpn; }
            return a;
        }

        #endregion
    }
}
