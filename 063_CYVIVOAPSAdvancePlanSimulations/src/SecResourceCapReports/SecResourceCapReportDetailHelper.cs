/*
 * Expands one report row into daily detail rows across its BeginDate to EndDate range. The
 * used-capacity dictionary is filled first from all order loadings of the row's secondary
 * resource, grouped by calendar day. The loop then looks each day up in it, so InitAndQueryDics
 * must run before any GetCapacityUsed call.
 */
using CYVIVO.APS.AdvancePlan.OrderLoadings;
using CYVIVO.APS.SubResources;
using CYVIVO.Domain;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations.SecResourceCapReports
{
    /// <summary>
    /// 副资源产能明细帮助类
    /// </summary>
    public class SecResourceCapReportDetailHelper
    {
        /// <summary>
        /// BeginDate and EndDate must both be set, as QueryDatas does, because the loop reads them
        /// with .Value.
        /// </summary>
        readonly SecResourceCapReport Parent;


        /// <summary>
        /// 已用产能字典
        /// </summary>
        Dictionary<DateTime, decimal> CapacityUsedDic;

        public SecResourceCapReportDetailHelper(SecResourceCapReport parent)
        {
            this.Parent = parent;
        }

        /// <summary>
        /// 取副资源产能明细
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<SecResourceCapReportDetail> GetSecResourceCapReportDetails()
        {
            InitAndQueryDics();

            EntityList<SecResourceCapReportDetail> resultList = new EntityList<SecResourceCapReportDetail>();

            // Both ends are cut to midnight and included: 3 Mar 14:00 to 5 Mar 09:00 yields 3
            // rows, and an end before the start yields none.
            for (DateTime dateTime = Parent.BeginDate.Value.Date; dateTime <= Parent.EndDate.Value.Date; dateTime = dateTime.AddDays(1D))
            {
                SecResourceCapReportDetail detail = new SecResourceCapReportDetail();
                detail.Date = dateTime;
                // With 3 units, 8 hours and 10% wastage this gives 3 * 8 * 90 / 100 = 21.6.
                detail.DailyUsableCapacity = Parent.UsableQty * Parent.StandardCapacity * (100 - Parent.CapacityWastageRate) / 100;
                detail.CapacityUsed = GetCapacityUsed(dateTime);
                detail.CapacityLeft = detail.DailyUsableCapacity - detail.CapacityUsed;

                // With 21.6 usable and 25 used, the difference of -3.4 is stored as 0.
                if (detail.CapacityLeft < 0)
                {
                    detail.CapacityLeft = 0;
                }

                resultList.Add(detail);
            }

            return resultList;
        }


        private void InitAndQueryDics()
        {
            //取已用产能字典
            GetCapacityUsedDic();
        }

        //取已用产能字典
        private void GetCapacityUsedDic()
        {
            // Starts empty so lookups still work, returning 0, when the resource has no loadings.
            CapacityUsedDic = new Dictionary<DateTime, decimal>();


            var list = AppRuntime.Service.Resolve<OrderLoadingController>().GetOrderLoadingsBySubResId(Parent.SecondaryResourceId);

            if (list.Any())
            {
                // Keys are LoadingDate.Date, matching the loop's midnight values, so a loading at
                // 15:30 counts toward its own day.
                CapacityUsedDic = list.GroupBy(p => p.LoadingDate.Date).ToDictionary(p => p.Key, p => p.Sum(e => e.LoadingValue));
            }
        }

        private decimal GetCapacityUsed(DateTime dateTime)
        {
            decimal capacity;
            // A day with no entry leaves capacity at its default of 0.
            CapacityUsedDic.TryGetValue(dateTime, out capacity);
            return capacity;
        }
    }
}
