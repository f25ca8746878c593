/*
 * Prepares scheduled production tasks for release and then applies per-task release results back
 * onto them. GetReleasePlans rejects tasks that fail permission, predecessor or parent/child line
 * overlap checks, and turns the rest into ReleasePlanData. GroupReleasePlan and
 * GroupCancelReleasePlan bundle plans that share production order codes, so each bundle can be
 * sent together. Given the release results, TaskReleased marks tasks Released, copies work orders
 * and release times onto their details, builds records through CreatePlanReleaseData, and confirms
 * work orders with IPlanTaskRelease, putting a task back to Cached when confirmation falls short.
 * The remaining members fetch BOM rows through resolved controllers and index them by process tech
 * order.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.Scheduling;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.EventMessages.Release;
using CYVIVO.Items;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Transactions;

namespace CYVIVO.APS.Simulations
{
    public partial class ProdTaskController : DataController
    {
          
        /// <summary>
        /// Works through plansOfReleased one plan at a time. A plan with a successful result gets
        /// the returned work orders. A plan with no result at all is still marked Released, with
        /// times from CalculationTaskReleaseTime. A plan whose result exists but failed is left
        /// untouched. Tasks are matched by ID and skipped when absent from tasks.
        /// </summary>
        private PlanReleaseResult TaskReleased(IEnumerable<ProductionTask> tasks, List<ReleasePlanData> plansOfReleased, CriticalEventPool criticalEventPool, Dictionary<string, string> panelCodes, List<ReleasePlanResult> released)
        {

            PlanReleaseResult result = new PlanReleaseResult();

            // ToDictionary throws if released holds two results with the same PlanTaskId.
            var releaseResults = released.ToDictionary(p => p.PlanTaskId);

            foreach (var planTask in plansOfReleased)
            {
                // Created fresh for each plan, so the confirmation below covers only this plan's
                // work orders; it is filled only in the successful-result branch.
                var modifyWoData = new List<ModifyWoData>();
                ReleasePlanResult releasePlanResult = null;
                if (releaseResults.TryGetValue(planTask.PlanTaskId, out releasePlanResult))
                {
                    if (releasePlanResult.IsSuccess)
                    {
                        var selectedTask = tasks.FirstOrDefault(p => p.ID == releasePlanResult.PlanTaskId);
                        if (selectedTask == null)
                            continue;

                        selectedTask.Status = TaskPlanStatus.Released;
                        selectedTask.MarkChanged();

                        // Iterates the result's details, not the plan's; each is matched by
                        // DetailId to both the task detail and the plan detail.
                        foreach (var d in releasePlanResult.Details)
                        {
                            var selectedTaskDetail = selectedTask.Details.FirstOrDefault(p => p.ID == d.DetailId);
                            var detail = planTask.Details.FirstOrDefault(p => p.DetailId == d.DetailId);
                            // The confirmation entry is queued whenever the plan knows this
                            // detail, even if the task detail is missing and the rest of the loop
                            // body is skipped.
                            if (detail != null)
                            {
                                var modifyWoItem = new ModifyWoData()
                                {
                                    TaskPlanID = planTask.PlanTaskId,
                                    WorkOrder = d.WorkOrder,
                                };
                                modifyWoData.Add(modifyWoItem);
                            }
                            if (selectedTaskDetail == null)
                                continue;
                            selectedTaskDetail.WorkOrder = d.WorkOrder;
                            // The combined work code is copied only when the plan has a combined
                            // order code and panelCodes has an entry for this task; otherwise the
                            // existing value is kept.
                            if (!string.IsNullOrEmpty(planTask.CombinedOrderCode) && panelCodes.ContainsKey(planTask.PlanTaskId))
                            {
                                selectedTaskDetail.CombinedWrokCode = panelCodes[planTask.PlanTaskId];
                            }
                            // With no matching plan detail, both release times become null rather
                            // than staying unchanged.
                            selectedTaskDetail.ReleaseStartTime = detail?.PlanStartTime;
                            selectedTaskDetail.ReleaseEndTime = detail?.PlanEndTime;
                            selectedTaskDetail.MarkChanged();

                            var planReleaseData = CreatePlanReleaseData(selectedTaskDetail, detail, d.WorkOrder);
                            result.Data.Add(planReleaseData);                        
                        }
                        // Runs only after every detail carries its work order and release times.
                        GenerateEventWorkOrderSchedules(selectedTask, criticalEventPool);
                    }
                }
                else
                {
                    var selectedTask = tasks.FirstOrDefault(p => p.ID == planTask.PlanTaskId);
                    if (selectedTask == null)
                        continue;

                    selectedTask.Status = TaskPlanStatus.Released;
                    selectedTask.MarkChanged();

                    // Without a result, release times come from CalculationTaskReleaseTime and
                    // work orders are not touched.
                    var releaseTask = CalculationTaskReleaseTime(selectedTask);
                    foreach (var detail in releaseTask.Details)
                    {
                        var selectedTaskDetail = selectedTask.Details.FirstOrDefault(p => p.ID == detail.DetailId);
                        if (selectedTaskDetail == null)
                            continue;

                        selectedTaskDetail.ReleaseStartTime = detail.PlanStartTime;
                        selectedTaskDetail.ReleaseEndTime = detail.PlanEndTime;
                        selectedTaskDetail.MarkChanged();
                    }
                    GenerateEventWorkOrderSchedules(selectedTask, criticalEventPool);
                }
                if(modifyWoData.Any())
                {
                    // Confirmation counts as complete only when the returned count equals the
                    // plan's detail count; e.g. 3 plan details with 2 confirmed work orders adds
                    // the error below.
                    var modifyWo = Service.Resolve<IPlanTaskRelease>().CheckModifyWoRelease(modifyWoData);
                    //接口返回的下达suc的只要有一个没有下达成功的话，这张工单下达到MES的就会被标记为错误
                    if(modifyWo.Count != planTask.Details.Count)
                    {
                        result.Errors.Add(new PlanTaskError(planTask.PlanTaskId, "下达失败!没有下达到MES"));
                        var selectedTask = tasks.FirstOrDefault(p => p.ID == planTask.PlanTaskId);
                        if (selectedTask == null)
                            continue;

                        // The task returns to Cached and every detail's work order is set to an
                        // empty string.
                        selectedTask.Status = TaskPlanStatus.Cached;
                        selectedTask.Details.ForEach(x1 => 
                        {
                            x1.WorkOrder = "";
                            x1.MarkChanged();
                        });
                        selectedTask.MarkChanged();
                    }
                }                             
            }
            return result;
        }


        /// <summary>
        /// Each plan joins the first existing group sharing at least one production order code, or
        /// starts a new group; groups are never merged with each other. Example: A [P1,P2] starts
        /// group 1, B [P3] starts group 2, C [P2,P3] joins group 1 only, which becomes [P1,P2,P3]
        /// while group 2 keeps [P3].
        /// </summary>
        private List<ReleasePlanDataGroup> GroupReleasePlan(IReadOnlyList<ReleasePlanData> plansOfReleased)
        {
            var releasedplans = new List<ReleasePlanDataGroup>();

            foreach (var plan in plansOfReleased)
            {
                var OrderCodes = plan.Details.Select(x => x.ProductionOrderCode)?.ToList();

                var groupData = releasedplans.FirstOrDefault(x => x.OrderCodes.Intersect(OrderCodes).ToList().Count > 0);
                if (groupData != null)
                {
                    groupData.OrderCodes.AddRange(OrderCodes);
                    // Overwritten by every joining plan, so the group ends up with the last joined
                    // plan's combined order code.
                    groupData.CombinedOrderCode = plan.CombinedOrderCode;
                    // Drops the codes the plan shared, e.g. [P1,P2] plus [P2,P3] becomes
                    // [P1,P2,P3].
                    groupData.OrderCodes = groupData.OrderCodes.Distinct().ToList();
                    groupData.PlanDatas.Add(plan);
                }
                else
                {
                    var group = new ReleasePlanDataGroup();
                    group.OrderCodes = OrderCodes;
                    group.CombinedOrderCode = plan.CombinedOrderCode;
                    group.PlanDatas.Add(plan);
                    releasedplans.Add(group);
                }
            }
            return releasedplans;
        }//任务按照生产单分组：同批下达的任务，可以合并一次性发送


        /// <summary>
        /// Same first-overlap grouping as GroupReleasePlan, applied to cancellations and without a
        /// combined order code.
        /// </summary>
        private List<CancelReleasePlanDataGroup> GroupCancelReleasePlan(IReadOnlyList<CancelReleasePlanData> cancelReleasePlanData)
        {
            var releasedplans = new List<CancelReleasePlanDataGroup>();
            foreach (var plan in cancelReleasePlanData)
            {
                // Codes come from a comma-separated string, e.g. "P1,P2" gives [P1, P2]; Split
                // does not trim, so spaces stay part of a code.
                var OrderCodes = plan.OrderCodes.Split(',').ToList();

                var groupData = releasedplans.FirstOrDefault(x => x.OrderCodes.Intersect(OrderCodes).ToList().Count > 0);
                if (groupData != null)
                {
                    groupData.OrderCodes.AddRange(OrderCodes);
                    groupData.OrderCodes = groupData.OrderCodes.Distinct().ToList();
                    groupData.CancelReleasePlanDatas.Add(plan);
                }
                else
                {
                    var group = new CancelReleasePlanDataGroup();
                    group.OrderCodes = OrderCodes;
                    group.CancelReleasePlanDatas.Add(plan);
                    releasedplans.Add(group);
                }
            }
            return releasedplans;
        }//任务按照生产单分组：同批下达的任务，可以合并一次性发送

        /// <summary>
        /// Builds one release record from a task detail, its plan detail and the assigned work
        /// order. Plan times are null when planDetail is null, and Customer and Item stay unset
        /// when their lookups fail.
        /// </summary>
        protected virtual PlanReleaseData CreatePlanReleaseData(ProductionTaskDetail detail, ReleasePlanDetail planDetail, string workOrder)
        {
            ///创建下达数据
            PlanReleaseData planData = new PlanReleaseData();
            // Customer is set only if the customer dictionary exists and contains the detail's
            // CustomerId.
            if (Sim.DicCustomer != null && Sim.DicCustomer.TryGetValue(detail.CustomerId, out var customer))
                planData.Customer = customer.Code;

            // Item reads "Name[Code]", e.g. name Bolt and code B01 give "Bolt[B01]"; if either
            // part is empty, Item stays unset.
            if (detail.ProcessTechItemCode.IsNotEmpty() && detail.ProcessTechItemName.IsNotEmpty())
                planData.Item = detail.ProcessTechItemName + "[" + detail.ProcessTechItemCode + "]";

            planData.PlanAmount = detail.PlanAmount;
            planData.PlanEndTime = planDetail?.PlanEndTime;
            planData.PlanStartTime = planDetail?.PlanStartTime;
            planData.ProcessTechOrder = detail.ProcessTechOrderCode;
            planData.ProductionOrder = detail.ProductOrderCode; 
            planData.SaleOrder = detail.SaleNo;
            planData.WorkOrder = workOrder;
            return planData;
        }

        /// <summary>
        /// Checks each task in order: authorization, unreleased predecessor, overlap with released
        /// tasks on related lines, then overlap within this batch. The first failing check adds a
        /// PlanTaskError and skips the task. A passing task becomes a ReleasePlanData that is
        /// appended to the caller's plans list and also returned.
        /// </summary>
        public virtual IReadOnlyList<ReleasePlanData> GetReleasePlans(IEnumerable<ProductionTask> tasks,
            List<PlanTaskError> errors, List<ReleasePlanData> plans, Dictionary<string, string> panelCodes)
        {//将排程生成的任务计划，组装成可以下达的结构

            List<ReleasePlanData> plansOfReleased = new List<ReleasePlanData>();
            // Keyed by ID, so duplicate task IDs throw here; the same dictionary feeds
            // GetUnReleasePrepositionTask and the batch overlap check.
            var selectedTasks = tasks.ToDictionary(p => p.ID);
            foreach (var selectedTask in selectedTasks.Values)
            {
               
                if (!selectedTask.IsAuthorized)
                {
                    errors.Add(new PlanTaskError(selectedTask.ID, "下达失败，任务[{0}]没有操作权限。".L10N().FormatArgs(selectedTask.Code)));
                    continue;
                }

                var unReleaseTask = GetUnReleasePrepositionTask(selectedTask, selectedTasks);

                if (unReleaseTask != null)
                {
                    errors.Add(new PlanTaskError(selectedTask.ID, "下达失败，任务[{0}]前工序任务[{1}]存在工艺单物料未下达。".L10N().FormatArgs(selectedTask.Code, unReleaseTask.Code)));
                    continue;
                }

                // Related facilities are those with children or a positive ParentId. Tasks from
                // every task in Sim scheduled on them form the set checked for overlaps, and that
                // set does not depend on the current task.
                var relationFaIds = Sim.DicAllFacility.Values.Where(x => x.Childs?.Count > 0 || x.ParentId > 0).Select(x => x.ID).Distinct().ToList();
                var relationTasks = Sim.DicAllProdTask.Values.Where(p => relationFaIds.Contains(p.ResourceID)).ToList();

                // The same conflict check runs twice: against tasks on related facilities with
                // TaskPlanStatus.Released, then against this batch with TaskPlanStatus.Cached.
                // Either hit rejects the task with the same message.
                if (CheckResRelationParentPlanConflict(selectedTask, relationTasks, TaskPlanStatus.Released))
                {
                    errors.Add(new PlanTaskError(selectedTask.ID, "下达失败，任务[{0}]子父产线上的计划任务时间不允许存在交叉。".L10N().FormatArgs(selectedTask.Code)));
                    continue;
                }
                else if (CheckResRelationParentPlanConflict(selectedTask, selectedTasks.Values.ToList(), TaskPlanStatus.Cached))
                {
                    errors.Add(new PlanTaskError(selectedTask.ID, "下达失败，任务[{0}]子父产线上的计划任务时间不允许存在交叉。".L10N().FormatArgs(selectedTask.Code)));
                    continue;
                }

                var planTask = GetReleaseTask(selectedTask, panelCodes);
                plans.Add(planTask);

                plansOfReleased.Add(planTask);
            }
            return plansOfReleased;
        }//根据条件，获取可执行计划的生产任务

        /// <summary>
        /// 获取任务计划的detail和bom
        /// </summary>
        public Dictionary<double, List<PlanTaskDetailBom>> GetPlanTaskdetailBomDic(List<PlanTaskDetailBom>planTaskdetailboms)
        {
            // Each key holds every row of that process tech order, in input order; empty input
            // gives an empty dictionary.
            var dic = planTaskdetailboms.GroupBy(x => x.ProcessTechOrderId).ToDictionary(p1 => p1.Key, p2 => p2.ToList());
            return dic;
        }

        /// <summary>
        /// Queries BOM rows for the given detail IDs and materializes them into a list, the same
        /// call GetPlanTaskdetailBoms makes in its overridable form.
        /// </summary>
        public List<PlanTaskDetailBom> GetPlanTaskBomByPlanDetailIds(List<string> lists)
        {
            ///根据DetailIDs查询出该调整任务的bom信息
            var planTaskdetailBoms = Service.Resolve<PlanTaskDetailBomController>().GetPlanTaskDetailBomList(lists);
            return planTaskdetailBoms.ToList();
        }

        protected virtual  List<PlanTaskDetailBom> GetPlanTaskdetailBoms(List<string> planTaskdetailIds)
        {
            //根据任务计划的detail列表查询出来关联的bom信息
            var PlanTaskdetailBoms = Service.Resolve<PlanTaskDetailBomController>().GetPlanTaskDetailBomList(planTaskdetailIds).ToList();
            return PlanTaskdetailBoms;
        }

        /// <summary>
        /// Fetches BOM rows for the given production order IDs through the resolved
        /// ProcessTechOrderBomController and materializes them into a list.
        /// </summary>
        protected virtual List<ProcessTechOrderBom> GetProcessTechOrderBoms(List<double> productOrderIds)
        {   
            //根据生产工单查询其产品的所有bom信息
            var processTechBom = Service.Resolve<ProcessTechOrderBomController>()
                .GetProcessTechOrderBomsByProductOrder(productOrderIds).ToList();
            return processTechBom;
        }
    }
}
