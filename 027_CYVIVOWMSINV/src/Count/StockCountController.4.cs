using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using Newtonsoft.Json;
using CYVIVO.CoreInfo;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Common;
using CYVIVO.Domain.Security;
using CYVIVO.Domain.Validation;
using CYVIVO.Filter;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Inventory.Task;
using CYVIVO.WCS.Commom;
using CYVIVO.WCS.Commom.Datas;
using CYVIVO.WMS.Interfaces;
using CYVIVO.Core.Common;

namespace CYVIVO.WMS.INV.Count
{
    public partial class StockCountController : DomainController
    {

        public virtual void FinishedStockCount(double stockCountId,ProcessModeViewModel model,List<FinishededStockCountData> finishededStockCountData)
        {
            // A null mode does nothing, not even a validation error.
            if (model is null)
            {
                return;
            }
            StockCount bill = RF.GetById<StockCount>(stockCountId);
            EntityList<StockCountDetail> dtlList = bill.StockCountDetailList;
            // At least one line must be counted. Otherwise there is nothing to finish.
            if (!dtlList.Any(p => p.State == CountState.FinishCount))
            {
                throw new ValidationException("不存在状态为已盘点的明细行".L10N());
            }
            ValidateNewAddCountDtl(bill);
            var stockCountSns = new EntityList<StockCountSn>();
            dtlList.Where(p=>!p.IsImportSn && p.State==CountState.FinishCount).ForEach(p => 
            {
                if (p.DiffCountQty==0)
                {
                    p.StockCountDetailResult = StockCountDetailResult.Normal;
                }
                else
                {
                    p.StockCountDetailResult = StockCountDetailResult.Abnormal;
                }
            });

            List<double> stockCountDtlIds = dtlList.Where(p => p.IsImportSn &&p.State == CountState.FinishCount).Select(p => p.Id).Distinct().ToList();
            // Skips the serial query when no imported line is finished.
            if (stockCountDtlIds.Any())
            {
                stockCountSns = GetStockCountSnByDetails(stockCountDtlIds);
            }
            dtlList.Where(p => p.IsImportSn && p.State == CountState.FinishCount).ForEach(p => 
            {
                var tempSns = stockCountSns.Where(t => t.StockCountDetailId == p.Id).ToList();
                // A serial-imported line is Normal only when the quantity difference is zero and
                // none of its serials carries an abnormality. A line with no serial rows counts as
                // having none, so a zero difference alone makes it Normal.
                if (p.DiffCountQty==0 && tempSns.All(t=>t.Abnormality.IsNullOrEmpty()))
                {
                    p.StockCountDetailResult = StockCountDetailResult.Normal;
                }
                else
                {
                    p.StockCountDetailResult = StockCountDetailResult.Abnormal;
                }
            });
			// Review creation, adjustment, line states and the bill save commit together or not at
			// all.
			using (var ts = DbAccesserFactory.TransactionScope())
            {   
                // Only the abnormal lines go to re-count or adjustment. Normal lines are just
                // finished below.
                var dtls = dtlList.Where(p => p.State == CountState.FinishCount &&p.StockCountDetailResult==StockCountDetailResult.Abnormal).ToList();
                if (model.IsDiffReview)
                {
                    bill.StockCountResult = StockCountResult.DiffReview;
                    CreateDiffReviewCount(bill, dtls);                   
                }
                // Review and adjustment are not exclusive. When both flags are set, both run and
                // StockCountResult ends as DiffAdjust.
                if (model.IsDiffAdjust)
                {
                    bill.StockCountResult = StockCountResult.DiffAdjust;       
                    // If neither IsCreateOAFlow nor IsAdjust is set, only the result and the
                    // disposal-free state are recorded, and no stock is changed.
                    if(model.IsCreateOAFlow)
                    {
                        bill.DisposalMethod = DisposalMethod.CreateOA;
                        CreateStockDiff(bill, dtls);    
                    }else if(model.IsAdjust)
                    {
                        bill.DisposalMethod = DisposalMethod.Adjust;
                        StockAdjust(bill, dtls, model);
                    }
                    
                }
                // Every FinishCount line becomes Finished here. Its result is then overwritten
                // with the caller's value for that Id, and becomes null when the caller sends no
                // entry for it. The results computed above have already been used to pick the
                // lines for review and adjustment.
                dtlList.Where(p => p.State == CountState.FinishCount).ForEach(p => 
                {
                    p.State = CountState.Finished;
                    p.StockCountDetailResult = finishededStockCountData.FirstOrDefault(f => f.Id == p.Id)?.StockCountDetailResult;
                });
                // The bill state is derived only after the lines have moved to Finished.
                UpdateCountState(bill);
                RepositoryFactory.Save(bill);
				ts.Complete();
            }
        }

        public virtual StockCount CloseStockCountDtl(List<double> dtlIdList)
        {
            var taskController = AppRuntime.Service.Resolve<TaskController>();
            EntityList<StockCountDetail> details = GetStockCountDetailList(dtlIdList);
            // The bill comes from the first detail. An empty list is rejected just below, before
            // the bill is used.
            StockCount bill = details.FirstOrDefault()?.StockCount;
            if (!details.Any())
            {
                throw new ValidationException("明细行数为0".L10N());
            }
            if (details.Any(p => p.State != CountState.Audit && p.State != CountState.FinishCount))
            {
                throw new ValidationException("明细行状态不是审批或已盘点".L10N());
            }
            if (details.Any(p => p.IsCloseTask))
            {
                throw new ValidationException("盘点单:[{0}]明细行已经进行正在关闭任务,不能进行关闭操作".L10nFormat(bill.No));
            }
            // Lines that have serial rows cannot be closed this way.
            EntityList<StockCountSn> snList = GetStockCountSnByDetails(dtlIdList);
            if (snList.Any())
            {
                throw new ValidationException("盘点明细有关联的序列号数据,不能关闭操作".L10N());
            }
            using (var ts = DbAccesserFactory.TransactionScope())
            {
                if (bill.SceneType == SceneType.Standard)
                {
                    // Only lines of this bill are marked closed. The ids come from the caller.
                    foreach (var item in bill.StockCountDetailList.Where(p => dtlIdList.Contains(p.Id)))
                    {
                        item.State = CountState.Close;
                    }
                    UpdateCountState(bill);
                    RepositoryFactory.Save(bill);
                    // Finished tasks keep their state. All other tasks of the lines are closed
                    // with the closer and the time.
                    taskController.UpdateBillDtlTaskState(bill.OrderType, dtlIdList, TaskState.Close, e =>
                    {
                        e.CloseDate = DateTime.Now;
                        e.CloseById = AppRuntime.IdentityId;
                    }, query => query.Where(p => p.State != TaskState.Finished));
                }
                else
                {
                    HandleCountSceneTypeByAsrs(bill, dtlIdList);
                }
                ts.Complete();
                return bill;
            }
        }

        public virtual StockCount CloseStockCount(double stockCountId)
        {
            var taskController = AppRuntime.Service.Resolve<TaskController>();
            StockCount bill = RF.GetById<StockCount>(stockCountId);
            if (bill.State != CountState.Audit && bill.State != CountState.PartCount && bill.State != CountState.FinishCount)
            {
                throw new ValidationException("盘点单[{0}]单据状态为[{1}]，无法关闭".L10nFormat(bill.No, bill.State));
            }
            // Lines already closed are ignored. Every remaining line must be in Audit or
            // FinishCount.
            IEnumerable<StockCountDetail> dtls = bill.StockCountDetailList.Where(p => p.State != CountState.Close);
            if (dtls.Any(p => p.State != CountState.Audit && p.State != CountState.FinishCount))
            {
                throw new ValidationException("盘点单[{0}]明细行状态不是审批或已盘点".L10nFormat(bill.No));
            }
            if (dtls.Any(p => p.IsCloseTask))
            {
                throw new ValidationException("盘点单:[{0}]明细行已经进行正在关闭任务,不能进行关闭操作".L10nFormat(bill.No));
            }
            List<double> dtlIds = dtls.Select(p => p.Id).Distinct().ToList();
            EntityList<StockCountSn> snList = GetStockCountSnByDetails(dtlIds);
            if (snList.Count > 0)
            {
                throw new ValidationException("盘点单[{0}]盘点明细有关联的序列号数据,不能关闭操作".L10nFormat(bill.No));
            }
            using (var ts = DbAccesserFactory.TransactionScope())
            {
                if (bill.SceneType == SceneType.Standard)
                {
                    foreach (var item in dtls)
                    {
                        item.State = CountState.Close;
                    }
                    taskController.UpdateBillTaskState(bill.OrderType, bill.Id, TaskState.Close, e =>
                    {
                        e.CloseDate = DateTime.Now;
                        e.CloseById = AppRuntime.IdentityId;
                    }, null);
                    // The bill is closed directly instead of being derived from line states,
                    // because every open line was closed just above.
                    bill.State = CountState.Close;
                    RepositoryFactory.Save(bill);
                }
                else
                {
                    HandleCountSceneTypeByAsrs(bill, dtlIds);
                }
                ts.Complete();
            }
            StockCount stockCount = bill;
            return stockCount;
        }

		private void HandleCountSceneTypeByAsrs(StockCount bill,List<double> dtlIdList)
        {
            double? warehouseId;
            TaskController taskController = AppRuntime.Service.Resolve<TaskController>();
            IInstruct instructSvc = AppRuntime.Service.Resolve<IInstruct>();
            // Tasks are looked up only for lines on automated locations. The match below is by
            // LPN, so any selected line whose LPN has a live instruction is frozen rather than
            // closed.
            List<double> autoLocDtlIds = bill.StockCountDetailList.Where(p => dtlIdList.Contains(p.Id) && p.IsAutomatedLoc).Select(p => p.Id).ToList();
            // Finished, closed and cancelled tasks have no instruction left to cancel.
            EntityList<TaskManagement> taskList = taskController.GetBillDtlTaskManagements(bill.OrderType, autoLocDtlIds, e => e.Where(t => t.BillId == bill.Id && t.State != TaskState.Finished && t.State != TaskState.Close && t.State != TaskState.Cancel));
            List<double> taskIds = taskList.Select(p => p.Id).ToList();
            List<TaskInstructData> taskInstructDatas = new List<TaskInstructData>();
            if (taskIds.Any())
            {
                taskInstructDatas = instructSvc.GetTaskInstruct(taskIds);
            }
            List<double> closeDtlIds = new List<double>();
            List<double> frozenDtlIds = new List<double>();
            List<string> lpns = new List<string>();
            warehouseId = null;
            bill.StockCountDetailList.Where(p => dtlIdList.Contains(p.Id)).ForEach(dtl =>
            {
                TaskInstructData instruct = taskInstructDatas.FirstOrDefault(t => t.Lpn == dtl.Lpn);
                if (instruct != null)
                {
                    // Lines with a pending instruction stay open with IsCloseTask set. The close
                    // callers reject them until this flag clears, so a second close cannot start.
                    dtl.IsCloseTask = true;
                    frozenDtlIds.Add(dtl.Id);
                    // One LPN can cover several lines, but it is cancelled once.
                    if (!lpns.Contains(dtl.Lpn))
                    {
                        lpns.Add(dtl.Lpn);
                    }
                    // The warehouse of the last matched line is used for every LPN in the single
                    // cancel call.
                    warehouseId = dtl.WarehouseId;
                }
                else
                {
                    dtl.State = CountState.Close;
                    closeDtlIds.Add(dtl.Id);
                }
            });
            if (lpns.Any())
            {
                instructSvc.CancelInstruct(warehouseId, lpns);
            }
            UpdateCountState(bill);
            RepositoryFactory.Save(bill);
            if (frozenDtlIds.Any())
            {
                // Tasks waiting on instruction cancellation are frozen, not closed. Finished or
                // already closed tasks keep their state.
                taskController.UpdateBillDtlTaskState(bill.OrderType, frozenDtlIds, TaskState.Frozen, e =>
                 {
                     e.FrozenDate = DateTime.Now;
                     e.FrozenById = AppRuntime.IdentityId;
                 }, query => query.Where(p => p.State != TaskState.Finished && p.State != TaskState.Close));
            }
            if (closeDtlIds.Any())
            {
                taskController.UpdateBillDtlTaskState(bill.OrderType, closeDtlIds, TaskState.Close, e =>
                {
                    e.CloseDate = DateTime.Now;
                    e.CloseById = AppRuntime.IdentityId;
                }, query => query.Where(p => p.State != TaskState.Finished));
            }
        }

        /// <summary>
        /// 查询盘点明细
        /// </summary>
        public virtual EntityList<StockCountDetail> GetStockCountDetail(double stockCountId)
        {
            var query = Query<StockCountDetail>().Where(p => p.StockCountId == stockCountId);
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 获得盘点列表
        /// </summary>

        public virtual EntityList<StockCountDetail> GetStockCountDetailList(List<double> idList)
        {
            return idList.SplitContains((ids) =>
            {
			    return Query<StockCountDetail>().Where(p => ids.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());            
            });
        }
        /// <summary>
        /// 根据行号获取盘点明细
        /// </summary>
        /// <param name="billId">盘点单id</param>
        /// <param name="lineNo">行号</param>
        public virtual StockCountDetail GetStockCountDetailByLineNo(double billId, string lineNo)
        {
            EagerLoadOptions eager = new EagerLoadOptions().LoadWithViewProperty();
            // Lines added as new inventory are excluded, so a line number finds only the line from
            // the original count.
            return Query<StockCountDetail>().Where(p => p.StockCountId == billId && p.LineNo == lineNo && !p.IsNewInventory).FirstOrDefault(eager);
        }
        /// <summary>
        /// 更新盘点明细
        /// </summary>
        /// <param name="countDtlIds">盘点明细Id</param>
        /// <param name="actualDestAddr">指定库位</param>
        public virtual int UpdateStockCountDetailBackLibraryLoc(List<double> countDtlIds, string actualDestAddr)
        {
            int result;
            IEntityUpdate<StockCountDetail> update = DB.Update<StockCountDetail>();
            // BackLibraryLoc is set only for a non-empty address.
            if (actualDestAddr.IsNotEmpty())
            {
                update.Set(p => p.BackLibraryLoc, actualDestAddr);
            }
            result = update.Where(p => countDtlIds.Contains(p.Id)).Execute();
            return result;
        }
        /// <summary>
        /// 获得盘点明细序列号数据
        /// </summary>

        public virtual EntityList<StockCountSn> GetStockCountSnByDetails(List<double> stockCountDtlIds)
        {
            // Ids are deduplicated before splitting, so a repeated detail id does not return its
            // serials twice.
            return stockCountDtlIds.Distinct().SplitContains((dtlIds) =>
            {
                // When no expression can be built from the id list, each batch returns an empty
                // list.
                Expression<Func<StockCountSn, bool>> andEqualExpression = ExpressionEx.CreateContainsExpression<StockCountSn>(stockCountDtlIds,"x","StockCountDetailId");
                if(andEqualExpression == null)
                {
                    return new EntityList<StockCountSn>();
                }
                return Query<StockCountSn>().Where(p => dtlIds.Contains(p.StockCountDetailId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());

            });
        }
        /// <summary>
        /// 获得盘点明细序列号数据
        /// </summary>

        public virtual EntityList<StockCountSn> GetStockCountSns(List<double> ids)
        {
            return ids.SplitContains((pIds) =>
            {
			    return Query<StockCountSn>().Where(p => pIds.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }
        /// <summary>
        /// 根据序列号过滤
        /// </summary>

        public virtual EntityList<StockCountSn> GetStockCountSns(List<string> snList)
        {
            return snList.SplitContains((sns) =>
            {
			    return Query<StockCountSn>().Where(p => sns.Contains(p.SN)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }
        /// <summary>
        /// 获取盘点的SN数据
        /// </summary>
        /// <param name="dtlId">盘点单明细Id</param>
        /// <param name="sns">序列号数据</param>
        public virtual EntityList<StockCountSn> GetStockCountSns(double dtlId, List<string> sns)
        {
            return sns.SplitContains((tempSns) =>
            {
			    // A serial matches only within the given detail. The same SN on another detail is
			    // not returned.
			    return Query<StockCountSn>().Where(p => tempSns.Contains(p.SN)).Where(p => p.StockCountDetailId == dtlId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }       
    }
}
