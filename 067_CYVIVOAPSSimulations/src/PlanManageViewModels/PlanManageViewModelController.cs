/*
 * Manages production plan tasks from a plan list screen: listing and filtering them, deleting,
 * finishing, un-finishing, releasing and cancelling release, and saving new or edited plans built
 * from process tech orders. The status actions first widen the chosen ids to every task sharing a
 * PlanNo, load just those tasks into a Simulation, check quantities against preceding or following
 * processes through GetPresentProcessTechOrderIds, change status and call SaveChanged once.
 * SaveTasks instead builds PlanTask and PlanTaskDetail entities directly and writes them in one
 * transaction scope. While it works it keeps arranged quantity per process tech order in a
 * dictionary, which ValidQty updates as each model is handled. Most of the remaining methods are
 * read queries, several of which load ids with 1000 as the split size.
 */
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.Data;
using CYVIVO.APS.Common.Schedulings;
using System.Text;
using CYVIVO.APS.ProcessTechOrders;
using System.ComponentModel;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Resources.WipResources;
using CYVIVO.Domain.Validation;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.APS.WipResources;
using CYVIVO.Items;
using CYVIVO.APS.Simulations.PlanValidates;
using CYVIVO.APS.Simulations.PlanManageViewModels.Enums;
using CYVIVO.CSM.Customers;
using CYVIVO.APS.Simulations.PlanManageViewModels;
using System.Data;
using CYVIVO.CSM.Suppliers;
using ProcessTechTypeAlgorithmMarking = CYVIVO.Resources.ProcessTechTypes.AlgorithmMarking;

namespace CYVIVO.APS.Simulations.PlanManageViewModels
{
    /// <summary>
    /// Keeps no fields of its own; each action loads what it needs (a Simulation or query results)
    /// during the call, so nothing carries over between calls.
    /// </summary>
    public class PlanManageViewModelController : DomainController
    {

        /// <summary>
        /// 删除计划
        /// </summary>
        /// <param name="taskIds"></param>
        /// <returns></returns>
        public virtual String DeleteTasks(List<String> taskIds)
        {
            // A null or empty list, or one whose first id is null or empty, returns an empty
            // string without loading anything; ids after the first are not checked here.
            if (taskIds == null || taskIds.Count == 0 || string.IsNullOrEmpty(taskIds[0]))
                return "";

            StringBuilder resultBuilder = new StringBuilder();
            try
            {
                //获取同工单的计划
                taskIds = GetCombinedPlanTaskIds(taskIds);

                Simulation simulation = CreateSimulation(taskIds);

                // Only ids that the Simulation actually loaded become tasks here; ids missing from
                // DicAllProdTask are skipped without a message.
                var canDeleteTasks = simulation.DicAllProdTask.Where(x => taskIds.Contains(x.Key)).Select(x => x.Value);

                foreach (ProductionTask plan in canDeleteTasks)
                {
                    // Each task's result is appended: an empty string when it was removed, or the
                    // failure text from CanDeleteTask.
                    resultBuilder.Append(DeleteTask(plan, simulation));
                }

                // Saved once after the loop, so the tasks that passed stay removed even when
                // others in the same call failed.
                simulation.SaveChanged(true);


            }
            catch (Exception ex)
            {
                // Unlike UnFinishedTask and FinishedTask, the builder is not cleared, so messages
                // gathered before the exception stay in front of its text.
                resultBuilder.Append(ex.Message);
                return resultBuilder.ToString();
            }

            return resultBuilder.ToString();
        }


        /// <summary>
        /// 删除计划，如果有后工序删除后续工序
        /// </summary>
        /// <param name="task"></param>
        /// <param name="simulation"></param>
        /// <returns></returns>
        public virtual String DeleteTask(ProductionTask task, Simulation simulation)
        {
            // The same task is passed both as the task reported in messages and as the task being
            // checked; the recursion keeps the first argument, so every message names the task the
            // caller asked to delete.
            String msg = CanDeleteTask(task, task, simulation);

            if (msg.Length == 0)
            {
                // Removal runs only when no message came back, so a blocked Suggest post task
                // anywhere down the chain stops the whole chain from being deleted.
                msg = DoDeleteTask(task, simulation);
            }

            return msg;
        }

        /// <summary>
        /// 删掉计划
        /// </summary>
        /// <param name="task"></param>
        /// <param name="simulation"></param>
        /// <returns></returns>
        public virtual String DoDeleteTask(ProductionTask task, Simulation simulation)
        {
            // msg is never reassigned, so this returns an empty string in every case; failures are
            // reported only by CanDeleteTask.
            String msg = string.Empty;

            // The same Suggest filter is applied in CanDeleteTask, so every post task removed here
            // has also been checked there.
            List<ProductionTask> postTaskList = simulation.ProdTaskPool.GetAllPostpositionTasks(task);

            //只删除建议状态的后工序
            postTaskList = postTaskList.Where(p => p.Status == TaskPlanStatus.Suggest).ToList();

            //delete post task
            foreach (ProductionTask postTask in postTaskList)
            {
                // Recursion removes post tasks before the current task; if the pool returns B for
                // A and C for B, C is removed first, then B, then A.
                DoDeleteTask(postTask, simulation);
            }

            //delete current task
            simulation.ProdTaskPool.RemoveTask(task);

            return msg;
        }

        /// <summary>
        /// 是否能删除指定的计划
        /// 除了自己能删除之外，要同时可以删除后工序
        /// </summary>
        /// <param name="currentTask"></param>
        /// <param name="task">遍历到的当前工序</param>
        /// <returns></returns>
        public virtual String CanDeleteTask(ProductionTask currentTask, ProductionTask task, Simulation simulation)
        {
            StringBuilder msg = new StringBuilder();

            // Finished and Planned tasks block deletion; any other status, Suggest included,
            // passes this check. The message names the requested task and then the task that
            // blocked it, e.g. deleting P1 whose post task P2 is Planned reports that P1 failed
            // because P2 is Planned.
            if (task.Status == TaskPlanStatus.Finished || task.Status == TaskPlanStatus.Planned)
            {
                msg.Append("计划：" + currentTask.Code + "删除失败;" + task.Code + "状态为" + task.Status.ToLabel() + " \n");
                return msg.ToString();
            }

            // A locked task blocks deletion even when its status is Suggest.
            if (task.IsLocked)
            {
                msg.Append("计划：" + currentTask.Code + "删除失败;" + task.Code + "状态为锁定 \n");
                return msg.ToString();
            }
            if (msg.Length > 0)
            {
                return msg.ToString();
            }

            // Only Suggest post tasks are walked; a Planned or Finished post task does not block
            // deleting its predecessor, and DoDeleteTask leaves such tasks in place.
            List<ProductionTask> postTaskList = simulation.ProdTaskPool.GetAllPostpositionTasks(task);
            //只需要考虑建议状态的后工序
            postTaskList = postTaskList.Where(p => p.Status == TaskPlanStatus.Suggest).ToList();

            //check post task
            foreach (ProductionTask postTask in postTaskList)
            {
                // Recursive call keeps the originally requested task as currentTask; the first
                // non-empty result ends the walk, so at most one failure message is returned per
                // requested task.
                msg.Append(CanDeleteTask(currentTask, postTask, simulation));

                if (msg.Length > 0)
                {
                    return msg.ToString();
                }
            }

            return msg.ToString();
        }

        /// <summary>
        /// 取消完成
        /// </summary>
        /// <param name="taskIds"></param>
        /// <returns></returns>
        public virtual String UnFinishedTask(List<String> taskIds)
        {
            // Unlike DeleteTasks there is no early return for an empty list;
            // GetCombinedPlanTaskIds is called with whatever is passed.
            StringBuilder resultBuilder = new StringBuilder();
            try
            {
                taskIds = GetCombinedPlanTaskIds(taskIds);

                Simulation simulation = CreateSimulation(taskIds);

                // Tasks are sorted by PostOrderTotal ascending and materialised, so planNos and
                // the grouping below follow that order.
                var canDeleteTasks = simulation.DicAllProdTask.Where(x => taskIds.Contains(x.Key)).Select(x => x.Value);
                canDeleteTasks = canDeleteTasks.OrderBy(x => x.PostOrderTotal).ToList();

                // planNos holds the PlanNos still being un-finished in this call; a failed group
                // removes its PlanNos, so groups checked later count that group's finished tasks
                // as staying finished.
                List<string> planNos = canDeleteTasks.Select(t => t.PlanNo).ToList();

                // Groups by the first id in ProcessTechOrderIds, so each task needs at least one
                // id (First throws otherwise), and tasks of the same process tech order are
                // checked together.
                Dictionary<double, List<ProductionTask>> proTechOrderTasksDic = canDeleteTasks.GroupBy(p => p.ProcessTechOrderIds.First())
                    .ToDictionary(p => p.Key, p => p.ToList());

                // Finished quantity per process tech order from plans outside this call, which is
                // what remains finished after the un-finish.
                Dictionary<double, decimal> processTechOrderIdAndArrageQtyDic = GetPresentProcessTechOrderIds(proTechOrderTasksDic, new List<TaskPlanStatus>() { TaskPlanStatus.Finished });

                foreach (var item in proTechOrderTasksDic)
                {
                    // Post relations are read from the first task of the group only; the
                    // dictionary values are task collections, summed below.
                    var postpositionQty = item.Value.First().PostpositionRelationTasks.Values;

                    bool havePost = postpositionQty.Any();

                    if (havePost)
                    {
                        // post is the PlanAmount of finished post tasks that are not also being
                        // un-finished now; an order with no other finished plan gets selfqty 0.
                        // Example: 20 stays finished on this order and a finished post task has
                        // 50, so 20 < 50 and the group fails; if that post task were in this call,
                        // post would be 0 and the group passes.
                        double post = postpositionQty.Sum(p => p.Where(e => e.Status == TaskPlanStatus.Finished && !planNos.Contains(e.PlanNo)).Sum(e => e.PlanAmount));
                        if (!processTechOrderIdAndArrageQtyDic.TryGetValue(item.Key, out decimal selfqty))
                            selfqty = 0;
                        double curr = (double)selfqty;
                        if (curr < post)
                        {
                            String postpositionTasksStr = string.Join(",", item.Value.Select(p => p.PlanNo));
                            // A failed group adds its message and is skipped; the other groups are
                            // still processed and saved.
                            resultBuilder.Append("计划【{0}】取消完成后的完成数量小于后工序的完成数量，取消完成失败".L10nFormat(postpositionTasksStr));
                            foreach (var planNo in item.Value.Select(p => p.PlanNo))
                            {
                                planNos.Remove(planNo);
                            }
                            continue;
                        }
                    }


                    item.Value.ForEach(task =>
                    {
                        // Un-finished tasks go back to Planned, not Suggest; MarkChanged flags
                        // them for SaveChanged below.
                        task.Status = TaskPlanStatus.Planned;
                        task.MarkChanged();
                        resultBuilder.Append("计划【{0}】取消完成成功 \n".L10nFormat(task.PlanNo));
                    });
                }

                simulation.SaveChanged(true);


            }
            catch (Exception ex)
            {
                // On error the earlier success messages are cleared so only the exception text is
                // returned.
                resultBuilder.Clear();
                resultBuilder.Append(ex.Message);
                return resultBuilder.ToString();
            }

            return resultBuilder.ToString();
        }

        /// <summary>
        /// 设定完成
        /// </summary>
        /// <param name="taskIds"></param>
        /// <returns></returns>
        public virtual String FinishedTask(List<String> taskIds)
        {
            StringBuilder resultBuilder = new StringBuilder();
            try
            {
                taskIds = GetCombinedPlanTaskIds(taskIds);
                Simulation simulation = CreateSimulation(taskIds);

                var prodTasks = simulation.DicAllProdTask.Where(x => taskIds.Contains(x.Key)).Select(x => x.Value);
                // Sorted by PrevOrderTotal ascending, a different key from UnFinishedTask, which
                // sorts by PostOrderTotal.
                prodTasks = prodTasks.OrderBy(x => x.PrevOrderTotal).ToList();

                // planNos marks tasks being finished in this call, so preceding tasks in the same
                // call count as finished for later processes; a failing group is removed and its
                // tasks stop counting.
                List<string> planNos = prodTasks.Select(t => t.PlanNo).ToList();

                Dictionary<double, List<ProductionTask>> proTechOrderTasksDic = prodTasks.GroupBy(p => p.ProcessTechOrderIds.First())
                    .ToDictionary(p => p.Key, p => p.ToList());

                // Finished quantity already recorded per process tech order by plans outside this
                // call.
                Dictionary<double, decimal> processTechOrderIdAndArrageQtyDic = GetPresentProcessTechOrderIds(proTechOrderTasksDic, new List<TaskPlanStatus>() { TaskPlanStatus.Finished });

                foreach (var item in proTechOrderTasksDic)
                {
                    // Only the group's first task supplies the preceding relations; a group with
                    // no preceding tasks skips the check and is set finished.
                    var prepositionQty = item.Value.First().PrepositionRelationTasks.Values;

                    bool havePost = prepositionQty.Any();

                    if (havePost)
                    {
                        // post is the preceding quantity that is finished or being finished now;
                        // curr is this group's amount plus what is already finished on the same
                        // order. Example: preceding 100, already finished 70, this group 40 gives
                        // 110 > 100, so it fails; with 30 it gives exactly 100 and passes.
                        double post = prepositionQty.Sum(p => p.Where(e => e.Status == TaskPlanStatus.Finished || planNos.Contains(e.PlanNo)).Sum(e => e.PlanAmount));
                        double curr = item.Value.Sum(p => p.PlanAmount);
                        if (processTechOrderIdAndArrageQtyDic.TryGetValue(item.Key, out decimal selfqty))
                        {
                            curr += (double)selfqty;
                        }
                        if (curr > post)
                        {
                            String postpositionTasksStr = string.Join(",", item.Value.Select(p => p.PlanNo));
                            resultBuilder.Append("计划【{0}】完成的总数量大于前工序中已完成的总数量，完成失败 \n".L10nFormat(postpositionTasksStr));
                            item.Value.ForEach(p =>
                            {
                                planNos.Remove(p.PlanNo);
                            });
                            continue;
                        }
                    }

                    item.Value.ForEach(task =>
                    {
                        // Each task of a passing group is set Finished and flagged for saving.
                        task.Status = TaskPlanStatus.Finished;
                        task.MarkChanged();
                        resultBuilder.Append("计划【{0}】设置完成成功 \n".L10nFormat(task.PlanNo));
                    });

                }

                simulation.SaveChanged(true);
            }
            catch (Exception ex)
            {
                // As in UnFinishedTask, collected messages are replaced by the exception text.
                resultBuilder.Clear();
                resultBuilder.Append(ex.Message);
                return resultBuilder.ToString();

            }
            return resultBuilder.ToString();
        }


        /// <summary>
        /// 获取计划列表
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<PlanManageViewModel> GetPlanManageViewModelList(PlanManageViewModelCriteria criteria)
        {
            // Each filter below is added only when its criteria value is set; code filters match
            // by substring, and the date ranges include both ends.
            var query = Query<PlanManageViewModel>();

            if (!criteria.PlanNo.IsNullOrEmpty()) query.Where(x => x.PlanNo.Contains(criteria.PlanNo));
            if (!criteria.ProductOrderCode.IsNullOrEmpty()) query.Where(x => x.ProductOrderCode.Contains(criteria.ProductOrderCode));
            if (!criteria.ProcessTechOrderCode.IsNullOrEmpty()) query.Where(x => x.ProcessTechOrderCode.Contains(criteria.ProcessTechOrderCode));
            // Item code filtering joins the view to ProductOrder and then to Item, matching by
            // substring on Item.Code.
            if (!criteria.ItemCode.IsNullOrEmpty()) query.Join<ProductOrder>((p, po) => p.ProductOrderId == po.Id).Join<ProductOrder, Item>((po, i) => po.ItemId == i.Id).Where<Item>((p, i) => i.Code.Contains(criteria.ItemCode));
            if (!criteria.ResourceCode.IsNullOrEmpty()) query.Where(x => x.ResourceCode.Contains(criteria.ResourceCode));
            // Customer filtering joins to Customer through the view's CustomerId.
            if (!criteria.CustomerCode.IsNullOrEmpty()) query.Join<Customer>((pmvm, cus) => pmvm.CustomerId == cus.Id).Where<Customer>((pmvm, cus) => cus.Code.Contains(criteria.CustomerCode));
            if (!criteria.TechCode.IsNullOrEmpty()) query.Where(x => x.ProcessTechCode.Contains(criteria.TechCode));
            if (criteria.Status.HasValue) query.Where(x => x.Status == criteria.Status);
            // StartTime is compared with the begin value and EndTime with the end value, so only
            // plans lying wholly inside the range match.
            if (criteria.PlanTime.BeginValue.HasValue) query.Where(x => x.StartTime >= criteria.PlanTime.BeginValue.Value);
            if (criteria.PlanTime.EndValue.HasValue) query.Where(x => x.EndTime <= criteria.PlanTime.EndValue.Value);
            if (criteria.RequireDelivery.BeginValue.HasValue) query.Where(x => x.RequireDelivery >= criteria.RequireDelivery.BeginValue.Value);
            if (criteria.RequireDelivery.EndValue.HasValue) query.Where(x => x.RequireDelivery <= criteria.RequireDelivery.EndValue.Value);
            if (criteria.PromiseDelivery.BeginValue.HasValue) query.Where(x => x.PromiseDelivery >= criteria.PromiseDelivery.BeginValue.Value);
            if (criteria.PromiseDelivery.EndValue.HasValue) query.Where(x => x.PromiseDelivery <= criteria.PromiseDelivery.EndValue.Value);


            // With no sort given, the list sorts by UpdateTime descending; the default is written
            // into criteria.OrderInfoList itself, so the caller's criteria keeps it afterwards.
            if (criteria.OrderInfoList.Count == 0)
            {
                criteria.OrderInfoList.Add(new OrderInfo() { Property = PlanManageViewModel.UpdateTimeProperty.Name, SortOrder = ListSortDirection.Descending, SortIndex = 1 });
            }

            // PanelQty and SupplierName sort entries are dropped before the query runs;
            // SupplierName is filled only after loading, so a request to sort by either is
            // ignored.
            criteria.OrderInfoList.Remove(criteria.OrderInfoList.FirstOrDefault(p => p.Property == "PanelQty"));
            criteria.OrderInfoList.Remove(criteria.OrderInfoList.FirstOrDefault(p => p.Property == "SupplierName"));

            // Paged by criteria.PagingInfo, with view properties loaded eagerly.
            var planManageViewModelList = query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            // Supplier codes are looked up per distinct resource id, loading resources with 1000
            // as the split size.
            var resIds = planManageViewModelList.Select(x => x.ResourceId).ToList();
            EntityList<WipResource> resources = new EntityList<WipResource>();
            Enumerable.Distinct(resIds).ToList().SplitDataExecute(ids =>
            {
                resources.AddRange(Query<WipResource>().Where(x => ids.Contains(x.Id)).ToList());
            }, 1000);

            // The ids were made distinct above, so ToDictionary gets one resource per key.
            Dictionary<double, WipResource> resdic = resources.ToDictionary(p => p.Id);

            planManageViewModelList.ForEach(x =>
            {
                // Rows whose resource is not found, or whose resource has no supplier, keep
                // SupplierName as loaded.
                if (resdic.ContainsKey(x.ResourceId))
                {
                    var resource = resdic[x.ResourceId];
                    var supplier = resource.GetSupplier();
                    if (supplier != null)
                    {
                        x.SupplierName = supplier.Code;
                    }
                }
            });

            return planManageViewModelList;
        }


        /// <summary>
        /// 取消下达
        /// </summary>
        /// <param name="taskIds"></param>
        /// <returns></returns>
        public virtual PlanReleaseResult CancelReleaseTask(List<String> taskIds)
        {
            PlanReleaseResult result = null;
            try
            {
                // Widens to all tasks sharing a PlanNo, so cancelling one task of a plan also
                // cancels the tasks sharing its PlanNo.
                taskIds = GetCombinedPlanTaskIds(taskIds);

                Simulation simulation = CreateSimulation(taskIds);

                var tasks = simulation.DicAllProdTask.Where(x => taskIds.Contains(x.Key)).Select(x => x.Value);


                // Sorted by PrevOrderTotal descending, the reverse of TaskRelease, before
                // CancelReleasePlans receives them; this method makes no quantity check of its
                // own.
                tasks = tasks.OrderByDescending(x => x.PrevOrderTotal).ToList();
                result = simulation.ProdTaskController.CancelReleasePlans(tasks);

                simulation.SaveChanged(true);
            }
            catch (Exception ex)
            {
                // Any exception becomes a result holding one error with an empty first argument
                // and the exception message as text.
                result = new PlanReleaseResult();
                result.Errors = new List<PlanTaskError>();
                result.Errors.Add(new PlanTaskError("", ex.Message));
            }

            return result;
        }

        /// <summary>
        /// 下达
        /// </summary>
        /// <param name="taskIds"></param>
        /// <returns></returns>
        public virtual PlanReleaseResult TaskRelease(List<String> taskIds)
        {
            PlanReleaseResult result = null;

            try
            {
                taskIds = GetCombinedPlanTaskIds(taskIds);

                Simulation simulation = CreateSimulation(taskIds);

                List<ProductionTask> selPlans = simulation.DicAllProdTask.Where(x => taskIds.Contains(x.Key)).Select(x => x.Value).ToList();
                // Tasks are sorted by PrevOrderTotal ascending before grouping, so groups are
                // formed in that order, and planNos removals affect only groups whose check comes
                // later.
                selPlans = selPlans.OrderBy(x => x.PrevOrderTotal).ToList();

                List<string> planNos = selPlans.Select(t => t.PlanNo).ToList();

                var errors = new List<PlanTaskError>();
                #region 校验工序之间的关系
                var proTechOrderTasksDic = selPlans.GroupBy(p => p.ProcessTechOrderIds.First())
                    .ToDictionary(p => p.Key, p => p.ToList());

                // Quantity already Planned or Finished per process tech order from plans outside
                // this call.
                Dictionary<double, decimal> processTechOrderIdAndArrageQtyDic = GetPresentProcessTechOrderIds(proTechOrderTasksDic, new List<TaskPlanStatus>() { TaskPlanStatus.Planned, TaskPlanStatus.Finished });

                foreach (var item in proTechOrderTasksDic)
                {
                    // Preceding tasks come from the Simulation pool, looked up for the group's
                    // first task.
                    var prePlans = simulation.ProdTaskPool.GetPrepositionTasks(item.Value.First());

                    bool havePost = prePlans.Any();

                    if (havePost)
                    {

                        // The negated condition means status Finished or Planned, so a preceding
                        // task counts if it is finished, released, or being released now. Example:
                        // preceding 80 Planned plus 20 Suggest not in this call gives post 80;
                        // this group 50 plus 40 already Planned gives 90 > 80, so it fails.
                        double post = prePlans.Where(p => !(p.Status != TaskPlanStatus.Finished && p.Status != TaskPlanStatus.Planned) || planNos.Contains(p.PlanNo)).Sum(p => p.PlanAmount);
                        double curr = item.Value.Sum(p => p.PlanAmount);
                        if (processTechOrderIdAndArrageQtyDic.TryGetValue(item.Key, out decimal selfqty))
                        {
                            curr += (double)selfqty;
                        }
                        if (curr > post)
                        {
                            String postpositionTasksStr = string.Join(",", item.Value.Select(p => p.PlanNo));
                            // Failures are collected; the group's PlanNos leave planNos so groups
                            // checked later no longer count these tasks as preceding.
                            errors.Add(new PlanTaskError("", "计划【{0}】下达的总数量大于前工序中已完成和已下达的总数量，下达失败".L10nFormat(postpositionTasksStr)));
                            foreach (var planNo in item.Value.Select(p => p.PlanNo))
                            {
                                planNos.Remove(planNo);
                            }
                        }
                    }

                }

                // Any failure returns before ReleasePlans and SaveChanged, so nothing is released,
                // not even groups that passed.
                if (errors.Any())
                {
                    return new PlanReleaseResult()
                    {
                        Errors = errors
                    };
                }


                #endregion
                // All selected tasks are released together and then saved once.
                result = simulation.ProdTaskController.ReleasePlans(selPlans);

                simulation.SaveChanged(true);
            }
            catch (Exception ex)
            {

                // The exception text becomes the only error of a new result.
                result = new PlanReleaseResult();
                result.Errors = new List<PlanTaskError>();
                result.Errors.Add(new PlanTaskError("", ex.Message));
            }
            return result;
        }


        /// <summary>
        /// 创建模拟器
        /// </summary>
        /// <param name="taskIds"></param>
        /// <returns></returns>
        private Simulation CreateSimulation(List<String> taskIds)
        {
            // The widest date window is used so the load is limited only by taskIds; the third
            // argument is passed as null.
            DateTime beginTime = DateTime.MinValue;
            DateTime endTime = DateTime.MaxValue;
            // A fresh Simulation with new controllers is built on each call, so no loaded state is
            // shared between actions.
            Simulation simulation = new Simulation(new FacilityController(), new ProdTaskController(), new SubResBarController(), new PlanValidateController());

            simulation.SimpleLoadSimulation(beginTime, endTime, null, taskIds);

            return simulation;
        }

        /// <summary>
        /// 保存明细，包含添加与修改
        /// </summary>
        /// <param name="models"></param>
        public virtual void SaveTasks(EntityList<PlanManageViewModel> models)
        {

            // Four lists collect entities during the loop; this method writes nothing before the
            // transaction at the end, so a ValidationException thrown earlier stops the save
            // before any write.
            EntityList<PlanTask> addPlanTasks = new EntityList<PlanTask>();
            EntityList<PlanTask> updatePlanTasks = new EntityList<PlanTask>();
            EntityList<PlanTaskDetail> updatePlanTaskDetails = new EntityList<PlanTaskDetail>();
            EntityList<ProcessTechOrder> updateProcessTechOrders = new EntityList<ProcessTechOrder>();


            //可生产制程单id
            List<double> processTechOrderIds = models.Select(x => x.ProcessTechOrderId).ToList();

            //计划Id
            List<string> taskIds = models.Select(x => x.PlanTaskId).ToList();

            //获取制程单
            Dictionary<double, ProcessTechOrder> dicTechOrder = this.Query<ProcessTechOrder>().Where(p => processTechOrderIds.Contains(p.Id))
                .ToList().ToDictionary(x => x.Id);

            //修改的plan
            var wModels = models.Where(x => x.PersistenceStatus == PersistenceStatus.Modified).ToList();

            // Only Modified models are looked up; their PlanTaskId keys the plan task dictionary,
            // and their own Id keys the detail dictionary, because a model's Id matches its
            // PlanTaskDetail.
            List<string> wUpdatePlanTaskIds = wModels.Select(x => x.PlanTaskId).ToList();
            List<string> wUpdatePlanTaskDetailIds = wModels.Select(x => x.Id).ToList();

            //计划表
            var wUpdatePlanTaskList = this.Query<PlanTask>().Where(p => wUpdatePlanTaskIds.Contains(p.Id))
               .ToList().ToDictionary(x => x.Id);

            //计划详细表
            var wUpdatePlanTaskDetailList = this.Query<PlanTaskDetail>().Where(p => wUpdatePlanTaskDetailIds.Contains(p.Id))
               .ToList().ToDictionary(x => x.Id);

            //以排数量
            var UnArrageTechOrderList = AppRuntime.Service.Resolve<PlanTaskController>().UnArrageTechOrder(processTechOrderIds, taskIds);
            // Arranged quantity per process tech order; ValidQty adds each model's amount into
            // this dictionary, so later models for the same order in this batch are checked
            // against the running total. ToDictionary throws if an order id appears twice.
            Dictionary<double, UnPTOrderQtyViewModel> ArrageTechOrderDic = UnArrageTechOrderList.ToDictionary(x => x.ProcessTechOrderId);

            //制程单物料BOM
            EntityList<ProcessTechOrderBom> processTechOrderBoms = AppRuntime.Service.Resolve<ProcessTechOrderBomController>().GetProcessTechOrderBomsByProcessTechOrder(processTechOrderIds);
            // BOM rows grouped by process tech order; a null ProcessTechOrderId is grouped under
            // 0.
            Dictionary<double, List<ProcessTechOrderBom>> ProcessTechOrderBomDic = processTechOrderBoms.GroupBy(x => x.ProcessTechOrderId.GetValueOrDefault()).ToDictionary(x => x.Key, y => y.ToList());
            foreach (PlanManageViewModel model in models)
            {
                // Created models become a new PlanTask in Suggest status; ValidQty runs after the
                // task is built but before it is added, so an excess quantity throws before
                // anything is collected.
                if (model.PersistenceStatus == PersistenceStatus.Created)
                {
                    //生成计划单
                    var addPlanTask = CreatePlanTask(model, ProcessTechOrderBomDic);
                    ValidQty(ArrageTechOrderDic, model);

                    //关联
                    EntityList<ProcessTechOrder> combOrders = AppRuntime.Service.Resolve<ProcessTechOrderController>().GetCombinedProcessTechOrder(new List<double>() { model.ProcessTechOrderId });

                    // The combined group includes the model's own order, which is excluded below;
                    // each other member gets its own PlanTaskDetail on the same PlanTask, sized in
                    // proportion to the model's share of its own order.
                    List<double> orderids = combOrders.Select(x => x.Id).ToList();

                    // Arranged quantities for the combined group come from a fresh query of
                    // UnPTOrderQtyViewModel rather than from ArrageTechOrderDic.
                    var combOrderArrageList = Query<UnPTOrderQtyViewModel>().Where(p => orderids.Contains(p.ProcessTechOrderId)).ToList();
                    var valuePairs = combOrderArrageList.ToDictionary(x => x.ProcessTechOrderId);


                    combOrders.Where(x => x.Id != model.ProcessTechOrderId).ForEach(p =>
                       {
                           addPlanTask = CreatePlanTask(addPlanTask, model, p, valuePairs, ProcessTechOrderBomDic);
                       });

                    addPlanTasks.Add(addPlanTask);

                    // The model's own process tech order is marked Planned; an id not loaded into
                    // dicTechOrder is left unchanged.
                    if (dicTechOrder.ContainsKey(model.ProcessTechOrderId))
                    {
                        ProcessTechOrder processTechOrder = dicTechOrder[model.ProcessTechOrderId];
                        processTechOrder.OrderState = ProcessTechOrderState.Planned;
                        processTechOrder.PersistenceStatus = PersistenceStatus.Modified;
                        updateProcessTechOrders.Add(processTechOrder);
                    }

                }
                // A model has one PersistenceStatus, so at most one of the two branches runs for
                // it.
                if (model.PersistenceStatus == PersistenceStatus.Modified)
                {
                    //修改计划单
                    if (wUpdatePlanTaskDetailList.ContainsKey(model.Id))
                    {
                        // A Modified model whose detail is not found is neither validated nor
                        // updated; the plan task update below still applies.
                        var planTaskDetail = wUpdatePlanTaskDetailList[model.Id];

                        // The old detail amount is passed so the check replaces it instead of
                        // adding on top of it.
                        ValidQty(ArrageTechOrderDic, model, planTaskDetail.PlanAmount);

                        PlanTaskDetail planTaskDetailData = UpdatePlanTaskDetailk(model, planTaskDetail);

                        updatePlanTaskDetails.Add(planTaskDetailData);


                        //更新关联的制程单数量
                        decimal ratio = model.PlanAmount / model.ProcessTechOrderQty;
                        // 同一计划下的其他计划
                        var taskDetails = GettaskDetailsByTaskId(model.PlanTaskId);
                        // 计划明细关联的制程单数量
                        var detailTechOrderIds = taskDetails.Select(x => x.ProcessTechTaskId).ToList();
                        // Sibling details of the same PlanTask are rescaled by ratio, the model's
                        // new amount over its order quantity (a zero order quantity throws
                        // DivideByZeroException); current quantities for all detail orders come
                        // from GetDicTechOrderQtyList.
                        var processTechOrdersQty = AppRuntime.Service.Resolve<ProcessTechOrderController>().GetDicTechOrderQtyList(detailTechOrderIds);

                        // The edited detail itself is excluded; its amount was already set from
                        // the model.
                        taskDetails = taskDetails.Where(x => x.Id != model.Id).ToList();
                        taskDetails.ForEach(p =>
                        {
                            // Each sibling gets the ceiling of its order quantity times ratio,
                            // capped by the arranged amounts in ArrageTechOrderDic.
                            PlanTaskDetail planTaskDetailData1 = UpdatePlanTaskDetailk(model, p, ratio, ArrageTechOrderDic, processTechOrdersQty);
                            updatePlanTaskDetails.Add(planTaskDetailData1);
                        });
                    }

                    // Times and resource on the parent PlanTask follow the model; a PlanTask not
                    // found is skipped.
                    if (wUpdatePlanTaskList.ContainsKey(model.PlanTaskId))
                    {
                        var planTask = UpdatePlanTask(model, wUpdatePlanTaskList[model.PlanTaskId]);
                        updatePlanTasks.Add(planTask);
                    }
                }
            }

            //如果订单制程单的客户不同，提示保存失败
            EntityList<ProductOrder> ordersToUpdate = GetOrdersToUpdateCustomer(models);

            // GetOrdersToUpdateCustomer runs before the scope opens, so conflicting customers for
            // one product order throw with nothing saved. The saves then run inside one scope
            // completed only after the last save, so an exception from any save leaves it
            // uncompleted.
            using (var scope = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName))
            {
                if (addPlanTasks.Count > 0) RepositoryFactory.Save(addPlanTasks);
                if (updatePlanTasks.Count > 0) RepositoryFactory.Save(updatePlanTasks);
                if (updatePlanTaskDetails.Count > 0) RepositoryFactory.Save(updatePlanTaskDetails);
                if (updateProcessTechOrders.Count > 0) RepositoryFactory.Save(updateProcessTechOrders);
                if (ordersToUpdate.Count > 0)
                {
                    RepositoryFactory.Save(ordersToUpdate);
                }

                scope.Complete();
            }

        }


        /// <summary>
        /// 修改了计划管理中的客户时需要同步修改生产工单客户
        /// 多条修改时，相同订单需要为相同客户
        /// </summary>
        /// <param name="models"></param>
        /// <returns></returns>
        private EntityList<ProductOrder> GetOrdersToUpdateCustomer(EntityList<PlanManageViewModel> models)
        {
            // Groups only Created and Modified models by product order and collects distinct
            // CustomerId values; null counts as a value, so null and a real id on the same order
            // conflict.
            Dictionary<double, List<double?>> pOrderIdAndCustomerIdDic = models.Where(p => p.PersistenceStatus == PersistenceStatus.Modified || p.PersistenceStatus == PersistenceStatus.Created)
                .GroupBy(p => p.ProductOrderId).ToDictionary(p => p.Key, p => p.Select(x => x.CustomerId).Distinct().ToList());

            // FirstOrDefault on a dictionary yields a default pair with a null Value when no order
            // has two customers, which is what the null test relies on.
            var multipleCustomerOrder = pOrderIdAndCustomerIdDic.FirstOrDefault(p => p.Value.Count > 1);
            if (multipleCustomerOrder.Value != null)
            {
                string pOrderCode = string.Empty;
                var model = models.FirstOrDefault(p => p.ProductOrderId == multipleCustomerOrder.Key);
                if (model != null)
                {
                    pOrderCode = model.ProductOrderCode;
                }
                throw new ValidationException("保存失败，生产订单【{0}】在多笔更新的计划管理数据中维护了不相同的客户！".L10nFormat(pOrderCode));
            }

            // Loads every product order touched by the batch, including ones whose customer did
            // not change; only differing ones are returned.
            var orders = AppRuntime.Service.Resolve<ProductOrderController>().GetProductOrderList(pOrderIdAndCustomerIdDic.Keys.ToList(), new EagerLoadOptions());
            EntityList<ProductOrder> ordersToUpdate = new EntityList<ProductOrder>();
            //更新工单
            orders.ForEach(order =>
            {
                // The single customer id replaces the order's own; equal ids leave the order out.
                // Example: an order holding customer 7 whose models all name customer 9 is set to
                // 9 and returned.
                if (pOrderIdAndCustomerIdDic.TryGetValue(order.Id, out List<double?> customerIds) && customerIds.Any() && order.CustomerId != customerIds.First())
                {
                    order.CustomerId = customerIds.First();
                    ordersToUpdate.Add(order);
                }
            });
            return ordersToUpdate;
        }

        /// <summary>
        /// 根据计划Id获取计划详细
        /// </summary>
        /// <param name="planTaskId"></param>
        /// <returns></returns>
        private List<PlanTaskDetail> GettaskDetailsByTaskId(String planTaskId)
        {
            // Loads every detail of the plan task, the edited one included; SaveTasks removes it
            // afterwards.
            return AppRuntime.Service.Resolve<PlanTaskController>().GetPlanTaskDetailList(new List<string>() { planTaskId }).ToList();
        }

        /// <summary>
        /// 以排数验证
        /// </summary>
        /// <param name="ArrageTechOrderDic"></param>
        /// <param name="model"></param>
        public virtual void ValidQty(Dictionary<double, UnPTOrderQtyViewModel> ArrageTechOrderDic, PlanManageViewModel model)
        {
            // Example: 60 already arranged, this plan 50, order quantity 100: 110 > 100 throws;
            // with 40 it passes and the entry becomes 100, so any further positive amount for that
            // order in the batch fails.
            if (ArrageTechOrderDic.ContainsKey(model.ProcessTechOrderId))
            {
                decimal ArrageQty = ArrageTechOrderDic[model.ProcessTechOrderId].ArrageQty;
                //判断以排数与本次计划数量总数是否超出
                if (ArrageQty + model.PlanAmount > model.ProcessTechOrderQty)
                {
                    throw new ValidationException("总计划数量不可大于制程单的数量！".L10N());
                }

                ArrageTechOrderDic[model.ProcessTechOrderId].ArrageQty = ArrageQty + model.PlanAmount;
            }
            else
            {
                // With no recorded arrangement the model's own UnArrageQty is the limit; the new
                // entry starts at PlanAmount so later models for the order are summed against it.
                if (model.UnArrageQty < model.PlanAmount)
                {
                    throw new ValidationException("计划数量不可大于制程单的数量！".L10N());
                }
                UnPTOrderQtyViewModel qtyViewModel = new UnPTOrderQtyViewModel()
                {
                    ProcessTechOrderId = model.ProcessTechOrderId,
                    ArrageQty = model.PlanAmount
                };
                ArrageTechOrderDic.Add(model.ProcessTechOrderId, qtyViewModel);
            }

        }

        /// <summary>
        /// 修改数量的时候的校验
        /// </summary>
        /// <param name="ArrageTechOrderDic"></param>
        /// <param name="model"></param>
        /// <param name="OldPlanAmount"></param>
        public virtual void ValidQty(Dictionary<double, UnPTOrderQtyViewModel> ArrageTechOrderDic, PlanManageViewModel model, decimal OldPlanAmount)
        {
            // The old amount is taken out before the new one is added. Example: 60 arranged
            // including an old 30, new 50: 30 + 50 = 80 ≤ 100, and the entry becomes 80. An old
            // amount of 0 or less is not subtracted.
            if (ArrageTechOrderDic.ContainsKey(model.ProcessTechOrderId))
            {
                decimal ArrageQty = ArrageTechOrderDic[model.ProcessTechOrderId].ArrageQty;

                if (OldPlanAmount > 0) ArrageQty -= OldPlanAmount;

                //判断以排数与本次计划数量总数是否超出
                if (ArrageQty + model.PlanAmount > model.ProcessTechOrderQty)
                {
                    throw new ValidationException("总计划数量不可大于制程单的数量！".L10N());
                }

                ArrageTechOrderDic[model.ProcessTechOrderId].ArrageQty = ArrageQty + model.PlanAmount;
            }
            else
            {
                // Without a recorded entry the old amount is added back to UnArrageQty:
                // UnArrageQty 10 with an old 30 allows a new amount up to 40. The new entry holds
                // only PlanAmount.
                if (model.UnArrageQty + OldPlanAmount < model.PlanAmount)
                {
                    throw new ValidationException("计划数量不可大于制程单的数量！".L10N());
                }
                UnPTOrderQtyViewModel qtyViewModel = new UnPTOrderQtyViewModel()
                {
                    ProcessTechOrderId = model.ProcessTechOrderId,
                    ArrageQty = model.PlanAmount
                };
                ArrageTechOrderDic.Add(model.ProcessTechOrderId, qtyViewModel);
            }
        }

        /// <summary>
        /// 更新计划单
        /// </summary>
        /// <param name="model"></param>
        /// <param name="planTask"></param>
        /// <returns></returns>
        public virtual PlanTask UpdatePlanTask(PlanManageViewModel model, PlanTask planTask)
        {
            // Only start time, end time and resource are copied from the model.
            planTask.StartTime = model.StartTime;
            planTask.EndTime = model.EndTime;
            planTask.Resource = model.Resource;
            planTask.ResourceId = model.ResourceId;
            return planTask;
        }

        /// <summary>
        /// 更新为制程单规划的其余制程单计划详情
        /// </summary>
        /// <param name="model"></param>
        /// <param name="planTask"></param>
        /// <param name="ratio"></param>
        /// <param name="valuePairs"></param>
        /// <returns></returns>
        public virtual PlanTask UpdatePlanTask(PlanManageViewModel model, PlanTask planTask, decimal ratio, Dictionary<double, UnPTOrderQtyViewModel> valuePairs)
        {
            // Copies the same four fields as the two-argument overload.
            planTask.StartTime = model.StartTime;
            planTask.EndTime = model.EndTime;
            planTask.Resource = model.Resource;
            planTask.ResourceId = model.ResourceId;

            return planTask;

        }

        /// <summary>
        /// 更新计划
        /// </summary>
        /// <param name="model"></param>
        /// <param name="planTaskDetail"></param>
        /// <param name="ratio"></param>
        /// <param name="valuePairs"></param>
        /// <param name="pqty"></param>
        /// <returns></returns>
        public virtual PlanTaskDetail UpdatePlanTaskDetailk(PlanManageViewModel model, PlanTaskDetail planTaskDetail, decimal ratio, Dictionary<double, UnPTOrderQtyViewModel> valuePairs, Dictionary<double, decimal> pqty)
        {
            // The edited detail itself is returned unchanged, as is any detail whose order has no
            // quantity in pqty.
            if (model.Id == planTaskDetail.Id)
                return planTaskDetail;
            if (pqty.ContainsKey(planTaskDetail.ProcessTechTaskId))
            {
                // Example: order quantity 55, ratio 0.3: 16.5 rounds up to 17. With 45 already
                // arranged, 45 + 17 = 62 > 55, so the amount is cut to 55 − 45 = 10; the arranged
                // entry itself is not updated.
                decimal PlanAmount = pqty[planTaskDetail.ProcessTechTaskId] * ratio;
                PlanAmount = Math.Ceiling(PlanAmount);

                if (valuePairs.ContainsKey(planTaskDetail.ProcessTechTaskId))
                {
                    //判断以排数与本次计划数量总数是否超出
                    if (valuePairs[planTaskDetail.ProcessTechTaskId].ArrageQty + PlanAmount > pqty[planTaskDetail.ProcessTechTaskId])
                    {
                        PlanAmount = pqty[planTaskDetail.ProcessTechTaskId] - valuePairs[planTaskDetail.ProcessTechTaskId].ArrageQty;
                    }
                }
                planTaskDetail.PlanAmount = PlanAmount;
                // WorkOrderType follows the edited model for every sibling that receives a new
                // amount.
                planTaskDetail.WorkOrderType = model.WorkOrderType;
                return planTaskDetail;

            }
            return planTaskDetail;
        }

        /// <summary>
        /// 更新计划
        /// </summary>
        /// <param name="model"></param>
        /// <param name="planTaskDetail"></param>
        /// <returns></returns>
        public virtual PlanTaskDetail UpdatePlanTaskDetailk(PlanManageViewModel model, PlanTaskDetail planTaskDetail)
        {
            // Sets the edited detail's amount and work order type from the model; ValidQty checks
            // the amount before SaveTasks calls this.
            planTaskDetail.PlanAmount = model.PlanAmount;
            planTaskDetail.WorkOrderType = model.WorkOrderType;
            return planTaskDetail;

        }


        /// <summary>
        /// 性册计划单
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public virtual PlanTask CreatePlanTask(PlanManageViewModel model, Dictionary<double, List<ProcessTechOrderBom>> processTechOrderBomDic)
        {
            // Creates the parent PlanTask and one main detail for the model's own process tech
            // order; combined siblings are added later through the other overload.
            PlanTask planTask = new PlanTask();
            planTask.GenerateId();
            planTask.PlanNo = model.PlanNo;
            planTask.StartTime = model.StartTime;
            planTask.EndTime = model.EndTime;
            // Duration is in hours: 08:00 to 10:30 is 150 minutes, giving 2.5.
            planTask.Duration = (model.EndTime - model.StartTime).TotalMinutes / 60.0;
            planTask.IsLocked = false;//锁定
            planTask.IsAlert = false;//警告
            planTask.Description = "";//描述
            planTask.IsSameMode = false;
            planTask.IsProgressComplete = false;
            // New plans start in Suggest status, the status DeleteTasks can remove.
            planTask.Status = TaskPlanStatus.Suggest;
            planTask.ResourceId = model.ResourceId;
            planTask.UpdateBy = AppRuntime.IdentityId;
            planTask.UpdateDate = DateTime.Now;

            // Detail quantities come from the model; SAM, Eff and UnitQty are fixed values set
            // here.
            PlanTaskDetail planTaskDetail = new PlanTaskDetail()
            {
                PlanAmount = model.PlanAmount,//计划数量
                SAM = 50,
                Eff = 1,
                UnitQty = 1,
                IsMainItem = true,
                ProcessTechTaskId = model.ProcessTechOrderId,
                WorkOrderType = model.WorkOrderType,
                OrderQty = model.ProductOrderQty,
                UpdateBy = AppRuntime.IdentityId,
                UpdateDate = DateTime.Now,
            };

            // A non-empty combined order code on the model marks the whole PlanTask as a
            // combination.
            if (model.CombinedOrderCode.IsNotEmpty())
            {
                planTask.IsCombination = true;
            }

            // The detail id is generated before the BOM rows are built, because each BOM row
            // stores it as PlanTaskDetailId.
            planTaskDetail.GenerateId();
            planTaskDetail.PlanTaskId = planTask.Id;
            if (processTechOrderBomDic.ContainsKey(model.ProcessTechOrderId))
            {
                var planTaskDetailBoms = GetPlanTaskDetailBoms(planTaskDetail.Id, processTechOrderBomDic[model.ProcessTechOrderId]);
                planTaskDetail.PlanTaskDetailBomList.AddRange(planTaskDetailBoms);
            }

            planTask.PlanTaskDetailList.Add(planTaskDetail);

            return planTask;
        }

        /// <summary>
        /// 关联计划数据
        /// </summary>
        /// <param name="planTask"></param>
        /// <param name="model"></param>
        /// <param name="order"></param>
        /// <param name="valuePairs"></param>
        /// <returns></returns>
        public virtual PlanTask CreatePlanTask(PlanTask planTask, PlanManageViewModel model, ProcessTechOrder order, Dictionary<double, UnPTOrderQtyViewModel> valuePairs, Dictionary<double, List<ProcessTechOrderBom>> processTechOrderBomDic)
        {
            // ratio is the model's share of its own order; a zero ProcessTechOrderQty throws
            // DivideByZeroException. Example: 30 of 100 gives 0.3, and a sibling order of 55 gets
            // the ceiling of 16.5, which is 17.
            decimal ratio = model.PlanAmount / model.ProcessTechOrderQty;
            decimal PlanAmount = order.Qty * ratio;
            PlanAmount = Math.Ceiling(PlanAmount);

            // The cap uses the arranged quantity from valuePairs: with 45 arranged on the 55, 45 +
            // 17 > 55 cuts the amount to 10. An order missing from valuePairs keeps the rounded
            // amount.
            if (valuePairs.ContainsKey(order.Id))
            {
                //判断以排数与本次计划数量总数是否超出
                if (valuePairs[order.Id].ArrageQty + PlanAmount > order.Qty)
                {
                    PlanAmount = order.Qty - valuePairs[order.Id].ArrageQty;
                }
            }
            PlanTaskDetail planTaskDetail = new PlanTaskDetail()
            {
                PlanAmount = PlanAmount,//计划数量
                SAM = 50,
                Eff = 1,
                UnitQty = 1,
                IsMainItem = true,
                ProcessTechTaskId = order.Id,
                WorkOrderType = model.WorkOrderType,
                OrderQty = model.ProductOrderQty,
                UpdateBy = AppRuntime.IdentityId,
                UpdateDate = DateTime.Now,
            };

            planTaskDetail.GenerateId();
            // The detail joins the PlanTask passed in, which is also returned, so repeated calls
            // add one detail per sibling.
            planTaskDetail.PlanTaskId = planTask.Id;

            // Any sibling with a combined order code also flags the task as a combination; nothing
            // here clears the flag.
            if (order.CombinedOrderCode.IsNotEmpty())
            {
                planTask.IsCombination = true;
            }

            if (processTechOrderBomDic.ContainsKey(order.Id))
            {
                var planTaskDetailBoms = GetPlanTaskDetailBoms(planTaskDetail.Id, processTechOrderBomDic[order.Id]);
                planTaskDetail.PlanTaskDetailBomList.AddRange(planTaskDetailBoms);
            }

            planTask.PlanTaskDetailList.Add(planTaskDetail);
            return planTask;
        }

        /// <summary>
        /// 获取待生产订单
        /// </summary>
        /// <param name="pagingInfo">分页</param>
        /// <param name="keyword">关键字模糊查询</param>
        /// <returns></returns>
        public virtual EntityList<ProductOrder> GetGenerateProductOrderExtList(PagingInfo pagingInfo, String keyword)
        {
            // Only released process tech orders with unarranged quantity left are offered.
            var viewModels = Query<UnProcessTechOrderViewModel>().Where(p => p.OrderState == ProcessTechOrderState.Released && p.UnArrageQty > 0m);
            if (!string.IsNullOrEmpty(keyword))
            {
                viewModels.Where(x => x.ProductOrderCode.Contains(keyword));
            }
            // Paging applies to view rows, so one product order with several rows takes several
            // slots of a page.
            var list = viewModels.ToList(pagingInfo);
            var productOrderIdsOfGenerate = list.Select(p => p.ProductOrderId).Distinct().ToList();
            // The order query is not paged again, because the ids already come from one page.
            var results = Query<ProductOrder>().Where(p => productOrderIdsOfGenerate.Contains(p.Id)).ToList((PagingInfo)null, new EagerLoadOptions().LoadWithViewProperty());
            // The total count comes from the view query, so it counts view rows rather than
            // distinct product orders.
            results.SetTotalCount(list.TotalCount);

            return results;
        }

        /// <summary>
        /// 根据订单ID获取未排的制程单
        /// </summary>
        /// <param name="productOrderId"></param>
        /// <returns></returns>
        public virtual EntityList<ProcessTechOrder> GetUnArrageTechOrderListByOrderIds(double productOrderId)
        {
            // Process tech, critical event flow and product order are loaded eagerly with each
            // order.
            EagerLoadOptions options = new EagerLoadOptions();
            options.LoadWith(ProcessTechOrder.ProcessTechProperty);
            options.LoadWith(ProcessTechOrder.CriticalEventFlowProperty);
            options.LoadWith(ProcessTechOrder.ProductOrderProperty);
            // Joins through ProcessTech to ProcessTechType and keeps only Normal algorithm types,
            // then limits to released orders of this product order.
            var orders = Query<ProcessTechOrder>().Join<ProcessTech>((x, y) => x.ProcessTechId == y.Id).Join<ProcessTech, ProcessTechType>((x, y) => x.ProcessTechTypeId == y.Id).Where<ProcessTechType>((x, y) => y.AlgorithmMarking == ProcessTechTypeAlgorithmMarking.Normal).
                Where(p => p.ProductOrderId == productOrderId && p.OrderState == ProcessTechOrderState.Released).ToList(options);

            List<double> orderids = orders.Select(x => x.Id).ToList();

            var combOrderArrageList = Query<UnPTOrderQtyViewModel>().Where(p => orderids.Contains(p.ProcessTechOrderId)).ToList();

            // ToDictionary throws if the view returns two rows for one order id.
            var UnArrageTechOrderDic = combOrderArrageList.ToDictionary(x => x.ProcessTechOrderId);

            var itemIds = orders.Where(p => p.ProcessTechItemId.HasValue).Select(p => p.ProcessTechItemId.Value).Distinct().ToList();
            // Items are fetched once for all distinct ids; an id with no item leaves
            // ProcessTechItem null.
            Dictionary<double, Item> itemDic = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIds).ToDictionary(p => p.Id);

            orders.ForEach(p =>
            {
                if (p.ProcessTechItemId.HasValue)
                {
                    itemDic.TryGetValue(p.ProcessTechItemId.Value, out Item item);
                    p.ProcessTechItem = item;
                }
                if (UnArrageTechOrderDic.ContainsKey(p.Id))
                {
                    // Example: Qty 100 with 35 arranged gives UnArrageQty 65; an order with no
                    // arrangement row gets its full Qty.
                    p.UnArrageQty = p.Qty - UnArrageTechOrderDic[p.Id].ArrageQty;
                }
                else
                {
                    p.UnArrageQty = p.Qty;
                }
            });

            return orders;
        }

        /// <summary>
        /// 获取产生时间
        /// </summary>
        /// <param name="processTechOrderId"></param>
        /// <returns></returns>
        public virtual DateTime GePlanDateTime(double processTechOrderId)
        {
            // Returns the current local time plus 30 minutes.
            return DateTime.Now.AddMinutes(30);
        }

        /// <summary>
        /// 获取机台信息,制程根据工序类别查找机台
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<WipResource> GetSchedResources(double ProcessTechTypeId, string keyword)
        {
            // Passes the type id and keyword straight to WipResourceController.
            var list = AppRuntime.Service.Resolve<WipResourceController>().GetWipResourcesByProcessTechTypeId(ProcessTechTypeId, keyword);
            return list;
        }

        /// <summary>
        /// 维护物料生成计划的物料信息
        /// </summary>
        /// <param name="planTaskDetailId"></param>
        /// <param name="processTechOrderBoms"></param>
        /// <returns></returns>
        public virtual EntityList<PlanTaskDetailBom> GetPlanTaskDetailBoms(string planTaskDetailId, List<ProcessTechOrderBom> processTechOrderBoms)
        {
            EntityList<PlanTaskDetailBom> planTaskDetailBomList = new EntityList<PlanTaskDetailBom>();

            // Null or empty input yields an empty list.
            if (processTechOrderBoms != null && processTechOrderBoms.Count > 0)
            {
                foreach (ProcessTechOrderBom bom in processTechOrderBoms)
                {
                    PlanTaskDetailBom planTaskDetailBom = new PlanTaskDetailBom();
                    planTaskDetailBom.GenerateId();
                    planTaskDetailBom.ItemId = bom.ItemId;
                    // MatchingQty starts equal to RequireQty; a null BOM process tech order id is
                    // stored as 0.
                    planTaskDetailBom.MatchingQty = bom.RequireQty;
                    planTaskDetailBom.UnitQty = bom.UnitQty;
                    planTaskDetailBom.RequireQty = bom.RequireQty;
                    planTaskDetailBom.ProcessTechOrderId = bom.ProcessTechOrderId.GetValueOrDefault();
                    planTaskDetailBom.LossRate = bom.LossRate;
                    planTaskDetailBom.PlanTaskDetailId = planTaskDetailId;
                    planTaskDetailBomList.Add(planTaskDetailBom);
                }
            }

            return planTaskDetailBomList;
        }

        /// <summary>
        /// Loads plan tasks by id; the query lambda receives each id chunk (tmpIds) from
        /// SplitContains.
        /// </summary>
        public virtual EntityList<PlanTask> GetPlanTaskListByIds(List<String> planTaskIds)
        {
            return planTaskIds.SplitContains<PlanTask, string>(tmpIds =>
            {
                return this.Query<PlanTask>().Where(p => tmpIds.Contains(p.Id)).ToList();
            });
        }

        /// <summary>
        /// 获取工序关联的计划列表
        /// </summary>
        /// <param name="processTechOrderId"></param>
        /// <returns></returns>
        public virtual EntityList<PlanTask> GetPlanTaskListTechOrderIds(double processTechOrderId)
        {
            // Returns plan tasks whose details point at the combined siblings of the order, not at
            // the order itself; an order with no siblings gives an empty list.
            EntityList<PlanTask> results = new EntityList<PlanTask>();
            var combinedOrders = AppRuntime.Service.Resolve<ProcessTechOrderController>().GetCombinedProcessTechOrder(new List<double>() { processTechOrderId });
            var idLists = combinedOrders.Where(x => x.Id != processTechOrderId).Select(x => x.Id).ToList();
            results.AddRange(Query<PlanTask>().Join<PlanTaskDetail>((x, y) => x.Id == y.PlanTaskId).Join<PlanTaskDetail, ProcessTechOrder>((c, d) => c.ProcessTechTaskId == d.Id).Where<ProcessTechOrder>((p, q) => idLists.Contains(q.Id))
                .ToList());
            return results;
        }

        /// <summary>
        /// 从指定计划ID集合获取计划相关联的所有计划ID
        /// </summary>
        /// <param name="taskIds"></param>
        /// <returns></returns>
        public virtual List<string> GetCombinedPlanTaskIds(List<string> taskIds)
        {
            // Two lookups: ids to PlanNos, then PlanNos back to every task id carrying them.
            // Example: [A], where A and B share PlanNo P1, returns [A, B]. Ids not found in
            // PlanTask drop out, and a list with no matches returns empty.
            List<string> planNos = taskIds.SplitContains<PlanTask, string>(tmpIds =>
            {
                return Query<PlanTask>().Where(x => tmpIds.Contains(x.Id)) .ToList();
            }).Select(n => n.PlanNo).ToList();

            List<string> result = planNos.SplitContains<PlanTask, string>(tmpNos =>
            {
                return Query<PlanTask>().Where(x => tmpNos.Contains(x.PlanNo)).ToList();
            }).Select(n => n.Id).ToList();

            return result;
        }

        /// <summary>
        /// 获取包含工序的已计划完成数量
        /// </summary>
        /// <param name="proTechOrderIdTasksDic"></param>
        /// <param name="status">计划状态集合</param>
        /// <returns></returns>
        public virtual Dictionary<double, decimal> GetPresentProcessTechOrderIds(Dictionary<double, List<ProductionTask>> proTechOrderIdTasksDic, List<TaskPlanStatus> status)
        {
            // Sums PlanAmount per process tech order over plan rows whose status is in status,
            // leaving out the tasks in the dictionary so callers can weigh their own amounts
            // separately.
            var list = new List<PlanManageViewModel>();

            List<string> taskIds = new List<string>();

            proTechOrderIdTasksDic.Values.ForEach(tasks =>
            {
                // Task ids of every group are gathered and made distinct; rows with these
                // PlanTaskIds are excluded from the sums.
                taskIds.AddRange(tasks.Select(p => p.ID).ToList());
            });
            taskIds = taskIds.Distinct().ToList();
            proTechOrderIdTasksDic.Keys.ToList().SplitDataExecute(proTechOrderIds =>
            {
                taskIds.SplitDataExecute(tskIds =>
                {
                    list.AddRange(Query<PlanManageViewModel>().Where(p => proTechOrderIds.Contains(p.ProcessTechOrderId) && !taskIds.Contains(p.PlanTaskId) && p.Status != null && status.Contains(p.Status.Value)).ToList());
                }, 1000);

            }, 1000);

            // Orders with no matching rows are absent from the result; callers treat them as zero
            // through TryGetValue.
            return list.GroupBy(p => p.ProcessTechOrderId).ToDictionary(p => p.Key, p => p.Sum(e => e.PlanAmount));
        }

        /// <summary>
        /// 获取生产工单组中计划日程的最大结束时间
        /// </summary>
        /// <param name="productOrderIds"></param>
        /// <returns></returns>
        public virtual DateTime? GetMaxEndTimeByProductOrderIds(List<double> productOrderIds)
        {
            // Collects end times for all plans of the given product orders, querying with 1000 as
            // the split size; returns null when none are found, otherwise the latest.
            var endTimes = new List<DateTime>();
            productOrderIds.SplitDataExecute(ids =>
            {
                endTimes.AddRange(this.Query<PlanManageViewModel>().Where(p => ids.Contains(p.ProductOrderId)).Select(p => p.EndTime).ToList<DateTime>((PagingInfo)null));
            }, 1000);
            if (!endTimes.Any())
                return null;
            return endTimes.Max();

        }

        /// <summary>
        /// 获取计划中的制程单Id与其关联的计划中的计划数量
        /// </summary>
        /// <param name="proTechOrderIds"></param>
        /// <returns></returns>
        public virtual Dictionary<double, decimal> GetProTechOrderIdUnArrageQtyDic(List<double> proTechOrderIds, ImportMode importMode)
        {
            // Planned and Finished plans count in every mode; ImportDifferently also counts
            // Suggest plans.
            var statuses = new List<TaskPlanStatus>() { TaskPlanStatus.Planned, TaskPlanStatus.Finished };

            if (importMode == ImportMode.ImportDifferently)
            {
                statuses.Add(TaskPlanStatus.Suggest);
            }

            var planManageViewModels = new List<PlanManageViewModel>();
            proTechOrderIds.SplitDataExecute(ids =>
            {
                planManageViewModels.AddRange(this.Query<PlanManageViewModel>()
                    .Where(p => statuses.Contains(p.Status.Value) && ids.Contains(p.ProcessTechOrderId))
                    .ToList());
            }, 1000);

            // Returns planned quantity per process tech order; orders without rows are absent from
            // the result.
            return planManageViewModels.GroupBy(p => p.ProcessTechOrderId)
                .ToDictionary(p => p.Key, p => p.Sum(e => e.PlanAmount));
        }
    }
}
