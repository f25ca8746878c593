/*
 * Loads scheduled production tasks from the TaskPlanViewModel view and builds one ProductionTask
 * from each group of view rows that share a task id and task-level fields, with one detail per
 * row, plus mould codes and sub-resource entries. Released tasks are then checked, and any task
 * with a work order that fails the release check is marked as not editable. Unscheduled orders are
 * handed to ProductTaskGenerateHandle together with the mould, sub-resource and resource-group
 * data it needs. SaveSchedulingSolution writes an edited solution in one transaction: it deletes
 * rows for removed tasks, details and sub-resources first, then writes changed tasks through
 * UpdatePlanTask, which loads the stored rows on three threads and copies the edited fields onto
 * them. Loading folds null mould ids to 0, and saving turns ids of 0 or less back into null
 * through GetNullId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CYVIVO.Domain;
using CYVIVO.Core;
using CYVIVO.Data;
using CYVIVO;
using CYVIVO.Services;
using CYVIVO.Threading;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.APS.SubResources;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Scheduling;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.APS.Common.SpecialTimes;
using CYVIVO.APS.Scheduling.ManualEfficients;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.APS;
using CYVIVO.EventMessages.APS.CombinedItems;
using CYVIVO.EventMessages.Release;
using CYVIVO.APS.Kitting.MrpPriorAssigns;

namespace CYVIVO.APS.Simulations.PlanTasks
{
    public partial class SimulationController : DomainController
    {
        /// <summary>
        /// 进行生产任务发布状态检查
        /// </summary>
        /// <param name="taskList"></param>
        /// <returns></returns>
        public virtual List<ProductionTask> GetTaskPlanReleaseEdit(List<ProductionTask> taskList)
        {
            //取得已发布的任务计划
            var releaseTaskList = taskList.Where(x => x.Status == TaskPlanStatus.Release).ToDictionary(x => x.ID, y => y.Details);
            //取得对应的工单
            var modifyWoData = releaseTaskList.SelectMany(x => x.Value.Select(y => new { y.WorkOrder, y.TaskPlanID, Description = "" })).ToList();
            // Each detail of a released task becomes one check record holding its task id and work
            // order, so a released task with three details yields three records. Released tasks
            // were keyed by ID just before, so two released tasks with the same ID would make
            // ToDictionary throw before this point.
            List<ModifyWoData> checkData = new List<ModifyWoData>();
            foreach (var item in modifyWoData)
            {
                ModifyWoData data = new ModifyWoData();
                data.TaskPlanID = item.TaskPlanID;
                data.WorkOrder = item.WorkOrder;
                checkData.Add(data);
            }
            ///进行有效性检查
            var result = AppRuntime.Service.Resolve<IPlanTaskRelease>().CheckModifyWoRelease(checkData);
            // Results are grouped by task id, so one failed work order (IsSuccess "N") among a
            // task's details blocks release editing for the whole task. Tasks with no result or
            // only passing results keep their current IsAllowReleaseEdit value.
            var groupResult = result.GroupBy(y => y.TaskPlanID).ToDictionary(x => x.Key, y => y.ToList());
            foreach (var group in groupResult.Keys)
            {
                if (groupResult[group].Any(x => x.IsSuccess == "N"))
                {
                    // The result ids come from the check records built above, but the lookup still
                    // tolerates an id that matches no task in the list.
                    var findItem = taskList.FirstOrDefault(x => x.ID == group);
                    //对应的生产任务不能进行返工编辑操作
                    if (findItem != null)
                    {
                        findItem.IsAllowReleaseEdit = false;
                    }
                }
            }
            //返回完成状态的生产任务集合
            return taskList;
        }

        /// <summary>
        /// 根据时间范围内取得生产任务集合
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="resIdList">根据资源Id获取</param>
        /// <returns></returns>
        public virtual List<ProductionTask> GetTaskPlan(DateTime from, DateTime to, List<double> resIdList)
        {
            //取得模具任务相关的内容
            var eagerLoadOptions = new EagerLoadOptions();
            // The mould's main items, their attached items and the item records of both are
            // eager-loaded, because the loop below reads Item.Code from main and attached items
            // for every task that has a mould.
            eagerLoadOptions.LoadWith(SubResource.MouldMainItemListProperty);
            eagerLoadOptions.LoadWith(MouldMainItem.MouldAttachItemListProperty);
            eagerLoadOptions.LoadWith(MouldMainItem.ItemProperty);
            eagerLoadOptions.LoadWith(MouldAttachItem.ItemProperty);

            // Each view row is one task detail. The time filter keeps rows that overlap [from,
            // to], optionally restricted to the given resources.
            var taskPlanViewModelList = GetTaskPlanViewModel(from, to, resIdList);
            //根据任务视图取得其关联的模具资料
            var mouldIdList = taskPlanViewModelList.Where(p => p.MouldId.HasValue && p.MouldId.Value > 0).Select(p => p.MouldId.Value).Distinct().ToList();
            // Only positive mould ids are fetched. Rows with a null or zero mould id get empty
            // mould and item codes below.
            var mouldList = AppRuntime.Service.Resolve<SubResourceController>().GetMouldList(mouldIdList, eagerLoadOptions);

            // ToDictionary expects GetMouldList to return each mould once; a repeated Id would
            // throw.
            var dicMould = mouldList.ToDictionary(p => p.Id);

            //模具任务关联的子资源情况

            var mIdList = taskPlanViewModelList.Select(p => p.Mid).Distinct().ToList();
            // Sub-resource rows for all task ids (Mid) are loaded in one call and indexed by
            // PlanTaskId, so GeneratePlanTaskSubRes can find each task's entries without another
            // query.
            var planTaskSubResInfoList = AppRuntime.Service.Resolve<PlanTaskController>().GetPlanTaskSubResInfoList(mIdList);
            var dicSubRes = planTaskSubResInfoList.GroupBy(p => p.PlanTaskId).ToDictionary(p => p.Key, p => p.ToList());
            //以任务归类
            var groupData = taskPlanViewModelList.GroupBy(p => new { ID = p.Mid, ResourceID = p.ResourceId, p.StartTime, p.EndTime, p.Duration, p.IsLocked, p.IsAlert, p.FrontSetTimeValue, p.ProductionStartTime, p.ProductionEndTime, p.BehindSetTimeValue, p.PlanNo, p.Status, MouldId = p.MouldId ?? 0, SubResourceBarId = p.MouldBarId ?? 0, MouldMainItemId = p.MouldMainItemId ?? 0, p.MouldBarCode, p.IsSameMode, p.IsProgressComplete, p.Description, p.ResourceCode, p.ResourceName, p.IsCombination, p.CombinedOrderCode, SubResStrategysId = p.SubResStrategysId ?? 0 }).ToList();

            // groupData groups rows by task id together with every task-level column, with null
            // ids folded to 0. Rows of one task collapse into a single task only when they agree
            // on all of these columns; rows that differed in any of them would produce separate
            // tasks sharing one ID.
            var resultList = new List<ProductionTask>();
            foreach (var tp in groupData)
            {
                // Codes default to empty strings, so a task with no mould, an unknown mould or an
                // unmatched main item still gets non-null display values.
                var mainItemCode = string.Empty;
                var attachItemCode = string.Empty;
                var mouldCode = string.Empty;
                var mouldName = string.Empty;
                MouldMainItem findMainItem = null;
                if (tp.Key.MouldId > 0)
                {
                    SubResource findMould = null;
                    if (dicMould.TryGetValue(tp.Key.MouldId, out findMould))
                    {
                        mouldCode = findMould.Code;
                        mouldName = findMould.Name;
                        // The main item is chosen by the id stored on the task, not by position.
                        // If the mould has no main item with that id, both item codes stay empty.
                        findMainItem = findMould.MouldMainItemList.FirstOrDefault(p => p.Id == tp.Key.MouldMainItemId);
                        if (findMainItem != null)
                        {
                            mainItemCode = findMainItem.Item.Code;
                            // Attached item codes are joined with commas; for example, attachments
                            // with codes A1 and A2 give "A1,A2".
                            attachItemCode = string.Join(",", findMainItem.MouldAttachItemList.Select(p => p.Item.Code));
                        }
                    }
                }
                // The task is built fresh from the grouped key. Production start and end go
                // through SetResourceTime together with the resource id instead of being assigned
                // one by one.
                var task = ProductionTask.CreateProductionTask(null);
                task.ID = tp.Key.ID;
                task.SetResourceTime(tp.Key.ResourceID, tp.Key.ProductionStartTime, tp.Key.ProductionEndTime);
                task.FrontSetTimeValue = tp.Key.FrontSetTimeValue;
                task.BehindSetTimeValue = tp.Key.BehindSetTimeValue;
                task.StartTime = tp.Key.StartTime;
                task.EndTime = tp.Key.EndTime;
                task.Duration = tp.Key.Duration;
                task.IsLocked = tp.Key.IsLocked;
                task.IsAlert = tp.Key.IsAlert;
                task.PlanNo = tp.Key.PlanNo;
                task.Status = tp.Key.Status;
                task.MouldId = tp.Key.MouldId;
                task.MouldBarId = tp.Key.SubResourceBarId;
                task.MouldMainItemId = tp.Key.MouldMainItemId;
                task.SubResStrategysId = tp.Key.SubResStrategysId;
                task.IsSameMode = tp.Key.IsSameMode;
                task.IsProgressComplete = tp.Key.IsProgressComplete;
                task.Description = tp.Key.Description;
                task.ResourceCode = tp.Key.ResourceCode;
                task.ResourceName = tp.Key.ResourceName;
                task.MouldBarCode = tp.Key.MouldBarCode;
                // IsCombination must be set before the details are created, because
                // CreateProductionTaskDetail copies the combined item fields only when
                // task.IsCombination is true.
                task.IsCombination = tp.Key.IsCombination;
                task.CombinedOrderCode = tp.Key.CombinedOrderCode;
                task.MouldCode = mouldCode;
                task.MouldName = mouldName;
                task.MainItemCode = mainItemCode;
                task.AttachItemCode = attachItemCode;
                var taskViewModel = tp.ToList();
                //生成明细
                foreach (var item in taskViewModel)
                {
                    // A null finished amount counts as 0.
                    var finishedAmount = Convert.ToDouble(item.FinishedAmount ?? 0);
                    var detail = CreateProductionTaskDetail(task, item, finishedAmount);
                    task.AddDetail(detail);
                }

                //生成子资源明细
                GeneratePlanTaskSubRes(task, dicSubRes);
                // GeneratePlanTaskSubRes has already marked the task as View by the time it is
                // collected here.
                resultList.Add(task);
            }
            //检查关联工单的发布状态，处理生产任务是否可以发布编辑
            resultList = AppRuntime.Service.Resolve<SimulationController>().GetTaskPlanReleaseEdit(resultList);

            // GetTaskPlanReleaseEdit returns the same list it was given, with IsAllowReleaseEdit
            // cleared only on released tasks whose work orders failed the check.
            return resultList;
        }


        /// <summary>
        /// 根据 明细ID集合，取得任务集合（主要设置启动工序的生产任务）
        /// </summary>
        /// <param name="taskids"></param>
        /// <returns></returns>
        public virtual List<ProductionTask> GetTaskPlan(List<string> taskids)
        {
            var resultList = new List<ProductionTask>();
            //取得模具任务相关的内容
            var eagerLoadOptions = new EagerLoadOptions();
            eagerLoadOptions.LoadWith(SubResource.MouldMainItemListProperty);
            eagerLoadOptions.LoadWith(MouldMainItem.MouldAttachItemListProperty);
            eagerLoadOptions.LoadWith(MouldMainItem.ItemProperty);
            eagerLoadOptions.LoadWith(MouldAttachItem.ItemProperty);

            // View rows are loaded by detail id (Did) rather than by time. The query delegate
            // filters by the id list it receives as tempList.
            var taskPlanViewModelList = taskids.SplitContains<TaskPlanViewModel, string>(tempList => this.Query<TaskPlanViewModel>().Where(p => tempList.Contains(p.Did)).ToList());
            //合装完成数量的配置
            var taskPlanViewModelList_finishAmount = taskPlanViewModelList.Where(p => p.IsSameMode).ToList();
            // detailIds is captured before the extra rows are added, and is used to skip rows
            // already loaded so no detail appears twice.
            var detailIds = taskPlanViewModelList.Select(p => p.Did).ToList();
            if (taskPlanViewModelList_finishAmount.Count > 0)
            {
                // For each list of same-mode rows, every row of the same tasks (Mid) is fetched
                // unless its product order is one of those rows' orders. For example, a task with
                // details for orders P1 and P2 where only P1's detail was requested brings in P2's
                // row.
                var tasklist_finishAmount = taskPlanViewModelList_finishAmount.SplitContains<TaskPlanViewModel, TaskPlanViewModel>((tempList) =>
                {
                    var exProductOrderIds = tempList.Select(p => p.ProductOrderId).Distinct().ToList();
                    var mIds = tempList.Select(p => p.Mid).Distinct().ToList();
                    return this.Query<TaskPlanViewModel>().Where(p => mIds.Contains(p.Mid) && !exProductOrderIds.Contains(p.ProductOrderId)).ToList();
                });
                // Rows whose Did is already present are dropped before appending.
                if (tasklist_finishAmount.Count > 0)
                    taskPlanViewModelList.AddRange(tasklist_finishAmount.Where(p => !detailIds.Contains(p.Did)));
            }
            //根据任务视图取得其关联的模具资料
            var mouldIdList = taskPlanViewModelList.Where(p => p.MouldId.HasValue && p.MouldId.Value > 0).Select(p => p.MouldId.Value).Distinct().ToList();
            // Mould and sub-resource lookups follow the same steps as the time-range overload, but
            // over the widened row list.
            var mouldList = AppRuntime.Service.Resolve<SubResourceController>().GetMouldList(mouldIdList, eagerLoadOptions);

            var dicMould = mouldList.ToDictionary(p => p.Id);

            //模具任务关联的子资源情况

            var mIdList = taskPlanViewModelList.Select(p => p.Mid).Distinct().ToList();
            var planTaskSubResInfoList = AppRuntime.Service.Resolve<PlanTaskController>().GetPlanTaskSubResInfoList(mIdList);
            var dicSubRes = planTaskSubResInfoList.GroupBy(p => p.PlanTaskId).ToDictionary(p => p.Key, p => p.ToList());
            ///根据任务归类
            var groupData = taskPlanViewModelList.GroupBy(p => new
            {
                ID = p.Mid,
                ResourceID = p.ResourceId,
                p.StartTime,
                p.EndTime,
                p.Duration,
                p.IsLocked,
                p.IsAlert,
                p.ProductionStartTime,
                p.FrontSetTimeValue,
                p.ProductionEndTime,
                p.BehindSetTimeValue,
                p.PlanNo,
                p.Status,
                MouldId = p.MouldId ?? 0,
                SubResourceBarId = p.MouldBarId ?? 0,
                MouldMainItemId = p.MouldMainItemId ?? 0,
                p.MouldBarCode,
                p.IsSameMode,
                p.IsProgressComplete,
                p.Description,
                p.ResourceCode,
                p.ResourceName,
                p.IsCombination,
                p.CombinedOrderCode,
                SubResStrategysId = p.SubResStrategysId ?? 0,
                p.CombinedItemId,
            }).ToList();
            // This grouping key also includes CombinedItemId, so the combination step below can
            // read it; rows of one task with different CombinedItemId values would form separate
            // tasks.
            foreach (var tp in groupData)
            {
                var mainItemCode = string.Empty;
                var attachItemCode = string.Empty;
                var mouldCode = string.Empty;
                var mouldName = string.Empty;
                MouldMainItem findMainItem = null;
                if (tp.Key.MouldId > 0)
                {
                    SubResource findMould = null;
                    if (dicMould.TryGetValue(tp.Key.MouldId, out findMould))
                    {
                        mouldCode = findMould.Code;
                        mouldName = findMould.Name;
                        findMainItem = findMould.MouldMainItemList.FirstOrDefault(p => p.Id == tp.Key.MouldMainItemId);
                        if (findMainItem != null)
                        {
                            mainItemCode = findMainItem.Item.Code;
                            attachItemCode = string.Join(",", findMainItem.MouldAttachItemList.Select(p => p.Item.Code));
                        }
                    }
                }
                var task = ProductionTask.CreateProductionTask(null);
                task.ID = tp.Key.ID;
                task.SetResourceTime(tp.Key.ResourceID, tp.Key.ProductionStartTime, tp.Key.ProductionEndTime);
                task.FrontSetTimeValue = tp.Key.FrontSetTimeValue;
                task.BehindSetTimeValue = tp.Key.BehindSetTimeValue;
                task.StartTime = tp.Key.StartTime;
                task.EndTime = tp.Key.EndTime;
                task.Duration = tp.Key.Duration;
                task.IsLocked = tp.Key.IsLocked;
                task.IsAlert = tp.Key.IsAlert;
                task.PlanNo = tp.Key.PlanNo;
                task.Status = tp.Key.Status;
                task.MouldId = tp.Key.MouldId;
                task.MouldBarId = tp.Key.SubResourceBarId;
                task.MouldMainItemId = tp.Key.MouldMainItemId;
                task.SubResStrategysId = tp.Key.SubResStrategysId;
                task.IsSameMode = tp.Key.IsSameMode;
                task.IsProgressComplete = tp.Key.IsProgressComplete;
                task.Description = tp.Key.Description;
                task.ResourceCode = tp.Key.ResourceCode;
                task.ResourceName = tp.Key.ResourceName;
                task.MouldBarCode = tp.Key.MouldBarCode;
                task.IsCombination = tp.Key.IsCombination;
                task.MouldCode = mouldCode;
                task.MouldName = mouldName;
                task.MainItemCode = mainItemCode;
                task.AttachItemCode = attachItemCode;
                task.CombinedOrderCode = tp.Key.CombinedOrderCode;
                var taskViewModel = tp.ToList();
                //生成明细
                foreach (var item in taskViewModel)
                {
                    var finishedAmount = Convert.ToDouble(item.FinishedAmount ?? 0);
                    var detail = CreateProductionTaskDetail(task, item, finishedAmount);
                    task.AddDetail(detail);
                }

                //如果是组合工单，则将主品设置为启动工序
                if (task.IsCombination)
                {
                    // For a combined task, the detail unit quantities are replaced with the rates
                    // of the task's combined item, looked up by CombinedItemId (0 when null).
                    var itemIdList = new List<double>() { tp.Key.CombinedItemId ?? 0 };
                    var combineItemRateInfoList = AppRuntime.Service.Resolve<ICombinedItem>().GetCombinedItemRateInfos(itemIdList);
                    // comItemDic maps each combined item id to a map from component item id to
                    // unit quantity. The inner ToDictionary throws if the rate infos list the same
                    // component twice for one combined item.
                    var comItemDic = combineItemRateInfoList.GroupBy(p => p.CombinedItemID).ToDictionary(p => p.Key, p => p.ToDictionary(q => q.ItemId, q => q.UnitQty));
                    task.Details.ForEach(x =>
                      {
                          // IsMainItem is cleared on every detail before one is chosen again.
                          // CombinedItemId changes only when rate info exists for the combined
                          // item, and UnitQTY changes only when that info also covers the detail's
                          // own item; otherwise the value copied from the view row stays.
                          x.IsMainItem = false;
                          if (comItemDic.ContainsKey(tp.Key.CombinedItemId ?? 0))
                          {
                              x.CombinedItemId = tp.Key.CombinedItemId ?? 0;
                              if (comItemDic[tp.Key.CombinedItemId ?? 0].ContainsKey(x.ItemID))
                                  x.UnitQTY = comItemDic[tp.Key.CombinedItemId ?? 0][x.ItemID];
                          }
                      });
                    // The detail with the smallest PlanAmount becomes the main item. With details
                    // of 300 and 120 the 120 one is chosen, and on a tie the first in list order
                    // wins because OrderBy is stable. A group always holds at least one row, so a
                    // detail exists here.
                    var dInfo = task.Details.OrderBy(p => p.PlanAmount).FirstOrDefault();
                    dInfo.IsMainItem = true;

                }

                //生成子资源明细
                GeneratePlanTaskSubRes(task, dicSubRes);
                resultList.Add(task);
            }
            return resultList;

        }

        /// <summary>
        /// 取得与时间范围 [from, to] 有交集的任务视图；resIdList 不为空时只取这些资源上的任务。
        /// </summary>
        public virtual EntityList<TaskPlanViewModel> GetTaskPlanViewModel(DateTime from, DateTime to, List<double> resIdList)
        {
            // A null or empty resource list means no resource filter. The window test keeps any
            // task that overlaps [from, to], bounds included: with a window from 09:00 to 12:00, a
            // task from 08:00 to 09:00 is included, but one ending at 08:59 is not.
            if (resIdList == null || resIdList.Count == 0)
            {
                return this.Query<TaskPlanViewModel>().Where(p => p.EndTime >= from && p.StartTime <= to).ToList();
            }
            // Duplicate resource ids are removed before the resource-filtered query, which filters
            // by the list passed to the delegate.
            return resIdList.Distinct().ToList().SplitContains<TaskPlanViewModel, double>(tempList =>
                this.Query<TaskPlanViewModel>().Where(p => p.EndTime >= from && p.StartTime <= to && tempList.Contains(p.ResourceId)).ToList());
        }

        /// <summary>
        /// 主要用于取得工单的方法:PlanTaskAutoModify.aspx
        /// </summary>
        /// <param name="detailId"></param>
        /// <returns>生产任务试图</returns>
        public virtual TaskPlanViewModel GetTaskPlanViewModel(string detailId)
        {
            var query = this.Query<TaskPlanViewModel>();
            query.Where(x => detailId == x.Did);
            return query.FirstOrDefault();
        }

        #region 子资源信息的相关

        /// <summary>
        /// 生成任务计划的子资源
        /// </summary>
        /// <param name="taskPlan"></param>
        /// <param name="dicSubRes"></param>
        protected virtual void GeneratePlanTaskSubRes(ProductionTask taskPlan, Dictionary<string, List<PlanTaskSubResInfo>> dicSubRes)
        {
            // The sub-resource map is keyed by task id. A task without entries gets no
            // sub-resources but is still marked View.
            List<PlanTaskSubResInfo> planSubResList = null;
            if (dicSubRes.TryGetValue(taskPlan.ID, out planSubResList))
            {

                var taskSubRes = CreateProductionTaskSubRes(taskPlan.ID, planSubResList);
                taskPlan.AddRangeSubRes(taskSubRes);
            }
            // View is the operate type SaveSchedulingSolution treats as unchanged. A loaded task
            // is therefore written only after its own type, or the type of one of its details or
            // sub-resources, changes to Add or Update.
            taskPlan.SetOperateType(DBOperateType.View);
        }

        /// <summary>
        /// 建生生产任务明细
        /// </summary>
        /// <param name="task"></param>
        /// <param name="taskPlan"></param>
        /// <param name="finishedAmount"></param>
        /// <returns></returns>
        protected virtual ProductionTaskDetail CreateProductionTaskDetail(ProductionTask task, TaskPlanViewModel taskPlan, double finishedAmount)
        {
            // One view row becomes one detail: the detail ID comes from the row's Id, and
            // TaskPlanID comes from its PlanTaskId.
            var taskDetail = new ProductionTaskDetail();
            taskDetail.ID = taskPlan.Id;
            taskDetail.TaskPlanID = taskPlan.PlanTaskId;
            taskDetail.ProcessTechOrderID = taskPlan.ProcessTechTaskId;
            taskDetail.NextProceTechOrderID = taskPlan.NextProceTechTaskId;
            taskDetail.ProductRelation = taskPlan.ProductRelation;
            taskDetail.PlanAmount = taskPlan.PlanAmount;
            taskDetail.SAM = taskPlan.SAM;
            taskDetail.Eff = taskPlan.Eff;
            taskDetail.UnitQTY = Convert.ToDouble(taskPlan.UnitQty);
            taskDetail.IsMainItem = taskPlan.IsMainItem;
            taskDetail.RequireDelivery = taskPlan.RequireDelivery;
            taskDetail.PromiseDelivery = taskPlan.PromiseDelivery;
            // Null foreign values get fixed defaults: FactoryID -1, CustomerId 0,
            // ProcessTechItemId 0 and, further down, ResourceGroupId 0.
            taskDetail.FactoryID = taskPlan.FactoryId ?? -1;
            taskDetail.OrderType = taskPlan.OrderType;
            // Combined item id and specification are copied only for combined tasks; other details
            // keep the defaults of a new ProductionTaskDetail.
            if (task.IsCombination == true)
            {
                taskDetail.CombinedItemId = taskPlan.CombinedItemId ?? 0;
                taskDetail.ComSpecificationModel = taskPlan.ComSpecificationModel;
            }
            taskDetail.ProductOrderID = taskPlan.ProductOrderId;
            taskDetail.ProductOrderCode = taskPlan.ProductOrderCode;
            taskDetail.SaleNo = taskPlan.SaleNo;
            taskDetail.Priority = taskPlan.Priority;
            taskDetail.CustomerId = taskPlan.CustomerId ?? 0;
            taskDetail.ModelId = taskPlan.ModelId;
            taskDetail.ProcessTechOrderCode = taskPlan.ProcessTechTaskCode;
            taskDetail.FinishedAmount = finishedAmount;
            taskDetail.ProcessTechItemId = taskPlan.ProcessTechItemId ?? 0;
            taskDetail.ProcessTechItemCode = taskPlan.ProcessTechItemCode;
            taskDetail.ProcessTechItemName = taskPlan.ProcessTechItemName;
            taskDetail.PTSpecificationModel = taskPlan.PtSpecificationModel;
            taskDetail.ItemID = taskPlan.ItemId;
            taskDetail.ItemCode = taskPlan.ItemCode;
            taskDetail.ItemName = taskPlan.ItemName;
            taskDetail.ItemExtPropName = taskPlan.ItemExtPropName;
            taskDetail.TechParamCategory = taskPlan.TechParamCategory;
            taskDetail.InsertProperties = taskPlan.InsertProperties;
            taskDetail.PoSpecificationModel = taskPlan.SpecificationModel;
            taskDetail.TransferBatch = taskPlan.TransferBatch;
            taskDetail.TransportTime = taskPlan.TransportTime;
            taskDetail.AlgorithmMarking = taskPlan.AlgorithmMarking;
            taskDetail.ProcessTechTypeId = taskPlan.ProcessTechTypeId;
            taskDetail.ProcessTechID = taskPlan.ProcessTechId;
            taskDetail.ProcessTechCode = taskPlan.ProcessTechCode;
            taskDetail.ProcessTechName = taskPlan.ProcessTechName;
            taskDetail.TopOrderId = taskPlan.TopOrderId;
            taskDetail.IsStartNode = taskPlan.IsStartNode;
            taskDetail.IsEndNode = taskPlan.IsEndNode;
            taskDetail.MergeOrderAttr = taskPlan.MergeOrderAttr;
            taskDetail.ProcessTechRouteId = taskPlan.ProcessTechRouteId;
            taskDetail.RawMaterialDate = taskPlan.RawMaterialDate;
            taskDetail.PlanRawMaterialDate = taskPlan.PlanRawMaterialDate;
            taskDetail.CruxCompleteDate = taskPlan.CruxCompleteDate;

            //增加工单
            taskDetail.ResourceGroupId = taskPlan.ResourceGroupId ?? 0d;
            taskDetail.WorkOrder = taskPlan.WorkOrder;
            taskDetail.CombinedWrokCode = taskPlan.CombinedWrokCode;
            taskDetail.WorkOrderType = taskPlan.WorkOrderType;
            taskDetail.CriticalEventFlowId = taskPlan.CriticalEventFlowId;
            taskDetail.ReleaseStartTime = taskPlan.ReleaseStartTime;
            taskDetail.ReleaseEndTime = taskPlan.ReleaseEndTime;
            taskDetail.OrderQty = taskPlan.OrderQty;
            taskDetail.BatchRatio = taskPlan.BatchRatio;
            //结束批量的计算
            if (taskDetail.TransferBatch > 0)
            {
                // The final transfer batch is worked out here: batch is the number of full
                // batches, and endBatch is the remainder rounded up. With PlanAmount 250 and
                // TransferBatch 100, batch is 2 and endBatch is 50, so EndTransferBatch is 50 /
                // BatchRatio. With PlanAmount 200 the remainder is 0, so the full 100 / BatchRatio
                // is used. With PlanAmount 80, batch is 0 and EndTransferBatch is 0. A
                // TransferBatch of 0 or less skips this step.
                var batch = (int)Math.Floor(taskDetail.PlanAmount / taskDetail.TransferBatch);
                var endBatch = Convert.ToInt32(Math.Ceiling(taskDetail.PlanAmount - (taskDetail.TransferBatch * batch)));
                if (batch == 0)
                    taskDetail.EndTransferBatch = 0;
                else if (endBatch == 0)
                    taskDetail.EndTransferBatch = taskDetail.TransferBatch / taskDetail.BatchRatio;
                else
                    taskDetail.EndTransferBatch = endBatch / taskDetail.BatchRatio;
            }


            return taskDetail;
        }

        /// <summary>
        /// 根据具体计划任务生成子资源
        /// </summary>
        /// <param name="taskPlanId"></param>
        /// <param name="subResList"></param>
        /// <returns></returns>
        protected virtual List<ProductionTaskSubRes> CreateProductionTaskSubRes(string taskPlanId, List<PlanTaskSubResInfo> subResList)
        {
            // One ProductionTaskSubRes is created per info row, tied to the given task id and
            // marked View, so it is saved only if it is later changed.
            var retResult = new List<ProductionTaskSubRes>();
            for (var i = 0; i < subResList.Count; i++)
            {
                var task = new ProductionTaskSubRes();
                task.ID = subResList[i].Id;
                task.TaskPlanID = taskPlanId;
                task.SubResId = subResList[i].SubResourceId;
                task.SubResBarId = subResList[i].SubResourceBarId;
                task.OperateType = DBOperateType.View;
                task.State = subResList[i].State;
                retResult.Add(task);
            }
            return retResult;
        }
        #endregion

        /// <summary>
        /// 生成生产任务处理程序
        /// </summary>
        /// <param name="unPTOrderList">未生成任务的工工单</param>
        /// <param name="sim">排程数据</param>
        /// <returns>返回生产任务集合，及执行状态</returns>
        [IgnoreProxy]
        public virtual PlanTaskResponse GeneratePlanTask(List<UnProcessTechOrderViewModel> unPTOrderList, Simulation sim)
        {
            var subResourceController = AppRuntime.Service.Resolve<SubResourceController>();
            var result = new PlanTaskResponse();
            // Every order is set to Success before generation starts.
            unPTOrderList.ForEach(p => p.GenerateStatus = GenerateStatus.Success);
            // Resource group ids are collected from all orders that have one, not just mould
            // orders.
            var resGroupIdList = unPTOrderList.Where(p => p.ResourceGroupId.HasValue).Select(p => p.ResourceGroupId.Value).Distinct().ToList();

            //模具任务
            var unPTOrderListMould = unPTOrderList.Where(p => p.AlgorithmMarking == AlgorithmMarking.Mould).ToList();
            var itemIdList = unPTOrderListMould.Select(p => p.ItemId).ToList();
            itemIdList.AddRange(unPTOrderListMould.Select(p => p.CaculateItemID).ToList());
            itemIdList = itemIdList.Distinct().ToList();
            var mouldViewModelList = subResourceController.GetActiveMould(itemIdList);
            //取得其它子资源(如：胎体)
            var subResourceBarList = subResourceController.GetActiveSubResourceBar(itemIdList);
            //模子对应成型产线的集合
            var mouldResourceList = subResourceController.GetActiveMouldResource(itemIdList);
            //资源群组的详细
            var resourceGroupDetailList = AppRuntime.Service.Resolve<ResourceGroupController>()
                .GetResourceGroupDetailList(resGroupIdList);


            //生成生产任务
            var productTaskGenerateHandle = new ProductTaskGenerateHandle
            {
                SubResourceBarList = subResourceBarList.ToList(),
                MouldViewModelList = mouldViewModelList.ToList(),
                MouldResourceList = mouldResourceList.ToList(),
                ResGroupDetailList = resourceGroupDetailList.ToList(),
                Sim = sim
            };
            result.UnPTOrderViewModelList.AddRange(unPTOrderList);
            // The handler works from the mould, sub-resource bar, mould-resource and
            // resource-group lists loaded above and from the simulation, and the tasks it returns
            // follow the input orders in the response.
            result.ProductionTaskList.AddRange(productTaskGenerateHandle.GenerateProductTask(unPTOrderList));
            return result;
        }

        #region 生成任务计划对象编码

        /// <summary>
        /// 生成任务Id
        /// </summary>
        [IgnoreProxy]
        public virtual string GeneratePlanTaskId()
        {
            // A PlanTask is created just to call GenerateId, and only its Id is returned; the
            // entity is not saved.
            var planTask = new PlanTask();
            planTask.GenerateId();
            return planTask.Id;
        }

        /// <summary>
        /// 生成任务明细Id
        /// </summary>
        [IgnoreProxy]
        public virtual string GeneratePlanTaskDetailId()
        {
            // Detail ids are produced the same way, from a PlanTaskDetail that is not saved.
            var planTaskDetail = new PlanTaskDetail();
            planTaskDetail.GenerateId();
            return planTaskDetail.Id;
        }

        #endregion

        /// <summary>
        /// 保存排产方案
        /// </summary>
        /// <param name="schedulingSolution"></param>
        public virtual void SaveSchedulingSolution(SchedulingSolution schedulingSolution)
        {

            var inList = schedulingSolution.ProductionTaskList;

            // Tasks to write are those marked Add or Update, plus tasks not being deleted that
            // have an added or updated detail or sub-resource. A View task with one updated detail
            // is therefore written too.
            var updateTaskList =
                inList.Where(
                    p => p.OperateType == DBOperateType.Update || p.OperateType == DBOperateType.Add ||
                         (p.OperateType != DBOperateType.Delete && (
                            p.Details.Any(b => b.OperateType == DBOperateType.Update || b.OperateType == DBOperateType.Add) ||
                            p.SubResList.Any(b => b.OperateType == DBOperateType.Update || b.OperateType == DBOperateType.Add)

                        ))).ToList();
            // Each deleted task contributes its id to the task and sub-resource lists, its Code to
            // the MRP priority list, and all its detail ids to the detail list.
            var delPlanTaskIdList = inList.Where(p => p.OperateType == DBOperateType.Delete).Select(p => p.ID).ToList();
            var delPlanTaskDetailIdList = new List<string>();
            var delSubResTaskIdList = new List<string>();
            var delPlanCodeList = new List<string>();
            inList.Where(p => p.OperateType == DBOperateType.Delete).ForEach(p =>
              {
                  delPlanTaskDetailIdList.AddRange(p.Details.Select(q => q.ID).ToList());
                  delSubResTaskIdList.Add(p.ID);
                  delPlanCodeList.Add(p.Code);
              });
            // For tasks that stay, only details marked Delete are removed. Their sub-resource rows
            // are cleared when the list is empty or any entry is not View, because UpdatePlanTask
            // then rewrites every current entry; an unchanged list keeps its rows.
            inList.Where(p => p.OperateType != DBOperateType.Delete).ForEach(p =>
              {
                  p.Details.Where(q => q.OperateType == DBOperateType.Delete).ForEach(
                      q => delPlanTaskDetailIdList.Add(q.ID));
                  if (p.SubResList.Count == 0 || p.SubResList.Any(q => q.OperateType != DBOperateType.View))
                      delSubResTaskIdList.Add(p.ID);
              });

            // A detail id can be gathered twice, for example a Delete-marked detail of a deleted
            // task, so the list is de-duplicated.
            delPlanTaskDetailIdList = delPlanTaskDetailIdList.Distinct().ToList();

            // All deletes and writes below share one transaction scope, which is committed by
            // tran.Complete at the end; an exception thrown earlier skips that call.
            using (var tran = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName))
            {
                #region 对数据进行删除
                //删除排产效率值
                if (schedulingSolution.ManualEfficientList.Count > 0)
                {
                    // Manual efficiencies in the solution are deleted first and reinserted further
                    // down, so an edited value replaces the stored row instead of being added
                    // beside it.
                    DeleteManualEfficient(schedulingSolution.ManualEfficientList);
                }
                //删除特殊工时
                if (schedulingSolution.DelSpecialTimeList.Count > 0)
                {
                    DeleteSpecialTime(schedulingSolution.DelSpecialTimeList);
                }
                //删除班表列表;
                if (delPlanTaskIdList.Count > 0)
                {
                    // Rows keyed by the removed tasks' ids are deleted before the tasks
                    // themselves, in this order: daily schedules and manual efficiencies,
                    // sub-resource rows, MRP priority assignments by plan code, detail BOMs and
                    // details, and finally the plan tasks.
                    delPlanTaskIdList.SplitDataExecute(tempDataList =>
                    {
                        //删除班表列表
                        DB.Delete<CYVIVO.APS.Scheduling.DailySchedules.DailySchedule>().Where(p => tempDataList.Contains(p.PlanTaskId)).Execute();
                        //删除排产效率值
                        DB.Delete<CYVIVO.APS.Scheduling.ManualEfficients.ManualEfficient>().Where(p => tempDataList.Contains(p.PlanTaskId)).Execute();

                    }, 1000);
                }
                //删除子资源任务
                if (delSubResTaskIdList.Count > 0)
                {
                    delSubResTaskIdList.SplitDataExecute(tempDataList =>
                    {
                        //删除子资源任务
                        DB.Delete<CYVIVO.APS.Scheduling.PlanTasks.PlanTaskSubRes>().Where(p => tempDataList.Contains(p.PlanTaskId)).Execute();

                    }, 1000);
                }
                //删除MRP优先分派
                if (delPlanCodeList.Count > 0)
                {
                    delPlanCodeList.SplitDataExecute(tempDataList =>
                    {
                        //删除MRP优先分派
                        DB.Delete<CYVIVO.APS.Kitting.MrpPriorAssigns.MrpPriorAssign>().Where(p => tempDataList.Contains(p.PlanCode)).Execute();

                    }, 1000);
                }

                //删除生产任务计划明细
                if (delPlanTaskDetailIdList.Count > 0)
                {
                    delPlanTaskDetailIdList.SplitDataExecute(tempDataList =>
                    {
                        //BOM列表
                        DB.Delete<PlanTaskDetailBom>().Where(p => tempDataList.Contains(p.PlanTaskDetailId)).Execute();
                        //删除任务计划明细
                        DB.Delete<PlanTaskDetail>().Where(p => tempDataList.Contains(p.Id)).Execute();

                    }, 1000);
                }
                //删除生产任务计划
                if (delPlanTaskIdList.Count > 0)
                {
                    delPlanTaskIdList.SplitDataExecute(tempDataList =>
                    {
                        DB.Delete<PlanTask>().Where(p => tempDataList.Contains(p.Id)).Execute();
                    }, 1000);
                    //修改手工效率，监听事件.
                    schedulingSolution.ManualEfficientList.Where(p => delPlanTaskIdList.Contains(p.PlanTaskId)).ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
                }
                #endregion

                #region 修改或新增任务
                if (updateTaskList.Count > 0)
                {
                    // UpdatePlanTask runs after the deletes, so the sub-resource rows cleared
                    // above are written again from the current lists.
                    UpdatePlanTask(updateTaskList);
                }
                //插入特殊工时
                if (schedulingSolution.NewSpecialTimeList.Count > 0)
                {
                    InsertSpecialTime(schedulingSolution.NewSpecialTimeList);
                }
                //插入排产效率值
                if (schedulingSolution.ManualEfficientList.Count > 0)
                {
                    InsertManualEfficient(schedulingSolution.ManualEfficientList);
                }
                #endregion
                #region 更改工艺路线工序的状态
                // 有修改的部分
                if (delPlanTaskIdList.Count > 0 || delPlanTaskDetailIdList.Count > 0 || updateTaskList.Count > 0)
                {
                    // The ids of the written tasks and the unique process tech order ids of their
                    // details go to UpdateProcessTechOrderState. This step also runs when only
                    // deletions happened, and then both lists are empty.
                    var processTechFlowIdList = updateTaskList.Select(p => p.ID).ToList();
                    //一区分且收集唯一值
                    var processTechOrderList = updateTaskList.SelectMany(p => p.Details.Select(a => a.ProcessTechOrderID))
                      .Distinct().ToList();
                    //在生成生产任务的时候修改工艺路线上工序的状态
                    AppRuntime.Service.Resolve<PlanTaskController>().UpdateProcessTechOrderState(processTechFlowIdList, processTechOrderList);
                }
                #endregion
                #region 替工调整变更历史
                // Change causes are saved only when the list exists and has entries.
                if (schedulingSolution.PlanTaskCauses != null && schedulingSolution.PlanTaskCauses.Count > 0)
                    RepositoryFactory.Save(schedulingSolution.PlanTaskCauses);
                #endregion
                // Nothing above is committed until this call.
                tran.Complete();
            }
        }

        /// <summary>
        /// 删除手工效率
        /// </summary>
        /// <param name="manualEfficientList"></param>
        private void DeleteManualEfficient(List<ManualEfficient> manualEfficientList)
        {
            // Deletion is done per resource: for each WipResourceId, only rows that match both
            // that resource and one of its plan task ids are removed. A row for the same task on
            // another resource is kept unless that pair is listed too.
            var resGroup = manualEfficientList.Select(p => p.WipResourceId).Distinct().ToList();
            foreach (var resId in resGroup)
            {
                var planIdList = manualEfficientList.Where(p => p.WipResourceId == resId).Select(p => p.PlanTaskId).Distinct().ToList();
                planIdList.SplitDataExecute(tempDataList =>
                {
                    //删除手工效率
                    DB.Delete<ManualEfficient>().Where(p => tempDataList.Contains(p.PlanTaskId) && p.WipResourceId == resId).Execute();

                }, 1000);
            }

        }

        /// <summary>
        /// 删除特殊工时
        /// </summary>
        /// <param name="specialTimeList"></param>
        private void DeleteSpecialTime(Dictionary<double, List<DateTime>> specialTimeList)
        {
            var delTimeList = new List<DateTime>();
            // All dates are flattened and de-duplicated, and each date is then deleted for the
            // resources that list it. For example, {5: [d1, d2], 7: [d1]} deletes d1 for resources
            // 5 and 7, and d2 for resource 5 only.
            specialTimeList.ForEach(p => p.Value.ForEach(q => { delTimeList.Add(q); }));
            delTimeList = delTimeList.Distinct().ToList();
            foreach (var delTime in delTimeList)
            {
                var resIdList = specialTimeList.Where(p => p.Value.Contains(delTime)).Select(p => p.Key).Distinct().ToList();
                resIdList.SplitDataExecute(tempDataList =>
                {
                    DB.Delete<CYVIVO.APS.Common.SpecialTimes.SpecialTime>().Where(p => p.SpecialDate == delTime && tempDataList.Contains(p.WipResourceId)).Execute();
                }, 1000);
            }

        }

        /// <summary>
        /// 新增特殊工时
        /// </summary>
        /// <param name="specialTimeList"></param>
        private void InsertSpecialTime(List<CYVIVO.APS.Common.SpecialTimes.SpecialTime> specialTimeList)
        {
            var entityList = new EntityList<CYVIVO.APS.Common.SpecialTimes.SpecialTime>();
            entityList.AddRange(specialTimeList);
            // Entries are forced to New so BatchInsertSave inserts them, then set to Unchanged so
            // a later save of the same objects does not insert them again.
            entityList.ForEach(p => p.PersistenceStatus = PersistenceStatus.New);
            var controller = AppRuntime.Service.Resolve<CommonController>();
            controller.BatchInsertSave(entityList, true);
            entityList.ForEach(p => p.PersistenceStatus = PersistenceStatus.Unchanged);
        }

        /// <summary>
        /// 新增手工效率值
        /// </summary>
        /// <param name="manualEfficientList"></param>
        private void InsertManualEfficient(List<ManualEfficient> manualEfficientList)
        {
            var entityList = new EntityList<ManualEfficient>();
            // Only New or Modified efficiencies are inserted. Modified ones were deleted earlier
            // in SaveSchedulingSolution, so they go in as New rows rather than as updates.
            entityList.AddRange(manualEfficientList.Where(p => p.PersistenceStatus == PersistenceStatus.New || p.PersistenceStatus == PersistenceStatus.Modified).ToList());
            entityList.ForEach(p => p.PersistenceStatus = PersistenceStatus.New);
            var controller = AppRuntime.Service.Resolve<CommonController>();
            controller.BatchInsertSave(entityList, true);
            entityList.ForEach(p => p.PersistenceStatus = PersistenceStatus.Unchanged);
        }

        /// <summary>
        /// 更新计划明细
        /// </summary>
        /// <param name="productionTaskList"></param>
        public virtual void UpdatePlanTask(List<ProductionTaskInfo> productionTaskList)
        {
            // Stored rows for all listed tasks are loaded first and indexed by id, so each
            // incoming entry either updates a loaded row or creates a new one.
            var planTaskIdList = productionTaskList.Select(p => p.ID).ToList();
            //取得相关的数据
            var planTaskList = new List<PlanTask>();
            var detailList = new List<PlanTaskDetail>();
            var subResList = new List<PlanTaskSubRes>();
            GetPlanRelData(planTaskIdList, planTaskList, detailList, subResList);

            // These dictionaries need unique ids; duplicate rows from the loaders would make
            // ToDictionary throw.
            var dicplan = planTaskList.ToDictionary(p => p.Id);
            var dicDetail = detailList.ToDictionary(p => p.Id);
            var dicSubRes = subResList.ToDictionary(p => p.Id);

            foreach (var item in productionTaskList)
            {
                PlanTask ptask;
                // A task with no stored row is created and filled whatever its OperateType. A
                // stored task is refilled only when marked Update, so a View task that is here
                // only for its details keeps its stored fields.
                if (!dicplan.TryGetValue(item.ID, out ptask))
                {
                    ptask = new PlanTask { Id = item.ID };
                    SetPlanTask(ptask, item);
                    planTaskList.Add(ptask);
                    dicplan.Add(item.ID, ptask);
                }
                else if (item.OperateType == DBOperateType.Update)
                {
                    SetPlanTask(ptask, item);
                }
                // Only added or updated details are touched. A new detail row takes PlanTaskId
                // from its task, while an existing row keeps the PlanTaskId it already has.
                var itemDetail = item.Details.Where(p => p.OperateType == DBOperateType.Update || p.OperateType == DBOperateType.Add).ToList();
                foreach (var detailInfo in itemDetail)
                {
                    PlanTaskDetail pdetail;
                    if (!dicDetail.TryGetValue(detailInfo.ID, out pdetail))
                    {
                        pdetail = new PlanTaskDetail { Id = detailInfo.ID, PlanTaskId = ptask.Id };
                        detailList.Add(pdetail);
                        dicDetail.Add(detailInfo.ID, pdetail);
                    }
                    SetPlanTaskDetail(pdetail, detailInfo);
                }
                // Sub-resources are written as a whole list when any entry is not View, matching
                // the rows SaveSchedulingSolution cleared for such tasks.
                if (item.SubResList.Any(p => p.OperateType != DBOperateType.View))
                {
                    foreach (var subResInfo in item.SubResList)
                    {
                        PlanTaskSubRes subres;
                        if (!dicSubRes.TryGetValue(subResInfo.ID, out subres))
                        {
                            subres = new PlanTaskSubRes { Id = subResInfo.ID, PlanTaskId = ptask.Id };
                            subResList.Add(subres);
                            dicSubRes.Add(subResInfo.ID, subres);
                        }
                        SetPlanTaskSubRes(subres, subResInfo);
                    }
                }
            }
            // Tasks, details and sub-resources are saved in that order, and each list passed to
            // RepositoryFactory.Save holds both the loaded and the newly created entities.
            var eplanTaskList = new EntityList<PlanTask>();
            var eDetailList = new EntityList<PlanTaskDetail>();
            var eSubResList = new EntityList<PlanTaskSubRes>();
            eplanTaskList.AddRange(planTaskList);
            eDetailList.AddRange(detailList);
            eSubResList.AddRange(subResList);
            RepositoryFactory.Save(eplanTaskList);
            RepositoryFactory.Save(eDetailList);
            RepositoryFactory.Save(eSubResList);
        }

        /// <summary>
        /// 取得需要修改的已编排好生产任务的数据
        ///  PA-20150512-10任务新增修改逻辑调整
        /// </summary>
        /// <param name="planTaskIdList"></param>
        /// <param name="planTaskList"></param>
        /// <param name="detailList"></param>
        /// <param name="subResList"></param>
        protected virtual void GetPlanRelData(List<string> planTaskIdList, List<PlanTask> planTaskList,
            List<PlanTaskDetail> detailList, List<PlanTaskSubRes> subResList)
        {
            var planTaskCtrl = AppRuntime.Service.Resolve<PlanTaskController>();
            var threadList = new List<Thread>();
            // Tasks, details and sub-resources are loaded at the same time on three threads. Each
            // thread appends only to its own list, and the Join below waits for all three, so the
            // caller sees filled lists when this method returns.
            for (var i = 0; i < 3; i++)
            {
                Action action;
                if (i == 0)
                    action = () =>
                    {
                        var planDataList = planTaskCtrl.GetPlanTasksById(planTaskIdList);
                        planTaskList.AddRange(planDataList);
                    };
                else if (i == 1)
                    action = () =>
                    {
                        var detailDataList = planTaskCtrl.GetPlanTaskDetailsById(planTaskIdList);
                        detailList.AddRange(detailDataList);
                    };
                else
                    action = () =>
                    {
                        var subResDataList = planTaskCtrl.GetPlanTaskSubResById(planTaskIdList);
                        subResList.AddRange(subResDataList);
                    };
                action = AsyncHelper.WithCurrentThreadContext(action);
                var thread = new Thread(action.Invoke);
                threadList.Add(thread);
                thread.Start();
            }
            // Without this wait, UpdatePlanTask could index the lists before the loaders finished.
            threadList.ForEach(p => p.Join());
            threadList.Clear();
        }

        #region 相关内容的数据的封装
        /// <summary>
        /// 创建任务计划
        /// </summary>
        /// <returns></returns>
        public virtual void SetPlanTask(PlanTask planTask, ProductionTaskInfo productionTask)
        {
            // Schedule fields are copied onto the stored task: ResourceID maps to ResourceId, the
            // mould ids go through GetNullId, and the update stamp takes the current identity and
            // local time.
            planTask.PlanNo = productionTask.PlanNo;
            planTask.StartTime = productionTask.StartTime;
            planTask.ProductionStartTime = productionTask.ProductionStartTime;
            planTask.FrontSetTimeValue = productionTask.FrontSetTimeValue;
            planTask.ProductionEndTime = productionTask.ProductionEndTime;
            planTask.BehindSetTimeValue = productionTask.BehindSetTimeValue;
            planTask.EndTime = productionTask.EndTime;
            planTask.Duration = productionTask.Duration;
            planTask.IsLocked = productionTask.IsLocked;
            planTask.IsAlert = productionTask.IsAlert;
            planTask.Description = productionTask.Description;
            planTask.IsSameMode = productionTask.IsSameMode;
            planTask.IsProgressComplete = productionTask.IsProgressComplete;
            planTask.Status = productionTask.Status;
            planTask.IsCombination = productionTask.IsCombination;
            planTask.ResourceId = productionTask.ResourceID;
            planTask.IsCombination = productionTask.IsCombination;
            planTask.SubResStrategysId = productionTask.SubResStrategysId;
            // Ids that loading folded from null to 0 are stored back as null.
            planTask.MouldBarId = GetNullId(productionTask.MouldBarId);
            planTask.MouldMainItemId = GetNullId(productionTask.MouldMainItemId);
            planTask.MouldId = GetNullId(productionTask.MouldId);
            planTask.UpdateBy = AppRuntime.IdentityId;
            planTask.UpdateDate = DateTime.Now;
        }

        /// <summary>
        /// 生成明细BOM 信息
        /// </summary>
        /// <param name="productionTaskBomDetails"></param>
        /// <returns></returns>
        public virtual EntityList<PlanTaskDetailBom> GetPlanTaskDetailBoms(List<ProductionTaskBomDetail> productionTaskBomDetails)
        {
            // Null or empty input gives an empty list. Each entry gets a new id and copies
            // RequireQty into both MatchingQty and RequireQty.
            var planTaskDetailBoms = new EntityList<PlanTaskDetailBom>();
            if (productionTaskBomDetails != null && productionTaskBomDetails.Count > 0)
            {
                foreach (var task in productionTaskBomDetails)
                {
                    var taskBom = new PlanTaskDetailBom();
                    taskBom.GenerateId();
                    taskBom.ItemId = task.ItemId;
                    taskBom.MatchingQty = task.RequireQty;
                    taskBom.UnitQty = task.UnitQty;
                    taskBom.RequireQty = task.RequireQty;
                    taskBom.ProcessTechOrderId = task.ProcessTechOrderId;
                    taskBom.LossRate = task.LossRate;
                    taskBom.PlanTaskDetailId = task.PlanTaskDetailId;
                    taskBom.ItemExtProp = task.ItemExtProp;
                    taskBom.ItemExtPropName = task.ItemExtPropName;
                    planTaskDetailBoms.Add(taskBom);
                }
            }
            return planTaskDetailBoms;
        }

        /// <summary>
        /// 明细的相关内容
        /// </summary>
        /// <param name="planTaskDetail"></param>
        /// <param name="productionTaskDetail"></param>
        /// <returns></returns>
        public virtual void SetPlanTaskDetail(PlanTaskDetail planTaskDetail, ProductionTaskDetailInfo productionTaskDetail)
        {
            // The stored plan amount is taken from StdPlanAmount, not from PlanAmount, and numeric
            // fields are converted to decimal for storage.
            planTaskDetail.PlanAmount = Convert.ToDecimal(productionTaskDetail.StdPlanAmount);
            planTaskDetail.SAM = Convert.ToDecimal(productionTaskDetail.SAM);
            planTaskDetail.Eff = Convert.ToDecimal(productionTaskDetail.Eff);
            planTaskDetail.UnitQty = Convert.ToDecimal(productionTaskDetail.UnitQTY);
            planTaskDetail.IsMainItem = productionTaskDetail.IsMainItem;
            planTaskDetail.ProcessTechTaskId = productionTaskDetail.ProcessTechOrderID;
            planTaskDetail.WorkOrder = productionTaskDetail.WorkOrder;
            planTaskDetail.CombinedWrokCode = productionTaskDetail.CombinedWrokCode;
            planTaskDetail.CriticalEventFlowId = productionTaskDetail.CriticalEventFlowId;
            planTaskDetail.ReleaseStartTime = productionTaskDetail.ReleaseStartTime;
            planTaskDetail.ReleaseEndTime = productionTaskDetail.ReleaseEndTime;
            planTaskDetail.WorkOrderType = productionTaskDetail.WorkOrderType;
            planTaskDetail.OrderQty = productionTaskDetail.OrderQty;
            planTaskDetail.UpdateBy = AppRuntime.IdentityId;
            planTaskDetail.UpdateDate = DateTime.Now;
            planTaskDetail.PlanRawMaterialDate = productionTaskDetail.PlanRawMaterialDate;
        }

        /// <summary>
        /// 子资源的相关属性
        /// </summary>
        /// <param name="planTaskSubRes"></param>
        /// <param name="productionTaskSubRes"></param>
        /// <returns></returns>
        public virtual void SetPlanTaskSubRes(PlanTaskSubRes planTaskSubRes, ProductionTaskSubResInfo productionTaskSubRes)
        {
            // Only the sub-resource and bar ids are copied. Id and PlanTaskId are set when
            // UpdatePlanTask creates the row.
            planTaskSubRes.SubResourceId = productionTaskSubRes.SubResId;
            planTaskSubRes.SubResourceBarId = productionTaskSubRes.SubResBarId;
        }
        #endregion
        /// <summary>
        /// Ids of 0 or less become null and positive ids are kept: 0 and -1 give null, and 12 gives
        /// 12.
        /// </summary>
        private double? GetNullId(double id)
        {
            if (id <= 0)
            {
                return null;
            }
            else { return id; }
        }
    }
}
