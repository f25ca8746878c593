/*
 * Audits inventory move documents for the automated warehouse. Each document is reloaded and
 * checked for its state, the available on-hand stock behind its LPNs, its serial numbers and the
 * locks on its source and target locations. Then its created details are marked allotted,
 * inventory is allotted, tasks and stock transfers are built, piles are updated and instructions
 * are created, all inside one WMS transaction. The tasks list filled by CreateTasks is used both
 * for instruction creation and for the trigger sent after the transaction.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using CYVIVO.WMS.INV.Move;
using CYVIVO.Inventory.Onhands;
using CYVIVO.WMS.Common;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.Commom;
using CYVIVO.Threading;
using CYVIVO.Resources.Employees;
using CYVIVO;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Piles;

namespace CYVIVO.WCS.Move
{
    /// <summary>
    /// 自动化仓库 - 移库单  
    /// </summary>
    public partial class InventoryMoveAutoController : DomainController
    {
        #region 审核
        /// <summary>
        /// The allotted-state check covers the whole list before any document is audited, so one
        /// allotted document rejects the batch and the message lists the numbers of every allotted
        /// document. Other states pass here and are checked again per document. The documents are
        /// then audited one by one, and an exception stops the loop at that document.
        /// </summary>
        public virtual void AuditInvMoves(List<double> invMoveIdList)
        {
            var invMoveController = AppRuntime.Service.Resolve<InventoryMoveController>();
            var invMoves = invMoveController.GetInvMoveList(invMoveIdList);
            //已分配状态的不能再进行审核，其余均可
            if(invMoves.Any(p=>p.InvState==InvState.已分配)){
                throw new ValidationException("库存移动单据:{0}已审核,不能再进行审核操作!".L10nFormat(string.Join(",", invMoves.Where(p => p.InvState == InvState.已分配).Select(p => p.No).ToList())));
            }
            invMoves.ForEach(invMove =>
            {
                AuditInventoryMove(invMove);
            });
        }

        /// <summary>
        /// 审核移库单
        /// </summary>
        /// <param name="inventoryMove">移库单</param>
        /// <returns>移库单</returns>
        public virtual InventoryMove AuditInventoryMove(InventoryMove inventoryMove)
        {
            var inventoryMoveController = AppRuntime.Service.Resolve<InventoryMoveController>();
            var pileController = AppRuntime.Service.Resolve<PileController>();
            var tasks = new EntityList<TaskManagement>();
            // Every database change from the state check to the pile update runs in this scope. An
            // exception thrown before ts.Complete leaves the scope without completing it.
            using (var ts = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                //数据重新获取，确保数据是最新的
                DB.Update<InventoryMove>().Where(p => p.Id == inventoryMove.Id).Execute();
                // The parameter is replaced by a fresh load by id. The state check and the details
                // then come from the stored record, and the method returns this reloaded instance
                // rather than the caller's.
                inventoryMove = RF.GetById<InventoryMove>(inventoryMove.Id);
                // 只有创建状态的才可以审核
                if (inventoryMove.InvState != InvState.创建)
                {
                    throw new ValidationException("库存移动单据不是创建状态，不能进行审核操作!".L10N());
                }
                // Only details still in 创建 state are processed. Details already allotted are
                // skipped, and a document with none left is rejected.
                var inventoryMoveDtlList = inventoryMove.InventoryMoveDetailList.Where(p => p.InvState == InvState.创建).ToList();
                if (inventoryMoveDtlList.Count == 0)
                {
                    throw new ValidationException("没有创建状态的明细".L10N());
                }
                var lpns = inventoryMoveDtlList.Select(p => p.SourceLpn).Distinct().ToList();

                // On-hand rows are limited to the document's warehouse, its source LPNs and a
                // positive available quantity. A row with zero available is never loaded, so
                // CheckLpnOnhand reports it as missing.
                var allOnhands = Query<LotLpnOnhand>().Where(p => p.WarehouseId == inventoryMove.WarehouseId && lpns.Contains(p.Lpn) && p.AvailableQty > 0).ToList();
                if (allOnhands.Count == 0)
                {
                    throw new ValidationException("LPN没有可用量大于0的库存".L10N());
                }
                CheckLpnOnhand(inventoryMoveDtlList, allOnhands);

                var areaIds = allOnhands.Select(f => f.StorageAreaId).Distinct().ToList();
                var tarLocIds = inventoryMoveDtlList.Select(f => f.TargetLocationId).Distinct().ToList();
                //来源库位是否有出库锁或盘点锁
                var allLocs = AppRuntime.Service.Resolve<WarehouseController>()
                    .GetStorageLocations(p =>
                        p.Include<string>(f => f.Code), new EagerLoadOptions().LoadWithViewProperty());
                var sourceLocIds = inventoryMoveDtlList.Select(f => f.SourceLocationId).Distinct().ToList();
                // One locked source location rejects the whole document. Only the out lock and the
                // count lock are checked on sources; the in lock is checked only on targets, in
                // CreateTasks.
                if (allLocs.Any(p => sourceLocIds.Contains(p.Id) && (p.IsOutLock || p.IsCountLock)))
                {
                    throw new ValidationException("来源库位出库锁或盘点锁已锁，不能审核".L10N());
                }

                //创建TaskManagement和StockTrans
                CreateTasks(inventoryMove, inventoryMoveDtlList, allLocs, tasks);

                //修改库存移动单明细为已分配
                inventoryMoveController.UpdateInventoryMoveState(inventoryMove);
                inventoryMove.Save();
                //修改pile，生成指令
                var piles = pileController.GetPiles(lpns);
                // Runs after CreateTasks has filled tasks, so instruction creation sees the tasks
                // made in this call. The piles are read by source LPN first and updated afterwards
                // with the document number.
                CreateInstruct(inventoryMove, inventoryMoveDtlList, allLocs, tasks.ToList(), piles);
                pileController.UpdatePiles(piles, inventoryMove.No, BusinessType.库存移动单);
                ts.Complete();
            }
            // Tasks are triggered asynchronously and failures are swallowed; the trigger is sent
            // only after the transaction scope has ended, so a step that throws and rolls the tasks
            // back sends none.
            AsyncHelper.InvokeSafe(() => SckRequest.Create().SetBizData(tasks).SetBizCaller(this)
                .Send("WMS.WH.Task.Trigger"));
            return inventoryMove;
        }
        /// <summary>
        /// 校验Lpn库存，以Lpn明细查出来的Onhand.Qty 比较主表Onhand.Qty
        /// </summary>
        /// <param name="inventoryMoveDtlList"></param>
        /// <param name="allOnhands"></param>
        private void CheckLpnOnhand(List<InventoryMoveDetail> inventoryMoveDtlList, EntityList<LotLpnOnhand> allOnhands)
        {
            // CreateTasks later reads TargetLocationId.Value, which relies on this check.
            if (inventoryMoveDtlList.Any(f => f.TargetLocationId == null))
            {
                throw new ValidationException("目标库位必须有值".L10N());
            }
            // Lines that draw on the same on-hand row are grouped and summed. Example: lines of 30
            // and 40 against a row with 60 available give 70 > 60, so the audit fails. A row
            // absent from allOnhands fails with the first line's LPN.
            inventoryMoveDtlList.GroupBy(p => p.LotLpnOnhandId).ForEach(p =>
                {
                    var onhand = allOnhands.FirstOrDefault(f => f.Id == p.Key);
                    if (onhand == null)
                    {
                        throw new ValidationException("LPN{0}没有可用量大于0的库存".L10nFormat(p.First().SourceLpn));
                    }
                    var qty = p.Sum(a => a.Qty);
                    if (qty > onhand.AvailableQty)
                    {
                        throw new ValidationException("库存不足,不能进行审核!".L10N());
                    }
                }
            );
            var lpns = inventoryMoveDtlList.Select(p => p.SourceLpn).Distinct().ToList();
            //库存明细
            var moveOnhandIds = inventoryMoveDtlList.Select(f => f.LotLpnOnhandId).ToList();
            //物料列表
            var itemIds = inventoryMoveDtlList.Select(f => f.ItemId).ToList();
            //物料详情
            var stocks = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIds).ToDictionary(p => p.ItemId);
            // Every positive-available on-hand row on a source LPN must be referenced by some
            // detail, so the move cannot leave part of that LPN's stock behind.
            lpns.ForEach(p =>
            {
                var onhands = allOnhands.Where(a => a.Lpn == p).ToList(); //相同LPN，所有物料的在库明细
                var ids = onhands.Select(f => f.Id).ToList();
                // 判断所有有关lpn的库存在页面上全部都有存在
                if (ids.Any(f => !moveOnhandIds.Contains(f)))
                {
                    throw new ValidationException("码盘{0}库存没有都在本次移动明细中".L10nFormat(p));
                }
                onhands.GroupBy(f => f.ItemId).ForEach(f =>
                {
                    //是否定位物料
                    bool isLoc = AppRuntime.Service.Resolve<ItemExtController>().CheckIsLocation(stocks, f.Key);
                    // For items that CheckIsLocation reports true, the serial numbers in 入库 state
                    // must add up to the row's Qty, not its AvailableQty. Example: Qty 10 with 9
                    // such serials fails and names the LPN and lot.
                    if (isLoc){
                        f.ForEach(a =>
                        {
                            var sns = AppRuntime.Service.Resolve<PackingLabelExController>().GetLpnPackingLabelSns(a.Id);
                            var snQty = sns.Where(b => b.SNState == SNState.入库).Sum(b => b.Qty);
                            if (snQty != a.Qty)
                            {
                                throw new ValidationException("入库状态的序列号数量≠库存现有量[LPN{0},批次{1}]".L10nFormat(p, a.LotCode));
                            }
                        });
                    }
                });
            });
        }
        /// <summary>
        /// 创建任务
        /// </summary>
        /// <param name="inventoryMove">移库单</param>
        /// <param name="inventoryMoveDtlList">移库单明细</param>
        private void CreateTasks(InventoryMove inventoryMove, List<InventoryMoveDetail> inventoryMoveDtlList,
            EntityList<StorageLocation> allLocs, EntityList<TaskManagement> tasks)
        {
            var taskController = AppRuntime.Service.Resolve<TaskController>();
            var invTransactionController = AppRuntime.Service.Resolve<InvTransactionController>();
            var invMoveController = AppRuntime.Service.Resolve<InventoryMoveController>();
            //获取员工
            var operatorId = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            //目标库位列表
            var targetLocIds = inventoryMoveDtlList.Select(p => p.TargetLocationId.Value).ToList();
            var targetLocs = allLocs.Where(p => targetLocIds.Contains(p.Id)).ToList();
            //获取所有空库位
            var emptyLocList = AppRuntime.Service.Resolve<InvOnhandController>().CheckAndReturnEmptyLocs(targetLocs.Select(f => f.Id).ToList()).Select(f => f.Id).ToList();
            // For each detail, the target is checked first. The detail is then marked 已分配 and
            // saved, its inventory is allotted, and its task is built. If a later detail fails,
            // earlier details in the loop have already been saved.
            foreach (var dtl in inventoryMoveDtlList)
            {

                var tarLoc = targetLocs.FirstOrDefault(a => a.Id == dtl.TargetLocationId);
                if (tarLoc == null)
                {
                    throw new ValidationException("目标库位不存在".L10N());
                }
                // Lock and emptiness checks apply only to automated 良品库 targets. Locks are tested
                // in the order out, count, in, and only the first one found is reported. An
                // unlocked target must appear in the empty-location list.
                if (tarLoc.IsAutomatedStorage && tarLoc.LibraryType == LibraryType.良品库)
                {
                    if (tarLoc.IsOutLock || tarLoc.IsCountLock || tarLoc.IsInLock)
                    {
                        if (tarLoc.IsOutLock)
                        {
                            throw new ValidationException("目标库位[{0}]出库锁已锁定".L10nFormat(tarLoc.Code));
                        }
                        if (tarLoc.IsCountLock)
                        {
                            throw new ValidationException("目标库位[{0}]盘点锁已锁定".L10nFormat(tarLoc.Code));
                        }
                        if (tarLoc.IsInLock)
                        {
                            throw new ValidationException("目标库位[{0}]入库锁已锁定".L10nFormat(tarLoc.Code));
                        }
                    }
                    else
                    {
                        if (!emptyLocList.Contains(tarLoc.Id))
                        {
                            throw new ValidationException("目标库位[{0}]不是空库位".L10nFormat(tarLoc.Code));
                        }
                    }
                }
                // A new dictionary for each detail, keyed by the detail id, so each task gets one
                // StockTrans.
                Dictionary<double, StockTrans> stockTransList = new Dictionary<double, StockTrans>();
                dtl.InvState = InvState.已分配;
                dtl.Save();
                //追加库存(仅限未分配库存)
                List<InvCollectData> collectList = new List<InvCollectData>();
                //追加已分配库存
                invMoveController.AddAllotInvCollectData(inventoryMove, dtl, collectList, 0, operatorId);
                //统一追加所有已分配库存.
                invTransactionController.AllotInvTransaction(collectList);

                //库存交易明细赋值
                StockTrans stockTrans = new StockTrans
                {
                    FromLocationId = dtl.SourceLocationId,
                    FromLpn = dtl.SourceLpn,
                    ToLpn = dtl.TargetLpn,
                    Qty = dtl.Qty
                };
                if (dtl.TargetLocationId.HasValue)
                {
                    stockTrans.ToLocationId = dtl.TargetLocationId.Value;
                }
                //为taskmanagement加上交易id
                stockTransList.Add(dtl.Id, stockTrans);

                // The task data comes from CreateTransactionData, is marked 移入, and takes item,
                // lot and the on-hand row's extended properties. The created tasks are appended to
                // the caller's shared list.
                TaskCollectData taskmanagement = invMoveController.CreateTransactionData(inventoryMove, dtl);
                taskmanagement.operationType = OperationType.移入;
                taskmanagement.StockTransList = stockTransList;
                taskmanagement.Item = dtl.Item;
                taskmanagement.Lot = dtl.Lot;
                taskmanagement.ItemExtProp = dtl.LotLpnOnhand.ItemExtProp;
                taskmanagement.ItemExtPropName = dtl.LotLpnOnhand.ItemExtPropName;
                tasks.AddRange(taskController.CreateTask(taskmanagement));
            }
        }
        #endregion
    }
}
