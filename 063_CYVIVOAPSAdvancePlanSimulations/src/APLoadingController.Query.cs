/*
 * Builds the queries behind the loading view. Scheduled load covers tasks on the given resources
 * that overlap a time window, plus the process orders behind those tasks. Unscheduled load covers
 * operations and process orders in the given factories whose promise delivery falls in the window.
 * The scheduled order query runs the task query against the store first and then filters orders by
 * the process order ids it collected. The methods are virtual so a subclass can replace a filter.
 */
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations
{
    public partial class APLoadingController
    {
        /// <summary>
        /// 已排产工序负荷：资源在时间窗内（与窗口有交叠）的计划任务
        /// </summary>
        protected virtual IEntityQueryer<APArrangeLoadingViewModel> GetArrangeLoadingQuery(List<double> resIds, DateTime startTime, DateTime endTime)
        {
            // Overlap uses strict comparisons, so a task that only touches the window's edge is
            // left out; with a window of 8:00–12:00, a task from 6:00 to 8:00 is excluded.
            return this.Query<APArrangeLoadingViewModel>()
                       .Where(p => resIds.Contains(p.ResId) && p.StartTime < endTime && p.EndTime > startTime);
        }

        /// <summary>
        /// 已排产订单负荷：在资源时间窗内有计划任务的制程工艺单
        /// </summary>
        protected virtual IEntityQueryer<APPoLoadingViewModel> GetArrangePoLoadingQuery(List<double> resIds, DateTime startTime, DateTime endTime)
        {
            // ToList runs the task query here, and Distinct removes repeated ids. If no task
            // overlaps the window, the list is empty and the order query matches nothing.
            var ptOrderIds = GetArrangeLoadingQuery(resIds, startTime, endTime).ToList()
                .Select(p => p.ProcessTechOrderId).Distinct().ToList();
            return this.Query<APPoLoadingViewModel>().Where(p => ptOrderIds.Contains(p.ProcessTechOrderId));
        }

        /// <summary>
        /// 未排产工序负荷：工厂内工厂交期在时间窗内、未完成且有剩余数量的工序
        /// </summary>
        protected virtual IEntityQueryer<APUnArrangeLoadingViewModel> GetUnArrangeLoadingQuery(List<double> facotryIds, DateTime startTime, DateTime endTime)
        {
            // Promise delivery is inclusive at both ends. Any state other than COMPLETE and
            // UnSchedule is kept.
            return this.Query<APUnArrangeLoadingViewModel>()
                       .Where(p => facotryIds.Contains(p.FactoryId)
                                && p.PromiseDelivery >= startTime && p.PromiseDelivery <= endTime
                                && p.ProcessOrderState != ProcessTechOrderState.COMPLETE
                                && p.ProcessOrderState != ProcessTechOrderState.UnSchedule
                                && p.Amount > 0);
        }

        /// <summary>
        /// 未排产订单负荷：工厂内工厂交期在时间窗内、未排的制程工艺单
        /// </summary>
        protected virtual IEntityQueryer<APPoLoadingViewModel> GetUnArrangePoLoadingQuery(List<double> facotryIds, DateTime startTime, DateTime endTime)
        {
            // Unlike the operation query above, only the UNARRANGE state is accepted here.
            return this.Query<APPoLoadingViewModel>()
                       .Where(p => facotryIds.Contains(p.FactoryId)
                                && p.PromiseDelivery >= startTime && p.PromiseDelivery <= endTime
                                && p.ProcessOrderState == ProcessTechOrderState.UNARRANGE
                                && p.Amount > 0);
        }

        /// <summary>
        /// 指定生产订单的未排产订单负荷（不分页、不限时间窗）
        /// </summary>
        public virtual List<APLoadingData> GetUnArrangePoLoading(List<double> poIds)
        {
            var aplDatas = new List<APLoadingData>();
            // Filters by production order only, with no factory or date condition; rows with zero
            // Amount are dropped.
            var loadings = this.Query<APPoLoadingViewModel>()
                                  .Where(p => poIds.Contains(p.ProductOrderId)
                                           && p.ProcessOrderState == ProcessTechOrderState.UNARRANGE
                                           && p.Amount > 0)
                                  .ToList();
            foreach (var loading in loadings)
            {
                var aPLoadingData = ToAPLoadingData(loading);
                // Every result comes from an unscheduled query, so the flag is always false.
                aPLoadingData.IsScheduling = false;
                aplDatas.Add(aPLoadingData);
            }
            aplDatas.ForEach(p => p.MarkSaved());
            return aplDatas;
        }
    }
}
