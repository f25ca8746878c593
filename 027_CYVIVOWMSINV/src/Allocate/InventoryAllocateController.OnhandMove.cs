/*
 * Builds stock-transfer and finished-goods-in transfer orders and drives them through the shared
 * allocate, confirm and execute steps. Order numbers come from the numbering rule configured for
 * each entity type. The two label-driven builders follow one sequence: save a header, save
 * requirement lines, call AllotInvAllocateDatas to create detail lines, confirm them, then re-read
 * the order and register serial numbers with CreateSn_New on its Confirm lines. The inspection
 * builder also executes the order through AutoCreateSnAndExecute. CreateDirectAllocateBill stops
 * after serial registration and returns the orders still confirmed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory.Task;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Warehouses;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.INV.Allocate.Configs;

namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// 库存转移单、成品入库调拨单
    /// </summary>
    public partial class InventoryAllocateController
    {
        /// <summary>
        /// 生成成品入库调拨单号（按成品入库调拨单配置的编码规则）
        /// </summary>
        public virtual string GetFinInAllocateNo()
        {
            return GetAllocateNoByType(typeof(FinInAllocate), "未找到成品入库调拨单号生成规则,请检查规则配置");
        }

        /// <summary>
        /// 生成库存转移单号（按库存转移单配置的编码规则）
        /// </summary>
        public virtual string GetOnhadMoveNo()
        {
            return GetAllocateNoByType(typeof(OnhandMove), "未找到库存转移单号生成规则,请检查规则配置");
        }

        /// <summary>
        /// Reads the InventoryAllocateNoConfig stored for the given entity type; a missing config
        /// or a missing rule throws the caller's message, localized. One segment is requested from
        /// the number-rule controller and the first is returned, so an empty result yields null.
        /// </summary>
        private string GetAllocateNoByType(System.Type entityType, string message)
        {
            var moduleConfigValue = ConfigService.GetConfig(new InventoryAllocateNoConfig(), entityType);
            if (moduleConfigValue == null || moduleConfigValue.InvAllocateNoRule == null)
                throw new ValidationException(message.L10N());
            return Service.Resolve<NumberRuleController>().GenerateSegment(moduleConfigValue.InvAllocateNoRule.Id, 1, null).FirstOrDefault();
        }

        /// <summary>
        /// 库存转移单批量分配
        /// </summary>
        public virtual void AllotInvAllocateDatasOnhandMove(List<double> billIds, bool isAllowLess = false, bool isAllowMore = false)
        {
            AllotInvAllocateDatas(billIds, isAllowLess, isAllowMore);
        }

        /// <summary>
        /// 库存转移单批量确认配库
        /// </summary>
        public virtual void ConfirmInvAllocateDatasOnhandMove(List<double> billIds)
        {
            ConfirmInvAllocateDatas(billIds);
        }

        /// <summary>
        /// 批次是否存在已完工的库存转移单
        /// </summary>
        /// <param name="lotNo">批次号</param>
        public virtual bool IsFinishOnhandMoveExist(string lotNo)
        {
            // A null or empty lot number returns false before any query runs.
            if (string.IsNullOrEmpty(lotNo)) return false;
            // Lots are matched by code, and every matching lot id is collected.
            var lotIds = Query<CYVIVO.Inventory.Commom.Lot>().Where(p => p.Code == lotNo).ToList().Select(p => p.Id).ToList();
            if (!lotIds.Any()) return false;
            // Only Finish detail lines count. Their order ids are then narrowed to OnhandMove
            // orders that are Finish themselves, so a finished line on an unfinished order, or on
            // another bill type, still gives false.
            var billIds = Query<InventoryAllocateDetail>().Where(p => lotIds.Contains(p.LotId) && p.AllocateState == AllocateState.Finish)
                .ToList().Select(p => p.InventoryAllocateId).Distinct().ToList();
            if (!billIds.Any()) return false;
            return Query<InventoryAllocate>().Where(p => billIds.Contains(p.Id) && p.AllocateBillType == AllocateBillType.OnhandMove && p.AllocateState == AllocateState.Finish)
                .FirstOrDefault() != null;
        }

        /// <summary>
        /// 已分配的调拨单：确认配库，按条码创建序列号后执行
        /// </summary>
        /// <param name="barcodeList">条码</param>
        /// <param name="allocate">调拨单</param>
        /// <param name="isCheckCollectSn">是否校验条码已采集</param>
        public virtual void AutoCreateSnAndExecute(List<string> barcodeList, InventoryAllocate allocate, bool isCheckCollectSn = true)
        {
            // Confirmation runs first because serial creation and execution below work only on
            // Confirm lines.
            ConfirmInvAllocateDatas(new List<double> { allocate.Id });
            // Reloaded so the detail list shows the states set by confirmation, not those on the
            // caller's instance.
            var bill = GetInventoryAllocate(allocate.Id);
            var dtls = bill.InventoryAllocateDetailList.Where(p => p.AllocateState == AllocateState.Confirm).ToList();
            if (!dtls.Any())
            {
                throw new ValidationException("调拨单[{0}]没有已确认的分配明细".L10nFormat(bill.No));
            }
            // isCheckCollectSn is passed through unchanged; the inspection path passes false.
            CreateSn_New(barcodeList, bill, dtls, isCheckCollectSn);
            // Changes made by CreateSn_New are saved before ExecuteAllocateDetail runs on the
            // confirmed line ids.
            RepositoryFactory.Save(bill);
            ExecuteAllocateDetail(dtls.Select(p => p.Id).ToList(), bill);
        }
        /// <summary>
        /// 检验后按标签创建成品入库调拨单（标签所在仓 → 调拨仓），分配后创建序列号并执行
        /// </summary>
        /// <param name="label">标签号</param>
        /// <param name="targetWHId">调拨仓库Id</param>
        /// <param name="processId">工序Id</param>
        /// <param name="inspectionNo">检验单号（来源单号）</param>
        /// <param name="productionNoteNo">生产通知单号</param>
        /// <param name="sourceWarehouseCode">来源仓库编码，为空时取标签所在仓库</param>
        /// <param name="sourceType">来源类型</param>
        public virtual FinInAllocate CreatetFinInAllocate4Inspection(string label, double targetWHId, double? processId, string inspectionNo, string productionNoteNo,
            string sourceWarehouseCode = null, SourceType sourceType = SourceType.PackageInspection)
        {
            // The first label with this code is used; a missing label throws before anything is
            // saved.
            var itemLabel = Query<ItemLabel>().Where(p => p.Label == label).FirstOrDefault();
            if (itemLabel == null)
                throw new ValidationException("标签[{0}]不存在".L10nFormat(label));
            var warehouseCtl = Resolve<WarehouseController>();
            double sourceWHId;
            // An explicit warehouse code wins over the label's own warehouse; with neither, the
            // call throws.
            if (!string.IsNullOrEmpty(sourceWarehouseCode))
            {
                var sourceWH = warehouseCtl.GetWarehouseByCode(sourceWarehouseCode);
                if (sourceWH == null) throw new ValidationException("仓库[{0}]不存在".L10nFormat(sourceWarehouseCode));
                sourceWHId = sourceWH.Id;
            }
            else if (itemLabel.WarehouseId.HasValue)
            {
                sourceWHId = itemLabel.WarehouseId.Value;
            }
            else
            {
                throw new ValidationException("标签[{0}]没有所在仓库".L10nFormat(label));
            }
            // The first enabled PICKTO location of the target warehouse becomes the order's
            // PickToId; none throws before the header is saved.
            var pickTo = warehouseCtl.GetEnableStorageLocations(targetWHId, "PICKTO", null, null, true, null).FirstOrDefault();
            if (pickTo == null)
                throw new ValidationException("调拨仓库没有可用的PICKTO库位".L10N());

            // The header is saved in OutAllocate state with IsAssignByPack set and the label's
            // parent label as package number.
            var bill = new FinInAllocate();
            bill.GenerateId();
            bill.OnhandMoveType = OnhandMoveType.FinInAllocate;
            bill.AllocateBillType = AllocateBillType.FinishedProductIn;
            bill.ProcessId = processId;
            bill.No = GetFinInAllocateNo();
            bill.TransDate = DateTime.Now;
            bill.OrderType = OrderType.MaterialIssue;
            bill.SourceType = sourceType;
            bill.SourceNo = inspectionNo;
            bill.ProductionNoteNo = productionNoteNo;
            bill.AllocateState = AllocateState.OutAllocate;
            bill.AuditById = AppRuntime.IdentityId;
            bill.AuditDate = DateTime.Now;
            bill.ReasonDesc = "";
            bill.SourceWHId = sourceWHId;
            bill.TargetWHId = targetWHId;
            bill.TaskLevel = TaskLevel.Detail;
            bill.PickToId = pickTo.Id;
            bill.ShipperCode = "*";
            bill.IsDemandAllocate = false;
            bill.PackageNo = itemLabel.ParentLabel;
            bill.IsAssignByPack = true;
            RepositoryFactory.Save(bill);

            // Uses the remaining quantity when positive, otherwise the full quantity; RemainQty 7
            // gives 7, while RemainQty 0 with Qty 20 gives 20.
            var qty = itemLabel.RemainQty > 0 ? itemLabel.RemainQty : itemLabel.Qty;
            var req = new RequirementFinIn();
            req.GenerateId();
            req.InventoryAllocateId = bill.Id;
            req.LineNo = 1;
            req.ItemId = itemLabel.ItemId;
            req.RequireQty = qty;
            req.SourceRequireQty = qty;
            req.AllocateState = AllocateState.OutAllocate;
            // Assign and turnover rules are found by item, source warehouse and order type. A
            // missing rule throws after the header has already been saved.
            var strategyCtl = Resolve<CYVIVO.WMS.StrategyCommonController>();
            var assignRule = strategyCtl.GetEnabelAssignRuleData(req.ItemId, bill.SourceWHId, bill.OrderType);
            if (assignRule == null) throw new ValidationException("未配置默认分配规则".L10N());
            req.AssignRuleId = assignRule.Id;
            var turnRule = strategyCtl.GetEnabelTurnOverRuleData(req.ItemId, bill.SourceWHId, bill.OrderType);
            if (turnRule == null) throw new ValidationException("未配置默认周转规则".L10N());
            req.TurnOverRuleId = turnRule.Id;
            // The lot is resolved by code; an unknown code leaves LotId null and does not fail.
            if (!string.IsNullOrEmpty(itemLabel.Lot))
            {
                req.LotId = Query<CYVIVO.Inventory.Commom.Lot>().Where(p => p.Code == itemLabel.Lot).FirstOrDefault()?.Id;
            }
            RepositoryFactory.Save(req);
            // Keeps the returned bill's requirement list in step with the saved line.
            bill.RequirementList.Add(req);

            // Allocation creates the detail lines. The single label is then passed with the
            // collect check off, and the order is confirmed, given serials and executed in one
            // call.
            AllotInvAllocateDatas(new List<double> { bill.Id });
            AutoCreateSnAndExecute(new List<string> { label }, bill, false);
            return bill;
        }
        /// <summary>
        /// 异常挑选：按条码直接生成提仓单（条码所在仓 → 指定仓库），分配并确认后待下发
        /// </summary>
        /// <param name="sns">条码</param>
        /// <param name="transactionName">单据小类名称，为空时取默认</param>
        /// <param name="warehouseId">目标仓库Id</param>
        public virtual EntityList<InventoryAllocate> CreateDirectAllocateBill4SelectException2(List<string> sns, string transactionName, double warehouseId)
        {
            return CreateDirectAllocateBill(sns, transactionName, warehouseId, null, null, SourceType.QualityException);
        }

        /// <summary>
        /// 背胶巡检：按条码直接生成调拨单（条码所在仓 → 指定仓库），记录包装号（父标签），分配并确认后待下发
        /// </summary>
        /// <param name="sns">条码</param>
        /// <param name="transactionName">单据小类名称，为空时取默认</param>
        /// <param name="warehouseId">目标仓库Id</param>
        /// <param name="parentLabel">父标签（包装号）</param>
        public virtual EntityList<InventoryAllocate> CreateDirectAllocateBillByGluePatroll(List<string> sns, string transactionName, double warehouseId, string parentLabel)
        {
            return CreateDirectAllocateBill(sns, transactionName, warehouseId, parentLabel, parentLabel, SourceType.QualityException);
        }

        /// <summary>
        /// 按条码直接生成调拨单：按条码所在仓库各建一张单，按物料+批次建需求，分配、确认配库并登记序列号
        /// </summary>
        private EntityList<InventoryAllocate> CreateDirectAllocateBill(List<string> sns, string transactionName, double? targetWHId, string packageNo, string sourceNo, SourceType sourceType, string remark = null)
        {
            var result = new EntityList<InventoryAllocate>();
            // Blank and duplicate barcodes are dropped; an empty list returns an empty result
            // without any query.
            var snList = (sns ?? new List<string>()).Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            if (!snList.Any()) return result;
            var labels = Query<ItemLabel>().Where(p => snList.Contains(p.Label)).ToList();
            // Every barcode must match a label, and every label must have a warehouse. Each check
            // lists all offending barcodes in one message.
            var notFound = snList.Where(sn => !labels.Any(p => p.Label == sn)).ToList();
            if (notFound.Any())
                throw new ValidationException("条码[{0}]不存在".L10nFormat(string.Join(",", notFound)));
            var noWarehouse = labels.Where(p => !p.WarehouseId.HasValue).Select(p => p.Label).ToList();
            if (noWarehouse.Any())
                throw new ValidationException("条码[{0}]没有所在仓库".L10nFormat(string.Join(",", noWarehouse)));

            Transaction transaction = null;
            // The subtype is looked up first under InventoryAllocateOut and then by name alone. An
            // empty name leaves the order without a TransactionId.
            if (!string.IsNullOrEmpty(transactionName))
            {
                var transCtl = Resolve<TransactionController>();
                transaction = transCtl.GetTransaction(OrderType.InventoryAllocateOut, transactionName) ?? transCtl.GetTransactionByName(transactionName);
                if (transaction == null)
                    throw new ValidationException("单据小类[{0}]不存在".L10nFormat(transactionName));
            }
            var strategyCtl = Resolve<CYVIVO.WMS.StrategyCommonController>();
            // Lots for all labels are loaded once and matched per group below.
            var lotCodes = labels.Where(p => !string.IsNullOrEmpty(p.Lot)).Select(p => p.Lot).Distinct().ToList();
            var lots = lotCodes.Any() ? Query<CYVIVO.Inventory.Commom.Lot>().Where(p => lotCodes.Contains(p.Code)).ToList() : new EntityList<CYVIVO.Inventory.Commom.Lot>();

            // One order is built per source warehouse; for example, barcodes in two warehouses
            // give two orders, and both are returned in result.
            foreach (var whGroup in labels.GroupBy(p => p.WarehouseId.Value))
            {
                // 未指定目标仓库时原仓预留（目标仓 = 条码所在仓）
                var targetId = targetWHId ?? whGroup.Key;
                var pickTo = Resolve<WarehouseController>().GetEnableStorageLocations(targetId, "PICKTO", null, null, true, null).FirstOrDefault();
                if (pickTo == null)
                    throw new ValidationException("目标仓库没有可用的PICKTO库位".L10N());
                var bill = new InventoryAllocate();
                bill.GenerateId();
                bill.No = GetInventoryAllocateNo();
                bill.TransDate = DateTime.Now;
                bill.OrderType = OrderType.InventoryAllocateOut;
                if (transaction != null) bill.TransactionId = transaction.Id;
                bill.SourceType = sourceType;
                bill.SourceNo = sourceNo;
                // Orders start in RequireAudit and, unlike the inspection path, are not executed
                // here.
                bill.AllocateState = AllocateState.RequireAudit;
                bill.AuditById = AppRuntime.IdentityId;
                bill.AuditDate = DateTime.Now;
                bill.ReasonDesc = "";
                bill.SourceWHId = whGroup.Key;
                bill.TargetWHId = targetId;
                if (remark != null) bill.Remark = remark;
                bill.TaskLevel = TaskLevel.Detail;
                bill.PickToId = pickTo.Id;
                bill.ShipperCode = "*";
                bill.IsDemandAllocate = false;
                bill.PackageNo = packageNo;
                bill.IsAssignByPack = true;
                RepositoryFactory.Save(bill);

                var lineNo = 1;
                // One requirement per item and lot pair within the warehouse; line numbers restart
                // at 1 for each order.
                foreach (var itemGroup in whGroup.GroupBy(p => new { p.ItemId, p.Lot }))
                {
                    // Each label counts its remaining quantity when positive, otherwise its full
                    // quantity; labels with RemainQty 5, and with RemainQty 0 and Qty 10, give 15.
                    var qty = itemGroup.Sum(p => p.RemainQty > 0 ? p.RemainQty : p.Qty);
                    var req = new Requirement();
                    req.GenerateId();
                    req.InventoryAllocateId = bill.Id;
                    req.LineNo = lineNo++;
                    req.ItemId = itemGroup.Key.ItemId;
                    req.RequireQty = qty;
                    req.SourceRequireQty = qty;
                    req.AllocateState = AllocateState.RequireAudit;
                    var assignRule = strategyCtl.GetEnabelAssignRuleData(req.ItemId, bill.SourceWHId, bill.OrderType);
                    if (assignRule == null) throw new ValidationException("未配置默认分配规则".L10N());
                    req.AssignRuleId = assignRule.Id;
                    var turnRule = strategyCtl.GetEnabelTurnOverRuleData(req.ItemId, bill.SourceWHId, bill.OrderType);
                    if (turnRule == null) throw new ValidationException("未配置默认周转规则".L10N());
                    req.TurnOverRuleId = turnRule.Id;
                    // A lot code not found among the loaded lots gives a null LotId.
                    req.LotId = lots.FirstOrDefault(p => p.Code == itemGroup.Key.Lot)?.Id;
                    RepositoryFactory.Save(req);
                    bill.RequirementList.Add(req);
                }

                var billIds = new List<double> { bill.Id };
                // Allocation and then confirmation run on this one order before its detail lines
                // are read back.
                AllotInvAllocateDatas(billIds);
                ConfirmInvAllocateDatas(billIds);
                var saved = GetInventoryAllocate(bill.Id);
                var dtls = saved.InventoryAllocateDetailList.Where(p => p.AllocateState == AllocateState.Confirm).ToList();
                // Serials are created only when confirmation left Confirm lines; the order is
                // returned either way.
                if (dtls.Any())
                {
                    // All barcodes of this warehouse group are passed, with the collect check off.
                    CreateSn_New(whGroup.Select(p => p.Label).ToList(), saved, dtls, false);
                    RepositoryFactory.Save(saved);
                }
                result.Add(saved);
            }
            return result;
        }
    }
}
