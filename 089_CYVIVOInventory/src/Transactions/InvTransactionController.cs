/*
 * Applies stock movements to lot-LPN onhand rows and records each movement as an InvTransaction.
 * Each public entry point hands Process a delegate that changes quantities on rows fetched through
 * one shared OnhandContext. That context caches the rows it reads or creates, remembers their
 * starting quantities, and builds missing target rows. Once every input has been applied, the
 * context turns each touched row's net change into updates of the lot and location summary rows.
 * Process then saves the touched rows, the summaries and the transaction records inside one
 * transaction scope, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;

namespace CYVIVO.Inventory.Transactions
{
    /// <summary>
    /// 库存交易处理：按采集数据更新批次LPN库存（现有量、分配量、冻结量），同步批次库存与库位库存，并记录库存交易
    /// </summary>
    public class InvTransactionController : DomainController
    {
        /// <summary>
        /// 货主、项目、任务、LPN 为空时的统一取值
        /// </summary>
        public const string EmptyValue = "*";

        #region 交易入口

        /// <summary>
        /// 库存交易：来源库存减少、目标库存增加（收货只有目标）
        /// </summary>
        public virtual void InvTransaction(InvCollectData data)
        {
            // Single-input form; it discards the records that the batch overload returns.
            InvTransaction(new List<InvCollectData> { data });
        }

        /// <summary>
        /// 库存交易（批量，同一事务），返回生成的交易记录
        /// </summary>
        public virtual List<InvTransaction> InvTransaction(List<InvCollectData> datas)
        {
            // The delegate receives the shared context, one input and its stockTrans.Qty, and
            // returns the source and target rows it touched; Process builds the transaction record
            // from that pair.
            return Process(datas, (ctx, data, qty) =>
            {
                LotLpnOnhand from = null;
                // Receipts, and inputs without a source location, skip the source side entirely,
                // so they only increase the target.
                if (!data.isReceive && data.stockTrans.FromLocationId.HasValue)
                {
                    from = ctx.GetFrom(data);
                    from.Qty -= qty;
                    // When the moved stock was already allotted, the allotment shrinks by the same
                    // amount as the quantity.
                    if (data.isFromAllottedQty) from.AllottedQty -= qty;
                    from.CalcAvailableQty();
                    if (from.Qty < 0)
                        throw new ValidationException("库位[{0}]物料批次[{1}]库存不足".L10nFormat(from.StorageLocationId, from.LotCode));
                    // Available quantity is checked only when taking unallotted stock; taking
                    // allotted stock is limited only by Qty.
                    if (!data.isFromAllottedQty && from.AvailableQty < 0)
                        throw new ValidationException("库位[{0}]物料批次[{1}]可用量不足".L10nFormat(from.StorageLocationId, from.LotCode));
                    // The clamp runs after the checks. Example: taking 6 allotted units from Qty
                    // 10, Allotted 4 leaves Qty 4 and Allotted -2, which becomes 0, and available
                    // is then recalculated from the clamped value.
                    if (from.AllottedQty < 0) from.AllottedQty = 0;
                    from.CalcAvailableQty();
                }
                LotLpnOnhand to = null;
                if (data.stockTrans.ToLocationId.HasValue)
                {
                    // Target state priority is: the requested target state, else the source row's
                    // state, else the state on the base data, else Normal. A transfer with no
                    // ToOnhandState therefore keeps the source row's state at the target.
                    var state = data.stockTrans.ToOnhandState ?? from?.State ?? data.baseTransactionData?.OnhandState ?? OnhandState.Normal;
                    // Returns an existing row matching the location, LPN and state plus the
                    // input's item, lot, storer, project, task and extension property, or creates
                    // and tracks a new one.
                    to = ctx.GetOrCreateTo(data, state);
                    to.Qty += qty;
                    if (data.isToAllottedQty) to.AllottedQty += qty;
                    to.CalcAvailableQty();
                    // A negative qty takes stock out of the target, so the target can also run
                    // short.
                    if (to.Qty < 0)
                        throw new ValidationException("库位[{0}]物料批次[{1}]库存不足".L10nFormat(to.StorageLocationId, to.LotCode));
                }
                // Reached when there is no target location and the input is either a receipt or
                // has no source location.
                if (from == null && to == null)
                    throw new ValidationException("库存交易缺少来源库位与目标库位".L10N());
                return (from, to);
            });
        }

        /// <summary>
        /// 分配交易：来源库存的分配量增加（数量为负时取消分配）
        /// </summary>
        public virtual void AllotInvTransaction(InvCollectData data)
        {
            AllotInvTransaction(new List<InvCollectData> { data });
        }

        /// <summary>
        /// 分配交易（批量）
        /// </summary>
        public virtual void AllotInvTransaction(List<InvCollectData> datas)
        {
            Process(datas, (ctx, data, qty) =>
            {
                var onhand = ctx.GetFrom(data);
                // Only AllottedQty changes, so Summarize later sees only an allotted delta for
                // this row.
                onhand.AllottedQty += qty;
                onhand.CalcAvailableQty();
                // A negative qty cancels allotment. Both checks run after recalculating, so
                // cancelling more than is allotted, or allotting more than is available, fails the
                // whole batch.
                if (onhand.AllottedQty < 0)
                    throw new ValidationException("库位[{0}]物料批次[{1}]分配量不足，无法取消分配".L10nFormat(onhand.StorageLocationId, onhand.LotCode));
                if (onhand.AvailableQty < 0)
                    throw new ValidationException("库位[{0}]物料批次[{1}]可用量不足，无法分配".L10nFormat(onhand.StorageLocationId, onhand.LotCode));
                // The same row is returned as source and target, so the record shows identical
                // from and to locations.
                return (onhand, onhand);
            });
        }

        /// <summary>
        /// 冻结交易：来源库存的冻结量增加（数量为负时解冻）
        /// </summary>
        public virtual void FrozenInvTransaction(List<InvCollectData> datas)
        {
            Process(datas, (ctx, data, qty) =>
            {
                var onhand = ctx.GetFrom(data);
                // Only FreezingQty changes; a negative qty unfreezes.
                onhand.FreezingQty += qty;
                onhand.CalcAvailableQty();
                if (onhand.FreezingQty < 0)
                    throw new ValidationException("库位[{0}]物料批次[{1}]冻结量不足，无法解冻".L10nFormat(onhand.StorageLocationId, onhand.LotCode));
                if (onhand.AvailableQty < 0)
                    throw new ValidationException("库位[{0}]物料批次[{1}]可用量不足，无法冻结".L10nFormat(onhand.StorageLocationId, onhand.LotCode));
                return (onhand, onhand);
            });
        }

        /// <summary>
        /// 扣减交易：扣减来源库存的现有量与分配量（已分配库存的消耗）
        /// </summary>
        public virtual void DeductInvTransaction(List<InvCollectData> datas)
        {
            Process(datas, (ctx, data, qty) =>
            {
                var onhand = ctx.GetFrom(data);
                // Consumes allotted stock, so both Qty and AllottedQty drop by qty. Example: Qty
                // 10, Allotted 3, deducting 5 gives Qty 5 and Allotted -2, which is clamped to 0.
                onhand.Qty -= qty;
                onhand.AllottedQty -= qty;
                if (onhand.AllottedQty < 0) onhand.AllottedQty = 0;
                onhand.CalcAvailableQty();
                if (onhand.Qty < 0)
                    throw new ValidationException("库位[{0}]物料批次[{1}]库存不足".L10nFormat(onhand.StorageLocationId, onhand.LotCode));
                // With no target row, the record's To location, LPN and state fall back to the
                // stockTrans values and ToWarehouseId stays null.
                return (onhand, null);
            });
        }

        #endregion

        #region 交易记录

        /// <summary>
        /// 按ID获取库存交易记录
        /// </summary>
        public virtual EntityList<InvTransaction> GetInvTransactions(List<double> ids, EagerLoadOptions eagerLoadOptions = null)
        {
            var list = new EntityList<InvTransaction>();
            // Null becomes an empty list and duplicates are dropped. Ids are then queried in
            // chunks of 1000 to bound each Contains list: 2500 ids run three queries of 1000, 1000
            // and 500.
            var keys = (ids ?? new List<double>()).Distinct().ToList();
            for (int i = 0; i < keys.Count; i += 1000)
            {
                var part = keys.Skip(i).Take(1000).ToList();
                var query = Query<InvTransaction>().Where(p => part.Contains(p.Id));
                list.AddRange(eagerLoadOptions == null ? query.ToList() : query.ToList(eagerLoadOptions));
            }
            return list;
        }

        /// <summary>
        /// 调整某单据的库存交易日期
        /// </summary>
        public virtual void AdjustTranDate(string billNo, DateTime tranDate)
        {
            // Bulk update of every transaction record carrying this bill number, run directly
            // against the database without loading entities.
            DB.Update<InvTransaction>().Set(p => p.TransactionDate, tranDate).Where(p => p.BillNo == billNo).Execute();
        }

        /// <summary>
        /// 保存交易记录的可选字段；子类可追加自己的字段
        /// </summary>
        public virtual void SaveOptionalData(BaseTransaction invTransaction, BaseTransactionData baseTransactionData)
        {
            // Only InvTransaction records receive these fields, and the purchase-order and ERP
            // fields also require InvTransactionData. baseTransactionData must be non-null; on the
            // CreateRecord path, Validate guarantees that.
            if (invTransaction is InvTransaction trans)
            {
                trans.EnterpriseId = baseTransactionData.EnterpriseId;
                trans.SupplierId = baseTransactionData.SupplierId;
                trans.CustomerId = baseTransactionData.CustomerId;
                trans.PurchaseUnit = baseTransactionData.PurchaseUnit;
                trans.PurchaseQty = baseTransactionData.PurchaseQty;
                trans.ConvertFigre = baseTransactionData.ConvertFigre;
                if (baseTransactionData is InvTransactionData data)
                {
                    trans.SpecialTransMark = data.SpecialTransMark;
                    trans.OrderNo = data.OrderNo;
                    trans.SourceBillNo = data.SourceBillNo;
                    trans.PoId = data.PoId;
                    trans.PoNo = data.PoNo;
                    trans.PoLineId = data.PoLineId;
                    trans.PoLineNo = data.PoLineNo;
                    trans.PoLinelocationId = data.PoLinelocationId;
                    trans.PodistributionId = data.PodistributionId;
                    trans.SupplierAddress = data.SupplierAddress;
                    trans.PreErpNo = data.PreErpNo;
                    trans.PreErpId = data.PreErpId;
                }
            }
        }

        #endregion

        #region 处理

        /// <summary>
        /// 在一个事务内逐条处理采集数据，再保存变动的库存与交易记录
        /// </summary>
        protected virtual List<InvTransaction> Process(List<InvCollectData> datas, Func<OnhandContext, InvCollectData, decimal, (LotLpnOnhand from, LotLpnOnhand to)> apply)
        {
            // Null or empty input returns an empty list without opening a transaction scope.
            if (datas == null || datas.Count == 0) return new List<InvTransaction>();
            using (var scope = DbAccesserFactory.TransactionScope(RepositoryFactory.Find(typeof(LotLpnOnhand))))
            {
                // One context serves the whole batch. Several inputs touching the same row
                // therefore accumulate on one object, and that row's starting quantities are
                // recorded only once.
                var ctx = new OnhandContext(this);
                var records = new EntityList<InvTransaction>();
                foreach (var data in datas)
                {
                    // Each input is validated when it is reached. Earlier inputs may already have
                    // changed in-memory rows, but nothing is saved until the loop finishes.
                    Validate(data);
                    var qty = data.stockTrans.Qty;
                    var (from, to) = apply(ctx, data, qty);
                    records.Add(CreateRecord(data, from, to, qty));
                }
                // Summarize must run after every input has been applied, because it works from
                // each row's net change since it was first read or created.
                var summaries = ctx.Summarize();
                // The saves run in order: lot-LPN rows, then lot and location summaries, then
                // transaction records. scope.Complete is reached only if every save returns
                // without throwing.
                RF.Save(ctx.Changed);
                RF.Save(summaries);
                RF.Save(records);
                scope.Complete();
                return records.ToList();
            }
        }

        /// <summary>
        /// Rejects inputs that lack stockTrans, item or lot. It also fills in an empty
        /// BaseTransactionData, so later code can read it without null checks.
        /// </summary>
        private static void Validate(InvCollectData data)
        {
            if (data == null) throw new ValidationException("库存交易数据不能为空".L10N());
            if (data.stockTrans == null) throw new ValidationException("库存交易缺少库存移动数据".L10N());
            if (data.item == null) throw new ValidationException("库存交易缺少物料".L10N());
            if (data.lot == null) throw new ValidationException("物料[{0}]库存交易缺少批次".L10nFormat(data.item.Code));
            if (data.baseTransactionData == null) data.baseTransactionData = new BaseTransactionData();
        }

        /// <summary>
        /// Builds one record per input. TransactionDate is the current local time rather than a
        /// value from the input; AdjustTranDate can change it afterwards.
        /// </summary>
        private InvTransaction CreateRecord(InvCollectData data, LotLpnOnhand from, LotLpnOnhand to, decimal qty)
        {
            var b = data.baseTransactionData;
            var t = data.stockTrans;
            // Location, LPN and state come from the touched row when there is one, otherwise from
            // the requested stockTrans values. Warehouse ids come only from a row.
            var record = new InvTransaction
            {
                TransactionType = b.TransactionType,
                OrderType = b.OrderType,
                TransactionId = b.TransactionId,
                TransactionDate = DateTime.Now,
                BillNo = b.BillNo,
                BillId = b.BillId,
                BillDtlNo = b.BillDetailNo,
                BillDtlId = b.BillDetailId,
                SourceBillId = b.SourceBillId,
                SourceBillDtlId = b.SourceBillDtlId,
                EmployeeNo = b.EmployeeNo,
                StorerCode = Norm(b.StorerCode),
                ProjectNo = Norm(b.ProjectNo),
                TaskNo = Norm(b.TaskNo),
                ItemId = data.item.Id,
                LotId = data.lot.Id,
                LotCode = data.lot.Code,
                ItemExtProp = data.ItemExtProp,
                ItemExtPropName = data.ItemExtPropName,
                FromWarehouseId = from?.WarehouseId,
                FromLocationId = from?.StorageLocationId ?? t.FromLocationId,
                FromLpn = from?.Lpn ?? t.FromLpn,
                FromOnhandState = from?.State ?? t.FromOnhandState,
                ToWarehouseId = to?.WarehouseId,
                ToLocationId = to?.StorageLocationId ?? t.ToLocationId,
                ToLpn = to?.Lpn ?? t.ToLpn,
                ToOnhandState = to?.State ?? t.ToOnhandState,
                Qty = qty,
                Remark = b.Remark,
            };
            // This runs after the initializer, so an overriding SaveOptionalData can overwrite any
            // field set above.
            SaveOptionalData(record, b);
            return record;
        }

        /// <summary>
        /// 空的货主、项目、任务、LPN 统一为 "*"
        /// </summary>
        protected static string Norm(string value) => string.IsNullOrEmpty(value) ? EmptyValue : value;

        /// <summary>
        /// 一次交易处理中读到和新建的库存行（同一库存行只读一次，多笔交易累计在同一对象上）
        /// </summary>
        protected class OnhandContext
        {
            private readonly InvTransactionController _owner;
            /// <summary>
            /// Lookup cache by Key, so repeating a lookup with the same dimensions, LPN and state
            /// returns the object found the first time.
            /// </summary>
            private readonly Dictionary<string, LotLpnOnhand> _rows = new Dictionary<string, LotLpnOnhand>();
            /// <summary>
            /// Storage locations by id, each loaded once per context when a new target row needs
            /// it.
            /// </summary>
            private readonly Dictionary<double, StorageLocation> _locations = new Dictionary<double, StorageLocation>();

            public OnhandContext(InvTransactionController owner) { _owner = owner; }

            /// <summary>变动过的库存行</summary>
            public EntityList<LotLpnOnhand> Changed { get; } = new EntityList<LotLpnOnhand>();

            // 库存行读入（或新建）时的现有量、分配量、冻结量，用于算出本次变动量
            private readonly Dictionary<LotLpnOnhand, (decimal qty, decimal allotted, decimal freezing)> _initial =
                new Dictionary<LotLpnOnhand, (decimal, decimal, decimal)>();

            /// <summary>
            /// Records starting quantities before anything changes on the row. A new row starts
            /// from zero, so its whole quantity counts as change; a loaded row starts from its
            /// database values.
            /// </summary>
            private void Track(LotLpnOnhand row, bool isNew)
            {
                Changed.Add(row);
                _initial[row] = isNew ? (0m, 0m, 0m) : (row.Qty, row.AllottedQty, row.FreezingQty);
            }

            /// <summary>
            /// 把批次LPN库存的变动量同步到批次库存与库位库存（没有时新建），返回变动过的汇总行
            /// </summary>
            public EntityList<Entity> Summarize()
            {
                var lotRows = new Dictionary<string, LotOnhand>();
                var locRows = new Dictionary<string, LocationOnhand>();
                var result = new EntityList<Entity>();
                foreach (var row in Changed)
                {
                    // Every row in Changed has an entry here, because Track adds to both at the
                    // same time.
                    var init = _initial[row];
                    // Example: a row read with Qty 10, Allotted 2 that ends with Qty 7, Allotted 0
                    // gives dq -3, da -2 and df 0, and both summaries drop by those amounts.
                    var dq = row.Qty - init.qty;
                    var da = row.AllottedQty - init.allotted;
                    var df = row.FreezingQty - init.freezing;
                    // A row whose changes cancel out within the batch leaves the summaries
                    // untouched and adds nothing to the result.
                    if (dq == 0 && da == 0 && df == 0) continue;

                    // The lot summary key is location, item, lot, storer, project, task and
                    // extension property. LPN and state are not part of it, so several lot-LPN
                    // rows add into one summary.
                    var lotKey = string.Join("|", row.StorageLocationId, row.ItemId, row.LotId, row.StorerCode, row.ProjectNo, row.TaskNo, row.ItemExtProp ?? "");
                    if (!lotRows.TryGetValue(lotKey, out var lot))
                    {
                        // The database is read only the first time a key appears in this call. If
                        // no summary exists, a new one is built from the lot-LPN row's dimensions.
                        lot = FindLotOnhand(row) ?? new LotOnhand
                        {
                            WarehouseId = row.WarehouseId,
                            StorageAreaId = row.StorageAreaId,
                            StorageLocationId = row.StorageLocationId,
                            ItemId = row.ItemId,
                            LotId = row.LotId,
                            LotCode = row.LotCode,
                            StorerCode = row.StorerCode,
                            ProjectNo = row.ProjectNo,
                            TaskNo = row.TaskNo,
                            ItemExtProp = row.ItemExtProp,
                            ItemExtPropName = row.ItemExtPropName,
                        };
                        lotRows[lotKey] = lot;
                        result.Add(lot);
                    }
                    lot.Qty += dq;
                    lot.AllottedQty += da;
                    lot.FreezingQty += df;
                    // Available is recomputed from the summary's own totals rather than adjusted
                    // by a delta.
                    lot.AvailableQty = lot.Qty - lot.AllottedQty - lot.FreezingQty;

                    // The location summary key leaves out lot and extension property, so all lots
                    // of an item at one location share one row.
                    var locKey = string.Join("|", row.StorageLocationId, row.ItemId, row.StorerCode, row.ProjectNo, row.TaskNo);
                    if (!locRows.TryGetValue(locKey, out var loc))
                    {
                        loc = FindLocationOnhand(row) ?? new LocationOnhand
                        {
                            WarehouseId = row.WarehouseId,
                            StorageAreaId = row.StorageAreaId,
                            StorageLocationId = row.StorageLocationId,
                            ItemId = row.ItemId,
                            StorerCode = row.StorerCode,
                            ProjectNo = row.ProjectNo,
                            TaskNo = row.TaskNo,
                        };
                        locRows[locKey] = loc;
                        result.Add(loc);
                    }
                    loc.Qty += dq;
                    loc.AllottedQty += da;
                    loc.FreezingQty += df;
                    loc.AvailableQty = loc.Qty - loc.AllottedQty - loc.FreezingQty;
                }
                return result;
            }

            private LotOnhand FindLotOnhand(LotLpnOnhand row)
            {
                var query = _owner.Query<LotOnhand>().Where(p => p.StorageLocationId == row.StorageLocationId && p.ItemId == row.ItemId && p.LotId == row.LotId
                    && p.StorerCode == row.StorerCode && p.ProjectNo == row.ProjectNo && p.TaskNo == row.TaskNo);
                // An empty extension property matches database rows that hold either null or an
                // empty string.
                if (string.IsNullOrEmpty(row.ItemExtProp)) query.Where(p => p.ItemExtProp == null || p.ItemExtProp == "");
                else query.Where(p => p.ItemExtProp == row.ItemExtProp);
                // When several rows match, the one with the lowest Id is used.
                return query.OrderBy(p => p.Id).FirstOrDefault();
            }

            private LocationOnhand FindLocationOnhand(LotLpnOnhand row)
            {
                return _owner.Query<LocationOnhand>().Where(p => p.StorageLocationId == row.StorageLocationId && p.ItemId == row.ItemId
                    && p.StorerCode == row.StorerCode && p.ProjectNo == row.ProjectNo && p.TaskNo == row.TaskNo).OrderBy(p => p.Id).FirstOrDefault();
            }

            /// <summary>
            /// 来源库存行，找不到时报错
            /// </summary>
            public LotLpnOnhand GetFrom(InvCollectData data)
            {
                var t = data.stockTrans;
                if (!t.FromLocationId.HasValue) throw new ValidationException("库存交易缺少来源库位".L10N());
                // The requested source state narrows the lookup only when isValidateState is set;
                // otherwise a row in any state matches.
                OnhandState? state = data.isValidateState ? t.FromOnhandState : null;
                var row = Find(data, t.FromLocationId.Value, t.FromLpn, state);
                if (row == null)
                    throw new ValidationException("来源库存不存在：物料[{0}]批次[{1}]LPN[{2}]".L10nFormat(data.item.Code, data.lot.Code, Norm(t.FromLpn)));
                return row;
            }

            /// <summary>
            /// 目标库存行，找不到时新建
            /// </summary>
            public LotLpnOnhand GetOrCreateTo(InvCollectData data, OnhandState state)
            {
                var t = data.stockTrans;
                // ToLocationId must have a value; InvTransaction calls this only when it does.
                var row = Find(data, t.ToLocationId.Value, t.ToLpn, state);
                if (row != null) return row;
                var location = GetLocation(t.ToLocationId.Value);
                var b = data.baseTransactionData;
                row = new LotLpnOnhand
                {
                    WarehouseId = location.WarehouseId,
                    StorageAreaId = location.AreaId,
                    StorageLocationId = location.Id,
                    ItemId = data.item.Id,
                    LotId = data.lot.Id,
                    LotCode = data.lot.Code,
                    Lpn = Norm(t.ToLpn),
                    StorerCode = Norm(b.StorerCode),
                    ProjectNo = Norm(b.ProjectNo),
                    TaskNo = Norm(b.TaskNo),
                    ItemExtProp = data.ItemExtProp,
                    ItemExtPropName = data.ItemExtPropName,
                    State = state,
                };
                // The new row is cached under the same key that Find uses, so a later input for
                // the same target reuses it.
                _rows[Key(data, location.Id, t.ToLpn, state)] = row;
                // Tracked as new, so its whole quantity is summarized as change.
                Track(row, true);
                return row;
            }

            private LotLpnOnhand Find(InvCollectData data, double locationId, string lpn, OnhandState? state)
            {
                // Lookup order is: the key cache, then rows already touched in this call, then the
                // database.
                var key = Key(data, locationId, lpn, state);
                if (_rows.TryGetValue(key, out var cached)) return cached;
                // 已读入的行中找（状态不限时）
                var b = data.baseTransactionData;
                var itemId = data.item.Id;
                var lotId = data.lot.Id;
                var lpnValue = Norm(lpn);
                var storer = Norm(b.StorerCode);
                var project = Norm(b.ProjectNo);
                var task = Norm(b.TaskNo);
                var ext = data.ItemExtProp;
                // This scan finds touched rows that were cached under a different key, for example
                // a row read with no state filter and now requested with a state. It returns that
                // same object rather than querying the database again.
                var inMemory = Changed.FirstOrDefault(p => p.StorageLocationId == locationId && p.ItemId == itemId && p.LotId == lotId
                    && p.Lpn == lpnValue && p.StorerCode == storer && p.ProjectNo == project && p.TaskNo == task
                    && (data.IsIgnoreItemExtProp || p.ItemExtProp == ext) && (!state.HasValue || p.State == state.Value));
                if (inMemory != null) return inMemory;

                var query = _owner.Query<LotLpnOnhand>().Where(p => p.StorageLocationId == locationId && p.ItemId == itemId && p.LotId == lotId
                    && p.Lpn == lpnValue && p.StorerCode == storer && p.ProjectNo == project && p.TaskNo == task);
                if (!data.IsIgnoreItemExtProp)
                {
                    if (string.IsNullOrEmpty(ext)) query.Where(p => p.ItemExtProp == null || p.ItemExtProp == "");
                    else query.Where(p => p.ItemExtProp == ext);
                }
                if (state.HasValue) query.Where(p => p.State == state.Value);
                // The lowest Id wins when several rows match. A row found here is cached and
                // tracked before the caller changes its quantities.
                var row = query.OrderBy(p => p.Id).FirstOrDefault();
                if (row != null)
                {
                    _rows[key] = row;
                    Track(row, false);
                }
                return row;
            }

            private StorageLocation GetLocation(double id)
            {
                if (!_locations.TryGetValue(id, out var location))
                {
                    // An unknown location id raises a validation error that names the id.
                    location = RF.GetById<StorageLocation>(id) ?? throw new ValidationException("库位[{0}]不存在".L10nFormat(id));
                    _locations[id] = location;
                }
                return location;
            }

            private static string Key(InvCollectData data, double locationId, string lpn, OnhandState? state)
            {
                var b = data.baseTransactionData;
                // Text dimensions go through Norm. "?" marks an ignored extension property or an
                // unspecified state, so unfiltered lookups get cache entries separate from
                // filtered ones.
                return string.Join("|", locationId, data.item.Id, data.lot.Id, Norm(lpn), Norm(b.StorerCode), Norm(b.ProjectNo), Norm(b.TaskNo),
                    data.IsIgnoreItemExtProp ? "?" : data.ItemExtProp ?? "", state.HasValue ? ((int)state.Value).ToString() : "?");
            }
        }

        #endregion
    }
}
