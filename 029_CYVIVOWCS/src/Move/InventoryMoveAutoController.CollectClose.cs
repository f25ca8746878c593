/*
 * Executes and closes inventory move documents. ExecuteInvCollect checks serial numbers for each
 * detail and builds one stock transaction per detail. It then finishes all tasks in one batch,
 * posts the inventory transactions and updates the header state. Closing runs CloseInvMoves to
 * CloseInventoryMove to Close, and CloseInventoryMoveDetail also calls Close directly. Close
 * splits the chosen details in two: those with a sent instruction are frozen, marked IsClosing and
 * have their instruction cancelled, and the rest have their task closed and are confirmed closed
 * at once. The two entry points at the end each run inside a "WMS" transaction scope and reload
 * the detail rows before checking them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Move;
using CYVIVO.WMS.Receipt;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Labels;
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.Interfaces;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;

namespace CYVIVO.WCS.Move
{
    public partial class InventoryMoveAutoController : DomainController
    {
        #region 执行库存移动
        /// <summary>
        /// 执行【执行】
        /// </summary>
        /// <param name="inventoryMove">单据</param>
        public virtual void ExecuteInvCollect(InventoryMove inventoryMove, List<InventoryMoveDetail> inventoryMoveDtlList)
        {
            // The list holds only the current runtime identity, and the same list instance is
            // shared by every TaskFinishData built below.
            List<double> employeeIdList = new List<double>();
            employeeIdList.Add(CYVIVO.Services.AppRuntime.IdentityId);
            CYVIVO.WMS.INV.Move.InventoryMoveController invMoveCon = Resolve<InventoryMoveController>();
            TaskController taskController = Resolve<TaskController>();
            InvTransactionController invTransCon = Resolve<InvTransactionController>();
            List<InvCollectData> invCollectDatas = new List<InvCollectData>();
            List<TaskFinishData> taskFinishDatas = new List<TaskFinishData>();
            // Stock data is fetched once for the distinct item IDs and keyed by ItemId; an item
            // absent from the result gives a null itemStockData at the lookup below.
            var itemStockDatas = Resolve<CYVIVO.WMS.Common.ItemExtController>().GetItemStockData(inventoryMoveDtlList.Select(p => p.ItemId).Distinct().ToList()).ToDictionary(p => p.ItemId);
            foreach (InventoryMoveDetail inventoryMoveDtl in inventoryMoveDtlList)
            {               
                var itemStockData = itemStockDatas.ContainsKey(inventoryMoveDtl.ItemId) ? itemStockDatas[inventoryMoveDtl.ItemId] : null;
                // Serial validation runs first, so a serial mismatch throws before this detail is
                // saved or any task is finished.
                ValitationSn(inventoryMove, inventoryMoveDtl, itemStockData);
                InvCollectData invCollectData = new InvCollectData();
                CYVIVO.Inventory.Transactions.StockTrans stockTrans;
                // Source and target use the detail's same OnhandState, so only LPN and location
                // change; this one StockTrans object is shared by the task-finish record and the
                // collect record.
                stockTrans = new CYVIVO.Inventory.Transactions.StockTrans
                {
                    FromLpn = inventoryMoveDtl.SourceLpn,
                    FromLocationId = inventoryMoveDtl.SourceLocationId,
                    FromOnhandState = inventoryMoveDtl.OnhandState,
                    ToLpn = inventoryMoveDtl.TargetLpn,
                    ToLocationId = (double)inventoryMoveDtl.TargetLocationId,
                    ToOnhandState = inventoryMoveDtl.OnhandState,
                    Qty = inventoryMoveDtl.Qty
                };
                // Base transaction data comes from InventoryMoveController for the header and
                // detail pair.
                var baseTransactionData = invMoveCon.GetTransData(inventoryMove, inventoryMoveDtl);
                //完成任务
                taskFinishDatas.Add(new TaskFinishData
                {
                    OrderType = inventoryMove.OrderType,
                    EmployeeIdList = employeeIdList,
                    BillDtlId = inventoryMoveDtl.Id,
                    TaskSourceId = inventoryMoveDtl.Id,
                    LotId = inventoryMoveDtl.LotId,
                    StockTrans = stockTrans
                });
                invCollectData.baseTransactionData = baseTransactionData;
                invCollectData.item = inventoryMoveDtl.Item;
                invCollectData.lot = inventoryMoveDtl.Lot;
                invCollectData.stockTrans = stockTrans;
                // These flags are handed unchanged to InvTransaction, which decides what they
                // switch.
                invCollectData.isFromAllottedQty = true;
                invCollectData.isValidateState = false;
                invCollectData.ItemExtProp = inventoryMoveDtl.ItemExtProp;
                invCollectData.ItemExtPropName = inventoryMoveDtl.ItemExtPropName;
                invCollectData.isNotCheckNone = true;
                invCollectData.BusinessType = BusinessType.ExcuteInvMoveMoveInventory;
                invCollectDatas.Add(invCollectData);
                // Each detail is marked Finished and saved inside the loop, before the tasks are
                // finished and the inventory transaction is posted.
                inventoryMoveDtl.InvState = InvState.Finished;
                RepositoryFactory.Save(inventoryMoveDtl);
            }
            // FinishTask is called once with all details' data; for an empty detail list it is
            // skipped, but InvTransaction is still called with an empty list.
            if (taskFinishDatas.Count > 0)
            {
                taskController.FinishTask(taskFinishDatas);
            }
            invTransCon.InvTransaction(invCollectDatas);
            //更新单据状态
            invMoveCon.UpdateInventoryMoveState(inventoryMove);
            RepositoryFactory.Save(inventoryMove);
        }

        /// <summary>
        /// Applies only when CheckIsLocation is true for the item's stock data. It gathers Holding
        /// serial labels at the detail's source location and LPN that match its lot, storer,
        /// project, task, extended property and onhand state. For example, a detail of quantity 5
        /// with labels summing to 4 throws. When the sums match, each label is recorded as an
        /// InventoryMoveAutoSn with SourceType Manual, checked against onhand, and moved to the
        /// target location.
        /// </summary>
        private void ValitationSn(InventoryMove inventoryMove, InventoryMoveDetail dtl, ItemStockData itemStockData)
        {
            var itemExtController = Resolve<ItemExtController>();
            var packingLabelSnService = Resolve<PackingLabelSnService>();
            //库位商品需要序列号，判断是否还有未完成的数量，提示有序列号未整理，不能进行执行。
            var isSerialNum = itemExtController.CheckIsLocation(itemStockData);
            if (isSerialNum)
            {
                var packingLabelSns = Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(inventoryMove.WarehouseId, dtl.ItemId, dtl.Lot.Code, dtl.SourceLocationId, dtl.SourceLpn, dtl.StorerCode, dtl.ProjectNo, dtl.TaskNo, dtl.ItemExtProp, SNState.Holding, dtl.OnhandState);
                if (dtl.Qty != packingLabelSns.Sum(p => p.Qty))
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("来源LPN[{0}],物料[{1}]入库的序列号数量与移动数量不一致".L10nFormat(dtl.SourceLpn, dtl.Item.Code));
                }

                var moveAutoSns = new CYVIVO.Domain.EntityList<InventoryMoveAutoSn>();
                packingLabelSns.ForEach(p =>
                {
                    moveAutoSns.Add(new InventoryMoveAutoSn()
                    {
                        InventoryMoveDetailId = dtl.Id,
                        InventoryMoveId = inventoryMove.Id,
                        ItemId = dtl.ItemId,
                        Qty = p.Qty,
                        SN = p.Sn,
                        SourceType = SourceType.Manual,
                        LineNo = dtl.LineNo,                    
                    });
                });
                // The serial records are saved as one list before the onhand check runs on the
                // same labels.
                RepositoryFactory.Save(moveAutoSns);

                Resolve<InventoryMoveController>().ValitationSnOnhand(dtl, packingLabelSns);
                // Only the labels' IDs and the detail's TargetLocationId are passed.
                packingLabelSnService.UpdatePackingLabelSns(packingLabelSns.Select(p => p.PackingLabelId).ToList(), null, null, dtl.TargetLocationId, "", false);
            }
        }
        #endregion

        #region 关闭库存移动
        /// <summary>
        /// 整单关闭服务，可批量关闭
        /// </summary>
        /// <param name="invMoveIdList">库存移动ID</param>
        public virtual void CloseInvMoves(List<double> invMoveIdList)
        {
            // If any loaded document is Canceled, the whole batch is rejected with their numbers
            // and nothing is closed. Otherwise the documents are closed one call at a time, and an
            // exception stops the loop at that document.
            InventoryMoveController invMoveCon = Resolve<InventoryMoveController>();
            EntityList<InventoryMove> invMoveList = invMoveCon.GetInvMoveList(invMoveIdList);
            if (invMoveList.Any(p => p.InvState == InvState.Canceled)) throw new CYVIVO.Domain.Validation.ValidationException("库存移动单据:{0}已关闭,不能再进行关闭操作!".L10nFormat(string.Join(",", invMoveList.Where(p => p.InvState == InvState.Canceled).Select(p => p.No).ToList())));
            invMoveList.ForEach(invMove =>
            {
                CloseInventoryMove(invMove);
            });
        }

        /// <summary>
        /// 整单关闭
        /// </summary>
        /// <param name="inventoryMove">单据</param>
        public virtual InventoryMove CloseInventoryMove(InventoryMove inventoryMove)
        {
            List<InventoryMoveDetail> inventoryMoveDtlList;
            try
            {
                using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("WMS"))
                {
                    // The update sets no columns; it is issued so the header is reloaded just
                    // after, and the state check uses current data.
                    DB.Update<InventoryMove>().Where(p => p.Id == inventoryMove.Id).Execute();
                    // The parameter is replaced by the reloaded entity, and that reloaded entity
                    // is what the method returns.
                    inventoryMove = RF.GetById<InventoryMove>(inventoryMove.Id);
                    // Only Audit or Executing headers may be closed here.
                    if (!(inventoryMove.InvState == InvState.Audit || inventoryMove.InvState == InvState.Executing)) throw new CYVIVO.Domain.Validation.ValidationException("单据已经不是审核或执行中状态，请刷新后再操作".L10N());
                    //选中的确认关闭的明细、审核状态、没有正在关闭
                    inventoryMoveDtlList = inventoryMove.InventoryMoveDetailList.Where(p => p.InvState == InvState.Audit && p.IsClosing == false).ToList();
                    if (inventoryMoveDtlList.Count == 0) throw new CYVIVO.Domain.Validation.ValidationException("没有符合的明细[需要关闭的明细是审核且正在关闭任务=false]".L10N());
                    Close(inventoryMove, inventoryMoveDtlList);
                    // The scope completes only after Close succeeds; any exception leaves the
                    // scope without completing.
                    tran.Complete();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are unwrapped to the base exception, and a validation message is
                // re-thrown as is. Any other error is replaced by a generic close-failed message,
                // so its details do not reach the caller.
                var fEx = ex.GetBaseException();
                if (fEx is CYVIVO.Domain.Validation.ValidationException) throw new CYVIVO.Domain.Validation.ValidationException((fEx as CYVIVO.Domain.Validation.ValidationException).Message);
                throw new CYVIVO.Domain.Validation.ValidationException("关闭失败，请检查数据后再操作!".L10N());
            }
            return inventoryMove;
        }
        /// <summary>
        /// 整单关闭
        /// </summary>
        /// <param name="inventoryMove">单据</param>
        /// <param name="inventoryMoveDtlList">指令</param>
        private void Close(InventoryMove inventoryMove, List<InventoryMoveDetail> inventoryMoveDtlList)
        {
            InventoryMoveController invMoveCon = Resolve<InventoryMoveController>();
            TaskController taskController = Resolve<TaskController>();
            IInstruct resolve = Resolve<IInstruct>();
            //删除sn提示
            var snData = invMoveCon.GetInventoryMoveSns(inventoryMove.Id);
            foreach (var dtl in inventoryMoveDtlList)
            {
                if (snData != null && snData.Any(p => p.InventoryMoveDetailId == dtl.Id))
                {
                    throw new ValidationException($"需要先删除序列号页签的数据才能关闭单据！");
                }
            }
            EntityList<InventoryMoveDetail> allDtls = inventoryMove.InventoryMoveDetailList;
            // This check runs only for a partial close. For each real source LPN (not "*" and not
            // empty) that has an instruction, an unchosen detail on the same LPN blocks the close.
            // For example, details A and B on LPN L1 with only A chosen throws if L1 has an
            // instruction.
            if(allDtls.Count != inventoryMoveDtlList.Count)
            {
                var hasLpnInstructList = resolve.CheckLpnHasInstruct(inventoryMoveDtlList.Where(f => (f.SourceLpn != "*" && f.SourceLpn.IsNotEmpty())).Select(f => f.SourceLpn).ToList());
                if (hasLpnInstructList.Count > 0)
                {
                    hasLpnInstructList.ForEach(p =>
                    {
                        if(allDtls.Any(f=>f.SourceLpn==p && !inventoryMoveDtlList.Select(a=>a.Id).Contains(f.Id)))
                        {
                            throw new ValidationException("单据下的LPN[{0}]所有明细需一起关闭".L10nFormat(p));
                        }              
                    });
                }
            }

            List<double> hasSendInstruct = new List<double>();
            // The returned IDs are compared with detail IDs, which matches tasks whose
            // TaskSourceId is the detail Id, as ExecuteInvCollect sets them.
            hasSendInstruct = resolve.GetInstructTaskIds(inventoryMove.OrderType, inventoryMove.Id, inventoryMoveDtlList.Select(f => f.Id).ToList(), new List<WMSStatus>() { WMSStatus.Send }).Distinct().ToList();
            // Details without a sent instruction have their task closed and are confirmed closed
            // right away.
            var invTaskIds = inventoryMoveDtlList.Where(p => !hasSendInstruct.Contains(p.Id)).ToList();
            if (invTaskIds.Any())
            {
                taskController.CloseTask(inventoryMove.OrderType, invTaskIds.Select(p => p.Id).ToList());
                invMoveCon.ConfirmCloseMoveDtl(inventoryMove, invTaskIds);
            }
            // Details with a sent instruction are not closed here: their tasks are frozen and they
            // are flagged IsClosing. That flag makes both detail entry points below reject or skip
            // them.
            var invTaskFrozenIds = inventoryMoveDtlList.Where(p => hasSendInstruct.Contains(p.Id)).ToList();
            if (invTaskFrozenIds.Any())
            {
                taskController.FrozenTask(inventoryMove.OrderType, invTaskFrozenIds.Select(p => p.Id).ToList());
                inventoryMoveDtlList.Where(p => hasSendInstruct.Contains(p.Id)).ForEach(f =>
                {
                    f.IsClosing = true;
                    RepositoryFactory.Save(f);
                });
                // Instructions are cancelled by the source LPNs of the frozen details, within the
                // document's warehouse.
                List<string> cancelSourceIds = inventoryMoveDtlList.Where(p => hasSendInstruct.Contains(p.Id)).Select(f => f.SourceLpn).ToList();                
                resolve.CancelInstruct(inventoryMove.WarehouseId, cancelSourceIds);
            }
            // The header is saved after both groups are handled.
            RepositoryFactory.Save(inventoryMove);
        }
        #endregion
        
        #region 库存移动验收无界面执行

        public virtual void ExecuteInventoryMoveDetail(List<InventoryMoveDetail> inventoryMoveDetailList)
        {
            // The caller's objects supply only the IDs, and the details are reloaded by those IDs.
            var selIdList = inventoryMoveDetailList.Select(p => p.Id).ToList();
            var invMoveCon = Resolve<InventoryMoveController>();
            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                //lock 是不准确的，这是为了更新到最新的状态
                DB.Update<InventoryMoveDetail>().Where(p => selIdList.Contains(p.Id)).Execute();
                var invMoveDtls = invMoveCon.GetInventoryMoveDetails(selIdList);
                // Every reloaded detail must be Audit; one detail in any other state rejects the
                // whole batch.
                if (invMoveDtls.Any(p => p.InvState != InvState.Audit)) throw new CYVIVO.Domain.Validation.ValidationException("库存移动明细不是审核状态不能进行执行操作".L10N());
                // The header comes from the first reloaded detail. The IsClosing check covers all
                // of that document's details, not only the selected ones.
                var invMove = invMoveDtls.FirstOrDefault().InventoryMove;
                if (invMove.InventoryMoveDetailList.Any(p=>p.IsClosing == true))
                { throw new CYVIVO.Domain.Validation.ValidationException("存在一个明细正在关闭任务".L10N()); }
                // The pack IDs come from the caller's list before execution, and after Execute
                // they are used to remove packing assignments of type InventoryMove.
                List<string> packIds = invMoveCon.CheckHoldPack(inventoryMoveDetailList);                
                Execute(invMove, invMoveDtls.ToList());
                //清除包材与项目物料的对应关系                
                Resolve<PackingLabelAssignController>().DeletePackingAssign(packIds, TransType.InventoryMove);
                // The execution and the assignment removal commit together or not at all.
                tran.Complete();
            }
        }
        #endregion

        #region 库存移动关闭无界面执行

        public virtual void CloseInventoryMoveDetail(List<InventoryMoveDetail> inventoryMoveDetailList)
        {
            var selIdList = inventoryMoveDetailList.Select(p => p.Id).ToList();
            var invMoveCon = Resolve<InventoryMoveController>();
            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                //lock 是不准确的，这是为了更新到最新的状态
                DB.Update<InventoryMoveDetail>().Where(p => selIdList.Contains(p.Id)).Execute();
                var invMoveDtls = invMoveCon.GetInventoryMoveDetails(selIdList);
                // Here Created details may be closed too, while CloseInventoryMove accepts only
                // Audit ones.
                if (invMoveDtls.Any(p => p.InvState != InvState.Audit && p.InvState != InvState.Created)) throw new CYVIVO.Domain.Validation.ValidationException("库存移动明细不是创建或审核状态不能进行关闭操作".L10N());
                // This throws only when every selected detail is already closing; in a mix, the
                // closing ones are filtered out below.
                if (invMoveDtls.All(p => p.IsClosing == true)) throw new CYVIVO.Domain.Validation.ValidationException("库存移动明细正在关闭任务".L10N());
                // The header is taken from the caller's first detail object, while the details
                // passed to Close are the reloaded, non-closing ones.
                Close(inventoryMoveDetailList.First().InventoryMove, invMoveDtls.Where(p=>p.IsClosing == false).ToList());
                tran.Complete();
            }
        }
        #endregion
    }
}
