/*
 * Answers queries about plan tasks, their details and their sub-resource links, and keeps product
 * order and process tech order states in step with what is planned. Most reads build joined
 * queries from PlanTask to PlanTaskDetail, ProcessTechOrder and ProductOrder. Large id lists go
 * through Chunk(1000), SplitContains or SplitDataExecute. The state path starts in
 * UpdateProcessTechOrderState, which resets and re-derives tech order states from plan task
 * statuses and copies each change to non-scheduling tech orders through
 * UpdateUnSchedulingPTOrderState. It then rolls back tech orders left without details and hands
 * every touched id to UpdateProductOrderState, which does the same for product orders and ends in
 * UpdateOrderUnGenerate. Other members issue plan numbers, release plans inside one transaction,
 * write kitting callback results, and fold plan times and quantities per tech order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Core.Common;
using CYVIVO.Domain.Validation;
using CYVIVO.Data.Transaction;
using CYVIVO.Core.Algorithms;
using CYVIVO.Common;
using CYVIVO.Services;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.ProductionOrders.Configs;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.EventMessages.Release;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.SubResources;
using CYVIVO.APS.Scheduling.PlanTasks.Configs;
using CYVIVO.APS.Scheduling.DailySchedules;
using CYVIVO.APS.Scheduling.SubResourceDemandReports;
using CYVIVO.APS.Scheduling.PlanTasks.ViewModel;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.APS.Kitting;
using CYVIVO.APS.Kitting.AlgorithmTemplates.CallBackEvents;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.KittingProjects;
using CYVIVO.Items;
using CYVIVO.Resources.WipResources;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.ProcessSegments;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.Employees;
using CYVIVO.Data;
using CYVIVO.APS.Scheduling.ManualEfficients;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
	public partial class PlanTaskController : DomainController
	{

		#region 重写方法

        /// <summary>
        /// 判断是否存在指定班组的的工单 
        /// </summary>
        /// <param name="wipResourceId"></param>
        /// <returns></returns>
        public virtual bool IsExistsWipResource(double wipResourceId)
        {
            // Only tasks whose EndTime is still after the local current time count, so a resource
            // whose tasks have all ended returns false.
            int count = Query<PlanTask>().Where(p => p.ResourceId == wipResourceId && p.EndTime > DateTime.Now).Count();
            return count > 0;
        }

        /// <summary>
        /// 取得生产任务窄表
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="resIds"></param>
        /// <returns></returns>
        public virtual IList<ProductionTaskNarrow> GetProductionTaskNarrow(DateTime from, DateTime to, List<double> resIds)
        {
            // Keeps tasks overlapping [from, to] with both ends inclusive, so a task ending
            // exactly at from is kept, and drops 已完工 tasks. The anonymous projection is mapped by
            // property name onto ProductionTaskNarrow.
            IList<ProductionTaskNarrow> taskNarrows = Query<PlanTask>().Where(x => x.StartTime <= to && x.EndTime >= from
                                         && x.Status != TaskPlanStatus.已完工 && resIds.Contains(x.ResourceId))
                                         .Select(p => new { ID = p.Id, ResourceID = p.ResourceId, PlanNo = p.PlanNo, Start = p.StartTime, End = p.EndTime, Status = p.Status })
                                         .ToList<ProductionTaskNarrow>(null);
            return taskNarrows;
        }

        /// <summary>
        /// 下一生产计划
        /// </summary>
        /// <param name="unPTOrderList"></param>

        public virtual EntityList<UnProcessTechOrderViewModel> MatchNextPTOrder(EntityList<UnProcessTechOrderViewModel> unPTOrderList)
        {
            // Only rows that already point at a positive next tech order need work. Their product
            // orders are collected so that every candidate tech order is loaded in one call.
            // ProcessTech is eager-loaded because the loop below reads IsScheduling on each order
            // it visits.
            var orderIds = unPTOrderList.Where(p => p.NextProcessTechOrderId.HasValue && p.NextProcessTechOrderId > 0)
                                        .Select(p => (p.ProductOrderId)).Distinct().ToList();
            EagerLoadOptions eOptions = new EagerLoadOptions();
            eOptions.LoadWith(ProcessTechOrder.ProcessTechProperty);

            EntityList<ProcessTechOrder> orderList = ServiceResolver.Resolve<ProcessTechOrderController>().GetTechOrderListByOrderIds(orderIds, eOptions);

            foreach (UnProcessTechOrderViewModel order in unPTOrderList)
            {
                if (order.NextProcessTechOrderId.HasValue && order.NextProcessTechOrderId > 0)
                {
                    double nextOrderId = order.NextProcessTechOrderId.Value;
                    // The walk only looks at tech orders of the same product order, so a next id
                    // that belongs to another product order ends the chain as not found.
                    var techOrders = orderList.Where(p => p.ProductOrderId == order.ProductOrderId).OrderBy(p => p.Code).ToList();
                    ProcessTechOrder nextOrder;

                    // Follows the NextProcessTechOrderId chain until it reaches a tech order whose
                    // process is scheduled, and stores that id on the row. Example: next id 5 is a
                    // non-scheduling order pointing to 7, and 7 is scheduling, so the row ends
                    // with 7. If a link is missing from the loaded list or the chain runs out, the
                    // row's next id becomes null.
                    do
                    {
                        nextOrder = techOrders.FirstOrDefault(p => p.Id == nextOrderId);

                        if (nextOrder != null)
                        {
                            if (nextOrder.ProcessTech.IsScheduling)
                            {
                                order.NextProcessTechOrderId = nextOrder.Id;
                                break;
                            }
                            else
                            {
                                // A null next link becomes 0, which the check below turns into
                                // clearing the row's next id.
                                nextOrderId = nextOrder.NextProcessTechOrderId ?? 0;
                            }
                        }
                        if (nextOrder == null || nextOrderId == 0)
                        {
                            order.NextProcessTechOrderId = null;
                            break;
                        }
                    } while (nextOrderId > 0);
                }
            }
            // The rows are changed in place, and the same list instance is returned.
            return unPTOrderList;
        }
        /// <summary>
        /// 查询主模具及绑定的附模，按时间范围筛选
        /// </summary>
        /// <param name="from">开始时间</param>
        /// <param name="to">结束时间</param>
        public virtual EntityList<MouldMainItem> GetMouldMainItem(DateTime from, DateTime to)
        {

            // A mould item matches only when a plan task uses both its MouldId and its own id as
            // MouldMainItemId. That task must overlap [from, to], with both ends inclusive.
            IEntityQueryer<MouldMainItem> query = this.Query<MouldMainItem>()
            .Join<PlanTask>((x, y) => x.MouldId == y.MouldId && x.Id == y.MouldMainItemId).Where<PlanTask>((x, y) => y.EndTime >= from && y.StartTime <= to);
            return query.ToList();
        }

        /// <summary>
        /// 生成计划任务ID
        /// </summary>
        /// <returns></returns>
        [IgnoreProxy]
        public virtual string GeneratePlanTaskId()
        {
            // The entity exists only to run its id generator. It is never saved, so the returned
            // id is not reserved in storage.
            PlanTask task = new PlanTask();
            task.GenerateId();
            return task.Id;
        }

        /// <summary>
        /// 生成计划任务详细ID
        /// </summary>
        /// <returns></returns>
        [IgnoreProxy]
        public virtual string GeneratePlanTaskDetailId()
        {
            // Same pattern as GeneratePlanTaskId, using the detail entity's own id generator.
            PlanTaskDetail taskDetail = new PlanTaskDetail();
            taskDetail.GenerateId();
            return taskDetail.Id;
        }

        /// <summary>
        /// 更新订单状态
        /// </summary>
        /// <param name="processTechOrderIdList">工艺工单主键</param>
        public virtual void UpdateProductOrderState(List<double> processTechOrderIdList)
        {
            // With an empty list every per-order step is skipped, but UpdateOrderUnGenerate at the
            // end still runs.
            if (processTechOrderIdList.Count > 0)
            {
                // Maps the given tech order ids to their distinct product order ids. The join
                // keeps only tech orders whose product order exists.
                List<double> orderIds = processTechOrderIdList.SplitContains(tmpIds => DB.Query<ProcessTechOrder>().Join<ProductOrder>((x, y) => x.ProductOrderId == y.Id)
                                                                                                   .Where(p => tmpIds.Contains(p.Id))
                                                                                                   .Select(p => p.ProductOrderId).Distinct().ToList<double>(null).ToList());
                if (orderIds.Count > 0)
                {
                    //取消未生成的订单
                    orderIds.SplitDataExecute(tmpDataList =>
                    {
                        // First pass: every order in the set goes back to 未下达 unless it is already
                        // 未下达, 已关闭 or 手工完成. Afterwards each order is in one of those three states,
                        // and the passes below rebuild its state from current data.
                        DB.Update<ProductOrder>()
                        .Set(p => p.OrderState, ProductOrderState.未下达)
                        .Where(p => p.OrderState != ProductOrderState.未下达 && p.OrderState != ProductOrderState.已关闭 && p.OrderState != ProductOrderState.手工完成 && tmpDataList.Contains(p.Id))
                        .Execute();
                    });

                    orderIds.SplitDataExecute(tmpDataList =>
                    {
                        // Second pass: because of the first pass, the only open state left is 未下达,
                        // so every open order here becomes 已排产. Example: an order that was 生产中
                        // goes 未下达, then 已排产, and the third pass may raise it again.
                        DB.Update<ProductOrder>()
                            .Set(p => p.OrderState, ProductOrderState.已排产)
                            .Where(p => p.OrderState != ProductOrderState.已排产 &&
                                        p.OrderState != ProductOrderState.已下达 &&
                                        p.OrderState != ProductOrderState.生产中 &&
                                        p.OrderState != ProductOrderState.已完成 &&
                                        p.OrderState != ProductOrderState.已关闭 &&
                                        p.OrderState != ProductOrderState.手工完成 &&
                                        tmpDataList.Contains(p.Id))
                                        .Execute();
                    });
                    orderIds.SplitDataExecute(tempDataList =>
                    {//按订单分组 
                        // Reads every tech order of each product order in the batch with its
                        // state, grouped by product order, so the third pass can count states per
                        // order.
                        List<TasksReleaseViewModel> lstProcess = DB.Query<ProductOrder>()
                         .Where(p => tempDataList.Contains(p.Id))
                        .Join<ProcessTechOrder>((x, y) => (y.ProductOrderId == x.Id))
                        .Select<ProcessTechOrder>((p, q) => new
                        {
                            ProductOrderId = p.Id,
                            ProcessTechTaskId = q.Id,
                            OrderState = q.OrderState
                        }).ToList<TasksReleaseViewModel>(null).ToList();
                        Dictionary<double, List<TasksReleaseViewModel>> lstGroup = lstProcess.GroupBy(x => x.ProductOrderId).ToDictionary(group => group.Key, group => group.ToList());
                        List<double> rOrderIds = new List<double>();
                        List<double> sOrderIds = new List<double>();
                        List<double> scOrderIds = new List<double>();
                        foreach (double lstkey in lstGroup.Keys)
                        {
                            // Counts per order decide the final state. Only orders with at least
                            // one 已下达 or 待派工 tech order change. If all are 已下达, the order goes to
                            // rOrderIds. If 已接收 plus 已下达 covers all, it goes to both rOrderIds and
                            // scOrderIds. Otherwise it goes to sOrderIds. Example with three tech
                            // orders: 已下达, 已下达, 已接收 goes to both lists; 待派工 plus two 未下达 goes to
                            // sOrderIds.
                            int lstTotal = lstGroup[lstkey].Count;
                            int lstRelease = lstGroup[lstkey].Count(x => x.OrderState == ProcessTechOrderState.已下达);
                            int lstStandby = lstGroup[lstkey].Count(x => x.OrderState == ProcessTechOrderState.待派工);
                            int lstAccepted = lstGroup[lstkey].Count(x => x.OrderState == ProcessTechOrderState.已接收);
                            if (lstRelease > 0 || lstStandby > 0)
                            {
                                if (lstRelease == lstTotal)
                                {
                                    rOrderIds.Add(lstkey);
                                }
                                else
                                {

                                    if (lstAccepted + lstRelease == lstTotal)
                                    {
                                        //订单已下达
                                        rOrderIds.Add(lstkey);
                                        scOrderIds.Add(lstkey);
                                    }
                                    else
                                    {
                                        sOrderIds.Add(lstkey);
                                    }

                                }
                            }
                        }
                        // The updates run in order 已下达, 生产中, 已完成. An order in scOrderIds is also
                        // in rOrderIds, so it passes through 已下达 and ends at 已完成. Orders in no
                        // list keep 已排产 from the second pass.
                        if (rOrderIds.Count > 0)
                        {

                            UpdateProductOrderState(rOrderIds, ProductOrderState.已下达);
                        }
                        if (sOrderIds.Count > 0)
                        {
                            UpdateProductOrderState(sOrderIds, ProductOrderState.生产中);

                        }
                        if (scOrderIds.Count > 0)
                        {
                            UpdateProductOrderState(scOrderIds, ProductOrderState.已完成);

                        }
                    });
                }
            }
            // Runs after every call, with or without input, and checks all 已排产 orders in storage,
            // not only this batch.
            UpdateOrderUnGenerate();
        }

        /// <summary>
        /// 批量更新订单状态
        /// </summary>
        /// <param name="orderIds"></param>
        /// <param name="state"></param>
        public virtual void UpdateProductOrderState(IEnumerable<double> orderIds, ProductOrderState state)
        {
            // One update for all ids. The only filter besides the id list is OrderState != state,
            // so rows already in the target state are not rewritten, and any other state is
            // overwritten.
            DB.Update<ProductOrder>()
                .Set(p => p.OrderState, state)
                .Where(p => p.OrderState != state && orderIds.Contains(p.Id))
                .Execute();
        }

        /// <summary>
        /// 未安排计划的工艺工单按数量  
        /// </summary>
        /// <param name="orderIds">工艺工单</param>
        /// <param name="planids">排程计划单号</param>	
        public virtual List<UnPTOrderQtyViewModel> UnArrageTechOrder(List<double> orderIds, List<string> planids)
        {
            // Sums PlanAmount per tech order over details that belong to plan tasks outside
            // planids. This gives the quantity already arranged by other plans. Example: tech
            // order 10 has 30 under plan A and 20 under plan B; with planids [A] the result is 10
            // with Arrage_Qty 20. Tech orders with no such details are absent.
            List<UnPTOrderQtyViewModel> ptOrderList = DB.Query<PlanTaskDetail>("ptd1")
                                                        .Where(x => orderIds.Contains(x.ProcessTechTaskId) && !planids.Contains(x.PlanTaskId))
                                                        .Select(b1 => new
                                                        {
                                                            ProcessTechTaskId = b1.ProcessTechTaskId,
                                                            Process_Tech_Order_Id = b1.ProcessTechTaskId,
                                                            Arrage_Qty = FunctionExtension.SUM(b1.PlanAmount)

                                                        })
                                                      .GroupBy(b1 => new
                                                      {
                                                          ProcessTechTaskId = b1.ProcessTechTaskId
                                                      })
                                                      .ToList<UnPTOrderQtyViewModel>()
                                                      .ToList();
            return ptOrderList;
        }


        /// <summary>
        /// 更新工艺工单的状态
        /// </summary>
        /// <param name="planIdList">计划工单</param>
        /// <param name="ptOrderIdList">工艺工单</param>	
        public virtual void UpdateProcessTechOrderState(List<string> planIdList, List<double> ptOrderIdList = null)
        {
            // A null id list becomes an empty one. Even when planIdList is null or empty, the code
            // after the if block still runs.
            if (ptOrderIdList == null) ptOrderIdList = new List<double>();
            if (planIdList != null && planIdList.Count > 0)
            {
                // Tech order ids are looked up from the plans only when the caller gave none; ids
                // passed in take precedence over the plans' own links.
                if (ptOrderIdList.IsNullOrEmpty())
                {
                    //查询关联的工艺工单					
                    ptOrderIdList.AddRange(planIdList.SplitContains(tmpIds => DB.Query<PrcoessPlanViewModel>().Where(p => tmpIds.Contains(p.Id)).Select(p => p.ProcessTechOrderId).Distinct().ToList<double>(null).ToList()));
                }

                // Removes duplicates before the passes below.
                ptOrderIdList = ptOrderIdList.Distinct().ToList();
                if (ptOrderIdList.Count > 0)
                {
                    //进行中订单取消
                    ptOrderIdList.SplitDataExecute(tempDataList =>
                    {
                        // First pass: open tech orders in the batch go back to 未下达, while 已完成,
                        // 已关闭, 手工完成 and 已完工 are left alone. The follow-up call applies the same
                        // state to non-scheduling tech orders whose NextSchedulingOrderId points
                        // into this batch.
                        DB.Update<ProcessTechOrder>()
                        .Set(p => p.OrderState, ProcessTechOrderState.未下达)
                        .Where(p => p.OrderState != ProcessTechOrderState.未下达 &&
                                    p.OrderState != ProcessTechOrderState.已完成 &&
                                    p.OrderState != ProcessTechOrderState.已关闭 &&
                                    p.OrderState != ProcessTechOrderState.手工完成 &&
                                    p.OrderState != ProcessTechOrderState.已完工 &&
                                    tempDataList.Contains(p.Id))
                        .Execute();
                        //是否有工序为排程工序，如果不是排程工序跟随上道工序状态
                        UpdateUnSchedulingPTOrderState(tempDataList, ProcessTechOrderState.未下达);
                    });
                    ptOrderIdList.SplitDataExecute(tempDataList =>
                    {
                        // Second pass: after the first pass every open tech order here is 未下达, so
                        // each one becomes 待派工, and the non-scheduling followers are moved with
                        // it.
                        DB.Update<ProcessTechOrder>()
                        .Set(p => p.OrderState, ProcessTechOrderState.待派工)
                        .Where(p => p.OrderState != ProcessTechOrderState.待派工 &&
                                    p.OrderState != ProcessTechOrderState.已下达 &&
                                    p.OrderState != ProcessTechOrderState.生产中 &&
                                    p.OrderState != ProcessTechOrderState.已完成 &&
                                    p.OrderState != ProcessTechOrderState.已关闭 &&
                                    p.OrderState != ProcessTechOrderState.手工完成 &&
                                    p.OrderState != ProcessTechOrderState.已完工 &&
                                    tempDataList.Contains(p.Id))
                        .Execute();
                        //是否有工序为排程工序，如果不是排程工序跟随上道工序状态
                        UpdateUnSchedulingPTOrderState(tempDataList, ProcessTechOrderState.待派工);
                    });
                    ptOrderIdList.SplitDataExecute(tempDataList =>
                    {
                        // Inner joins lead each tech order to its plan tasks, one row per detail.
                        // A tech order without details gives no rows and stays 待派工 from the second
                        // pass.
                        IList<TasksReleaseViewModel> lstProcess = DB.Query<ProcessTechOrder>()
                                                                .Where(p => tempDataList.Contains(p.Id))
                                                                .Join<ProcessTechOrder, PlanTaskDetail>((x, y) => x.Id == y.ProcessTechTaskId).Join<PlanTaskDetail, PlanTask>((x, y) => x.PlanTaskId == y.Id)
                                                                .Select<PlanTask>((p, q) => new
                                                                {
                                                                    ProcessTechTaskId = p.Id,
                                                                    PlanTaskId = q.Id,
                                                                    Status = q.Status
                                                                }).ToList<TasksReleaseViewModel>();

                        // Per tech order, the rows whose plan task is 已下达 decide the state. If all
                        // are released, the tech order goes to dOrderIds. If only some are, it
                        // goes to wOrderIds. If none are, it is not changed. Example: three detail
                        // rows with two released gives wOrderIds.
                        Dictionary<double, List<TasksReleaseViewModel>> lstGroup = lstProcess.GroupBy(x => x.ProcessTechTaskId).ToDictionary(group => group.Key, group => group.ToList());
                        List<double> wOrderIds = new List<double>();
                        List<double> dOrderIds = new List<double>();
                        foreach (double lstkey in lstGroup.Keys)
                        {
                            int lstTotal = lstGroup[lstkey].Count;
                            int lstComplete = lstGroup[lstkey].Count(x => x.Status == TaskPlanStatus.已下达);
                            if (lstComplete > 0)
                            {
                                if (lstComplete == lstTotal)
                                {
                                    dOrderIds.Add(lstkey);
                                }
                                else
                                {
                                    wOrderIds.Add(lstkey);
                                }
                            }
                        }
                        if (dOrderIds.Count > 0)
                        {
                            // Released tech orders and their non-scheduling followers move to 已下达.
                            UpdatePTOrderState(dOrderIds, ProcessTechOrderState.已下达);
                            //是否有工序为排程工序，如果不是排程工序跟随上道工序状态
                            UpdateUnSchedulingPTOrderState(dOrderIds, ProcessTechOrderState.已下达);
                        }
                        if (wOrderIds.Count > 0)
                        {
                            // Partly released tech orders keep or regain 待派工, and their followers
                            // follow. The updates skip rows already in that state.
                            UpdatePTOrderState(wOrderIds, ProcessTechOrderState.待派工);
                            //是否有工序为排程工序，如果不是排程工序跟随上道工序状态
                            UpdateUnSchedulingPTOrderState(wOrderIds, ProcessTechOrderState.待派工);
                        }
                    });
                }
            }

            //自动更新状态成生产中
            List<double> ptOrderIds = UpdatePTOrderUnArrange();
            // Tech orders that UpdatePTOrderUnArrange just rolled back are added, so their product
            // orders are recomputed as well.
            ptOrderIdList.AddRange(ptOrderIds);
            //去重
            ptOrderIdList = ptOrderIdList.Distinct().ToList();
            //更新订单状态
            UpdateProductOrderState(ptOrderIdList);
        }

        /// <summary>
        /// The ids are cast to nullable because NextSchedulingOrderId is nullable. This lets the
        /// Contains below compare the same types.
        /// </summary>
        private void UpdateUnSchedulingPTOrderState(IEnumerable<double> orderIds, ProcessTechOrderState state)
        {
            // Selects tech orders whose process is not scheduled, that point directly at one of
            // the given ids, and that are not yet in state, then sets them to state. Example: tech
            // order 8 with NextSchedulingOrderId 12; when 12 becomes 待派工, 8 becomes 待派工. Only tech
            // orders pointing directly at the given ids are matched; the call does not walk
            // further.
            List<double?> nextSchedulingIds = orderIds.Select(p => (double?)p).ToList();
            //是否有工序为排程工序，如果不是排程工序跟随上道工序状态
            List<double> unSchedulingOrderIds = DB.Query<ProcessTechOrder>()
                                                  .Join<ProcessTech>((x, y) => x.ProcessTechId == y.Id)
                                                  .Where<ProcessTech>((x, y) => !y.IsScheduling &&
                                                                          x.OrderState != state &&
                                                                          nextSchedulingIds.Contains(x.NextSchedulingOrderId))
                                                  .Select(p => p.Id).ToList<double>(null).ToList();
            if (unSchedulingOrderIds.Count > 0)
            {
                UpdatePTOrderState(unSchedulingOrderIds, state);
            }
        }

        /// <summary>
        /// Plain bulk update. It filters only on the id list and OrderState != state, so callers
        /// decide which source states may change.
        /// </summary>
        private void UpdatePTOrderState(IEnumerable<double> orderIds, ProcessTechOrderState state)
        {
            DB.Update<ProcessTechOrder>()
               .Set(p => p.OrderState, state)
               .Where(p => p.OrderState != state && orderIds.Contains(p.Id))
               .Execute();
        }

        /// <summary>
        /// 已无计划任务的待派工、已下达工艺工单退回未下达，返回这些工艺工单
        /// </summary>
        private List<double> UpdatePTOrderUnArrange()
        {
            // Looks at all 待派工 and 已下达 tech orders in storage that no PlanTaskDetail references.
            // It loads the whole entities, then takes their ids in memory.
            var ptOrderIds = DB.Query<ProcessTechOrder>()
                               .Where(p => p.OrderState == ProcessTechOrderState.待派工 || p.OrderState == ProcessTechOrderState.已下达)
                               .NotExists<PlanTaskDetail>((o, d) => d.Where(x => x.ProcessTechTaskId == o.Id))
                               .ToList().Select(p => p.Id).ToList();
            if (ptOrderIds.Count > 0)
            {
                // Rolls these tech orders and their direct non-scheduling followers back to 未下达,
                // batch by batch.
                ptOrderIds.SplitDataExecute(tempDataList =>
                {
                    UpdatePTOrderState(tempDataList, ProcessTechOrderState.未下达);
                    //是否有工序为排程工序，如果不是排程工序跟随上道工序状态
                    UpdateUnSchedulingPTOrderState(tempDataList, ProcessTechOrderState.未下达);
                });
            }
            // Returns only the tech orders found directly; followers moved by
            // UpdateUnSchedulingPTOrderState are not in the list.
            return ptOrderIds;
        }

        /// <summary>
        /// 已排产但工艺工单都没有计划任务的订单退回未下达
        /// </summary>
        private void UpdateOrderUnGenerate()
        {
            // Scans all 已排产 product orders in storage, not only ones touched by the caller, and
            // returns early when there are none.
            var orderIds = DB.Query<ProductOrder>()
                             .Where(p => p.OrderState == ProductOrderState.已排产)
                             .ToList().Select(p => p.Id).ToList();
            if (orderIds.Count == 0) return;
            // Finds the tech orders of those product orders that have at least one PlanTaskDetail.
            // Any product order owning such a tech order counts as planned.
            var planedOrderIds = orderIds.SplitContains(tmpIds => DB.Query<ProcessTechOrder>()
                                                                   .Where(p => tmpIds.Contains(p.ProductOrderId))
                                                                   .Exists<PlanTaskDetail>((o, d) => d.Where(x => x.ProcessTechTaskId == o.Id))
                                                                   .ToList());
            // The remaining orders have no planned tech order and go back to 未下达. Example: orders
            // 1 and 2 are 已排产 and only order 1 has a detailed tech order, so only order 2 is
            // reset.
            var unGenerateIds = orderIds.Except(planedOrderIds.Select(p => p.ProductOrderId)).ToList();
            unGenerateIds.SplitDataExecute(tmpDataList => UpdateProductOrderState(tmpDataList, ProductOrderState.未下达));
        }

        /// <summary>
        /// 获取计划任务列表
        /// </summary>
        /// <param name="planTaskIds"></param>
        /// <returns></returns>
        public virtual EntityList<PlanTask> GetPlanTaskList(List<string> planTaskIds)
        {
            // Loads the plan tasks whose ids are in the list. The lambda is written against one
            // slice of ids at a time, tmpIds.
            EntityList<PlanTask> planTaskList = planTaskIds.SplitContains(tmpIds => this.Query<PlanTask>().Where(p => tmpIds.Contains(p.Id)).ToList());
            return planTaskList;
        }

        /// <summary>
        /// 获取工序的计划任务列表
        /// 根据资源优先，开始时间升序排列
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="protechOrderId"></param>
        /// <returns></returns>
        public virtual List<PlanTask> GetPlanTaskList(double resourceId, double protechOrderId)
        {
            // Collects the distinct plan tasks that have a detail for this tech order, leaving out
            // 已调整 tasks.
            List<string> planTaskIds = Query<PlanTaskDetail>()
                .Where(p => p.ProcessTechTaskId == protechOrderId)
                .Select(p => p.PlanTaskId)
                .ToList<string>(null)
                .Distinct().ToList();

            EntityList<PlanTask> planTaskList = Query<PlanTask>()
                .Where(p => planTaskIds.Contains(p.Id) && p.Status != TaskPlanStatus.已调整)
                .ToList();
            // Ordering by the boolean descending puts tasks on resourceId first, then orders each
            // part by StartTime. Example: A (resource 2, 9:00), B (resource 1, 8:00), C (resource
            // 1, 10:00) with resourceId 1 gives B, C, A.
            List<PlanTask> list = (from p in planTaskList orderby p.ResourceId == resourceId descending, p.StartTime select p).ToList();
            return list;
        }

        /// <summary>
        /// 获取工艺工单关联的计划任务列表（任一明细引用了这些工艺工单的计划任务）
        /// </summary>
        /// <param name="techOrderIds">工艺工单主键</param>
        public virtual EntityList<PlanTask> GetPlanTaskListByTechOrderIds(List<double> techOrderIds)
        {
            // A null or empty list returns an empty list without querying. Ids are deduplicated
            // and queried in chunks of 1000.
            if (techOrderIds == null || techOrderIds.Count == 0) return new EntityList<PlanTask>();
            List<string> planTaskIds = new List<string>();
            foreach (var tmpIds in techOrderIds.Distinct().Chunk(1000))
            {
                var ids = tmpIds.ToList();
                planTaskIds.AddRange(Query<PlanTaskDetail>()
                    .Where(p => ids.Contains(p.ProcessTechTaskId))
                    .Select(p => p.PlanTaskId)
                    .ToList<string>(null));
            }
            // A plan task with details for several of the tech orders is found once per detail, so
            // the ids are deduplicated before the tasks are loaded through GetPlanTaskList.
            planTaskIds = planTaskIds.Distinct().ToList();
            if (planTaskIds.Count == 0) return new EntityList<PlanTask>();
            return GetPlanTaskList(planTaskIds);
        }

        /// <summary>
        /// 获取计划任务详细列表
        /// </summary>
        /// <param name="planTaskIds"></param>
        public virtual EntityList<PlanTaskDetail> GetPlanTaskDetailList(List<string> planTaskIds)
        {
            // ProcessTechTask is eager-loaded on each detail, so callers can read the tech order
            // without a further load.
            var taskList = this.Query<PlanTaskDetail>().Where(p => planTaskIds.Contains(p.PlanTaskId)).ToList(null, new EagerLoadOptions().LoadWith(PlanTaskDetail.ProcessTechTaskProperty));
            return taskList;
        }

        /// <summary>
        /// 获取计划任务详细列表
        /// </summary>
        /// <param name="detailIds"></param>
        public virtual EntityList<PlanTaskDetail> GetPlanTaskDetailListByDetailId(List<string> detailIds)
        {
            // Same as GetPlanTaskDetailList, but keyed by the details' own ids.
            var taskList = this.Query<PlanTaskDetail>().Where(p => detailIds.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWith(PlanTaskDetail.ProcessTechTaskProperty));
            return taskList;
        }

        /// <summary>
        /// 判断资源是否存在冲突
        /// </summary>
        /// <param name="task"></param>
        /// <param name="faIds">子链资源列表</param>
        /// <returns></returns>
        public virtual bool CheckResParentPlanConflict(ProductionTask task, List<double> faIds)
        {
          
            // The window is narrowed by 2 seconds at each end, and the overlap test is strict.
            // Released tasks that only touch the task's edges, or overlap them by at most 2
            // seconds, are not conflicts. Example: for a task 8:00–10:00, a released task
            // 6:00–8:00:02 does not conflict, while one 6:00–8:00:03 does.
            var stime = task.StartTime.AddSeconds(2);
            var etime = task.EndTime.AddSeconds(-2);
            EntityList<PlanTask> planTasks = this.Query<PlanTask>().Where(p => faIds.Contains(p.ResourceId))
                                                                    .Where(p => p.Status == TaskPlanStatus.已下达)
                                                                    .Where(p => p.EndTime > stime && p.StartTime < etime)
                                                                    .ToList();

            // Any released plan task on the given resources inside the narrowed window counts as a
            // conflict.
            if (planTasks.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取排产时间
        /// </summary>
        /// <param name="planTaskDetailId"></param>
        public virtual PlanTaskDetail GetPlanTaskDetail(string planTaskDetailId)
        {
            // Returns null when no detail has this id.
            return this.Query<PlanTaskDetail>().Where(p => p.Id == planTaskDetailId).FirstOrDefault();
        }

        public virtual List<PlanTaskDetailViewModel> GetPlanTaskDetailViewModels(List<string> planTaskDetailIds)
        {
            List<PlanTaskDetailViewModel> ptdList = new List<PlanTaskDetailViewModel>();
            // A null or empty list returns an empty list without querying.
            if (planTaskDetailIds == null || !planTaskDetailIds.Any())
            {
                return ptdList;
            }
            // The distinct ids stay a deferred sequence. Each Skip wraps the previous one, and
            // Count() walks it again on every loop.
            var ids = planTaskDetailIds.Distinct();
            // Processes the ids in batches. While more than 1000 remain, the first 1000 are
            // queried and skipped; the remaining 1000 or fewer are queried once, and the loop
            // stops. Example: 2500 ids give batches of 1000, 1000 and 500.
            while (true)
            {
                if (ids.Count() > 1000)
                {
                    var takeIds = ids.Take(1000);
                    // Every join is inner except the one to WipResource. A detail whose plan task
                    // has no matching resource still appears, without resource code or name, but
                    // it needs a tech order, process tech, process segment and product order.
                    var tempPTD = Query<PlanTaskDetail>().Join<PlanTask>((x, y) => x.PlanTaskId == y.Id)
                                                               .LeftJoin<PlanTask, WipResource>((x, y) => x.ResourceId == y.Id)
                                                               .Join<PlanTaskDetail, ProcessTechOrder>((x, y) => x.ProcessTechTaskId == y.Id)
                                                               .Join<ProcessTechOrder, ProcessTech>((x, y) => x.ProcessTechId == y.Id)
                                                               .Join<ProcessTech, ProcessSegment>((x, y) => x.ProcessSegmentId == y.Id)
                                                               .Join<ProcessTechOrder, ProductOrder>((x, y) => x.ProductOrderId == y.Id)
                                                               .Select<PlanTask, ProcessTechOrder, ProductOrder, WipResource, ProcessSegment>((x, y, z, h, i, j) => new
                                                               {
                                                                   PlanTaskDetailId = x.Id,
                                                                   PlanNo = y.PlanNo,
                                                                   ProcessTechOrderCode = z.Code,
                                                                   ProductOrderCode = h.Code,
                                                                   ResourceCode = i.Code,
                                                                   ResourceName = i.Name,
                                                                   ProcessSegmentCode = j.Code,
                                                                   ProcessSegmentName = j.Name
                                                               }).Where(x => takeIds.Contains(x.Id)).ToList<PlanTaskDetailViewModel>(null);
                    ptdList.AddRange(tempPTD);
                    ids = ids.Skip(1000);
                }
                else
                {
                    // Same query as the branch above, run on the last batch of 1000 ids or fewer.
                    var tempPTD = Query<PlanTaskDetail>().Join<PlanTask>((x, y) => x.PlanTaskId == y.Id)
                                                               .LeftJoin<PlanTask, WipResource>((x, y) => x.ResourceId == y.Id)
                                                               .Join<PlanTaskDetail, ProcessTechOrder>((x, y) => x.ProcessTechTaskId == y.Id)
                                                               .Join<ProcessTechOrder, ProcessTech>((x, y) => x.ProcessTechId == y.Id)
                                                               .Join<ProcessTech, ProcessSegment>((x, y) => x.ProcessSegmentId == y.Id)
                                                               .Join<ProcessTechOrder, ProductOrder>((x, y) => x.ProductOrderId == y.Id)
                                                               .Select<PlanTask, ProcessTechOrder, ProductOrder, WipResource, ProcessSegment>((x, y, z, h, i, j) => new
                                                               {
                                                                   PlanTaskDetailId = x.Id,
                                                                   PlanNo = y.PlanNo,
                                                                   ProcessTechOrderCode = z.Code,
                                                                   ProductOrderCode = h.Code,
                                                                   ResourceCode = i.Code,
                                                                   ResourceName = i.Name,
                                                                   ProcessSegmentCode = j.Code,
                                                                   ProcessSegmentName = j.Name
                                                               }).Where(x => ids.Contains(x.Id)).ToList<PlanTaskDetailViewModel>(null);
                    ptdList.AddRange(tempPTD);
                    break;
                }
            }
            return ptdList;
        }
        /// <summary>
        /// 将计划任务按指定状态保存
        /// </summary>
        /// <param name="planTaskIds"></param>
        public virtual void SavePlanTaskList(List<string> planTaskIds, TaskPlanStatus status)
        {
            // Loads the tasks, sets the status, and marks them Modified so the repository writes
            // them as updates.
            var planTaskList = GetPlanTaskList(planTaskIds);
            planTaskList.ForEach(p =>
            {
                p.Status = status;
                p.PersistenceStatus = PersistenceStatus.Modified;
            });

            RepositoryFactory.Save(planTaskList);
        }

        /// <summary>
        /// 发布计划任务
        /// </summary>
        /// <param name="plans">发布数据</param>
        /// <returns>结果</returns>
        public virtual IReadOnlyList<ReleasePlanResult> ReleasePlans(IReadOnlyList<ReleasePlanData> plans)
        {
            // The release call and the status update share one transaction scope on the ApsCore
            // connection. Complete is reached only when both finish without throwing.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName))
            {
                // The release service returns its results per plan task. Their ids decide which
                // tasks are left out of the status update below.
                IReadOnlyList<ReleasePlanResult> result = ServiceResolver.Resolve<IPlanTaskRelease>().TaskRelease(plans);
                //保存计划任务-已下达
                var toSaveTaskIds = plans.Select(p => p.PlanTaskId).Except(result.Select(p => p.PlanTaskId));
                DB.Update<PlanTask>().Set(p => p.Status, TaskPlanStatus.已下达).Where(p => toSaveTaskIds.Contains(p.Id)).Execute();
                scope.Complete();
                return result;
            }
        }

        /// <summary>
        /// 判断模具是否被引用
        /// </summary>
        /// <param name="mouldId">模具id</param>
        /// <returns>是否被引用</returns>
        public virtual bool MouldIsReferenced(double mouldId)
        {
            // Checks every plan task for this MouldId, whatever its status or time.
            return Query<PlanTask>().Where(p => p.MouldId == mouldId).Count() > 0;
        }

        /// <summary>
        /// 判断模具是否被引用
        /// </summary>
        /// <param name="SubResourceBarId">模条id</param>
        /// <returns>是否被引用</returns>
        public virtual bool SubResourceBarIsReferenced(double SubResourceBarId)
        {
            // Same check as MouldIsReferenced, on MouldBarId.
            return Query<PlanTask>().Where(p => p.MouldBarId == SubResourceBarId).Count() > 0;
        }

        /// <summary>
        /// 获取计划任务模具集合
        /// </summary>
        /// <param name="taskIds">计划任务id</param>
        /// <returns>计划任务模具集合</returns>
        public virtual List<PlanTaskSubResInfo> GetPlanTaskSubResInfoList(List<string> taskIds)
        {
            // Each PlanTaskSubRes row takes its bar code and state from the joined SubResourceBar.
            // The join to PlanTask keeps only rows whose plan task exists.
            return taskIds.SplitContains(tempTaskIds =>
                                     Query<PlanTaskSubRes>()
                                     .Join<SubResourceBar>((x, y) => x.SubResourceBarId == y.Id)
                                     .Join<PlanTask>((e, f) => e.PlanTaskId == f.Id)
                                     .Where(p => tempTaskIds.Contains(p.PlanTaskId))
                                     .Select<SubResourceBar, PlanTask>((t1, t2, t3) => new
                                     {
                                         Id = t1.Id,
                                         SubResourceId = t1.SubResourceId,
                                         SubResourceBarId = t1.SubResourceBarId,
                                         SubResourceBarCode = t2.Code,
                                         State = t2.State,
                                         PlanTaskId = t1.PlanTaskId
                                     }).ToList<PlanTaskSubResInfo>(null).ToList());
        }

        /// <summary>
        /// 获取计划任务模具集合
        /// </summary>
        /// <param name="taskIds">计划任务id</param>
        /// <returns>计划任务模具集合</returns>
        public virtual EntityList<PlanTaskSubRes> GetPlanTaskSubResList(List<string> taskIds)
        {
            // Returns the raw PlanTaskSubRes entities for the tasks, without the bar join of
            // GetPlanTaskSubResInfoList.
            return taskIds.SplitContains(tempTaskIds =>
                                     Query<PlanTaskSubRes>().Where(p => tempTaskIds.Contains(p.PlanTaskId)).ToList());
        }

        /// <summary>
        /// 按计划单号类型获取计划单号（生产计划使用计划单号规则）
        /// </summary>
        public virtual List<string> GetPlanNo(PlanNoType planNoType, int qty = 1)
        {
            // Delegates to GetPlanNo(qty), so every PlanNoType draws from the same number rule.
            return GetPlanNo(qty);
        }

        /// <summary>
        /// 获取计划单号
        /// </summary>
        /// <param name="qty">数量</param>
        /// <returns>计划单号集合</returns>
        public virtual List<string> GetPlanNo(int qty = 1)
        {
            // The rule is read from the PlanNoConfig stored for ProductOrder. A missing config or
            // rule throws ValidationException before any number is generated. Otherwise
            // NumberRuleController produces a segment of qty numbers from that rule.
            var config = ConfigService.GetConfig<PlanNoConfigValue>(new PlanNoConfig(), typeof(ProductOrder));
            if (config == null || config.NumberRule == null) throw new ValidationException("未找到计划单号的配置规则，请在生产订单界面检查规则配置".L10N());
            return ServiceResolver.Resolve<NumberRuleController>().GenerateSegment(config.NumberRule.Id, qty).ToList();
        }

        /// <summary>
        /// 自定义流水号
        /// </summary>
        /// <param name="code">代码</param>
        /// <param name="flowNumberLength">流水号位数(默认3位)</param>
        /// <param name="qty">数量</param>
        /// <returns></returns>
        public virtual string GetPlanWorkNo(string code, int flowNumberLength = 3, int qty = 1)
        {
            // The sequence value for code is left-padded with zeros to flowNumberLength and
            // appended to code. Example: code "WK", value 7 and length 3 give "WK007". A value
            // with more digits, such as 1234, is kept whole: "WK1234".
            int cnt = SequenceCoustomAlgorithm.GetSeqCustomValue(51, code, qty);
            var result = code + cnt.ToString().PadLeft(flowNumberLength, '0');
            return result;
        }

        #endregion

        /// <summary>
        /// 获取工艺工单 状态  时间 订单号  项目号  资源  资源组  工艺类型
        /// </summary>
        /// <param name="processTechOrderStates"></param>
        /// <param name="sdateTime"></param>
        /// <param name="edateTime"></param>
        /// <param name="Code"></param>
        /// <param name="resourceId"></param>
        /// <param name="resourceGroupId"></param>
        /// <param name="processTechTypeId"></param>
        /// <returns></returns>
        public virtual EntityList<ProcessTechOrder> GetTechOrderByEffectiveOrderState(List<int> processTechOrderStates, DateTime? sdateTime, DateTime? edateTime, string Code, double? resourceId = null, double? resourceGroupId = null, double? processTechTypeId = null)
        {

            // Starts from tech orders whose state, compared as an int, is in
            // processTechOrderStates. Left joins lead to details and plan tasks, and inner joins
            // lead to product order and item.
            var query = Query<ProcessTechOrder>().LeftJoin<PlanTaskDetail>((c, d) => d.ProcessTechTaskId == c.Id).LeftJoin<PlanTaskDetail, PlanTask>((c, d) => d.Id == c.PlanTaskId).Join<ProcessTechOrder, ProductOrder>((c, d) => d.Id == c.ProductOrderId).Join<ProductOrder, Item>((c, d) => d.Id == c.ItemId)
                    .Where(p => processTechOrderStates.Contains((int)p.OrderState));

            // Each optional argument that has a value leads to one more Where call on the query.
            // Code is skipped when it is null, empty or the literal text "null"; otherwise it is
            // matched as a substring of the product order code or the item code.
            if (sdateTime.HasValue)
            {
                query.Where<PlanTask>((x, y) => y.EndTime >= sdateTime);
            }
            if (edateTime.HasValue)
            {
                query.Where<PlanTask>((x, y) => y.StartTime <= edateTime);
            }
            if (!Code.IsNullOrEmpty() && Code != "null")
            {
                query.Where<ProductOrder, Item>((z, x, y) => y.Code.Contains(Code) || x.Code.Contains(Code));
            }
            // The resourceId argument is compared with the product order's FactoryId.
            if (resourceId.HasValue)
            {
                query.Where<ProductOrder>((x, y) => y.FactoryId == resourceId);
            }
            if (resourceGroupId.HasValue)
            {
                query.Where<ProcessTechOrder>((x, y) => y.ResourceGroupId == resourceGroupId);
            }
            if (processTechTypeId.HasValue)
            {
                query.Where<ProcessTechOrder>((x, y) => y.ProcessTech.ProcessTechType.Id == processTechTypeId);
            }
            var list = query.ToList();
            return list;
        }

        /// <summary>
        /// 获取工艺工序下所有工艺资源的开始结束时间和资源ID
        /// </summary>
        /// <param name="proTechOrderIds">工艺工序</param>
        public virtual List<ProTechOrderTaskViewModel> GetProTechOrderTaskViewModel(List<double> proTechOrderIds)
        {
            // Gets one row per detail of the given tech orders: the detail's start and end, and
            // its plan task's resource used as both start and end resource.
            var proTechs = proTechOrderIds.SplitContains(tempIds =>
            Query<PlanTask>().Join<PlanTaskDetail>((x, y) => x.Id == y.PlanTaskId).Join<PlanTaskDetail, ProcessTechOrder>((x, y) => x.ProcessTechTaskId == y.Id).Where<ProcessTechOrder>((x, y) => tempIds.Contains(y.Id))
            .Select<PlanTaskDetail>((x, y) => new
            {
                StartTime = x.StartTime,
                EndTime = x.EndTime,
                StartRedsId = x.ResourceId,
                EndResId = x.ResourceId,
                ProcessTechOrderId = y.ProcessTechTaskId
            }).ToList<ProTechOrderTaskViewModel>(null).ToList());

            var toptelist = new List<ProTechOrderTaskViewModel>();

            // A tech order with one row is returned as it is. With several rows, the row with the
            // earliest start takes the end time and end resource of the row with the latest end.
            // Example: 8:00–10:00 on A and 9:00–12:00 on B give 8:00 on A to 12:00 on B. OrderBy
            // is stable, so among equal times the first row in query order wins.
            foreach (var item in proTechs.GroupBy(p => p.ProcessTechOrderId))
            {
                if (item.Count() == 1)
                    toptelist.Add(item.First());
                else if (item.Count() > 1)
                {
                    var start = item.OrderBy(p => p.StartTime).First();       //随机获取最小时间
                    var end = item.OrderByDescending(p => p.EndTime).First();//随机获取最大时间
                    start.EndResId = end.EndResId;
                    start.EndTime = end.EndTime;
                    toptelist.Add(start);
                }
            }
            return toptelist;
        }

        /// <summary>
        /// 获取排程管理配置项
        /// </summary>
        public virtual SchedulingConfigValue GetSchedulingConfig()
        {
            // Throws ValidationException when no scheduling config is stored, so callers never get
            // null.
            var config = ConfigService.GetConfig<SchedulingConfigValue>(new SchedulingConfig());
            if (config == null) throw new ValidationException("排程管理配置项信息未配置".L10N());
            return config;
        }

        public virtual EntityList<ProductOrder> GetTopOrderIdsByPlanTaskIds(List<string> taskIds)
        {
            // Returns product order entities, not ids, reached through the details of the given
            // plan tasks, keeping only orders that have a TopOrderId. View properties are
            // eager-loaded.
            return taskIds.SplitContains(ids => Query<ProductOrder>()
   .Join<ProcessTechOrder>((x, y) => x.Id == y.ProductOrderId)
   .Join<ProcessTechOrder, PlanTaskDetail>((x, y) => x.Id == y.ProcessTechTaskId)
   .Where<PlanTaskDetail>((y, x) => ids.Contains(x.PlanTaskId))
   .Where(x => x.TopOrderId != null).ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
        }

        public virtual EntityList<PlanTask> GetPlanTasksByTopOrderIds(List<double?> topids)
        {
            // Goes the other way: plan tasks whose details lead to product orders under the given
            // TopOrderIds.
            return topids.SplitContains(ids => Query<PlanTask>()
                                     .Join<PlanTaskDetail>((x, y) => x.Id == y.PlanTaskId)
                                      .Join<PlanTaskDetail, ProcessTechOrder>((x, y) => x.ProcessTechTaskId == y.Id)
                                       .Join<ProcessTechOrder, ProductOrder>((x, y) => x.ProductOrderId == y.Id)
                                        .Where<ProductOrder>((x, y) => y.TopOrderId != null)
                                          .Where<ProductOrder>((x, y) => ids.Contains(y.TopOrderId)).ToList());
        }

        /// <summary>
        /// 计划相关BOM下料需求情况查询
        /// </summary>
        /// <param name="ptIds">工艺工序ids</param>
        /// <param name="typeList">来源类型</param>
        public virtual List<ActualItemBomViewModel> GetActualItemBomViewModel(List<double> ptIds, List<ItemSourceType> typeList)
        {
            // A null or empty typeList applies no source-type filter. Otherwise the enum values
            // are compared as ints.
            return ptIds.SplitContains(tempIdList =>
            {
                var query = Query<ActualItemBomViewModel>().Where(p => tempIdList.Contains(p.ProcessTechOrderId));
                if (typeList != null && typeList.Count > 0)
                {
                    var types = typeList.Select(p => (int)p).ToList();
                    query.Where(y => types.Contains((int)y.ItemSourceType));
                }
                return query.ToList().ToList();
            });

        }

        /// <summary>
        /// 时间范围内（计划任务与 [startDate, endDate] 有交集）已排计划的工艺工单的用料，
        /// faIds 不为空时只取这些资源上的计划。
        /// </summary>
        public virtual List<OrderBomItemInfo> GetOrderBomItemInfosByPlan(DateTime startDate, DateTime endDate, List<double> faIds = null)
        {
            // With no planned tech orders in range, returns an empty list without querying BOMs.
            List<double> ptOrderIds = GetPlannedProcessTechOrderIds(startDate, endDate, faIds);
            if (ptOrderIds.Count == 0) return new List<OrderBomItemInfo>();
            List<OrderBomItemInfo> result = new List<OrderBomItemInfo>();
            foreach (var tmp in ptOrderIds.Chunk(1000))
            {
                // ProcessTechOrderBom.ProcessTechOrderId is compared as nullable, so the ids are
                // cast before Contains.
                var tmpIds = tmp.Select(x => (double?)x).ToList();
                result.AddRange(Query<ProcessTechOrderBom>()
                    .Where(p => tmpIds.Contains(p.ProcessTechOrderId))
                    .Select(p => new
                    {
                        ProcessTechOrderId = p.ProcessTechOrderId,
                        ItemId = p.ItemId
                    }).ToList<OrderBomItemInfo>());
            }
            return result;
        }

        /// <summary>
        /// 时间范围内（计划任务与 [from, to] 有交集）计划任务上的手工效率
        /// </summary>
        public virtual EntityList<ManualEfficient> GetManualEfficient(DateTime from, DateTime to)
        {
            // Plan tasks overlapping [from, to], both ends inclusive, select the manual efficiency
            // rows. These are loaded in chunks of 1000, and no task ids means no query.
            List<string> planTaskIds = Query<PlanTask>()
                .Where(p => p.EndTime >= from && p.StartTime <= to)
                .Select(p => p.Id)
                .ToList<string>(null).Distinct().ToList();
            EntityList<ManualEfficient> result = new EntityList<ManualEfficient>();
            foreach (var tmp in planTaskIds.Chunk(1000))
            {
                var tmpIds = tmp.ToList();
                result.AddRange(Query<ManualEfficient>().Where(p => tmpIds.Contains(p.PlanTaskId)).ToList());
            }
            return result;
        }

        /// <summary>
        /// 时间范围内（计划任务与 [from, to] 有交集）已排计划的工艺工单的指定工时
        /// </summary>
        public virtual EntityList<ProcessTechOrderSam> GetProcessTechOrderSam(DateTime from, DateTime to)
        {
            // Uses the same planned tech order ids as GetOrderBomItemInfosByPlan, but with no
            // resource filter.
            List<double> ptOrderIds = GetPlannedProcessTechOrderIds(from, to, null);
            EntityList<ProcessTechOrderSam> result = new EntityList<ProcessTechOrderSam>();
            foreach (var tmp in ptOrderIds.Chunk(1000))
            {
                var tmpIds = tmp.ToList();
                result.AddRange(Query<ProcessTechOrderSam>().Where(p => tmpIds.Contains(p.ProcessTechOrderId)).ToList());
            }
            return result;
        }

        /// <summary>
        /// 与时间范围有交集的计划任务所关联的工艺工单主键（去重）；faIds 不为空时只取这些资源上的计划。
        /// </summary>
        private List<double> GetPlannedProcessTechOrderIds(DateTime from, DateTime to, List<double> faIds)
        {
            // Plan tasks overlapping [from, to], both ends inclusive, are narrowed to faIds when
            // that list is non-empty. A null or empty faIds means all resources.
            var taskQuery = Query<PlanTask>().Where(p => p.EndTime >= from && p.StartTime <= to);
            if (faIds != null && faIds.Count > 0)
            {
                taskQuery = taskQuery.Where(p => faIds.Contains(p.ResourceId));
            }
            List<string> planTaskIds = taskQuery.Select(p => p.Id).ToList<string>(null).Distinct().ToList();
            List<double> ptOrderIds = new List<double>();
            foreach (var tmp in planTaskIds.Chunk(1000))
            {
                var tmpIds = tmp.ToList();
                ptOrderIds.AddRange(Query<PlanTaskDetail>()
                    .Where(p => tmpIds.Contains(p.PlanTaskId))
                    .Select(p => p.ProcessTechTaskId)
                    .ToList<double>(null));
            }
            // A tech order split over several tasks or details appears several times, so the
            // result is deduplicated. Example: tasks T1 and T2 both detail tech order 10, which
            // gives one 10.
            return ptOrderIds.Distinct().ToList();
        }

        /// <summary>
        /// 根据生产订单ids获取工艺使用的物料列表
        /// </summary>
        /// <param name="poIds"></param>
        /// <returns></returns>
        public virtual List<OrderBomItemInfo> GetOrderBomItemInfosByOrder(List<double> poIds)
        {
            // Joins BOM lines to tech orders so they can be filtered by product order, one slice
            // of order ids per call.
            return poIds.SplitContains(tmpIds =>
           {
               return Query<ProcessTechOrderBom>().Join<ProcessTechOrder>((x, y) => x.ProcessTechOrderId == y.Id)
                                .Where<ProcessTechOrder>((p, q) => tmpIds.Contains(q.ProductOrderId))
                                .Select(p => new
                                {
                                    ProcessTechOrderId = p.ProcessTechOrderId,
                                    ItemId = p.ItemId
                                }).ToList<OrderBomItemInfo>().ToList();
           });
        }

        /// <summary>
        /// 根据工被id查询工单
        /// </summary>
        /// <param name="detailId">排程详细id</param>
        /// <returns>工单号</returns>
        public virtual string GetWorkNoByDetailId(string detailId)
        {
            // Returns null when no detail has this id.
            return Query<PlanTaskDetail>().Where(p => p.Id == detailId).Select(p => p.WorkOrder).ToList<string>(null).FirstOrDefault();
        }

        /// <summary>
        /// 判断给定的时间范围内，是否有计划安排
        /// 即map中已生成工单
        /// </summary>
        /// <param name="startDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <returns></returns>
        public virtual bool IsArrangePlan(DateTime startDate, DateTime endDate)
        {
            // The overlap is strict, so a task ending exactly at startDate or starting exactly at
            // endDate does not count, unlike the inclusive checks in GetManualEfficient and
            // GetPlannedProcessTechOrderIds.
            int planCount = this.Query<PlanTask>().Where(p => p.StartTime < endDate && p.EndTime > startDate).Count();
            return planCount > 0;
        }

        /// <summary>
        /// 更新原材料到厂日期 
        /// </summary>
        /// <param name="demandInfoList">需求信息</param>
        public virtual void UpdateRawMaterialDate(List<DemandCallBackInfo> demandInfoList)
        {
            // Only demands from 生产计划 that name a plan task detail are used. Demands that are 在库 or
            // have no expected kitting date clear the raw material date to null.
            var tmpDemandList = demandInfoList.Where(p => p.DemandSourceType == DemandSourceType.生产计划 && !p.PlanTaskDetailId.IsNullOrEmpty()).ToList();
            var accessionDemandList = tmpDemandList.Where(p => p.KittingState == KittingState.在库 || !p.ExpectKittingDate.HasValue).ToList();
            if (accessionDemandList.Count > 0)
            {
                List<string> planTaskDetailIds = accessionDemandList.Select(p => p.PlanTaskDetailId).Distinct().ToList();
                UpdateRawMaterialDate(planTaskDetailIds, null);
            }

            // The other demands are grouped by expected date, with one update per date. The null
            // write runs first, so a detail that is also in a dated group ends with a date. A
            // detail in two dated groups keeps whichever group is written last.
            var otherDemandList = tmpDemandList.Where(p => p.KittingState != KittingState.在库 && p.ExpectKittingDate != null).ToList();
            var otherDemandDicList = otherDemandList.GroupBy(p => p.ExpectKittingDate.Value).ToDictionary(p => p.Key, p => p.ToList());
            foreach (var item in otherDemandDicList)
            {
                var planTaskDetailIds = item.Value.Select(p => p.PlanTaskDetailId).Distinct().ToList();
                UpdateRawMaterialDate(planTaskDetailIds, item.Key);
            }
        }

        /// <summary>
        /// 更新原材料到厂日期
        /// </summary>
        /// <param name="planTaskDetailIds"></param>
        /// <param name="rawMaterialDate"></param>
        public virtual void UpdateRawMaterialDate(List<string> planTaskDetailIds, DateTime? rawMaterialDate)
        {
            // Writes the same date, or null, to every given detail, slice by slice.
            planTaskDetailIds.SplitDataExecute(tmpDetailIds =>
            {
                DB.Update<PlanTaskDetail>()
                  .Set(p => p.PlanRawMaterialDate, rawMaterialDate)
                  .Where(p => tmpDetailIds.Contains(p.Id))
                  .Execute();
            });
        }

        public virtual void UpdatePlanTaskDetailBom(List<DemandCallBackInfo> demandInfoList, List<DemandDetailCallBackInfo> demandDetailInfoList)
        {
            // Only 生产计划 demands with a PlanCode are used. If none remain, the method returns
            // before deleting anything.
            var tmpDemandList = demandInfoList.Where(p => p.DemandSourceType == DemandSourceType.生产计划 && !p.PlanCode.IsNullOrEmpty()).ToList();
            if (tmpDemandList.Count == 0)
            {
                return;
            }
            var tmpDemandIdList = tmpDemandList.Select(p => p.DemandId).ToList();
            var tmpDemandDetailList = demandDetailInfoList.Where(p => tmpDemandIdList.Contains(p.DemandId)).ToList();

            var orderCodeList = tmpDemandList.Select(p => p.ProcessOrderCode).Distinct().ToList();
            // ToDictionary throws on a duplicate DemandId among the demands, and on a duplicate
            // code among the looked-up tech orders.
            var tmpDemandDic = tmpDemandList.ToDictionary(p => p.DemandId);
            var orderService = ServiceResolver.Resolve<ProcessTechOrderController>();
            var tmpPTOIdNameDic = orderService.GetTechOrderIdList(orderCodeList).ToDictionary(p => p.Value, p => p.Id);
            //清除原有计划下需求数据
            {
                // Only the BOM matching rows and supply rows of the plan details in the incoming
                // demands are removed before the new set is written.
                var tmpDetailIds = tmpDemandList.Select(p => p.PlanTaskDetailId).Distinct().ToList();
                // Old supply rows are deleted through the ids of their parent BOM rows before the
                // BOM rows themselves. The BOM delete is keyed by plan task detail, so a detail's
                // old rows go even if its new demands produce none.
                var oldBomIds = ServiceResolver.Resolve<PlanTaskDetailBomController>().GetPlanTaskDetailBomList(tmpDetailIds).Select(p => p.Id).ToList();
                oldBomIds.SplitDataExecute(ids =>
                {
                    DB.Delete<PlanTaskDetailBomSupply>().Where(p => ids.Contains(p.PlanTaskDetailBomId)).Execute();
                });
                tmpDetailIds.SplitDataExecute(ids =>
                {
                    DB.Delete<PlanTaskDetailBom>().Where(p => ids.Contains(p.PlanTaskDetailId)).Execute();
                });
            }
            EntityList<PlanTaskDetailBom> addBomList = new EntityList<PlanTaskDetailBom>();
            EntityList<PlanTaskDetailBomSupply> addBomSupplyList = new EntityList<PlanTaskDetailBomSupply>();
            // Each (DemandId, ProcessTechOrderBomId) group becomes one BOM row, and each row in
            // the group becomes one supply row under it.
            var tmpDemandDetailGroupList = tmpDemandDetailList.GroupBy(p => new { p.DemandId, p.ProcessTechOrderBomId }).ToList();
            foreach (var item in tmpDemandDetailGroupList)
            {
                PlanTaskDetailBom bom = new PlanTaskDetailBom();
                var demandDetail = item.First();
                DemandCallBackInfo demandInfo = null;
                double processTechOrderId = 0;
                // Groups are skipped when their demand is not among the filtered demands or when
                // its ProcessOrderCode matches no tech order.
                if (!tmpDemandDic.TryGetValue(item.Key.DemandId, out demandInfo))
                {
                    continue;
                }
                if (!tmpPTOIdNameDic.TryGetValue(demandInfo.ProcessOrderCode, out processTechOrderId))
                {
                    continue;
                }
                bom.Id = Guid.NewGuid().ToString();
                // The first row supplies the required quantity, and UnitQty is that quantity
                // divided by the demand's own quantity. Example: demand 50 and row DemandQty 200
                // give UnitQty 4. Supplies of 120 and 50 then give MatchingQty 170 and LackQty 30.
                bom.RequireQty = demandDetail.DemandQty;
                bom.UnitQty = demandDetail.DemandQty / demandInfo.DemandQty;
                bom.PlanTaskDetailId = demandInfo.PlanTaskDetailId;
                bom.ProcessTechOrderId = processTechOrderId;
                bom.ProcessTechOrderBomId = demandDetail.ProcessTechOrderBomId;
                bom.ItemId = demandDetail.DemandItemId;
                bom.MatchingQty = item.Sum(p => p.SupplyDemandQty);
                // The matching date is the latest supply date in the group.
                bom.MatchingDate = item.Max(p => p.SupplyDate);
                bom.LackQty = bom.RequireQty - bom.MatchingQty;
                bom.ItemExtProp = demandDetail.DemandItemExtProp;
                bom.ItemExtPropName = demandDetail.DemandItemExtPropName;
                addBomList.Add(bom);
                foreach (var subItem in item)
                {
                    PlanTaskDetailBomSupply bomSupply = new PlanTaskDetailBomSupply();
                    bomSupply.Id = Guid.NewGuid().ToString();
                    bomSupply.PlanTaskDetailBomId = bom.Id;
                    bomSupply.ItemId = subItem.SupplyItemId;
                    bomSupply.MatchingQty = subItem.SupplyDemandQty;
                    bomSupply.MatchingDate = subItem.SupplyDate;
                    // Stores the supply source type as its label text rather than as the enum.
                    bomSupply.SupplyTypeStr = subItem.SupplySourceType.ToLabel();
                    bomSupply.ItemExtProp = subItem.SupplyItemExtProp;
                    bomSupply.ItemExtPropName = subItem.SupplyItemExtPropName;
                    addBomSupplyList.Add(bomSupply);
                }
            }
            // BOM rows are saved before the supply rows that reference them through
            // PlanTaskDetailBomId.
            RepositoryFactory.Save(addBomList);
            RepositoryFactory.Save(addBomSupplyList);
        }

        /// <summary>
        /// 获取计划的开始结束时间
        /// </summary>
        /// <param name="processTechOrderIds">工艺工单id</param>
        /// <returns></returns>
        public virtual Dictionary<double, Tuple<DateTime, DateTime>> GetPTDetailsByPTOIds(List<double> processTechOrderIds)
        {
            // The span comes from the plan tasks' start and end, not from the detail rows: the
            // earliest start and the latest end over all plan tasks of each tech order. This query
            // is not chunked.
            var dic = Query<PlanTaskDetail>().Where(p => processTechOrderIds.Contains(p.ProcessTechTaskId)).Join<PlanTask>((ptd, pt) => ptd.PlanTaskId == pt.Id)
            .Select<PlanTask>((ptd, pt) => new
            {
                ProcessTechOrderId = ptd.ProcessTechTaskId,
                BeginTime = pt.StartTime,
                EndTime = pt.EndTime
            }).ToList<OrderIdAndPlanTimeInfo>(null).GroupBy(p => p.ProcessTechOrderId)
                .ToDictionary(p => p.Key, p => new Tuple<DateTime, DateTime>(p.Min(p1 => p1.BeginTime), p.Max(p2 => p2.EndTime)));
            return dic;
        }

        /// <summary>
        /// 根据工单Id，取得生产计划最小开始时间及最大结束时间
        /// </summary>
        /// <param name="nextPTOrderIds"></param>
        /// <returns></returns>
        public virtual Dictionary<double, Tuple<DateTime, DateTime>> GetNextPTOrderIdAndPlanBeginEndTimeDic(List<double> nextPTOrderIds)
        {
            // Keyed by the downstream id: for each given id, the span of plan tasks of the tech
            // orders whose NextSchedulingOrderId equals it. Example: orders 3 and 4 both point to
            // 9, with plans 8:00–10:00 and 9:00–13:00, so 9 maps to 8:00–13:00.
            var dic = Query<ProcessTechOrder>().Where(p => p.NextSchedulingOrderId != null && nextPTOrderIds.Contains((double)p.NextSchedulingOrderId))
                                                           .Join<PlanTaskDetail>((pto, ptd) => pto.Id == ptd.ProcessTechTaskId)
                                                           .Join<PlanTaskDetail, PlanTask>((ptd, pt) => ptd.PlanTaskId == pt.Id)
                                                           .Select<PlanTask>((p, pt) => new
                                                           {
                                                               ProcessTechOrderId = p.NextSchedulingOrderId,
                                                               BeginTime = pt.StartTime,
                                                               EndTime = pt.EndTime
                                                           }).ToList<OrderIdAndPlanTimeInfo>(null).GroupBy(p => p.ProcessTechOrderId)
                                                           .ToDictionary(p => p.Key, p => new Tuple<DateTime, DateTime>(p.Min(p1 => p1.BeginTime), p.Max(p2 => p2.EndTime)));
            return dic;
        }

        /// <summary>
        /// 根据工单Id，取得生产计划最小开始时间及最大结束时间及计划编号
        /// </summary>
        /// <param name="nextPTOrderIds"></param>
        /// <returns></returns>
        public virtual Dictionary<double, Tuple<DateTime, DateTime, string, ProductRelation>> GetNextPTOrderIdAndPlanBeginEndTimePlanNoDic(List<double> nextPTOrderIds)
        {
            // Like the method above, but only for tech orders with a ProductRelation. It adds the
            // distinct plan numbers combined by Concat with ";" and takes the relation from the
            // first row of each group.
            var dic = Query<ProcessTechOrder>().Where(p => p.NextSchedulingOrderId != null && nextPTOrderIds.Contains((double)p.NextSchedulingOrderId) && p.ProductRelation != null).Join<PlanTaskDetail>((pto, ptd) => pto.Id == ptd.ProcessTechTaskId).Join<PlanTaskDetail, PlanTask>((ptd, pt) => ptd.PlanTaskId == pt.Id)
               .Select<PlanTask>((p, pt) => new
               {
                   ProcessTechOrderId = p.NextSchedulingOrderId,
                   BeginTime = pt.StartTime,
                   EndTime = pt.EndTime,
                   PlanNo = pt.PlanNo,
                   Relation = p.ProductRelation
               }).ToList<OrderIdAndPlanTimeInfo>(null).GroupBy(p => p.ProcessTechOrderId)
                                                           .ToDictionary(p => p.Key, p => new Tuple<DateTime, DateTime, string, ProductRelation>(p.Min(p1 => p1.BeginTime), p.Max(p2 => p2.EndTime), p.Select(p3 => p3.PlanNo).Distinct().Concat(";"), p.First().Relation));
            return dic;
        }

        /// <summary>
        /// 根据上道工单Id，取得生产计划最小开始时间及最大结束时间
        /// </summary>
        /// <param name="PTOrderIds"></param>
        /// <returns></returns>
        public virtual Dictionary<double, Tuple<DateTime, DateTime>> GetPTOrderIdAndPlanBeginEndTimeDic(List<double> PTOrderIds)
        {
            // Keyed by the tech order's own id rather than its next scheduling id. Otherwise it
            // matches GetNextPTOrderIdAndPlanBeginEndTimeDic.
            var dic = Query<ProcessTechOrder>().Where(p => PTOrderIds.Contains(p.Id))
                                                           .Join<PlanTaskDetail>((pto, ptd) => pto.Id == ptd.ProcessTechTaskId)
                                                           .Join<PlanTaskDetail, PlanTask>((ptd, pt) => ptd.PlanTaskId == pt.Id)
                                                           .Select<PlanTask>((p, pt) => new
                                                           {
                                                               ProcessTechOrderId = p.Id,
                                                               BeginTime = pt.StartTime,
                                                               EndTime = pt.EndTime
                                                           }).ToList<OrderIdAndPlanTimeInfo>(null).GroupBy(p => p.ProcessTechOrderId)
                                                           .ToDictionary(p => p.Key, p => new Tuple<DateTime, DateTime>(p.Min(p1 => p1.BeginTime), p.Max(p2 => p2.EndTime)));
            return dic;
        }

        /// <summary>
        /// 根据上道工单Id，取得生产计划最小开始时间及最大结束时间及计划编号
        /// </summary>
        /// <param name="PTOrderIds"></param>
        /// <returns></returns>
        public virtual Dictionary<double, Tuple<DateTime, DateTime, string>> GetPTOrderIdAndPlanBeginEndTimePlanNoDic(List<double> PTOrderIds)
        {
            // Same as above, with the distinct plan numbers of each tech order combined by Concat
            // with ";".
            var dic = Query<ProcessTechOrder>().Where(p => PTOrderIds.Contains((double)p.Id)).Join<PlanTaskDetail>((pto, ptd) => pto.Id == ptd.ProcessTechTaskId).Join<PlanTaskDetail, PlanTask>((ptd, pt) => ptd.PlanTaskId == pt.Id)
               .Select<PlanTask>((p, pt) => new
               {
                   ProcessTechOrderId = p.Id,
                   BeginTime = pt.StartTime,
                   EndTime = pt.EndTime,
                   PlanNo = pt.PlanNo
               }).ToList<OrderIdAndPlanTimeInfo>(null).GroupBy(p => p.ProcessTechOrderId)
                                                           .ToDictionary(p => p.Key, p => new Tuple<DateTime, DateTime, string>(p.Min(p1 => p1.BeginTime), p.Max(p2 => p2.EndTime), p.Select(p3 => p3.PlanNo).Distinct().Concat(";")));
            return dic;
        }

        /// <summary>
        /// 根据开始编号获取所有对应的结束编号
        /// </summary>
        /// <param name="processTechOrderIds"></param>
        /// <returns>工艺工单ID与结束时间,计划状态,实际开始时间,完成数量,工厂Ids,工厂name,工作中心名称,资源名称</returns>
        public virtual Dictionary<double, ProcTechOrderIdScheduleInfo> GetPlanTasksByTechOrderId(List<double> processTechOrderIds)
        {
            var matchDic = new Dictionary<double, ProcTechOrderIdScheduleInfo>();

            // One row per detail, grouped per tech order. It sums the detail amounts and collects
            // distinct task ids, starts, ends and statuses. Factory comes from the first row, and
            // workshop and resource names are distinct values joined with ",". Enterprise is
            // left-joined, so a resource without a factory is kept.
            var planTaskDic = Query<PlanTask>().Join<PlanTaskDetail>((pt, ptd) => pt.Id == ptd.PlanTaskId).Join<PlanTaskDetail, ProcessTechOrder>((ptd, pto) => ptd.ProcessTechTaskId == pto.Id).Join<WipResource>((pt, wr) => pt.ResourceId == wr.Id).LeftJoin<WipResource, Enterprise>((wr, ent) => wr.FactoryId == ent.Id)
                .Where<PlanTaskDetail>((pt, ptd) => processTechOrderIds.Contains(ptd.ProcessTechTaskId))
                .Select<ProcessTechOrder, PlanTaskDetail, Enterprise, WipResource>((pt, pto, ptd, ent, wr) => new
                {
                    ProcessTechOrderId = pto.Id,
                    PlanDetailQty = ptd.PlanAmount,
                    PlanTaskId = pt.Id,
                    PlanStartTime = pt.StartTime,
                    PlanEndTime = pt.EndTime,
                    Status = pt.Status,
                    FactoryId = ent.Id,
                    FactoryName = ent.Name,
                    WorkShopName = wr.WorkShop.Name,
                    WipResourceName = wr.Name
                }).ToList<PTOrderIdPlanTaskTempClass>(null).GroupBy(p => p.ProcessTechOrderId)
               .ToDictionary(p => p.Key, p => new DicValueTempClass()
               {
                   PlanQty = p.Sum(p1 => p1.PlanDetailQty),
                   PlanTaskIds = p.Select(p1 => p1.PlanTaskId).Distinct().ToList(),
                   PlanStartTimes = p.Select(p1 => p1.PlanStartTime).Distinct().ToList(),
                   PlanEndTimes = p.Select(p1 => p1.PlanEndTime).Distinct().ToList(),
                   Statuses = p.Select(p1 => p1.Status).Distinct().ToList(),
                   FactoryId = p.First().FactoryId,
                   FactoryName = p.First().FactoryName,
                   WorkShopName = string.Join(",", p.Select(p1 => p1.WorkShopName).Distinct()),
                   WipResourceName = string.Join(",", p.Select(p1 => p1.WipResourceName).Distinct())
               });

            var taskIds = planTaskDic.Keys.ToList();

            var planTaskIds = new List<string>();
            planTaskDic.Values.ForEach(r => { planTaskIds.AddRange(r.PlanTaskIds); });
            planTaskIds = planTaskIds.Distinct().ToList();


            // Daily schedules are fetched once for all tech orders and plan tasks, as tech order
            // id to plan task id to daily records.
            var workingQtyDics = ServiceResolver.Resolve<DailyScheduleController>().GetMatchingDailySchedules(taskIds, planTaskIds);
            foreach (var item in planTaskDic)
            {
                var scheduleInfo = new ProcTechOrderIdScheduleInfo();
                var planTaskIdList = item.Value.PlanTaskIds;
                // The planned span is the earliest start and the latest end across the tech
                // order's plan tasks.
                scheduleInfo.PlanStartTime = item.Value.PlanStartTimes.Min();
                scheduleInfo.PlanEndTime = item.Value.PlanEndTimes.Max();
                scheduleInfo.PlanQty = item.Value.PlanQty;
                scheduleInfo.FactoryId = item.Value.FactoryId;
                scheduleInfo.FactoryName = item.Value.FactoryName;
                scheduleInfo.WipResourceName = item.Value.WipResourceName;
                scheduleInfo.WorkShopName = item.Value.WorkShopName;

                Dictionary<string, List<DailySchedule>> valDic;
                if (workingQtyDics.TryGetValue(item.Key, out valDic))
                {
                    foreach (var planTaskId in planTaskIdList)
                    {
                        List<DailySchedule> daily;
                        if (valDic.TryGetValue(planTaskId, out daily))
                        {
                            // When several plan tasks of one order have daily records, the actual
                            // start is the earliest, the end the latest and the done quantity the
                            // total over all of them.
                            var actualStart = daily.Select(p => p.ProductionDate).Min();
                            // The actual start is the earliest ProductionDate across all plan
                            // tasks that have daily records.
                            if (!scheduleInfo.ActualStartTime.HasValue || actualStart < scheduleInfo.ActualStartTime)
                            {
                                scheduleInfo.ActualStartTime = actualStart;
                            }
                            var statuses = item.Value.Statuses;
                            // An actual end is set only when every plan task of the tech order has
                            // the single status 已完工. Example: statuses {已下达, 已完工} leave
                            // ActualEndTime empty.
                            if (statuses.Count == 1 && statuses.FirstOrDefault() == TaskPlanStatus.已完工)
                            {
                                var actualEnd = daily.Select(p => p.ProductionDate).Max();
                                if (!scheduleInfo.ActualEndTime.HasValue || actualEnd > scheduleInfo.ActualEndTime)
                                {
                                    scheduleInfo.ActualEndTime = actualEnd;
                                }
                            }
                            // DoneQty adds the daily quantities of all the tech order's plan
                            // tasks.
                            scheduleInfo.DoneQty += daily.Select(p => p.Qty).Sum();
                        }
                    }
                }
                // Tech orders without plan tasks are absent from the result. Those with tasks but
                // no daily records get empty actual times.
                matchDic.Add(item.Key, scheduleInfo);
            }
            return matchDic;
        }
        /// <summary>
        /// 获取工模需求报表数据
        /// </summary>
        /// <param name="criteria">查询条件</param>
        /// <returns></returns>
        public virtual List<PlanTaskAndSubResourceInfo> GetPlanTasksForSubResDemandReport(SubResourceDemandReportCriteria criteria)
        {
            // Only plan tasks whose resource's factory is linked to the current identity through
            // EmployeeEnterprise are reported. PlanDate's BeginValue and EndValue are read with
            // .Value, which throws when either is null.
            double currenId = AppRuntime.IdentityId;
            var list = new List<PlanTaskAndSubResourceInfo>();
            // First source: sub-resources attached through PlanTaskSubRes. Code and type name are
            // matched as substrings. The overlap is inclusive, and 已完工 tasks are left out.
            var subResourc = Query<PlanTask>()
                .Join<PlanTaskSubRes>((pt, ptsr) => pt.Id == ptsr.PlanTaskId)
                .Join<PlanTaskSubRes, SubResource>((ptsr, sr) => ptsr.SubResourceId == sr.Id && sr.Code.Contains(criteria.SubResourceCode))
                .Join<SubResource, SubResourceType>((sr, srt) => sr.SubResourceTypeId == srt.Id && srt.Name.Contains(criteria.SubResourceType))
                .Join<EmployeeEnterprise>((pt, ee) => ee.EnterpriseId == pt.Resource.FactoryId && ee.EmployeeId == currenId)
                .Where(pt => pt.StartTime <= criteria.PlanDate.EndValue.Value && pt.EndTime >= criteria.PlanDate.BeginValue.Value && pt.Status != TaskPlanStatus.已完工)
                .Select<PlanTaskSubRes, SubResource, SubResourceType>((pt, ptsr, sr, srt) => new
                {
                    PlanTaskId = pt.Id,
                    PlanStartTime = pt.StartTime,
                    PlanEndTime = pt.EndTime,
                    SubResourceId = sr.Id,
                    SubResourceCode = sr.Code,
                    AlgorithmMarking = srt.AlgorithmMarking,
                    SubResourceName = sr.Name,
                    SubResourceState = sr.State,
                    SubResourceTypeId = srt.Id,
                    SubResourceTypeName = srt.Name,
                    SubResStrategysId = pt.SubResStrategysId,
                    SubResourceBarId = ptsr.SubResourceBarId
                }).ToList<PlanTaskAndSubResourceInfo>();

            // Second source: the task's own MouldId and MouldBarId, with the same filters. This
            // query needs a bar, so a task with a mould but no matching bar is not listed here.
            var subResourBar = Query<PlanTask>()
                .Join<SubResource>((pt, sr) => pt.MouldId == sr.Id && sr.Code.Contains(criteria.SubResourceCode))
                .Join<SubResourceBar>((pt, srb) => pt.MouldBarId == srb.Id)
                .Join<SubResource, SubResourceType>((sr, srt) => sr.SubResourceTypeId == srt.Id && srt.Name.Contains(criteria.SubResourceType))
                .Join<EmployeeEnterprise>((pt, ee) => ee.EnterpriseId == pt.Resource.FactoryId && ee.EmployeeId == currenId)
                .Where(p => p.StartTime <= criteria.PlanDate.EndValue.Value && p.EndTime >= criteria.PlanDate.BeginValue.Value && p.Status != TaskPlanStatus.已完工)
                .Select<SubResourceBar, SubResource, SubResourceType>((pt, srb, sr, srt) => new
                {
                    PlanTaskId = pt.Id,
                    PlanStartTime = pt.StartTime,
                    PlanEndTime = pt.EndTime,
                    SubResourceId = sr.Id,
                    SubResourceCode = sr.Code,
                    AlgorithmMarking = srt.AlgorithmMarking,
                    SubResourceName = sr.Name,
                    SubResourceState = sr.State,
                    SubResourceTypeId = srt.Id,
                    SubResourceTypeName = srt.Name,
                    SubResStrategysId = pt.SubResStrategysId,
                    SubResourceBarId = srb.Id
                }).ToList<PlanTaskAndSubResourceInfo>();

            // The two sources are appended without merging, so a sub-resource reached both ways
            // appears twice.
            list.AddRange(subResourc);
            list.AddRange(subResourBar);
            return list;
        }
        /// <summary>
        /// 获取工模需求超负荷报表数据
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public virtual List<PlanTaskAndSubResourceInfo> GetPlanTasksForSubResDemandReportToJudgeExce(DateTime startTime, DateTime endTime)
        {
            // Same two sources as GetPlanTasksForSubResDemandReport, but with no user, code or
            // type filters. Here the overlap with [startTime, endTime] is strict.
            var list = new List<PlanTaskAndSubResourceInfo>();
            var subResourc = Query<PlanTask>()
                .Join<PlanTaskSubRes>((pt, ptsr) => pt.Id == ptsr.PlanTaskId)
                .Join<PlanTaskSubRes, SubResource>((ptsr, sr) => ptsr.SubResourceId == sr.Id)
                .Join<SubResource, SubResourceType>((sr, srt) => sr.SubResourceTypeId == srt.Id)
                .Where(pt => pt.StartTime < endTime && pt.EndTime > startTime && pt.Status != TaskPlanStatus.已完工)
                .Select<PlanTaskSubRes, SubResource, SubResourceType>((pt, ptsr, sr, srt) => new
                {
                    PlanTaskId = pt.Id,
                    PlanStartTime = pt.StartTime,
                    PlanEndTime = pt.EndTime,
                    SubResourceId = sr.Id,
                    SubResourceCode = sr.Code,
                    AlgorithmMarking = srt.AlgorithmMarking,
                    SubResourceName = sr.Name,
                    SubResourceState = sr.State,
                    SubResourceTypeId = srt.Id,
                    SubResourceTypeName = srt.Name,
                    SubResStrategysId = pt.SubResStrategysId,
                    SubResourceBarId = ptsr.SubResourceBarId
                }).ToList<PlanTaskAndSubResourceInfo>();

            var subResourBar = Query<PlanTask>()
                .Join<SubResource>((pt, sr) => pt.MouldId == sr.Id)
                .Join<SubResourceBar>((pt, srb) => pt.MouldBarId == srb.Id)
                .Join<SubResource, SubResourceType>((sr, srt) => sr.SubResourceTypeId == srt.Id)
                .Where(pt => pt.StartTime < endTime && pt.EndTime > startTime && pt.Status != TaskPlanStatus.已完工)
                .Select<SubResourceBar, SubResource, SubResourceType>((pt, srb, sr, srt) => new
                {
                    PlanTaskId = pt.Id,
                    PlanStartTime = pt.StartTime,
                    PlanEndTime = pt.EndTime,
                    SubResourceId = sr.Id,
                    SubResourceCode = sr.Code,
                    AlgorithmMarking = srt.AlgorithmMarking,
                    SubResourceName = sr.Name,
                    SubResourceState = sr.State,
                    SubResourceTypeId = srt.Id,
                    SubResourceTypeName = srt.Name,
                    SubResStrategysId = pt.SubResStrategysId,
                    SubResourceBarId = srb.Id
                }).ToList<PlanTaskAndSubResourceInfo>();

            list.AddRange(subResourc);
            list.AddRange(subResourBar);
            return list;
        }

        /// <summary>
        /// 获取订单和工厂的字典
        /// </summary>
        /// <param name="orderIds">订单Id</param>
        public virtual Dictionary<double, Tuple<double, string>> GetProductOrderIdFactoryNameDic(List<double> orderIds)
        {
            // Each product order is reached through its details, and then the plan task's resource
            // and that resource's factory. Orders without plan details are absent.
            var lst = orderIds.SplitContains(ids => Query<PlanTaskDetail>().Join<ProductOrder>((ptd, po) => ptd.ProcessTechTask.ProductOrder.Id == po.Id).Join<WipResource>((ptd, wr) => ptd.PlanTask.ResourceId == wr.Id).Join<WipResource, Enterprise>((wr, en) => wr.FactoryId == en.Id).Where<ProductOrder>((ptd, po) => ids.Contains(po.Id)).Select<ProductOrder, Enterprise>((ptd, po, en) => new
            {
                ProductOrderId = po.Id,
                FactoryId = en.Id,
                FactoryName = en.Name
            }).ToList<ProductOrderFactoryViewModel>()
            .AsEntityList());
            // When an order is planned in several factories, the first row's factory is kept.
            return lst.GroupBy(p => p.ProductOrderId).ToDictionary(p => p.Key, p => new Tuple<double, string>(p.First().FactoryId, p.First().FactoryName));
        }

        public virtual List<PlanTask> GetPlanTasksById(List<string> planTaskIds)
        {
            var list = planTaskIds.SplitContains(tmpIds =>
            {
                var tmpList = (this.Query<PlanTask>().Where(p => tmpIds.Contains(p.Id)).ToList()).ToList();
                return tmpList;
            });
            return list;
        }

        public virtual List<PlanTaskDetail> GetPlanTaskDetailsById(List<string> planTaskIds)
        {
            // The ids are plan task ids: it returns the details belonging to those tasks, not
            // details with those ids.
            var list = planTaskIds.SplitContains(tmpIds =>
            {
                var tmpList = (this.Query<PlanTaskDetail>().Where(p => tmpIds.Contains(p.PlanTaskId)).ToList()).ToList();
                return tmpList;
            });
            return list;
        }
        public virtual List<PlanTaskSubRes> GetPlanTaskSubResById(List<string> planTaskIds)
        {
            // Returns the PlanTaskSubRes rows of the given plan tasks.
            var list = planTaskIds.SplitContains(tmpIds =>
            {
                var tmpList = (this.Query<PlanTaskSubRes>().Where(p => tmpIds.Contains(p.PlanTaskId)).ToList()).ToList();
                return tmpList;
            });
            return list;
        }

        /// <summary>
        /// 获取时间范围内存在工模冲突数据
        /// </summary>
        /// <param name="beginTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public virtual Dictionary<string, Tuple<PlanTask, List<double>, List<double>>> GetPlanTaskSubResBarIdsDic(DateTime beginTime, DateTime endTime)
        {
            // Sub-resource rows of open tasks that strictly overlap the range are grouped per plan
            // task. The value pairs the task, from the first row's navigation, with its bar ids
            // and sub-resource ids as parallel lists.
            var list = Query<PlanTaskSubRes>().Join<PlanTask>((pts, pt) => pts.PlanTaskId == pt.Id).Where<PlanTask>((pts, pt) => pt.Status != TaskPlanStatus.已完工 && pt.EndTime > beginTime && pt.StartTime < endTime).ToList(null).GroupBy(p => p.PlanTaskId).ToDictionary(p => p.Key, p => new Tuple<PlanTask, List<double>, List<double>>(p.First().PlanTask, p.Select(p0 => p0.SubResourceBarId).ToList(), p.Select(p0 => p0.SubResourceId).ToList()));
            return list;
        }

        /// <summary>
        /// 获取时间范围内存在主模冲突数据
        /// </summary>
        /// <param name="beginTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public virtual Dictionary<double, Tuple<double, List<PlanTask>>> GetMouldBarIdPlanTasksDic(DateTime beginTime, DateTime endTime)
        {
            // Open tasks strictly overlapping the range and having both a bar and a mould are
            // grouped by MouldBarId. Each value pairs the first task's MouldId with all tasks on
            // that bar. Example: T1 and T2 on bar 4 give 4 mapped to (T1's mould, [T1, T2]).
            var lst = Query<PlanTask>().Where(p => p.EndTime > beginTime && p.StartTime < endTime && p.Status != TaskPlanStatus.已完工).Where(p => p.MouldBarId != null && p.MouldId != null).ToList(null).GroupBy(p => p.MouldBarId).ToDictionary(p => (double)p.Key, p => new Tuple<double, List<PlanTask>>((double)p.First().MouldId, p.ToList()));
            return lst;
        }
    }
}
