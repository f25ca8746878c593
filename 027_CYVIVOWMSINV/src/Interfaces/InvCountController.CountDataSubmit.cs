/*
 * Handles serial-label scanning for cycle counts. UpdateTaskState lets the current user take over
 * a task group's scan tasks, and CheckTaskItemSerialModel guards it. ViewTaskManager and
 * SubmmitCountData then work only on tasks that are IN_PROGRESS and held by AppRuntime.IdentityId,
 * so a group must be entered before it can be viewed or submitted. ValidReelIdForTaskData checks
 * that a scanned label maps to one such task. SubmmitCountData checks the submitted serials, then
 * writes the task results and the stock count in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Api;
using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Count;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvCountController : DomainController
    {
        /// <summary>
        /// Finds scan tasks that match the label's item, extended property, lot, location and LPN.
        /// More than one match is always rejected. No match is rejected only when the count already
        /// has a new-inventory detail line with the same item, lot, location and LPN. A single
        /// match must belong to the current user and be in progress.
        /// </summary>
        public virtual void ValidReelIdForTaskData(CountScanData data, StockCount stockCount, PackingLabelSn sn, double? lotId)
        {
            var taskManagements = Resolve<TaskController>().GetTaskManagementsForScan(data.TaskGroupId, sn.ItemId, sn.ItemExtPropName, lotId, sn.StorageLocationId, sn.Lpn, OperationType.WMS_CYCLE_COUNT_SCAN);
            if (taskManagements.Count > 1)
            {
                throw new ValidationException(NoExistUniqueTaskMsg.L10N());
            }

            if (taskManagements.Count == 0)
            {
                var stdDtl = stockCount.StockCountDetailList.FirstOrDefault(p => p.IsNewInventory && p.ItemId == sn.ItemId && p.ItemExtProp == sn.ItemExtProp
                                                                                 && p.LotId == lotId && p.StorageLocationId == sn.StorageLocationId && p.Lpn == sn.Lpn);
                if (stdDtl != null) throw new ValidationException(NoExistUniqueTaskMsg.L10N());
            }
            else
            {
                // At least one matching task must be in progress and held by the current identity.
                // The location check reads the first match, which here is the only one.
                if (taskManagements.FirstOrDefault(p => p.GetById == AppRuntime.IdentityId && p.State == TaskState.IN_PROGRESS) == null) throw new ValidationException(NoExistUniqueTaskMsg.L10N());
                if (taskManagements.FirstOrDefault().SuggestFromLocId != sn.StorageLocationId) throw new ValidationException("序列号所在库位与任务组库位不一致！".L10N());
            }
        }

        /// <summary>
        /// Starts the current user's work on a group. NEW tasks are always taken over. ASSIGNED
        /// tasks are taken over only where GetOperators lists the current identity as an operator.
        /// For example, 3 NEW and 2 ASSIGNED tasks, with the user an operator on one of them, gives
        /// 4 tasks set to IN_PROGRESS. Each task is saved separately, with no transaction scope.
        /// </summary>
        [ApiService("扫描ReedId：进入任务组")]
        public virtual void UpdateTaskState([ApiParameter("仓库Id")]double warehouseId, [ApiParameter("任务组Id")]double taskGroupId)
        {
            var taskGroup = RF.GetById<TaskGroup>(taskGroupId);
            if (taskGroup == null || taskGroup.WarehouseId != warehouseId) throw new ValidationException("任务组仓库与当前仓库不一致！".L10N());
            // The group must contain at least one task whose item uses location-tracked serial
            // numbers. Otherwise nothing here could be scanned.
            if (!CheckTaskItemSerialModel(taskGroupId)) throw new ValidationException("任务组下没有一个任务是位置跟踪序列号管理物料！".L10N());

            var taskService = Resolve<TaskController>();
            var taskManagements = taskService.GetTaskManagements(OperationType.WMS_CYCLE_COUNT_SCAN, warehouseId, p => p.Where(t=>t.TaskGroupId == taskGroupId && ( t.State == TaskState.NEW || t.State == TaskState.ASSIGNED)));
            var updateTaskManagements = new List<TaskManagement>();
            if (taskManagements.Count > 0)
            {
                updateTaskManagements.AddRange(taskManagements.Where(p => p.State != TaskState.ASSIGNED).ToList());

                var assignedTasks = taskManagements.Where(p => p.State == TaskState.ASSIGNED).Select(p => p.Id).ToList();
                if (assignedTasks.Count > 0)
                {
                    var operators = Resolve<TaskController>().GetOperators(assignedTasks, AppRuntime.IdentityId);
                    if (operators.Count > 0)
                    {
                        var effectTaskIds = operators.Select(p => p.TaskManagementId).ToList();
                        updateTaskManagements.AddRange(taskManagements.Where(p => effectTaskIds.Contains(p.Id)).ToList());
                    }
                }

                updateTaskManagements.ForEach(p =>
                {
                    p.GetById = AppRuntime.IdentityId;
                    p.BeginDate = DateTime.Now;
                    p.State = TaskState.IN_PROGRESS;
                    RepositoryFactory.Save(p);
                });
            }
        }

        /// <summary>
        /// Joins the group's tasks to item stock data and returns true when any task's item has
        /// SerialModel LOCATION_TRACK_SN. Unlike the filters in the view and submit paths, this
        /// check does not look at IsSerialNumber.
        /// </summary>
        public virtual bool CheckTaskItemSerialModel(double taskGroupId)
        {
            return Query<TaskManagement>().Join<ItemStockData>((x, y) => x.ItemId == y.ItemId && y.SerialModel == SerialModel.LOCATION_TRACK_SN).Where(p=>p.TaskGroupId == taskGroupId).Count() > 0;
        }

        /// <summary>
        /// Lists the current user's in-progress tasks whose items are serial-managed and
        /// location-tracked. When the count range uses dynamic onhand, each entry also carries the
        /// quantity now on hand for its detail line.
        /// </summary>
        [ApiService("扫描ReedId：查看盘点")]
        [return: ApiReturn("返回数据：ViewCountData")]
        public virtual List<ViewCountData> ViewTaskManager([ApiParameter("任务组Id")]double taskGroupId, [ApiParameter("盘点单号")]string billNo)
        {
            var result = new List<ViewCountData>();
            var taskManagements = Resolve<TaskController>().GetTaskManagements(taskGroupId, OperationType.WMS_CYCLE_COUNT_SCAN, TaskState.IN_PROGRESS, AppRuntime.IdentityId);
            if (taskManagements.Count() > 0)
            {
                // In-progress tasks with no item are filtered out first, as in the submit path.
                var ids = taskManagements.Where(p => p.ItemId != null).Select(p => p.ItemId.Value).ToList();
                var itemStockData = Resolve<ItemExtController>().GetItemStockData(ids);
                var locationItemIds = itemStockData.Where(p => p.IsSerialNumber.GetValueOrDefault() && p.SerialModel == SerialModel.LOCATION_TRACK_SN).Select(p => p.ItemId).ToList();
                var countData = Resolve<StockCountController>().GetStockCount(billNo);
                var countDetails = Resolve<StockCountController>().GetStockCountDetailList(taskManagements.Select(p => p.BillDtlId).ToList());
                // Only the first range of the count is consulted. Its IsDynamicOnhand flag decides
                // whether quantities are looked up at all.
                var range = countData.StockCountRangeList.FirstOrDefault();

                taskManagements.Where(f => f.ItemId.HasValue && locationItemIds.Contains(f.ItemId.Value)).ForEach(p =>
                  {
                      var data = new ViewCountData()
                      {
                          TaskManagement = p
                      };
                      if (range != null && range.IsDynamicOnhand)
                      {
                          var countDtl = countDetails.FirstOrDefault(f => f.Id == p.BillDtlId);
                          // This return exits only the lambda for this task. A task whose detail
                          // line has no location is left out of the result, not listed without a
                          // quantity.
                          if (countDtl.StorageLocationId == null) return;
                          var onhand = (LotLpnOnhand)GetInvLpnOnhand(countDtl, "");
                          // With no onhand record, Qty stays null.
                          data.Qty = onhand?.Qty;
                      }

                      result.Add(data);
                  });
            }
            return result;
        }

        /// <summary>
        /// Checks the submitted serials against label state and the count. It then finds the user's
        /// in-progress location-tracked tasks and records the results inside one WMS transaction.
        /// </summary>
        [ApiService("扫描ReedId：提交数据")]
        public virtual void SubmmitCountData([ApiParameter("提交数据")]SubmmitData submmitDatas)
        {
            var taskGroup = RF.GetById<TaskGroup>(submmitDatas.TaskGroupId);
            if (taskGroup == null) throw new ValidationException("任务组不存在！".L10N());

            var countService = Resolve<StockCountController>();
            var pkService = Resolve<PackingLabelSnService>();
            var sns = new List<string>();
            submmitDatas.Sns.ForEach(p =>
            {
                sns.Add(p.Sn);
            });

            // Only bottom-level labels are accepted. A label that has child labels is rejected.
            if (Resolve<PackingLabelExService>().CheckHasSonCount(sns) > 0) throw new ValidationException("传入Sn中有不是最底层的标签！".L10N());    //有子集条码，不是最底层的条码
            var snCount = Resolve<PackingLabelExService>().CheckPackingLabelsCountBySnState(sns, new List<SNState>
            {
                SNState.INBOUNDED,
                SNState.ALLOCATED,
                SNState.OUTBOUNDED
            });
            // The number of labels found in INBOUNDED, ALLOCATED or OUTBOUNDED state must equal
            // the number of submitted serials. Any voided label or label in another state makes
            // them differ.
            if (snCount != sns.Count) throw new ValidationException("传入Sn中有不是“入库、分配、出库”的序列号标签或标签已作废！".L10N());

            var stockCount = countService.GetStockCount(submmitDatas.BillNo);
            if (stockCount == null) throw new ValidationException("找不到盘点单[{0}]！".L10nFormat(submmitDatas.BillNo));
            var stockCountSns = countService.GetStockCountSns(sns);  
            // A serial already on this count's serial tab is rejected. A serial recorded on other
            // stock counts is still allowed.
            if (stockCountSns.Any(f => f.StockCountId == stockCount.Id)) throw new ValidationException("检测到盘点单的序列号页签已存在当前提交的最底层条码数据！".L10N());

            var snLocationDatas = pkService.GetLabelSnLocationDatas(sns, null);
            var taskManagements = Resolve<TaskController>().GetTaskManagements(submmitDatas.TaskGroupId, OperationType.WMS_CYCLE_COUNT_SCAN, TaskState.IN_PROGRESS, AppRuntime.IdentityId);
            var ids = taskManagements.Where(p => p.ItemId != null).Select(p => p.ItemId.Value).ToList();
            var itemStock = Resolve<ItemExtController>().GetItemStockData(ids).Where(p => p.IsSerialNumber.GetValueOrDefault() && p.SerialModel == SerialModel.LOCATION_TRACK_SN).Select(p => p.ItemId).ToList();

            // Uses the same item filter as ViewTaskManager, so both paths work on the same tasks.
            var handleTasks = taskManagements.Where(p => p.ItemId != null && itemStock.Contains(p.ItemId.Value)).AsEntityList();
            var handleTaskId = new List<double>();
            var range = stockCount.StockCountRangeList.FirstOrDefault();

            var stockCountDetails = Resolve<StockCountController>().GetStockCountDetail(stockCount.Id);
            var stockCountSnList = stockCount.StockCountSnList;
            // LineNo is stored as text and compared as a number. For lines "1", "2" and "10" this
            // gives 10, where a string maximum would give "2". A non-numeric LineNo throws here,
            // before the transaction opens.
            int maxLineNo = stockCountDetails.Count > 0 ? stockCountDetails.Max(c => int.Parse(c.LineNo)) : 0;
            int maxSnLineNo = stockCountSnList.Count > 0 ? stockCountSnList.Max(c => int.Parse(c.LineNo)) : 0;

            using (var scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                // HandleTaskData writes the scanned data and adds the ids of the tasks it handled
                // to handleTaskId. The next line needs that list filled first.
                HandleTaskData(snLocationDatas, stockCount, taskGroup, submmitDatas, handleTasks, handleTaskId, range, stockCountDetails, maxLineNo, maxSnLineNo);
                // Passes the tasks that HandleTaskData did not handle, along with the full serial
                // list, to UpdateOtherTasks.
                UpdateOtherTasks(handleTasks.Where(p => !handleTaskId.Contains(p.Id)).AsEntityList(), stockCountDetails, range, stockCount, maxSnLineNo, sns);
                countService.UpdateCountState(stockCount);

                RepositoryFactory.Save(stockCount);
                // Complete comes after the state update and the save. An exception thrown earlier
                // leaves the scope uncompleted, so the work is not committed.
                scope.Complete();
            }
        }
    }
}
