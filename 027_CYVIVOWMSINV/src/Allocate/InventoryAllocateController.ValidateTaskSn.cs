/*
 * Validates inventory allocation (調撥) bills before saving or closing, and turns their detail rows
 * into tasks, stock movements and serial-number rows. ValidateInvAllocate checks the detail rows
 * against the pile table, lot-LPN on-hand stock and the header shipper, then links the rows to
 * requirement rows and fills the source and target organisation ids. ValidateCloseAllocateData
 * applies different close rules to demand bills and to the other bills. CreateTaskAndUpdateOnhand
 * creates a task per detail row, then finishes all tasks and posts one inventory transaction
 * batch. The two CreateSn methods turn scanned barcodes into InventoryAllocateSn rows appended to
 * the bill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Core.Enums;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.Packages.Boxs;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Resources.Employees;
using CYVIVO.Rbac.InvOrgs;
using CYVIVO.Common.InvOrg;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// The class InventoryAllocateController.
    /// </summary>
    public partial class InventoryAllocateController : DomainController
    {
        /// <summary>
        /// 验证关闭单据的数据
        /// </summary>
        /// <param name="invallocate"></param>
        private void ValidateCloseAllocateData(InventoryAllocate invallocate)
        {
            // A bill already in Close state is rejected first, so closing twice fails before any
            // other rule is checked.
            if (invallocate.AllocateState == AllocateState.Close)
            {
                throw new Domain.Validation.ValidationException("单据已经关闭,不需要再进行关闭操作!".L10N());
            }
            if (invallocate.OrderType == OrderType.Allocate_Receipt && invallocate.TargetWhType == LibraryType.Virtual)
            {
                throw new Domain.Validation.ValidationException("当调拨入库、并且目标仓库为虚仓时，不能关闭!".L10N());
            }

            // Only an explicit true takes the demand branch; false and null both fall through to
            // the requirement-based checks in the else branch.
            if (invallocate.IsDemandAllocate == true)//需求单
            {
                if (!invallocate.InventoryAllocateDetailList.Any())
                {
                    throw new Domain.Validation.ValidationException("单据:[{0}]的没有调拨分配明细,不能进行关闭操作!".L10nFormat(invallocate.No));
                }
                if (invallocate.AllocateState != AllocateState.Confirm && invallocate.AllocateState != AllocateState.Executing)
                {
                    throw new Domain.Validation.ValidationException("单据:[{0}]的状态不是分配、执行中,不能进行关闭操作!".L10nFormat(invallocate.No));
                }
                // Only serial-number rows whose detail is still in Confirm state block the close;
                // rows under details in other states are ignored.
                var tmpInvDtlIds = invallocate.InventoryAllocateDetailList.Where(p => p.AllocateState == AllocateState.Confirm).Select(p => p.Id).ToList();
                if (invallocate.InventoryAllocateSnList.Any(p => tmpInvDtlIds.Contains(p.InventoryAllocateDetailId)))
                {
                    throw new Domain.Validation.ValidationException("单据:[{0}]需要先删除序列号页签的数据才能关闭单据！".L10nFormat(invallocate.No));
                }
            }
            else//返查单
            {
                // For non-demand bills the header must be in RequireAudit or Executing state, and
                // no requirement row may be PartAllot or Confirm.
                if (!invallocate.RequirementList.Any())
                {
                    throw new Domain.Validation.ValidationException("单据:[{0}]的没有需求明细,不能进行关闭操作!".L10nFormat(invallocate.No));
                }
                if (invallocate.AllocateState != AllocateState.RequireAudit && invallocate.AllocateState != AllocateState.Executing)
                {
                    throw new Domain.Validation.ValidationException("单据:[{0}]的状态不是需求审核、执行中,不能进行关闭操作!".L10nFormat(invallocate.No));
                }
                if (invallocate.RequirementList.Any(p => p.AllocateState == AllocateState.PartAllot || p.AllocateState == AllocateState.Confirm))
                {
                    throw new Domain.Validation.ValidationException("单据:[{0}]存在部分分配、分配状态的需求明细,不能进行关闭操作!".L10nFormat(invallocate.No));
                }
                // Collects the details linked to requirements still in RequireAudit or Executing,
                // leaving out details that are already Close; each of these must be Finish.
                // Example: details Finish, Close and Executing under one Executing requirement
                // fail on the third, while Finish plus Close would pass.
                var tmpReqDtlIds = invallocate.RequirementList.Where(p => p.AllocateState == AllocateState.RequireAudit || p.AllocateState == AllocateState.Executing).Select(p => p.Id).ToList();
                var details = invallocate.InventoryAllocateDetailList.ToList().Where(p =>
                 {
                     if (p.RequirementId.HasValue && tmpReqDtlIds.Contains(p.RequirementId.Value))
                     {
                         return p.AllocateState != AllocateState.Close;
                     }
                     return false;
                 }).ToList();
                if (details.Any(p => p.AllocateState != AllocateState.Finish))
                {
                    throw new Domain.Validation.ValidationException("单据:[{0}]的需求明细有未执行完工的分配明细,不能进行关闭操作!".L10nFormat(invallocate.No));
                }
            }
        }

        /// <summary>
        /// 获取调拨单中来源单据明细
        /// </summary>
        /// <param name="invallocateNo"></param>
        /// <param name="sourceNo"></param>
        /// <returns></returns>
        public virtual InventoryAllocate GetRelationAllocateData(string invallocateNo, string sourceNo)
        {
            var query = this.Query<InventoryAllocate>();
            // A non-empty sourceNo selects the condition on the bill's own No; otherwise the
            // condition is on bills whose SourceNo equals invallocateNo.
            if (!string.IsNullOrEmpty(sourceNo))//委外单关闭报损时传的是来源调拨单
                query.Where(p => p.No == sourceNo);
            else
                query.Where(p => p.SourceNo == invallocateNo);
            // Returns the first bill that matches, with view properties eager-loaded, or null when
            // none matches.
            var allocate = query.FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            return allocate;
        }

        /// <summary>
        /// 验证单据信息
        /// </summary>
        /// <param name="invallocate"></param>
        /// <returns></returns>
        public virtual InventoryAllocate ValidateInvAllocate(InventoryAllocate invallocate)
        {
            //货主是空根据规则设置成*
            string storerCode = invallocate.ShipperCode.IsNotEmpty() ? invallocate.ShipperCode : "*";
            // An empty header shipper is compared as "*", so every on-hand row checked below must
            // then also carry "*" as its storer code.
            PileController pileCtl = AppRuntime.Service.Resolve<PileController>();

            #region 验证调拨单
            if (invallocate.InventoryAllocateDetailList.Count > 0)//只验证有输入的时候
            {
                #region 验证垛表
                // Only Create rows with a real target LPN (not empty, not "*") are collected, so
                // all their piles are fetched in one call and looked up by Code.
                var toLpns = invallocate.InventoryAllocateDetailList.Where(p => p.AllocateState == AllocateState.Create && p.TargetLpn.IsNotEmpty() && p.TargetLpn != "*")
                                                            .Select(p => p.TargetLpn).Distinct().ToList();
                var pileDict = pileCtl.GetPiles(toLpns).ToDictionary(p => p.Code);
                invallocate.InventoryAllocateDetailList.Where(p => p.AllocateState == AllocateState.Create).ForEach(p =>
                {
                    if (!string.IsNullOrEmpty(p.TargetLpn) && p.TargetLpn != "*")
                    {
                        ValidatePileData(pileDict, p.TargetLpn);
                        // When the target LPN already holds lot-LPN stock in another location, a
                        // row that moves into that LPN must use that stock's location. Rows whose
                        // target LPN equals the source LPN, or that have no target location, skip
                        // this check.
                        var targetLotLpn = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhand(p.TargetLpn, true);
                        if (targetLotLpn != null && p.TargetLpn != p.Lpn && p.TargetLocationId.HasValue && targetLotLpn.Lpn == p.TargetLpn && targetLotLpn.StorageLocationId != p.TargetLocationId.Value)
                        {
                            throw new Domain.Validation.ValidationException("目标LPN:[{0}]已存在批次LPN库存时,明细行填写的目标库位必须和目标LPN的库位一致".L10nFormat(p.TargetLpn));
                        }
                    }
                    // Moving stock into its own LPN is allowed only for the whole available
                    // quantity. Example: an LPN with 10 available and AssignQty 4 is rejected;
                    // this does not apply to Allocate_Receipt bills or to a "*" source LPN.
                    if (invallocate.OrderType != OrderType.Allocate_Receipt
                        && !p.Lpn.IsNullOrEmpty()
                        && p.Lpn != "*"
                        && !p.TargetLpn.IsNullOrEmpty()
                        && p.Lpn.Equals(p.TargetLpn)
                        && p.AssignQty != p.LotLpnOnhand.AvailableQty)
                    {
                        throw new Domain.Validation.ValidationException("明细行号{0}的目标LPN和来源LPN一致时，需要整LPN都调拨".L10nFormat(p.LineNo));
                    }
                    if (p.LotLpnOnhand.StorerCode != storerCode)
                    {
                        throw new Domain.Validation.ValidationException("库存调拨明细:[{0}]存在与单据表头货主:[{1}]不一致的数据".L10nFormat(p.LineNo, storerCode));
                    }
                });
                #endregion
                #region 多行用一个目标lpn的数据的验证
                // Covers all rows, not only Create ones. If any target LPN appears with two
                // locations, the (LPN, location) groups outnumber the LPN groups. Example: L1@A,
                // L1@B, L2@A gives 3 groups against 2 and throws.
                var groupByLpnN = invallocate.InventoryAllocateDetailList.Where(p => !p.TargetLpn.IsNullOrEmpty() && p.TargetLpn != "*").GroupBy(p => new { p.TargetLpn, p.TargetLocationId }).ToList();
                var groupByLpn = invallocate.InventoryAllocateDetailList.Where(p => !p.TargetLpn.IsNullOrEmpty() && p.TargetLpn != "*").GroupBy(p => p.TargetLpn).ToList();
                if (groupByLpnN.Count != groupByLpn.Count)
                    throw new Domain.Validation.ValidationException("多行明细共用一个目标LPN，目标库位必须都相同".L10N());
                #endregion
                #region 校验数量
                if (invallocate.InventoryAllocateDetailList.Any(p => p.AllocateState == AllocateState.Create))
                {
                    // The sum over all rows that share one on-hand record must fit its available
                    // quantity, taken from the first row of each group. Example: rows 1 and 2
                    // assigning 6 and 5 against 10 available give 11 > 10, and the message lists
                    // "1,2".
                    invallocate.InventoryAllocateDetailList.GroupBy(p => p.LotLpnOnhandId).ForEach(f =>
                    {
                        decimal availableQty = f.FirstOrDefault().LotLpnOnhand.AvailableQty;
                        if (f.Sum(a => a.AssignQty) > availableQty)
                        {
                            throw new Domain.Validation.ValidationException("调拨数量不能大于库存可用量[行号{0}]".L10nFormat(string.Join(",", f.Select(a => a.LineNo).ToList())));
                        }
                    });
                }
                #endregion
            }
            #endregion
            #region 验证需求单据
            // Both lists must be non-empty; only requirements in RequireAudit, PartAllot or
            // Executing are matched against details by bill id, item and extended property.
            if (invallocate.RequirementList.Count > 0 && invallocate.InventoryAllocateDetailList.Count > 0)//只验证有输入的时候
            {
                invallocate.RequirementList.Where(p => p.AllocateState == AllocateState.RequireAudit || p.AllocateState == AllocateState.PartAllot || p.AllocateState == AllocateState.Executing).ForEach(p =>
                {
                    var dtlDatas = invallocate.InventoryAllocateDetailList.Where(c => c.InventoryAllocateId == p.InventoryAllocateId
                                                                                    && c.ItemId == p.ItemId
                                                                                    && c.ItemExtProp == p.ItemExtProp
                                                                                    ).ToList();
                    // A "*" project or task number on a detail counts as a match. The task-number
                    // check runs only when the project check did not throw.
                    if (p.Project.IsNotEmpty() && dtlDatas.Any(q => q.ProjectNo != "*" && q.ProjectNo != p.Project))//指定项目号
                    {
                        throw new Domain.Validation.ValidationException("库存调拨明细存在与需求明细指定项目号:[{0}]不一致的数据".L10nFormat(p.Project));

                    }
                    else if (p.AppointTaskNo.IsNotEmpty() && dtlDatas.Any(q => q.TaskNo != "*" && q.TaskNo != p.AppointTaskNo))//指定任务号
                    {
                        throw new Domain.Validation.ValidationException("库存调拨明细存在与需求明细指定任务号:[{0}]不一致的数据".L10nFormat(p.AppointTaskNo));
                    }
                    // Every matched detail is linked to this requirement; a detail that matches
                    // several requirements keeps the id of the last one.
                    dtlDatas.ForEach(d =>
                    {
                        d.RequirementId = p.Id;
                    });
                });
            }
            #endregion
            #region 赋值组织ID
            // A warehouse without an inventory-organisation id is looked up with 0, and an org
            // that is not found leaves SourceOrgId or TargetOrgId null.
            var sourceOrgId = AppRuntime.Service.Resolve<InvOrgController>().GetByCode(invallocate.SourceWH.GetInvOrgId().GetValueOrDefault());
            invallocate.SourceOrgId = sourceOrgId?.Id;
            var targetOrgId = AppRuntime.Service.Resolve<InvOrgController>().GetByCode(invallocate.TargetWH.GetInvOrgId().GetValueOrDefault());
            invallocate.TargetOrgId = targetOrgId?.Id;
            #endregion
            // Returns the same instance it was given, with RequirementId, SourceOrgId and
            // TargetOrgId changed in place.
            return invallocate;
        }
        /// <summary>
        /// 验证垛表数据
        /// </summary>
        /// <param name="pileDict"></param>
        /// <param name="targetLpn"></param>
        private void ValidatePileData(Dictionary<string, Pile> pileDict, string targetLpn)
        {
            // Callers pass the dictionary built from the pile lookup; a target LPN with no entry
            // fails here as missing from the pile table.
            pileDict.TryGetValue(targetLpn, out Pile p);//查找垛表
            if (p == null)
            {
                throw new Domain.Validation.ValidationException("目标LPN:[{0}]不存在垛表中".L10nFormat(targetLpn));
            }
            // The pile state must be BoxState.I or BoxState.S. A pile in state S must also have
            // ItemState.Storage.
            if (p.PileState != BoxState.I && p.PileState != BoxState.S)
            {
                throw new Domain.Validation.ValidationException("目标LPN:[{0}]在垛表中状态:[{1}]不是闲置或使用中之一".L10nFormat(targetLpn, p.PileState.ToLabel()));
            }
            if (p.PileState == BoxState.S && p.ItemState != ItemState.Storage)
            {
                throw new Domain.Validation.ValidationException("目标LPN:[{0}]在垛表中状态是使用中,但是物料状态:[{1}]不是入库".L10nFormat(targetLpn, p.ItemState.ToLabel()));
            }
        }
        /// <summary>
        /// 调拨单数据导入后创建任务
        /// </summary>
        /// <param name="invallocate"></param>
        /// <returns></returns>
        public virtual void CreateTaskAndUpdateOnhand(InventoryAllocate invallocate, List<double> employeeIdList, bool isTwoAllocate)
        {
            // Task creation and transaction data go through a newly resolved
            // InventoryAllocateController rather than this instance.
            InventoryAllocateController allocateCtl = AppRuntime.Service.Resolve<InventoryAllocateController>();
            TaskController taskCtl = AppRuntime.Service.Resolve<TaskController>();
            InvTransactionController invTransCtl = AppRuntime.Service.Resolve<InvTransactionController>();
            List<InvCollectData> datas = new List<InvCollectData>();
            List<TaskFinishData> taskFinishDataList = new List<TaskFinishData>();
            string empCode = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            invallocate.InventoryAllocateDetailList.ForEach(invallocatDtl =>
            {
                #region 创建任务
                // Each detail row gets its task before any task is finished, because FinishTask
                // runs once for the whole batch after the loop.
                allocateCtl.InvAllocateCreateTask(invallocatDtl, empCode, null);
                #endregion
                #region 库存变化
                // Keeps the on-hand state unchanged across the move. When the detail has no target
                // location, the header PickToId is used instead.
                StockTrans stockTrans = new StockTrans()
                {
                    FromLpn = invallocatDtl.Lpn,
                    FromLocationId = invallocatDtl.SourceStorageLocationId,
                    FromOnhandState = invallocatDtl.LotLpnOnhand.State,
                    ToLpn = invallocatDtl.TargetLpn,
                    ToLocationId = invallocatDtl.TargetLocationId ?? invallocate.PickToId,
                    ToOnhandState = invallocatDtl.LotLpnOnhand.State,
                    Qty = invallocatDtl.AssignQty
                };
                // The same StockTrans instance is shared by the task-finish record and the collect
                // record below. BillDtlId and TaskSourceId both carry the detail id.
                taskFinishDataList.Add(new TaskFinishData()
                {
                    OrderType = invallocate.OrderType,
                    EmployeeIdList = employeeIdList,
                    BillDtlId = invallocatDtl.Id,
                    TaskSourceId = invallocatDtl.Id,
                    LotId = invallocatDtl.LotId,
                    StockTrans = stockTrans
                });
                var baseTransactionData = allocateCtl.GetTransData(invallocate, invallocatDtl, empCode);
                // The allotted-quantity flags and state validation are all set to false for this
                // posting.
                datas.Add(new InvCollectData
                {
                    baseTransactionData = baseTransactionData,
                    stockTrans = stockTrans,
                    item = invallocatDtl.Item,
                    lot = invallocatDtl.Lot,
                    ItemExtProp = invallocatDtl.ItemExtProp,
                    ItemExtPropName = invallocatDtl.ItemExtPropName,
                    isFromAllottedQty = false,
                    isToAllottedQty = false,
                    isValidateState = false
                });
                #endregion
            });
            // FinishTask is skipped for a bill with no detail rows, but InvTransaction is still
            // called with the empty list.
            if (taskFinishDataList.Count > 0)
                taskCtl.FinishTask(taskFinishDataList);
            invTransCtl.InvTransaction(datas);
        }

        /// <summary>
        /// 创建序列号
        /// </summary>
        public virtual List<LabelBaseDataExt> CreateSn(List<string> barcodeList, InventoryAllocate bill, InventoryAllocateDetail dtl, bool isCheckCollectSn = true)
        {
            // Loads label data for every scanned barcode. When isCheckCollectSn is true,
            // CheckCollectSns receives the distinct label numbers before any row is built.
            List<LabelBaseDataExt> labels = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDataExts(barcodeList, false);
            if (isCheckCollectSn)
            {
                AppRuntime.Service.Resolve<PackingLabelExService>().CheckCollectSns(labels.Select(p => p.No).Distinct().ToList());
            }
            // Every label becomes one serial-number row under the single given detail, with
            // SourceType Collect. A label whose ItemId is null makes .Value throw
            // InvalidOperationException.
            var tmpInvAll = labels.Select(p => new InventoryAllocateSn()
            {
                LineNo = dtl.LineNo,
                PackageNo = p.PackageNo,
                SN = p.No,
                Qty = p.Qty,
                SourceType = SourceType.Collect,
                ItemId = p.ItemId.Value,
                InventoryAllocateId = bill.Id,
                InventoryAllocateDetailId = dtl.Id,
            }).ToList();
            EntityList<InventoryAllocateSn> invAllSnList = new EntityList<InventoryAllocateSn>();
            invAllSnList.AddRange(tmpInvAll.Distinct().ToList());
            // The new rows are appended to the bill's existing SN list, and all loaded labels are
            // returned, not only the ones turned into rows.
            bill.InventoryAllocateSnList.AddRange(invAllSnList);
            return labels;
        }

        /// <summary>
        /// 创建序列号
        /// </summary>
        public virtual List<LabelBaseDataExt> CreateSn_New(List<string> barcodeList, InventoryAllocate bill, List<InventoryAllocateDetail> dtls, bool isCheckCollectSn = true)
        {
            // Works like CreateSn but spreads the labels over several details by lot code.
            List<LabelBaseDataExt> lables = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDataExts(barcodeList, false);
            if (isCheckCollectSn)
            {
                AppRuntime.Service.Resolve<PackingLabelExService>().CheckCollectSns(lables.Select(p => p.No).Distinct().ToList());
            }

            EntityList<InventoryAllocateSn> invSnList = new EntityList<InventoryAllocateSn>();
            dtls.ForEach(dtl =>
            {
                // A label goes to every detail whose LotCode equals its Lot. A label matching no
                // detail produces no row but is still in the returned list.
                var tmpLabels = lables.Where(p => p.Lot == dtl.LotCode).ToList();
                var tmpInvAll = tmpLabels.Select(p => new InventoryAllocateSn()
                {
                    LineNo = dtl.LineNo,
                    PackageNo = p.PackageNo,
                    SN = p.No,
                    Qty = p.Qty,
                    SourceType = SourceType.Collect,
                    ItemId = p.ItemId.Value,
                    InventoryAllocateId = bill.Id,
                    InventoryAllocateDetailId = dtl.Id,
                }).ToList();

                invSnList.AddRange(tmpInvAll.Distinct().ToList());
            });
            // All rows built for all details are appended to the bill in one call after the loop.
            bill.InventoryAllocateSnList.AddRange(invSnList);
            return lables;
        }
    }
}
