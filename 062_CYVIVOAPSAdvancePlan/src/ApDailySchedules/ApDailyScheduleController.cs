/*
 * Serves the production daily-report screens: it queries schedule view models by criteria, lists
 * the ApDailySchedule rows of a process tech order or product order, saves edited rows and then
 * passes their process tech order ids to ValidationOrderStateHandle. The progress report calls
 * GetApDailyScheduleVMList for paged header rows, and for each one CreateModel loads that order's
 * schedule rows through GetApDailySchedule and flattens them into one report line per entry. Both
 * product-order lookups only accept orders whose OrderState is 同意 and ReviewStatus is 复核.
 */
using CYVIVO.Domain;
using CYVIVO.APS.AdvancePlan.ApDailySchedules.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.AdvancePlans;
using OrderState = CYVIVO.APS.Common.Schedulings.ProductOrderState;

namespace CYVIVO.APS.AdvancePlan.ApDailySchedules
{
    public class ApDailyScheduleController : DomainController
    {
        /// <summary>
        /// 生产日报
        /// </summary>
        public virtual EntityList<ApDailyScheduleViewModel> GetApDailyScheduleVMList(ApDailyScheduleViewModelCriteria criteria)
        {
            // Each filter below is added only when its criterion is set; with every criterion
            // empty the query is limited only by the paging info.
            var query = this.Query<ApDailyScheduleViewModel>();
            if (criteria.ProductOrderCode.IsNotEmpty())
            {
                query.Where(p => p.ProductOrder.Code.Contains(criteria.ProductOrderCode));
            }
            if (criteria.ItemCode.IsNotEmpty())
            {
                query.Where(p => p.Item.Code.Contains(criteria.ItemCode));
            }
            // The date range is matched against the view model's SuggestStart, both bounds
            // inclusive; either may be missing, e.g. only a BeginValue keeps rows with
            // SuggestStart on or after it.
            if (criteria.ProductionDate.BeginValue.HasValue || criteria.ProductionDate.EndValue.HasValue)
            {
                query.WhereIf(criteria.ProductionDate.BeginValue.HasValue, p => p.SuggestStart >= criteria.ProductionDate.BeginValue)
                    .WhereIf(criteria.ProductionDate.EndValue.HasValue, p => p.SuggestStart <= criteria.ProductionDate.EndValue);
            }
            if (criteria.ProcessTechId.HasValue)
            {
                query.Where(p => p.ProcessTechId == criteria.ProcessTechId);
            }
            // Loaded with view properties, which CreateModel later reads, such as
            // ProductOrder.Code, ProcessTechRoute.Name and ProcessTechOrder.Code.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual List<ProcessTechOrderObject> GetProcessTechOrder(string proudctCode)
        {
            // Left joins keep a matching product order even when it has no process tech order or
            // tech; the code must match exactly, and each result pairs a tech name with the
            // process tech order id.
            var result = this.Query<ProductOrder>().LeftJoin<ProcessTechOrder>((p, t) => p.Id == t.ProductOrderId).LeftJoin<ProcessTechOrder, ProcessTech>((p, t) => p.ProcessTechId == t.Id)
                .Where(p => p.Code == proudctCode && p.OrderState == OrderState.同意 && p.ReviewStatus == ReviewStatus.复核)
                .Select((prod, techroute, tech) => new
                {
                    Name = tech.Name,
                    Id = techroute.Id
                }).ToList<ProcessTechOrderObject>(null);
            return (List<ProcessTechOrderObject>)result;
        }

        /// <summary>
        /// CreateModel calls this with null paging info for one view model's process tech order.
        /// </summary>
        public virtual EntityList<ApDailySchedule> GetApDailySchedule(double techOrderId, PagingInfo pagingInfo)
        {
            var apds = this.Query<ApDailySchedule>().Where(p => p.ProcessTechOrderId == techOrderId).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return apds;
        }

        public virtual List<ApDailyScheduleObject> GetApDailySchedule(double productOrderId)
        {
            // Inner joins, so a product order with no process tech order or no schedule rows gives
            // an empty list; otherwise there is one entry per schedule row, each repeating the
            // order's SuggestStart.
            var result = this.Query<ProductOrder>().Join<ProcessTechOrder>((p, t) => p.Id == t.ProductOrderId)
                .Join<ProcessTechOrder, ApDailySchedule>((p, t) => p.Id == t.ProcessTechOrderId)
                .Where(p => p.Id == productOrderId && p.OrderState == OrderState.同意 && p.ReviewStatus == ReviewStatus.复核)
                .Select((prod, techroute, apdaily) => new ApDailyScheduleObject
                {
                    ProdId = prod.Id,
                    SuggestStart = prod.SuggestStart,
                    ProductionDate = apdaily.ProductionDate,
                    Qty = apdaily.Qty
                }).ToList<ApDailyScheduleObject>(null);
            return (List<ApDailyScheduleObject>)result;
        }

        public virtual Dictionary<double, List<ApDailyScheduleObject>> GetApDailyScheduleList(List<double> productOrderIds)
        {
            // Dictionary.Add throws on a repeated id, so productOrderIds must be distinct; each id
            // runs its own query.
            Dictionary<double, List<ApDailyScheduleObject>> models = new Dictionary<double, List<ApDailyScheduleObject>>();

            foreach (var id in productOrderIds)
            {
                models.Add(id, GetApDailySchedule(id));
            }
            return models;
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        public virtual EntityList<ApDailySchedule> GetSumApDailyScheduleQty(List<double> processTechOrderIds)
        {
            // SplitContains hands id lists to the callback, which loads every schedule row whose
            // ProcessTechOrderId is in the list; rows come back individually, without summing.
            return processTechOrderIds.SplitContains(tempid =>
            {
                return this.Query<ApDailySchedule>().Where(p => tempid.Contains(p.ProcessTechOrderId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 根据工艺单id，校验工艺单是否已排产量满足要求，并且同步工艺单和生产订单的orderState
        /// </summary>
        /// <param name="Ids"></param>
        public virtual void ValidationOrderState(List<double> Ids)
        {
            // A new handle is created for each call.
            AdvancePlan.ApDailySchedules.ApDailyScheduleHandle.ValidationOrderStateHandle handle = new ApDailyScheduleHandle.ValidationOrderStateHandle();
            handle.ValidationOrderState(Ids);
        }

        /// <summary>
        /// 保存
        /// </summary>
        public virtual void SaveApDailyScheduleSave(EntityList<ApDailySchedule> list)
        {
            //保存
            RepositoryFactory.Save(list);
            // Ids are taken from the saved list one per row, so a process tech order with three
            // rows is passed three times.
            List<double> techlist = new List<double>();
            list.ForEach(p => { techlist.Add(p.ProcessTechOrderId); });
            ValidationOrderState(techlist);
        }

        /// <summary>
        /// 生产日报-生产进度表
        /// </summary>

        public virtual List<ApDailyScheduleReachViewModel> GetApDailyScheduleReachViewModel(ApDailyScheduleViewModelCriteria criteria)
        {
            // Each view model contributes one line per schedule row, or a single line when it has
            // none.
            var testlist = new List<ApDailyScheduleReachViewModel>();
            var mains = this.GetApDailyScheduleVMList(criteria);
            foreach (var item in mains)
            {
                testlist.AddRange(CreateModel(item));
            }
            return testlist;
        }

        /// <summary>
        /// 生成虚拟工艺工序数据
        /// </summary>
        public virtual List<ApDailyScheduleReachViewModel> CreateModel(ApDailyScheduleViewModel VM)
        {
            var apds = this.GetApDailySchedule(VM.ProcessTechOrderId, null);
            var list = new List<ApDailyScheduleReachViewModel>();

            if (apds != null && apds.Any())
            {
                // Every line repeats the view model's header fields, e.g. a process tech order
                // with 3 schedule rows yields 3 lines with identical order data and different
                // dates and quantities.
                foreach (var item in apds)
                {
                    var model = new ApDailyScheduleReachViewModel();
                    model.ProductOrderCode = VM.ProductOrder.Code;
                    model.ItemCode = VM.ItemCode;
                    model.ItemName = VM.ItemName;
                    model.ProcessTechRouteName = VM.ProcessTechRoute.Name;
                    model.CustomerName = VM.CustomerName;
                    model.ProcessTechOrderCode = VM.ProcessTechOrder.Code;
                    model.TechName = VM.TechName;
                    model.Qty = VM.Qty;
                    model.PlanQty = VM.PlanQty;
                    model.RequireDelivery = VM.RequireDelivery;
                    model.PromiseDelivery = VM.PromiseDelivery;
                    model.SuggestStart = VM.SuggestStart;
                    model.SuggestEnd = VM.SuggestEnd;
                    model.ProductionDate = item.ProductionDate;
                    // The shift name is read only when a ShiftId is set, since the weak reference
                    // may be empty.
                    if (item.ShiftId.HasValue)
                        model.ShiftName = item.Shift.Name;
                    // DQty holds this entry's quantity, while Qty keeps the view model's quantity.
                    model.DQty = item.Qty;
                    model.CostHour = item.CostHour;
                    model.Remark = item.Remark;
                    list.Add(model);
                }
            }
            else
            {
                // Without schedule rows the line carries only header fields; date, shift, DQty,
                // hours and remark are left unset.
                var model = new ApDailyScheduleReachViewModel();
                model.ProductOrderCode = VM.ProductOrder.Code;
                model.ItemCode = VM.ItemCode;
                model.ItemName = VM.ItemName;
                model.ProcessTechRouteName = VM.ProcessTechRoute.Name;
                model.CustomerName = VM.CustomerName;
                model.ProcessTechOrderCode = VM.ProcessTechOrder.Code;
                model.TechName = VM.TechName;
                model.Qty = VM.Qty;
                model.PlanQty = VM.PlanQty;
                model.RequireDelivery = VM.RequireDelivery;
                model.PromiseDelivery = VM.PromiseDelivery;
                model.SuggestStart = VM.SuggestStart;
                model.SuggestEnd = VM.SuggestEnd;
                list.Add(model);
            }
            return list;
        }
    }
}
