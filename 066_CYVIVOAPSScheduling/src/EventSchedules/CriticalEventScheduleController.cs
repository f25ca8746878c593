/*
 * Serves key-event progress records (EventSchedule) for process-tech orders: look-ups by order and
 * event code, per-order lists, bulk clearing of dates, owner look-ups and the workbench list. The
 * workbench method first pages the matching orders, then loads product orders, process techs,
 * items, schedules and events with one query per type, indexes them by id and joins them in memory
 * into view models. EventScheduleDateClear goes through ProcessTechOrderController so that
 * clearing schedule dates also clears the orders' CruxCompleteDate, and both are saved in one
 * transaction. The event import handler calls GetEventScheduleByCode once per row, and the
 * criteria class calls GetProcessTechOrderList from its Fetch.
 */
namespace CYVIVO.APS.Scheduling.EventSchedules
{
    using System.Collections.Generic;
    using System.Linq;
    using CYVIVO.APS.ProcessTechOrders;
    using CYVIVO.APS.CriticalEvents;
    using CYVIVO.Data;
    using CYVIVO.Data.Transaction;
    using CYVIVO.Domain;
    using CYVIVO.Services;
    using System.Data;


    /// <summary>
    /// 关键事件进度控制器
    /// </summary>
    public class CriticalEventScheduleController : DomainController
    {
        /// <summary>
        /// 根据事件进度和编码获取对象
        /// </summary>
        /// <param name="proTecOrderCode"></param>
        /// <param name="evenCode"></param>
        /// <returns></returns>
        public virtual EventSchedule GetEventScheduleByCode(string proTecOrderCode, string evenCode)
        {
            // Matches on the process-tech order's Code and the critical event's Code rather than
            // on ids, and returns the first matching schedule, or null when no schedule joins to
            // both codes. No ordering is applied, so if several schedules share the pair, which
            // one comes back is not fixed here.
            return this.Query<EventSchedule>()
                .Join<ProcessTechOrder>((a, b) => a.ProcessTechOrderId == b.Id)
                .Join<CriticalEvent>((c, d) => c.CriticalEventId==d.Id)
                .Where<ProcessTechOrder>((o, p) => p.Code == proTecOrderCode)
                .Where<CriticalEvent>((m, n) => n.Code == evenCode).FirstOrDefault();
        }

        /// <summary>
        /// 获得过站事件进度
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<EventSchedule> GetEventScheduleList(double processTechOrderId)
        {
            // Sorts using CriticalNodeType and SerialNumber and asks for view properties to be
            // loaded eagerly through LoadWithViewProperty. An order id with no schedules gives an
            // empty list.
            var eventSchedules = this.Query<EventSchedule>()
                .Where(p => p.ProcessTechOrderId == processTechOrderId)
                .OrderBy(e => e.CriticalNodeType)
                .OrderBy(m => m.SerialNumber).ToList(null, new EagerLoadOptions().LoadWithViewProperty());

            return eventSchedules;
        }

        /// <summary>
        /// 事件进度日期批量清除
        /// </summary>
        /// <param name="ids"></param>
        public virtual void EventScheduleDateClear(List<double> ids)
        {

            //事件进度计划完成时间、实际完成时间
            var eventScheduleObjs = this.Query<EventSchedule>().Where(p => ids.Contains(p.Id)).ToList();
            // Ids with no matching record are not loaded and so are passed over without error.
            // Both dates are cleared only in memory here, and nothing is written until the saves
            // inside the transaction below.
            eventScheduleObjs.ForEach(p =>
              {
                  p.ActualFinishDate = null;
                  p.PlanFinishDate = null;
              });

            //制程工艺单关键事件完成时间
            List<double> ptOrderIds = eventScheduleObjs.Select(p => p.ProcessTechOrderId).ToList();

            // Order ids come from the loaded schedules, not from the ids argument. Every order
            // that GetTechOrderList returns for them loses its CruxCompleteDate, even when its
            // other schedules still hold dates.
            var processTechOrderList = AppRuntime.Service.Resolve<ProcessTechOrderController>().GetTechOrderList(ptOrderIds);
            processTechOrderList.ForEach(p => p.CruxCompleteDate = null);

            // Both saves share one scope, and Complete is reached only after both have returned.
            // An exception in either save leaves the scope without Complete.
            using (SingleTransactionScope ts = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(eventScheduleObjs);
                RepositoryFactory.Save(processTechOrderList);

                ts.Complete();
            }
        }

        /// <summary>
        /// 根据事件进度ID获得用户账号
        /// </summary>
        /// <param name="eventScheduleIds"></param>
        /// <returns></returns>
        public virtual List<EventScheduleUserData> GetCriticalEventFlowNodeOwner(List<double> eventScheduleIds)
        {
            // Joins owner to flow node, then to the schedules that point at that node, then to the
            // user, and keeps only schedules whose id is in eventScheduleIds. Each result pairs
            // one schedule id with one user id, so a node with three owners yields three pairs for
            // every schedule on it.
            var notes = this.Query<CriticalEventFlowNodeOwner>()
                .Join<CriticalEventFlowNode>((a, b) => a.CriticalEventFlowNodeId == b.Id)
                .Join<CriticalEventFlowNode, EventSchedule>((c, d) => c.Id == d.CriticalEventFlowNodeId)
                .Join<CYVIVO.Common.Users.User>((x, y) => x.UserId == y.Id)
                .Where<EventSchedule>((x, y) => eventScheduleIds.Contains(y.Id))
                .Select<EventSchedule, CYVIVO.Common.Users.User>((a, b, c) => new
                {
                    EventScheduleId = b.Id,
                    UserId = c.Id
                });

            return notes.ToList<EventScheduleUserData>().ToList();
        }

        /// <summary>
        /// 关键事件进度工作台：按条件查有事件进度的制程工艺单，带出当前（第一个未完成的）关键事件
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<EventProcessTechOrderViewModel> GetProcessTechOrderList(EventProcessTechOrderViewModelCriteria criteria)
        {
            // The two joins let the filters below test the product order's and the process tech's
            // fields. Each filter is added only when its criteria value is non-empty, and text
            // filters use Contains, so TechCode "AB" also matches "XAB1".
            IEntityQueryer<ProcessTechOrder> query = this.Query<ProcessTechOrder>()
                .Join<CYVIVO.APS.ProductionOrders.ProductOrder>((t, o) => t.ProductOrderId == o.Id)
                .Join<CYVIVO.Resources.ProcessTechs.ProcessTech>((t, p) => t.ProcessTechId == p.Id);
            if (!string.IsNullOrEmpty(criteria.ProductionOrderCode))
                query = query.Where<CYVIVO.APS.ProductionOrders.ProductOrder>((t, o) => o.Code.Contains(criteria.ProductionOrderCode));
            if (!string.IsNullOrEmpty(criteria.TechCode))
                query = query.Where<CYVIVO.Resources.ProcessTechs.ProcessTech>((t, p) => p.Code.Contains(criteria.TechCode));
            if (!string.IsNullOrEmpty(criteria.TechName))
                query = query.Where<CYVIVO.Resources.ProcessTechs.ProcessTech>((t, p) => p.Name.Contains(criteria.TechName));
            // The two bounds are inclusive and independent: a range with only BeginValue keeps
            // orders whose SuggestStart is on or after it, and a null range adds no date filter.
            var range = criteria.PlanBeginTime;
            if (range != null && range.BeginValue.HasValue)
                query = query.Where(t => t.SuggestStart >= range.BeginValue.Value);
            if (range != null && range.EndValue.HasValue)
                query = query.Where(t => t.SuggestStart <= range.EndValue.Value);
            // Keeps only orders that have at least one event schedule, and this is applied before
            // the paged ToList, so paging counts only such orders.
            query = query.Exists<EventSchedule>((t, s) => s.Where(x => x.ProcessTechOrderId == t.Id));
            var techOrders = query.OrderBy(t => t.SuggestStart).ToList(criteria.PagingInfo);

            var result = new EntityList<EventProcessTechOrderViewModel>();
            // An empty page returns at once and skips the follow-up queries, which would otherwise
            // run with empty id lists.
            if (techOrders.Count == 0) return result;
            // Related rows are loaded with one query per type and indexed by id instead of one
            // query per order. Distinct keeps the id lists free of repeats.
            var orderIds = techOrders.Select(p => p.ProductOrderId).Distinct().ToList();
            var productOrders = this.Query<CYVIVO.APS.ProductionOrders.ProductOrder>().Where(p => orderIds.Contains(p.Id)).ToList().ToDictionary(p => p.Id);
            var techIds = techOrders.Select(p => p.ProcessTechId).Distinct().ToList();
            var techs = this.Query<CYVIVO.Resources.ProcessTechs.ProcessTech>().Where(p => techIds.Contains(p.Id)).ToList().ToDictionary(p => p.Id);
            // Item ids are gathered from both sources the loop may use: each order's
            // ProcessTechItemId and each product order's ItemId.
            var itemIds = techOrders.Where(p => p.ProcessTechItemId.HasValue).Select(p => p.ProcessTechItemId.Value)
                .Concat(productOrders.Values.Select(p => p.ItemId)).Distinct().ToList();
            var items = this.Query<CYVIVO.Items.Item>().Where(p => itemIds.Contains(p.Id)).ToList().ToDictionary(p => p.Id);
            // Schedules are grouped by order and sorted by CriticalNodeType, then SerialNumber.
            // This order decides which event the loop treats as current.
            var schedules = GetEventSchedules(techOrders.Select(p => p.Id).ToList())
                .GroupBy(p => p.ProcessTechOrderId)
                .ToDictionary(g => g.Key, g => g.OrderBy(e => e.CriticalNodeType).ThenBy(e => e.SerialNumber).ToList());
            var eventIds = schedules.Values.SelectMany(p => p).Select(p => p.CriticalEventId).Distinct().ToList();
            var events = this.Query<CriticalEvent>().Where(p => eventIds.Contains(p.Id)).ToList().ToDictionary(p => p.Id);

            foreach (var techOrder in techOrders)
            {
                // TryGetValue leaves productOrder or tech null when the related row was not
                // loaded, and the view model then shows null codes instead of throwing.
                CYVIVO.APS.ProductionOrders.ProductOrder productOrder;
                productOrders.TryGetValue(techOrder.ProductOrderId, out productOrder);
                CYVIVO.Resources.ProcessTechs.ProcessTech tech;
                techs.TryGetValue(techOrder.ProcessTechId, out tech);
                CYVIVO.Items.Item item = null;
                // The order's own ProcessTechItemId takes priority, and the product order's ItemId
                // is used only when it is null. For example, null and 7 give item 7, while 3 and 7
                // give item 3.
                var itemId = techOrder.ProcessTechItemId ?? productOrder?.ItemId;
                if (itemId.HasValue) items.TryGetValue(itemId.Value, out item);
                List<EventSchedule> orderSchedules;
                schedules.TryGetValue(techOrder.Id, out orderSchedules);
                //当前事件：第一个未实际完成的事件，全部完成时取最后一个
                var current = orderSchedules?.FirstOrDefault(p => !p.ActualFinishDate.HasValue) ?? orderSchedules?.LastOrDefault();
                CriticalEvent criticalEvent = null;
                if (current != null) events.TryGetValue(current.CriticalEventId, out criticalEvent);

                // ProductOrderQty is filled from the process-tech order's Qty as text, not from
                // the product order. The plan and actual dates come from the current schedule
                // only.
                var viewModel = new EventProcessTechOrderViewModel
                {
                    Code = techOrder.Code,
                    ProductOrderCode = productOrder?.Code,
                    ProductOrderQty = techOrder.Qty.ToString(),
                    ProcessTechCode = tech?.Code,
                    ProcessTechName = tech?.Name,
                    ItemCode = item?.Code,
                    ItemName = item?.Name,
                    PlanState = techOrder.OrderState.ToLabel(),
                    PlanFinishDate = current?.PlanFinishDate,
                    ActualFinishDate = current?.ActualFinishDate,
                    CriticalEventName = criticalEvent?.Name,
                    CriticalEventCode = criticalEvent?.Code
                };
                // Delivery dates are copied only when the product order was found, and otherwise
                // keep the view model's defaults.
                if (productOrder != null)
                {
                    viewModel.PromiseDelivery = productOrder.PromiseDelivery;
                    viewModel.RequireDelivery = productOrder.RequireDelivery;
                }
                result.Add(viewModel);
            }
            result.MarkSaved();
            return result;
        }

        /// <summary>
        /// 获得事件进度
        /// </summary>
        /// <param name="ptOrderIds"></param>
        /// <returns></returns>
        public virtual EntityList<EventSchedule> GetEventSchedules(List<double> ptOrderIds)
        {
            // SplitContains hands the delegate groups of order ids as tmpIds, and each call runs
            // one query filtered on ProcessTechOrderId. The method returns whatever SplitContains
            // builds from those results.
            return ptOrderIds.SplitContains(delegate (IEnumerable<double> tmpIds)
                                                {
                                                    return this.Query<EventSchedule>().Where(p => tmpIds.Contains(p.ProcessTechOrderId)).ToList();
                                                });
        }
    }
}
