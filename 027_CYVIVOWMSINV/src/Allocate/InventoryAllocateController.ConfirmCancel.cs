/*
 * Confirms and cancels stock allocation on an allocate bill, each inside a "WMS" transaction
 * scope. Confirming checks the bill state and picks the Create-state detail lines. For bills
 * without demand it takes all of them; otherwise only those tied to the given requirement ids.
 * HandleConfirmAllotDetail then fills shared lists with each line's inventory data. The method
 * posts those records, recomputes requirement quantities, updates piles and saves the bill.
 * Cancelling splits the confirmed lines in two: some get a reversing inventory record and closed
 * tasks, while the others are marked as unconfirming and have their tasks frozen and their LPN
 * instructions cancelled after commit. AddAllotInvCollectData builds the per-line record that both
 * paths post.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using System.Data;
using CYVIVO.Services;
using CYVIVO.Rbac;
using CYVIVO.Domain;
using System.Linq;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.Onhands;
using System.Threading.Tasks;
using Newtonsoft.Json;
using CYVIVO.WMS.Common;
using CYVIVO.Common;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Commom;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Interfaces;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;

namespace CYVIVO.WMS.INV.Allocate
{
    public partial class InventoryAllocateController : DomainController
    {
        /// <summary>
        /// 确认分配逻辑
        /// </summary>
        /// <param name="invallocate"></param>
        /// <returns></returns>
        public virtual InventoryAllocate ConfirmAllocateData(InventoryAllocate invallocate, List<double> reqDtlIds)
        {
            WmsCommonAssignController wmsCommonAssignCtl = AppRuntime.Service.Resolve<WmsCommonAssignController>();
            CYVIVO.Inventory.Piles.PileController pileCtl = AppRuntime.Service.Resolve<CYVIVO.Inventory.Piles.PileController>();
            // Everything below commits only when Complete is reached at the end; an exception
            // anywhere inside leaves the scope uncompleted, so the row update, inventory postings
            // and save are not committed together.
            using (SingleTransactionScope localTransaction = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                //更新数据
                DB.Update<InventoryAllocate>()
                               .Where(l => l.Id == invallocate.Id)
                               .Execute();
                // The state is read from the database after the bill row was updated, so it is
                // read while the row lock taken by that update is held.
                var allocateState = GetAllocateState(invallocate.Id);
                // Only RequireAudit, PartAllot, Executing and Create pass; a bill already in
                // Confirm or Finish, for example, is rejected here.
                if (allocateState != AllocateState.RequireAudit && allocateState != AllocateState.PartAllot && allocateState != AllocateState.Executing && allocateState != AllocateState.Create)
                {
                    throw new ValidationException("单据:[{0}]状态不是需求审核、部分分配、执行中、创建之一,不能进行确认分配操作!".L10nFormat(invallocate.No));
                }

                // This is the in-memory detail list; the database check below is separate, so both
                // must be non-empty for confirmation to proceed.
                var invdtls = invallocate.InventoryAllocateDetailList;
                if (!invdtls.Any())
                {
                    throw new ValidationException("明细行没有数据,不能进行确认分配操作".L10N());
                }
                var datas = new List<InvCollectData>();
                // Database query for the bill's detail lines still in Create state; their ids, not
                // the filtered in-memory lines, are used later to look up tasks.
                var invAllocateDtlList = GetInventoryAllocateDetailData(invallocate.Id, AllocateState.Create);
                if (invAllocateDtlList.Count == 0)
                {
                    throw new ValidationException("明细行状态不是创建状态,不能进行分配操作".L10N());
                }
                List<InventoryAllocateDetail> invAllocateDtls;
                //无需求分配或分配
                if (invallocate.IsDemandAllocate == true)
                {
                    // For a bill without demand, every Create line is confirmed and reqDtlIds
                    // plays no part in choosing lines.
                    invAllocateDtls = invallocate.InventoryAllocateDetailList.Where(p => p.AllocateState == AllocateState.Create).ToList();
                }
                else
                {
                    // reqDtlIds holds requirement ids, matched against each line's RequirementId;
                    // lines without a requirement are never chosen here, and if nothing matches
                    // the loop below does nothing while the remaining steps still run.
                    invAllocateDtls = invallocate.InventoryAllocateDetailList.Where(p => p.RequirementId.HasValue && reqDtlIds.Contains(p.RequirementId.Value) && p.AllocateState == AllocateState.Create).ToList();
                }

                List<double> whIds = new List<double>() { invallocate.SourceWHId };
                // LPN assignment data is gathered only for the bill's source warehouse and only
                // for the lines chosen above.
                var assignLpnDatas = GetComfirmAssignLpnData(whIds, invAllocateDtls);
                var lpns = new List<string>();
                var taskSourceIds = new List<double>();
                // Resolved once and passed to every detail so all transaction records of this
                // confirmation carry the same employee number.
                string employeeCode = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);

                invAllocateDtls.ForEach(invdtl =>
                {
                    // datas, lpns and taskSourceIds start empty and are only read after this loop,
                    // so whatever this call adds decides what is posted to inventory and which
                    // piles are updated.
                    HandleConfirmAllotDetail(invallocate, invdtl, datas, assignLpnDatas, lpns, taskSourceIds, employeeCode);
                });
                if (assignLpnDatas.Any())
                {
                    //提交任务、更新任务状态
                    List<double> invallocateDtlIds = invAllocateDtlList.Select(p => p.Id).ToList();
                    // Tasks are fetched for all Create-state line ids read from the database,
                    // which can include lines that were not chosen for this confirmation.
                    var tasks = AppRuntime.Service.Resolve<CYVIVO.Inventory.Task.TaskController>().GetTaskManagements(invallocate.OrderType, invallocateDtlIds);
                    // The returned dictionary is keyed by LPN code; in-memory lines whose Lpn is a
                    // key are then flagged IsCarrying before the bill is saved.
                    Dictionary<string, string> hasLpnInstruct = wmsCommonAssignCtl.HandleAssignLpnInstruct(tasks, assignLpnDatas);
                    //扩散托盘指令
                    invallocate.InventoryAllocateDetailList.Where(p => p.Lpn != null && hasLpnInstruct.ContainsKey(p.Lpn)).ForEach(p => p.IsCarrying = true);
                }

                //调用库存交易确认分配
                InvallocateCtl.AllotInvTransaction(datas);
                //更新需求数据
                if (invallocate.RequirementList.Count > 0)
                {
                    // Requirements are filtered by reqDtlIds and skipped when already Close; for a
                    // bill without demand, reqDtlIds still limits which requirements are refreshed
                    // here.
                    invallocate.RequirementList.Where(p => reqDtlIds.Contains(p.Id) && p.AllocateState != AllocateState.Close).ForEach(require =>
                    {
                        var data = invallocate.InventoryAllocateDetailList.Where(p =>
                        {
                            return (p.AllocateState == AllocateState.Confirm || p.AllocateState == AllocateState.Finish) && p.RequirementId == require.Id;
                        }).ToList();
                        // The allotted quantity is rebuilt from scratch, not incremented: lines of
                        // 5 and 3 in Confirm plus a Create line of 4 give 8, and with no Confirm
                        // or Finish line the sum is 0.
                        decimal qty = data.Sum(c => c.AssignQty);
                        require.AllottedQty = qty;
                        UpdateRequirementState(require);
                    });
                }
                //更新指令状态
                if (lpns.Any())
                {
                    // Piles are updated only when at least one LPN was collected, tagged with the
                    // bill number and the Allocate business type.
                    pileCtl.UpdatePiles(lpns, invallocate.No, BusinessType.Allocate);
                }
                // Recomputed after line and requirement states changed in memory and before
                // saving, so the saved header state matches the saved lines.
                invallocate.AllocateState = UpdateInvAllocateState(invallocate);
                //保存分配单
                RepositoryFactory.Save(invallocate);

                localTransaction.Complete();
            }
            return invallocate;
        }
        /// <summary>
        /// Builds one inventory transaction record for a detail line. From and to LPN, location and
        /// onhand state are identical, so the record changes assignment rather than position. type
        /// 0 posts InvAssign with a positive quantity and disables pile updates. type 1 posts
        /// CanceInvlAssign, and any other value posts AdjustAssign; both use the negated quantity,
        /// e.g. AssignQty 10 with type 1 gives Qty -10. State validation is switched off for every
        /// record.
        /// </summary>
        public virtual InvCollectData AddAllotInvCollectData(InventoryAllocate invAllocate, InventoryAllocateDetail invdtl, int type, string empCode)
        {
            InvCollectData invCollectData = new InvCollectData();
            StockTrans trans = new StockTrans()
            {

                FromLpn = invdtl.Lpn,
                FromLocationId = invdtl.SourceStorageLocationId,
                FromOnhandState = invdtl.OnhandState,

                ToLpn = invdtl.Lpn,
                ToLocationId = invdtl.SourceStorageLocationId,
                ToOnhandState = invdtl.OnhandState,
                Qty = type == 0 ? invdtl.AssignQty : -invdtl.AssignQty
            };
            BaseTransactionData baseTransactionData = new BaseTransactionData()
            {
                StorerCode = invdtl.StorerCode,
                BillNo = invAllocate.No,
                BillId = invAllocate.Id,
                BillDetailNo = invdtl.LineNo,
                BillDetailId = invdtl.Id,
                ProjectNo = invdtl.ProjectNo,
                TaskNo = invdtl.TaskNo,
                OrderType = invAllocate.OrderType,
                TransactionId = invAllocate.TransactionId,
                EmployeeNo = empCode,
                TaskLevel = invAllocate.TaskLevel
            };
            if (type == 0)
            {
                baseTransactionData.TransactionType = TransactionType.InvAssign;
                invCollectData.IsUpdatePile = false;
            }
            else if (type == 1)
            {
                baseTransactionData.TransactionType = TransactionType.CanceInvlAssign;
            }
            else
            {
                baseTransactionData.TransactionType = TransactionType.AdjustAssign;
            }
            invCollectData.baseTransactionData = baseTransactionData;
            invCollectData.item = invdtl.Item;
            invCollectData.lot = invdtl.Lot;
            invCollectData.stockTrans = trans;
            invCollectData.isValidateState = false;
            invCollectData.ItemExtProp = invdtl.ItemExtProp;
            invCollectData.ItemExtPropName = invdtl.ItemExtPropName;
            return invCollectData;
        }

        /// <summary>
        /// 批量取消分配
        /// </summary>
        /// <param name="billIds"></param>
        public virtual void CancelInvAllocateDatas(List<double> billIds)
        {
            // Detail ids of all selected bills are pooled so the instruction check below looks
            // across the whole batch rather than bill by bill.
            var invAllocates = GetInvAllocateList(billIds, null);
            var allocateDtlIds = new List<double>();
            invAllocates.ForEach(p =>
            {
                var dtlIds = p.InventoryAllocateDetailList.Select(q => q.Id).ToList();
                allocateDtlIds.AddRange(dtlIds);
            });
            var instructCtl = AppRuntime.Service.Resolve<CYVIVO.WMS.Interfaces.IInstruct>();
            // Every id returned for the pooled detail ids must belong to the selected bills; one
            // outside id fails the whole batch before any bill is cancelled.
            var dtidsOne = instructCtl.GetDtidOneInstruct(allocateDtlIds, true);
            for (int i = 0; i < dtidsOne.Count; i++)
            {
                if (!allocateDtlIds.Contains(dtidsOne[i]))
                {
                    throw new ValidationException("分配的LPN不能部分取消分配");
                }
            }
            // Each bill is cancelled for all of its requirements through CancelAllocateData, which
            // opens its own transaction scope per bill; this method opens none.
            invAllocates.ForEach(p =>
            {
                var reqIds = p.RequirementList.Select(q => q.Id).ToList();
                CancelAllocateData(p, reqIds);
            });
        }

        /// <summary>
        /// 取消分配逻辑
        /// </summary>
        /// <returns></returns>
        public virtual InventoryAllocate CancelAllocateData(InventoryAllocate invallocate, List<double> reqDtlIds)
        {
            // Declared outside the scope because the collected LPNs are used after the transaction
            // completes.
            var lpns = new List<string>();
            var instructCtl = AppRuntime.Service.Resolve<CYVIVO.WMS.Interfaces.IInstruct>();
            using (SingleTransactionScope localTransaction = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                //取消分配单部分已分配的LPN，不能进行标记分配行为
                var dtidsOne = instructCtl.GetDtidOneInstruct(reqDtlIds, false);
                // Every id returned for the given requirement ids must itself be among those ids;
                // otherwise cancellation stops before the bill is touched.
                for (int i = 0; i < dtidsOne.Count; i++)
                {
                    if (!reqDtlIds.Contains(dtidsOne[i]))
                    {
                        throw new ValidationException("分配的LPN不能部分取消分配");
                    }
                }
                //修改单据状态的同时，相当于给单据设置一个悲观锁,放在此处是为了获取一个悲观锁
                DB.Update<InventoryAllocate>().Where(l => l.Id == invallocate.Id).Execute();
                // Validation runs after the row update so the state and detail checks see the bill
                // while its lock is held.
                ValidateCancelAssignData(invallocate, reqDtlIds);

                List<InventoryAllocateDetail> invAllocateDtls;
                //无需求分配或分配
                if (invallocate.IsDemandAllocate == true)
                {
                    // Lines already marked IsUnconfirmAssigning are skipped, so a line put on that
                    // path by an earlier cancel is not processed again.
                    invAllocateDtls = invallocate.InventoryAllocateDetailList.Where(p => p.AllocateState == AllocateState.Confirm && p.IsUnconfirmAssigning == false).ToList();
                }
                else
                {
                    invAllocateDtls = invallocate.InventoryAllocateDetailList.Where(p => p.RequirementId.HasValue && reqDtlIds.Contains(p.RequirementId.Value) && p.AllocateState == AllocateState.Confirm && p.IsUnconfirmAssigning == false).ToList();
                }
                // Reached when no confirmed, not-yet-unconfirming line matches, for example when
                // every matching line is still Create.
                if (!invAllocateDtls.Any())
                {
                    throw new ValidationException("明细行状态不是分配并且是正在关闭,不能进行取消分配!".L10N());
                }

                //传递进来的需求包含的分配明细编号
                var invAllocateDtlIds = invAllocateDtls.Select(a => a.Id).ToList();
                // Ids returned here, queried with the Done status, decide the split in the loop
                // below: a line in this list keeps its allocation, any other line is reversed.
                var notAssignlIdList = instructCtl.GetInstructTaskIds(invallocate.OrderType, invallocate.Id, invAllocateDtlIds, new List<WMSStatus>() { WMSStatus.Done });

                var pCloseAssignsId = new List<double>();
                var closeRequirementId = new List<double>();
                var datas = new List<InvCollectData>();

                string employeeCode = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);

                invAllocateDtls.ForEach(invdtl =>
                {
                    // An LPN of "*" or an empty LPN leaves delLpn empty, so such lines never add
                    // an instruction to cancel.
                    string delLpn = string.Empty;
                    if (invdtl.Lpn != "*" && !string.IsNullOrEmpty(invdtl.Lpn))
                    {
                        delLpn = invdtl.Lpn;
                    }
                    //标记的LPN不做处理
                    if (!notAssignlIdList.Contains(invdtl.Id))
                    {
                        // Reversal path: the line returns to Create, its id is queued for task
                        // closing, its requirement is recorded once, and a type 1 record reversing
                        // its AssignQty is queued.
                        pCloseAssignsId.Add(invdtl.Id);
                        invdtl.Flag = false;
                        invdtl.AllocateState = AllocateState.Create;
                        if (invdtl.RequirementId.HasValue && !closeRequirementId.Contains(invdtl.RequirementId.Value))
                        {
                            closeRequirementId.Add(invdtl.RequirementId.Value);
                        }
                        datas.Add(AddAllotInvCollectData(invallocate, invdtl, 1, employeeCode));
                    }
                    else
                    {
                        // Kept path: the line stays in Confirm but is marked IsUnconfirmAssigning,
                        // gets no inventory reversal, and its LPN is queued for instruction
                        // cancelling after commit.
                        invdtl.IsUnconfirmAssigning = true;
                        if (!lpns.Contains(delLpn) && delLpn != string.Empty)
                        {
                            lpns.Add(delLpn);
                        }
                    }
                    // Cleared on both paths, undoing the IsCarrying flag that confirmation may
                    // have set.
                    invdtl.IsCarrying = false;
                });
                //调用库存方法分配
                InvallocateCtl.AllotInvTransaction(datas);
                //提交任务、关闭任务
                if (pCloseAssignsId.Any())
                {
                    // Only tasks of reversed lines are closed.
                    TaskCtl.CloseTask(invallocate.OrderType, pCloseAssignsId);
                }

                if (notAssignlIdList.Any())
                {
                    // Tasks of kept lines are frozen, but the query limits this to tasks still in
                    // Noturned state.
                    TaskCtl.FrozenTask(invallocate.OrderType, notAssignlIdList, (query =>
                    {
                        query.Where(p => p.State == TaskState.Noturned);
                    }));
                }
                //更新需求数据
                if (invallocate.RequirementList.Any())
                {
                    // Unlike confirmation, requirements are chosen by the ones touched by reversed
                    // lines, not by reqDtlIds. Reversed lines are now Create and drop out of the
                    // sum: a requirement with a reversed line of 6 and a Finish line of 4 ends
                    // with 4.
                    invallocate.RequirementList.Where(p => closeRequirementId.Contains(p.Id) && p.AllocateState != AllocateState.Close).ForEach(require =>
                    {
                        var data = invallocate.InventoryAllocateDetailList.Where(p =>
                        {
                            return (p.AllocateState == AllocateState.Confirm ||
                        p.AllocateState == AllocateState.Finish) && p.RequirementId == require.Id;
                        }).ToList();
                        decimal qty = data.Sum(c => c.AssignQty);
                        require.AllottedQty = qty;
                        UpdateRequirementState(require);
                    });
                }
                // Header state is recomputed from the updated lines before the single save.
                invallocate.AllocateState = UpdateInvAllocateState(invallocate);
                //保存分配单
                RepositoryFactory.Save(invallocate);
                //取消标箱
                if (invallocate.IsAssignByPack)
                {
                    // Pack label assignments are removed only for bills assigned by pack, matched
                    // by bill number and the InventoryAllocate type name.
                    AppRuntime.Service.Resolve<PackingLabelAssignController>().DeletePackingAssign(new List<string> { invallocate.No }, typeof(InventoryAllocate).FullName, TransType.ReceiptAllot_ReceiptRequire_CancelAssign);
                }
                // Without this call, disposing the scope leaves the cancellation uncommitted.
                localTransaction.Complete();
            }
            //取消生成的バーチャル拣货单
            if (lpns.Any())
            {
                // Runs after the scope, so an exception inside the transaction skips it. It is not
                // part of that transaction, so a failure here does not roll back the committed
                // cancellation.
                instructCtl.CancelInstruct(invallocate.SourceWHId, lpns);
            }
            return invallocate;
        }

        /// <summary>
        /// Checks in order that the bill has details and is in Confirm, PartAllot or Executing, and
        /// that no serial numbers were imported for the bill. It then requires a Confirm line and
        /// no Close line on a bill without demand, and a Confirm-state line in the database; the
        /// first failing check throws.
        /// </summary>
        private void ValidateCancelAssignData(InventoryAllocate invallocate)
        {
            if (!invallocate.InventoryAllocateDetailList.Any())
            {
                throw new ValidationException("单据:[{0}]没有分配明细信息,不能进行取消分配!".L10nFormat(invallocate.No));

            }
            // State comes from the database, not from the in-memory bill, so a stale object cannot
            // pass this check.
            var allocateState = GetAllocateState(invallocate.Id);
            if (allocateState != AllocateState.Confirm && allocateState != AllocateState.PartAllot && allocateState != AllocateState.Executing)
            {
                throw new ValidationException("单据:[{0}]状态不是部分分配、分配、执行中之一,不能进行取消分配!".L10nFormat(invallocate.No));
            }
            // Serial numbers are looked up by bill id here, so any imported serial on the bill
            // blocks cancellation.
            var invsnData = GetInventoryAllocateSns(invallocate.Id);
            if (invsnData.Count > 0)
            {
                throw new ValidationException("单据有导入序列号数据,不能进行取消分配!".L10N());
            }
            // The in-memory list must hold at least one Confirm line; PartAllot or Executing on
            // the header alone is not enough.
            if (!invallocate.InventoryAllocateDetailList.Any(p => p.AllocateState == AllocateState.Confirm))
            {
                throw new ValidationException("单据:[{0}]不存在一个分配状态的分配明细，不能取消分配！".L10nFormat(invallocate.No));
            }
            // A null IsDemandAllocate counts as false, so this rule applies only to bills
            // explicitly marked as without demand.
            if (invallocate.IsDemandAllocate.GetValueOrDefault() && invallocate.InventoryAllocateDetailList.Any(p => p.AllocateState == AllocateState.Close))
            {
                throw new ValidationException("无需求调拨的单据:[{0}]，其下不能有关闭状态的分配明细".L10nFormat(invallocate.No));
            }
            // Repeats the Confirm-line check against the database, so in-memory and stored detail
            // states must both show a confirmed line.
            var invAllocateDtlList = GetInventoryAllocateDetailData(invallocate.Id, AllocateState.Confirm);
            if (!invAllocateDtlList.Any())
            {
                throw new ValidationException("明细行状态不是分配,不能进行取消分配!".L10N());
            }
        }
        /// <summary>
        /// 重载方法
        /// </summary>
        /// <param name="invallocate"></param>
        /// <param name="reqDtlIds"></param>
        private void ValidateCancelAssignData(InventoryAllocate invallocate, List<double> reqDtlIds)
        {
            // Runs the same ordered checks as the single-argument version and throws on the first
            // failure.
            if (!invallocate.InventoryAllocateDetailList.Any())
            {
                throw new ValidationException("单据:[{0}]没有分配明细信息,不能进行取消分配!".L10nFormat(invallocate.No));

            }
            var allocateState = GetAllocateState(invallocate.Id);
            if (allocateState != AllocateState.Confirm && allocateState != AllocateState.PartAllot && allocateState != AllocateState.Executing)
            {
                throw new ValidationException("单据:[{0}]状态不是部分分配、分配、执行中之一,不能进行取消分配!".L10nFormat(invallocate.No));
            }
            // The only difference from the other version: serial numbers are looked up by the
            // given requirement ids, so serials tied to other requirements of the bill do not
            // block this cancellation.
            var invsnData = GetInventoryAllocateDtlSns(reqDtlIds);
            if (invsnData.Count > 0)
            {
                throw new ValidationException("单据有导入序列号数据,不能进行取消分配!".L10N());
            }
            if (!invallocate.InventoryAllocateDetailList.Any(p => p.AllocateState == AllocateState.Confirm))
            {
                throw new ValidationException("单据:[{0}]不存在一个分配状态的分配明细，不能取消分配！".L10nFormat(invallocate.No));
            }
            if (invallocate.IsDemandAllocate.GetValueOrDefault() && invallocate.InventoryAllocateDetailList.Any(p => p.AllocateState == AllocateState.Close))
            {
                throw new ValidationException("无需求调拨的单据:[{0}]，其下不能有关闭状态的分配明细".L10nFormat(invallocate.No));
            }
            // Database counterpart of the in-memory Confirm check above; both must find a
            // confirmed line.
            var invAllocateDtlList = GetInventoryAllocateDetailData(invallocate.Id, AllocateState.Confirm);
            if (!invAllocateDtlList.Any())
            {
                throw new ValidationException("明细行状态不是分配,不能进行取消分配!".L10N());
            }
        }

        /// <summary>
        /// 分配验证Sn与库存的关系
        /// </summary>
        /// <returns></returns>
        public virtual void ValitationSnOnhand(InventoryAllocateDetail dtl, List<LabelSnLocationData> lableSns)
        {
        }
    }
}
