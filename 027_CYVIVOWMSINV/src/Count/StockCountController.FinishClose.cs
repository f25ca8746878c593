/*
 * Finishes and closes stock count bills and their detail lines. FinishedStockCount grades each
 * counted line as normal or abnormal, then creates review or adjustment counts for the abnormal
 * lines and moves the counted lines to finished. CloseStockCountDtl and CloseStockCount both check
 * state, close-task flags and linked serial numbers before opening a transaction. For manual
 * counts they close lines and tasks directly; for other scene types they hand off to
 * HandleCountSceneTypeByAsrs. That method freezes the lines whose pallet still has an instruction,
 * cancels those instructions and closes the rest.
 */
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WCS.Commom.Datas;
using CYVIVO.WMS.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Core.Common;
using System.Data;
using CYVIVO.Rbac;
using CYVIVO.Data;

namespace CYVIVO.WMS.INV.Count
{
    public partial class StockCountController : DomainController
    {


        public virtual void FinishedStockCount(double stockCountId, ProcessModeViewModel model, List<FinishededStockCountData> finishededStockCountData)
        {
            // A null model returns silently, so nothing is graded, no review or adjustment is
            // created and nothing is saved.
            if (model == null)
            {
                return;
            }

            var stockCount = RF.GetById<StockCount>(stockCountId);
            var countDtlList = stockCount.StockCountDetailList;
            if (!countDtlList.Any(p => p.State == CountState.FinishCount))
            {
                throw new ValidationException("不存在状态为已盘点的明细行".L10N());
            }
            // 新增明细的校验
            ValidateNewAddCountDtl(stockCount);
            var countSns = new EntityList<StockCountSn>();
            // 未启用序列号管理的盘点明细状态=已盘点的，若[盘点差异]=0，则盘点结果=正常；若[盘点差异]<>0，则盘点结果=异常
            countDtlList.Where(p => !p.IsImportSn && p.State == CountState.FinishCount).ForEach(p =>
            {
                // Lines without serial management are graded only by quantity difference; for
                // example a DiffCountQty of -2 gives Abnormal, while 0 gives Normal.
                if (p.DiffCountQty == 0)
                {
                    p.StockCountDetailResult = StockCountDetailResult.Normal;
                }
                else
                {
                    p.StockCountDetailResult = StockCountDetailResult.Abnormal;
                }
            });
            // 启用序列号管理的盘点明细状态=已盘点，且该盘点明细关联的序列号的[异常标识]为空时，盘点结果=正常；
            var countDtlIds = countDtlList.Where(p => p.IsImportSn && p.State == CountState.FinishCount).Select(p => p.Id).Distinct().ToList();
            if (countDtlIds.Any())
            {
                // Serials are fetched only when at least one counted line is serial-managed;
                // otherwise countSns stays an empty list and is passed empty to
                // CreateDiffAdjustCount.
                countSns = GetStockCountSnByDetails(countDtlIds);
            }
            countDtlList.Where(p => p.IsImportSn && p.State == CountState.FinishCount).ForEach(p =>
            {
                var countSnList = countSns.Where(t => t.StockCountDetailId == p.Id).ToList();
                // All() on an empty list is true, so a serial-managed line with no serial rows and
                // zero difference is Normal. A zero difference with one serial whose Abnormality
                // is set still gives Abnormal.
                if (p.DiffCountQty == 0 && countSnList.All(t => t.Abnormality.IsNullOrEmpty()))
                {
                    p.StockCountDetailResult = StockCountDetailResult.Normal;
                }
                else
                {
                    p.StockCountDetailResult = StockCountDetailResult.Abnormal;
                }
            });

            // Grading happens in memory before the transaction; the review count, the adjustment
            // count, the state changes and the final save all share this scope and commit together
            // at Complete.
            using var scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified);
            // Only counted lines graded Abnormal above feed the review and adjustment steps.
            var dtlList = countDtlList.Where(p => p.State == CountState.FinishCount && p.StockCountDetailResult == StockCountDetailResult.Abnormal).ToList();
            // If both flags are set, the review count is created first and StockCountResult ends
            // as DiffAdjust, because the adjustment branch runs second and overwrites it.
            if (model.IsDiffReview)
            {
                stockCount.StockCountResult = StockCountResult.DiffReview;
                CreateDiffReviewCount(stockCount, dtlList);
            }

            if (model.IsDiffAdjust)
            {
                stockCount.StockCountResult = StockCountResult.DiffAdjust;
                // Lines the caller flags with SnAbnormity are added to the adjustment list even if
                // their own grading was Normal; a line already present is not added twice.
                finishededStockCountData.Where(p => p.SnAbnormity).ForEach(p =>
                {
                    if (!dtlList.Any(f => f.Id == p.Id))
                    {
                        dtlList.Add(countDtlList.FirstOrDefault(f => f.Id == p.Id));
                    }
                });
                CreateDiffAdjustCount(stockCount, dtlList, model, countSns);
            }
            // 已盘点的盘点明细进入完成状态
            countDtlList.Where(p => p.State == CountState.FinishCount).ForEach(p =>
            {
                p.State = CountState.Finished;
                // The stored result is replaced by the caller's value for the same Id, and it
                // becomes null when the caller supplies no entry for that line. The grading above
                // therefore only decides which lines reach review and adjustment.
                p.StockCountDetailResult = finishededStockCountData.FirstOrDefault(f => f.Id == p.Id)?.StockCountDetailResult;
            });
            // The bill state is recomputed from the now-finished lines before the single save of
            // the bill.
            UpdateCountState(stockCount);
            RepositoryFactory.Save(stockCount);
            scope.Complete();
        }

        /// <summary>
        /// 关闭盘点明细
        /// </summary>
        public virtual StockCount CloseStockCountDtl(List<double> dtlIdList)
        {
            var instServ = AppRuntime.Service.Resolve<TaskController>();
            var countDetailList = GetStockCountDetailList(dtlIdList);

            // The bill is taken from the first detail line; the checks below apply to every line
            // passed in.
            var countDetail = countDetailList.FirstOrDefault();
            var countBill = countDetail?.StockCount;
            if (!countDetailList.Any())
            {
                throw new ValidationException("明细行数为0".L10N());
            }

            if (countDetailList.Any(p => p.State != CountState.Audit && p.State != CountState.FinishCount))
            {
                throw new ValidationException("明细行状态不是审批或已盘点".L10N());
            }
            // 只要有一笔包含正在关闭任务中，则不能做关闭操作
            if (countDetailList.Any(p => p.IsCloseTask))
            {
                throw new ValidationException("盘点单:[{0}]明细行已经进行正在关闭任务,不能进行关闭操作".L10nFormat(countBill.No));
            }
            //检测是否有序列号，有的话不能关闭,关闭会导致序列号冻结且没了任务，无法解冻
            var countSns = GetStockCountSnByDetails(dtlIdList);
            // Any linked serial row rejects the whole request before the transaction starts, so no
            // line is changed.
            if (countSns.Any())
            {
                throw new ValidationException("盘点明细有关联的序列号数据,不能关闭操作".L10N());
            }

            using var scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified);
            // 场景为[人工盘点]时，盘点单在[审批]、[部分盘点]或[已盘点]的状态下，操作[关闭],按照明细进行关闭
            //场景为[前置自动化设备盘点]时，按照明细行进行关闭，完成的单据需要进行取消完成状态，已下发的任务进行冻结，未下发进行关闭
            if (countBill.SceneType == SceneType.Artificial)
            {
                // Only the requested lines are closed, and UpdateCountState then derives the bill
                // state from all of its lines. For example, closing one of three lines leaves the
                // bill open.
                foreach (var dtl in countBill.StockCountDetailList.Where(p => dtlIdList.Contains(p.Id)))
                {
                    dtl.State = CountState.Close;
                }
                UpdateCountState(countBill);
                RepositoryFactory.Save(countBill);
                // Tasks for the closed lines move to Closed with a close date and user, skipping
                // tasks already Canceled.
                instServ.UpdateBillDtlTaskState(countBill.OrderType, dtlIdList, TaskState.Closed, delegate (TaskManagement e) { e.CloseDate = DateTime.Now; e.CloseById = AppRuntime.IdentityId; },
                    query => { query.Where(p => p.State != TaskState.Canceled); });
            }
            else
            {
                HandleCountSceneTypeByAsrs(countBill, dtlIdList);
            }

            scope.Complete();
            return countBill;
        }

        /// <summary>
        /// 关闭盘点单(整单)
        /// </summary>
        public virtual StockCount CloseStockCount(double stockCountId)
        {
            var instServ = AppRuntime.Service.Resolve<TaskController>();
            var countBill = RF.GetById<StockCount>(stockCountId);
            // Only bills in Audit, PartCount or FinishCount can be closed as a whole.
            if (countBill.State != CountState.Audit && countBill.State != CountState.PartCount && countBill.State != CountState.FinishCount)
            {
                throw new ValidationException("盘点单[{0}]单据状态为[{1}]，无法关闭".L10nFormat(countBill.No, countBill.State));
            }
            // Lines already closed are left out of both the checks and the updates. The query is
            // lazy, so it is re-read on each use; states change only after all the checks have
            // passed.
            var countDetailList = countBill.StockCountDetailList.Where(p => p.State != CountState.Close);
            if (countDetailList.Any(p => p.State != CountState.Audit && p.State != CountState.FinishCount))
            {
                throw new ValidationException("盘点单[{0}]明细行状态不是审批或已盘点".L10nFormat(countBill.No));
            }
            if (countDetailList.Any(p => p.IsCloseTask))
            {
                throw new ValidationException("盘点单:[{0}]明细行已经进行正在关闭任务,不能进行关闭操作".L10nFormat(countBill.No));
            }
            var countDetailIdList = countDetailList.Select(p => p.Id).Distinct().ToList();
            var countSns = GetStockCountSnByDetails(countDetailIdList);
            if (countSns.Count > 0)
            {
                throw new ValidationException("盘点单[{0}]盘点明细有关联的序列号数据,不能关闭操作".L10nFormat(countBill.No));
            }

            using var scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified);
            // 场景为[人工盘点]时，整单[关闭]时，将已盘点的、部分盘点、审批状态中已下的任务关闭，状态已盘点的盘点单关闭
            if (countBill.SceneType == SceneType.Artificial)
            {
                // In a manual count the bill is set to Close directly rather than through
                // UpdateCountState. Every task of the bill is closed by bill id with no state
                // filter.
                foreach (var dtl in countDetailList)
                {
                    dtl.State = CountState.Close;
                }
                instServ.UpdateBillTaskState(countBill.OrderType, countBill.Id, TaskState.Closed,
                    delegate (TaskManagement e) { e.CloseDate = DateTime.Now; e.CloseById = AppRuntime.IdentityId; }, null);
                countBill.State = CountState.Close;
                RepositoryFactory.Save(countBill);
            }
            else
            {
                HandleCountSceneTypeByAsrs(countBill, countDetailIdList);
            }
            scope.Complete();
            return countBill;
        }

        private void HandleCountSceneTypeByAsrs(StockCount bill, List<double> dtlIdList)
        {
            // 场景为[前置自动化设备盘点]时，按照明细行进行关闭，完成的单据需要进行取消完成状态，已下发的任务进行冻结，未下发进行关闭
            var taskServ = AppRuntime.Service.Resolve<TaskController>();
            var instServ = AppRuntime.Service.Resolve<IInstruct>();
            // Tasks are looked up only for requested lines at automated locations, and only tasks
            // that are not Closed, Canceled or Finish.
            var dtlIds = bill.StockCountDetailList.Where(p => dtlIdList.Contains(p.Id) && p.IsAutomatedLoc).Select(p => p.Id).ToList();
            var taskList = taskServ.GetBillDtlTaskManagements(bill.OrderType, dtlIds, query => query.Where(t => t.BillId == bill.Id && t.State != TaskState.Closed && t.State != TaskState.Canceled && t.State != TaskState.Finish));
            var taskIds = taskList.Select(p => p.Id).ToList();
            var taskInstructDatas = new List<TaskInstructData>();
            if (taskIds.Any())
            {
                taskInstructDatas = instServ.GetTaskInstruct(taskIds);
            }

            var closeDtlIds = new List<double>();
            var frozenDtlIds = new List<double>();
            var lpns = new List<string>();
            double? warehouseId = null;
            bill.StockCountDetailList.Where(p => dtlIdList.Contains(p.Id)).ForEach(dtl =>
            {
                // Lines are matched to instructions by pallet (Lpn), so every requested line on a
                // pallet with a live instruction is frozen rather than closed.
                var taskInstruct = taskInstructDatas.FirstOrDefault(t => t.Lpn == dtl.Lpn);
                if (taskInstruct != null)
                {
                    // IsCloseTask marks a line whose close is still pending; both public close
                    // methods reject lines carrying it.
                    dtl.IsCloseTask = true;
                    frozenDtlIds.Add(dtl.Id);
                    if (!lpns.Contains(dtl.Lpn))
                    {
                        lpns.Add(dtl.Lpn);
                    }
                    // warehouseId keeps the value from the last matched line, and all collected
                    // pallets are cancelled under that one warehouse.
                    warehouseId = dtl.WarehouseId;
                }
                else
                {
                    // A line without a live instruction is closed at once. For example, lines A
                    // and B on pallet P1 with an instruction are frozen and P1 is cancelled, while
                    // line C with no instruction is closed.
                    dtl.State = CountState.Close;
                    closeDtlIds.Add(dtl.Id);
                }
            });
            // 吧InstructBill 关闭
            if (lpns.Any())
            {
                instServ.CancelInstruct(warehouseId, lpns);
            }

            // Bill state and line changes are saved before the task updates, which are keyed by
            // line id.
            UpdateCountState(bill);
            RepositoryFactory.Save(bill);
            if (frozenDtlIds.Any())
            {
                // Frozen lines get their remaining non-closed, non-canceled tasks set to Frozen.
                taskServ.UpdateBillDtlTaskState(bill.OrderType, frozenDtlIds, TaskState.Frozen, delegate (TaskManagement e) { e.FrozenDate = DateTime.Now; e.FrozenById = AppRuntime.IdentityId; },
                    query => { query.Where(p => p.State != TaskState.Closed && p.State != TaskState.Canceled); });
            }
            if (closeDtlIds.Any())
            {
                // Lines closed here get their tasks closed, except tasks already Canceled.
                taskServ.UpdateBillDtlTaskState(bill.OrderType, closeDtlIds, TaskState.Closed, delegate (TaskManagement e) { e.CloseDate = DateTime.Now; e.CloseById = AppRuntime.IdentityId; },
                    query => { query.Where(p => p.State != TaskState.Canceled); });
            }
        }

    }
}
