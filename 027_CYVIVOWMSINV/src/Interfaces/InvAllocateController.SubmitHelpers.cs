/*
 * Private helpers of the allocation controller that back the handheld allocation submit paths. The
 * manual-pick validators check the submitted locations, lots, on-hand rows and serials in turn.
 * Each throws a ValidationException on the first problem it finds and otherwise returns the
 * entities it loaded, so the caller can reuse them. HandleAllotTaskData applies one task
 * submission to an allocation detail: it splits off any unpicked remainder, moves the detail to a
 * different on-hand row if needed, registers serials, saves, and then posts the collected
 * allocation transactions. The scan-allocation builders create a bill, its details and its serial
 * rows in memory only, so saving them is left to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.WMS.INV.Trans;
using CYVIVO.WMS.Labels;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.INV.Interfaces.Datas;

namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvAllocateController
    {
        /// <summary>
        /// 验证扫描码是否与调拨明细的序列号一致：明细无序列号时返回 false；
        /// 扫描码须都在明细序列号中，未扫描的序列号放入 newInvSns（拆分时转到新明细）
        /// </summary>
        /// <param name="oldInvSns">调拨明细已有序列号</param>
        /// <param name="data">提交数据</param>
        /// <param name="itemStockData">物料库存属性</param>
        /// <param name="newInvSns">输出：未扫描的序列号</param>
        /// <returns>明细是否已有序列号并已验证</returns>
        private bool ValidateSubmitSerialSns(EntityList<InventoryAllocateSn> oldInvSns, SubmitAllocateTaskData data, ItemStockData itemStockData, EntityList<InventoryAllocateSn> newInvSns)
        {
            // A false return means the detail has no serials to check, so newInvSns stays empty
            // and the caller gets no serial split.
            if (oldInvSns == null || !oldInvSns.Any()) return false;
            // A null scan list counts as empty, and duplicates collapse. For example, old
            // {S1,S2,S3} and scans {S1,S1} give scanSns {S1}.
            var scanSns = (data.ScanNoList ?? new List<string>()).Distinct().ToList();
            var notFound = scanSns.Where(sn => !oldInvSns.Any(p => p.SN == sn)).ToList();
            if (notFound.Any())
            {
                throw new ValidationException("序列号[{0}]不在调拨明细中".L10nFormat(string.Join(",", notFound)));
            }
            // Serials on the detail that were not scanned go into the caller's list. In the
            // example above, S2 and S3 are added, and the list is only appended to, never cleared.
            newInvSns.AddRange(oldInvSns.Where(p => !scanSns.Contains(p.SN)));
            return true;
        }
        /// <summary>
        /// 手工拣货：验证目标库位（调拨目标仓，线边退库时为来源仓），返回库位集合
        /// </summary>
        private EntityList<StorageLocation> ValidateLoc(InventoryAllocate allocate, List<Requirement> requirements, List<SubmitOnhandData> submitOnhands)
        {
            // For side-storage returns the goods go back into the source warehouse, so target
            // locations are looked up there instead of in the target warehouse.
            var locationWhId = allocate.OrderType == OrderType.SideStorageBack ? allocate.SourceWHId : allocate.TargetWHId;
            var codes = submitOnhands.Select(p => p.TargetLocCode).Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            // A null or empty code is dropped from codes but still counts in the second distinct
            // set. For example, ["A","A",null] gives 1 against 2, so any blank target code fails.
            if (codes.Count != submitOnhands.Select(p => p.TargetLocCode).Distinct().Count())
                throw new ValidationException("目标库位不能为空".L10N());
            // Codes that are not returned for that warehouse are reported together in one message,
            // rather than one at a time.
            var locs = AppRuntime.Service.Resolve<WarehouseController>().GetStorageLocations(locationWhId, codes);
            var notFound = codes.Where(c => !locs.Any(l => l.Code == c)).ToList();
            if (notFound.Any())
                throw new ValidationException("目标库位[{0}]不存在".L10nFormat(string.Join(",", notFound)));
            return locs;
        }

        /// <summary>
        /// 手工拣货：需求指定了批次时，提交库存的批次须与之一致
        /// </summary>
        private void ValidateLot(List<Requirement> requirements, List<SubmitOnhandData> submitOnhands)
        {
            var lotIds = requirements.Where(p => p.LotId.HasValue).Select(p => p.LotId.Value).Distinct().ToList();
            if (!lotIds.Any()) return;
            // Lots are loaded once for all requirements with a lot, and then matched in memory.
            var lots = Query<CYVIVO.Inventory.Commom.Lot>().Where(p => lotIds.Contains(p.Id)).ToList();
            foreach (var requirement in requirements.Where(p => p.LotId.HasValue))
            {
                // If the lot id is not found, lotCode is null. Then any submitted row for that
                // requirement with a non-null lot is reported as wrong.
                var lotCode = lots.FirstOrDefault(l => l.Id == requirement.LotId.Value)?.Code;
                // The lot comparison is an exact string match on the lot code carried by each
                // submitted row.
                var wrong = submitOnhands.Where(p => p.RequirementId == requirement.Id && p.Lot != lotCode).ToList();
                if (wrong.Any())
                    throw new ValidationException("需求行[{0}]指定批次[{1}]，提交的批次[{2}]不符".L10nFormat(requirement.LineNo, lotCode, string.Join(",", wrong.Select(p => p.Lot).Distinct())));
            }
        }

        /// <summary>
        /// 手工拣货：验证提交的库存存在、在来源仓、物料与需求一致且可用数足够，返回库存集合
        /// </summary>
        private EntityList<LotLpnOnhand> ValidateOnhand(InventoryAllocate allocate, List<Requirement> requirements, List<SubmitOnhandData> submitOnhands)
        {
            // Every distinct on-hand id is loaded in a single query, and each is checked once even
            // when several requirements pick from it.
            var ids = submitOnhands.Select(p => p.OnhandId).Distinct().ToList();
            var onhands = Query<LotLpnOnhand>().Where(p => ids.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            foreach (var group in submitOnhands.GroupBy(p => p.OnhandId))
            {
                var onhand = onhands.FirstOrDefault(p => p.Id == group.Key);
                if (onhand == null)
                    throw new ValidationException("库存不存在".L10N());
                if (onhand.WarehouseId != allocate.SourceWHId)
                    throw new ValidationException("库存[{0}]不在调拨来源仓".L10nFormat(onhand.Lpn));
                foreach (var data in group)
                {
                    var requirement = requirements.FirstOrDefault(r => r.Id == data.RequirementId);
                    if (requirement == null)
                        throw new ValidationException("需求不存在".L10N());
                    if (requirement.ItemId != onhand.ItemId)
                        throw new ValidationException("库存物料与需求行[{0}]物料不一致".L10nFormat(requirement.LineNo));
                }
                // The quantity check uses the total over every submitted row for this on-hand, not
                // each row alone. For example, picks of 3 and 4 against an available 6 give 7 and
                // throw.
                var qty = group.Sum(p => p.PickingQty);
                if (qty > onhand.AvailableQty)
                    throw new ValidationException("拣货数量:[{0}]大于库存的可用数:[{1}]".L10nFormat(qty, onhand.AvailableQty));
            }
            return onhands;
        }

        /// <summary>
        /// 手工拣货：扫描的序列号不能已在本调拨单中，返回待保存的调拨序列号（明细在提交时关联）
        /// </summary>
        private EntityList<InventoryAllocateSn> ValidateSn(List<Requirement> requirements, EntityList<LotLpnOnhand> onhands, List<SubmitMunualPickData> datas)
        {
            var result = new EntityList<InventoryAllocateSn>();
            var allocateCtl = AppRuntime.Service.Resolve<InventoryAllocateController>();
            foreach (var data in datas)
            {
                var requirement = requirements.FirstOrDefault(r => r.Id == data.RequirementId);
                // Rows whose requirement is not in the list are skipped silently here, not
                // rejected.
                if (requirement == null) continue;
                foreach (var sn in data.Sns.Where(p => !string.IsNullOrEmpty(p.No)))
                {
                    // A serial is rejected if it repeats within this submission or is already
                    // stored on the bill. The second check goes to the controller per serial.
                    if (result.Any(p => p.SN == sn.No) || allocateCtl.GetInventoryAllocateSn(data.BillId, sn.No) != null)
                        throw new ValidationException("序列号[{0}]已在调拨单中".L10nFormat(sn.No));
                    // InventoryAllocateDetailId is left unset on these rows. PackageNo is kept
                    // only when the scanned code differs from the serial itself, such as a package
                    // label scanned for a single serial.
                    result.Add(new InventoryAllocateSn
                    {
                        SN = sn.No,
                        PackageNo = sn.ScanNo != sn.No ? sn.ScanNo : null,
                        Qty = sn.Qty,
                        SourceType = SourceType.Collect,
                        ItemId = requirement.ItemId,
                        InventoryAllocateId = data.BillId,
                    });
                }
            }
            return result;
        }
        /// <summary>
        /// 序列号物料提交后更新调拨序列号：本单尚未登记的扫描条码按批次登记到最终的明细行
        /// </summary>
        private void UpdateAllocateSerialDatas_New(InventoryAllocate invallocate, List<InventoryAllocateDetail> details, SubmitAllocateTaskData_New data, ItemStockData itemStockData)
        {
            // Blank barcodes are dropped and repeats collapse. The method returns early when
            // nothing is left or there are no details to attach serials to.
            var barcodes = (data.BarcodeList ?? new List<string>()).Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            if (!barcodes.Any() || !details.Any()) return;
            var allocateCtl = AppRuntime.Service.Resolve<InventoryAllocateController>();
            // Serials already stored on the bill are excluded, so resubmitting the same barcodes
            // registers nothing new.
            var existSns = allocateCtl.GetInventoryAllocateSns(invallocate.Id).Select(p => p.SN).ToList();
            var newBarcodes = barcodes.Where(p => !existSns.Contains(p)).ToList();
            if (!newBarcodes.Any()) return;
            allocateCtl.CreateSn_New(newBarcodes, invallocate, details, false);
        }
        /// <summary>
        /// 调拨任务提交：部分提交时余量拆到新明细并建任务；来源库存与明细不同时改指到提交的库存；
        /// 更新目标库位/LPN，登记序列号，保存并过账分配事务
        /// </summary>
        private void HandleAllotTaskData(SubmitAllocateTaskData data, TaskManagement task, InventoryAllocate invallocate, InventoryAllocateDetail dtl, LotLpnOnhand onhand, ItemStockData itemStockData, double toLocId)
        {
            var invAllocatetrans = AppRuntime.Service.Resolve<AllocateTransactionController>();
            var allocateCtl = AppRuntime.Service.Resolve<InventoryAllocateController>();
            var employeeCode = AppRuntime.Service.Resolve<CYVIVO.Resources.Employees.EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            // By default the whole assigned quantity of the detail is the quantity being settled.
            decimal allocateQty = dtl.AssignQty;
            // For a partial submit, the remainder goes to a new detail with its own task. For
            // example, assign 10, task 10 and submit 6 give a new detail assigning 4, and
            // allocateQty becomes 6.
            if (data.Qty < task.Qty)
            {
                var newDtl = new InventoryAllocateDetail();
                newDtl.Clone(dtl);
                newDtl.GenerateId();
                // Line numbers are parsed as integers, so a non-numeric LineNo on any existing
                // detail throws here. An empty list starts from 0.
                var maxLineNo = invallocate.InventoryAllocateDetailList.Count == 0 ? 0 : invallocate.InventoryAllocateDetailList.Max(p => int.Parse(p.LineNo));
                newDtl.LineNo = (maxLineNo + 1).ToString();
                newDtl.AssignQty = dtl.AssignQty - data.Qty;
                newDtl.InventoryAllocateId = invallocate.Id;
                invallocate.InventoryAllocateDetailList.Add(newDtl);
                RepositoryFactory.Save(newDtl);
                // The new detail is saved before its task is created, and the task is created with
                // the current operator's employee code.
                allocateCtl.InvAllocateCreateTask(newDtl, employeeCode);
                allocateQty = data.Qty;
            }

            var invCollectDatas = new List<InvCollectData>();
            // The same on-hand row means only extra quantity is recorded. For example, when
            // data.Qty 12 is not below task.Qty, allocateQty stays the assigned 10 and a record
            // for 2 is added.
            if (onhand.Id == dtl.LotLpnOnhandId)
            {
                // 超出分配数的部分追加分配
                if (data.Qty > allocateQty)
                    invCollectDatas.Add(AddAllotInvCollectData(invallocate, dtl, data.Qty - allocateQty, TransactionType.AllotRemove, employeeCode));
            }
            else
            {
                // 原库存的分配数冲回，改为提交的库存
                invCollectDatas.Add(AddAllotInvCollectData(invallocate, dtl, -allocateQty, TransactionType.AllotAdd, employeeCode));
                // The reversal record above is built while dtl still holds the old on-hand fields.
                // The fields are overwritten only after that, and the positive record is built
                // after the copy so it uses the new on-hand.
                dtl.LotLpnOnhandId = onhand.Id;
                dtl.LotLpnOnhand = onhand;
                dtl.Lpn = onhand.Lpn;
                dtl.SourceStorageLocationId = onhand.StorageLocationId;
                dtl.OnhandState = onhand.State;
                dtl.LotId = onhand.LotId;
                dtl.ItemExtProp = onhand.ItemExtProp;
                dtl.ItemExtPropName = onhand.ItemExtPropName;
                dtl.StorerCode = onhand.StorerCode;
                dtl.ProjectNo = onhand.ProjectNo;
                dtl.TaskNo = onhand.TaskNo;
                dtl.AssignQty = data.Qty;
                invCollectDatas.Add(AddAllotInvCollectData(invallocate, dtl, data.Qty, TransactionType.Allot, employeeCode));
            }
            // This runs on both branches, so the detail always ends up assigning exactly the
            // submitted quantity.
            dtl.AssignQty = data.Qty;
            dtl.TargetLocationId = toLocId;
            dtl.TargetLpn = data.ToLpn;
            // ERP warehouse ids come from the source and target storage locations, and become null
            // when a location is not found.
            dtl.SourceErpWarehouseId = RF.GetById<StorageLocation>(dtl.SourceStorageLocationId)?.ErpWarehouseId;
            dtl.ToErpWarehouseId = RF.GetById<StorageLocation>(toLocId)?.ErpWarehouseId;
            // 单据明细列表中的同一行保持一致，避免保存单据时写回旧值
            invallocate.InventoryAllocateDetailList.Where(p => p.Id == dtl.Id && !ReferenceEquals(p, dtl)).ForEach(p =>
            {
                // These copies mirror every field changed on dtl above, so a new field set on dtl
                // needs to be added here as well.
                p.LotLpnOnhandId = dtl.LotLpnOnhandId;
                p.Lpn = dtl.Lpn;
                p.SourceStorageLocationId = dtl.SourceStorageLocationId;
                p.OnhandState = dtl.OnhandState;
                p.LotId = dtl.LotId;
                p.ItemExtProp = dtl.ItemExtProp;
                p.ItemExtPropName = dtl.ItemExtPropName;
                p.StorerCode = dtl.StorerCode;
                p.ProjectNo = dtl.ProjectNo;
                p.TaskNo = dtl.TaskNo;
                p.AssignQty = dtl.AssignQty;
                p.TargetLocationId = toLocId;
                p.TargetLpn = data.ToLpn;
                p.SourceErpWarehouseId = dtl.SourceErpWarehouseId;
                p.ToErpWarehouseId = dtl.ToErpWarehouseId;
            });

            // Serials are registered only for serial-numbered items that have a non-empty barcode
            // list, and only against this one detail.
            if (itemStockData?.IsSerialNumber == true && data.BarcodeList != null && data.BarcodeList.Any())
            {
                var existSns = allocateCtl.GetInventoryAllocateSns(invallocate.Id).Select(p => p.SN).ToList();
                // Unlike the _New helper, blanks are filtered before Distinct, but the result is
                // the same: new, non-blank, unique barcodes.
                var newBarcodes = data.BarcodeList.Where(p => !string.IsNullOrEmpty(p) && !existSns.Contains(p)).Distinct().ToList();
                if (newBarcodes.Any())
                    allocateCtl.CreateSn_New(newBarcodes, invallocate, new List<InventoryAllocateDetail> { dtl }, false);
            }

            // The detail is saved before the bill, and transactions are posted only after both
            // saves. If nothing was collected, no posting call is made.
            RepositoryFactory.Save(dtl);
            RepositoryFactory.Save(invallocate);
            if (invCollectDatas.Any())
                invAllocatetrans.AllotInvTransaction(invCollectDatas);
        }
        /// <summary>
        /// 扫描调拨：创建调拨单头（来源仓 → 目标仓，目标库位为传入的拣货库位）
        /// </summary>
        private InventoryAllocate CreatAllocateBill(double warehouseId, double targetWarehouseId, double targetLocId, bool isTwoAllocate, AllocateState state)
        {
            var allocateCtl = AppRuntime.Service.Resolve<InventoryAllocateController>();
            var bill = new InventoryAllocate();
            bill.GenerateId();
            // The bill number is taken from the controller, but the bill is not saved here.
            bill.No = allocateCtl.GetInventoryAllocateNo();
            bill.TransDate = DateTime.Now;
            // The two-step flag picks the outbound order type, and the default is a direct
            // transfer.
            bill.OrderType = isTwoAllocate ? OrderType.InventoryAllocateOut : OrderType.InventoryAllocateTransfer;
            bill.SourceType = SourceType.Collect;
            bill.AllocateState = state;
            bill.AuditById = AppRuntime.IdentityId;
            bill.AuditDate = DateTime.Now;
            bill.ReasonDesc = "";
            bill.SourceWHId = warehouseId;
            bill.TargetWHId = targetWarehouseId;
            bill.TaskLevel = TaskLevel.Detail;
            bill.PickToId = targetLocId;
            bill.ShipperCode = "*";
            bill.IsDemandAllocate = false;
            // The bill is stamped as audited by the current identity at creation, with
            // detail-level task level and no demand allocation.
            return bill;
        }

        /// <summary>
        /// 扫描调拨：按来源库存创建调拨明细
        /// </summary>
        private InventoryAllocateDetail CreatAllocateDetail(LotLpnOnhand onhand, int lineNo, double billId, double? targetLocId, double? targetErpLocId, double? requirementId, decimal qty, string targetLpn, AllocateState state)
        {
            var dtl = new InventoryAllocateDetail();
            dtl.GenerateId();
            dtl.LineNo = lineNo.ToString();
            dtl.InventoryAllocateId = billId;
            dtl.RequirementId = requirementId;
            dtl.ItemId = onhand.ItemId;
            dtl.LotId = onhand.LotId;
            dtl.LotLpnOnhandId = onhand.Id;
            dtl.Lpn = onhand.Lpn;
            dtl.SourceStorageLocationId = onhand.StorageLocationId;
            dtl.OnhandState = onhand.State;
            dtl.ItemExtProp = onhand.ItemExtProp;
            dtl.ItemExtPropName = onhand.ItemExtPropName;
            dtl.StorerCode = onhand.StorerCode;
            dtl.ProjectNo = onhand.ProjectNo;
            dtl.TaskNo = onhand.TaskNo;
            dtl.AvailableQty = onhand.AvailableQty;
            dtl.AssignQty = qty;
            dtl.AllocateState = state;
            // A null or non-positive target location leaves TargetLocationId at its default
            // instead of setting zero.
            if (targetLocId.HasValue && targetLocId.Value > 0) dtl.TargetLocationId = targetLocId.Value;
            dtl.TargetLpn = targetLpn;
            dtl.SourceErpWarehouseId = RF.GetById<StorageLocation>(onhand.StorageLocationId)?.ErpWarehouseId;
            // The target ERP warehouse follows the same rule: it is set only when the value is
            // positive, while the source ERP warehouse is always looked up from the on-hand
            // location.
            if (targetErpLocId.HasValue && targetErpLocId.Value > 0) dtl.ToErpWarehouseId = targetErpLocId;
            return dtl;
        }

        /// <summary>
        /// 扫描调拨：按序列号为调拨明细登记调拨序列号
        /// </summary>
        private void CreateSnData(IEnumerable<LabelSnBaseData> sns, InventoryAllocate bill, InventoryAllocateDetail dtl)
        {
            foreach (var sn in sns)
            {
                // A serial is skipped only if it is already on this same detail. The same serial
                // under another detail of the bill is still added, and nothing is saved here.
                if (bill.InventoryAllocateSnList.Any(p => p.SN == sn.Sn && p.InventoryAllocateDetailId == dtl.Id)) continue;
                bill.InventoryAllocateSnList.Add(new InventoryAllocateSn
                {
                    LineNo = dtl.LineNo,
                    PackageNo = sn.PackageNo,
                    SN = sn.Sn,
                    Qty = sn.Qty,
                    SourceType = SourceType.Collect,
                    ItemId = sn.ItemId,
                    InventoryAllocateId = bill.Id,
                    InventoryAllocateDetailId = dtl.Id,
                });
            }
        }
    }
}
