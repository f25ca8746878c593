/*
 * Computes advance-plan KPIs from a UIDataCreator's loading pool, capacity pool and settings, and
 * stores them in the public properties below. SummaryQuota is the entry point. It refreshes
 * loading relations, merges plan rows and production-order rows, and groups them by
 * ProductOrderId. It then calls CalculateOrderKPI, which uses the gap and relation checks for each
 * order, and then CalculateProductKPI for the hour-based figures. After the null check, every run
 * resets or overwrites each KPI, so repeated calls never accumulate. The settings supply the
 * advance, delay and gap day thresholds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.ObjectModel;
using CYVIVO.ObjectModel.Attrs;
using CYVIVO.APS.AdvancePlan;
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.AdvancePlans;

namespace CYVIVO.APS.AdvancePlan.Simulations.AdvancePlanKPIs
{
   public class AdvancePlanKPI
    {   
        /// <summary>
        /// Source of the pools, settings and date range; when it is null, SummaryQuota leaves every
        /// KPI untouched.
        /// </summary>
        private UIDataCreator UIDatacreator { get; set; }

        public AdvancePlanKPI(UIDataCreator uiDatacreator)
        {
            this.UIDatacreator = uiDatacreator;
        }
        /// <summary>
        /// 计算KPI
        /// </summary>
        public virtual void SummaryQuota()
        {
            if (UIDatacreator == null)
            {
                return;
            }
            // Runs before any reading because the later steps walk each row's
            // PrepositionRelationOrders and PostpositionRelationOrders.
            this.UIDatacreator.LoadingPool.UpdateApLoadingRelation();

            List<APLoadingData> aPLoadingDatas = new List<APLoadingData>();

            aPLoadingDatas.AddRange(UIDatacreator.LoadingPool.DicPlanData.Values.ToList());

            aPLoadingDatas.AddRange(UIDatacreator.LoadingPool.DicPoData.Values.ToList());

            // Each key is one production order, and its list holds all of that order's plan and PO
            // rows, so the key count is the order count.
            Dictionary<double, List<APLoadingData>> dicPoData = aPLoadingDatas.GroupBy<APLoadingData,double >(p => p.ProductOrderId).ToDictionary(p => p.Key, p => p.ToList());

            this.ProductOrderQty = dicPoData.Count;

            CalculateOrderKPI(dicPoData);

            CalculateProductKPI();
        }

        protected virtual void CalculateOrderKPI(Dictionary<double, List<APLoadingData>> dicPoData)
        {
            this.DelayProductQty = 0;
            this.AdvanceProductQty = 0;
            this.AbnormalStartQty = 0;
            this.AbnormalGapQty = 0;
            this.AbnormalProductRelationQty = 0;

            double deliveryQty = 0;
            double startWorkQty = 0;

            // Negated so that AddDays moves the delivery date earlier; with QuotaAdvanceDays 3, a
            // delivery on the 10th gives a cutoff of the 7th.
            int advanceDay = -1 * UIDatacreator.Settings.QuotaAdvanceDays;
            int delayDay = UIDatacreator.Settings.QuotaDelayDays;

            foreach (var poData in dicPoData)
            {
                // Every row that some row of this order lists as a predecessor; rows outside this
                // list are final processes.
                List<APLoadingData> prePtOrders = poData.Value.SelectMany(p => p.PrepositionRelationOrders.Values.SelectMany(q => q)).ToList();

                // Among the final processes, the latest suggested end wins; in descending order
                // null ends sort last, so a null is picked only when no final row has an end.
                APLoadingData lastPtOrder = poData.Value.Where(p => !prePtOrders.Contains(p)).OrderByDescending(p => p.ProcessSuggestEnd).FirstOrDefault();

                if (lastPtOrder == null)
                {
                    // This skips only this order; the two rates below are still set for this
                    // pass.
                    continue;
                }

                if (lastPtOrder.ProcessSuggestEnd == null)
                {
                    continue;
                }

                // Compares dates only; with delivery on the 10th and 3 advance days, an end on or
                // before the 7th counts as early.
                if (lastPtOrder.RequireDelivery.Date.AddDays(advanceDay) >= lastPtOrder.ProcessSuggestEnd.Value.Date)
                    this.AdvanceProductQty++;

                // With QuotaDelayDays 2 and delivery on the 10th, an end on or after the 12th
                // counts as delayed; an order can count as both early and delayed only if the
                // settings make the windows overlap.
                if (lastPtOrder.ProcessSuggestEnd.Value.Date >= lastPtOrder.RequireDelivery.Date.AddDays(delayDay))
                    this.DelayProductQty++;

                // Unlike the two checks above, this compares full timestamps and is strict, so
                // ending exactly at the delivery time is not on time.
                if (lastPtOrder.ProcessSuggestEnd.Value < lastPtOrder.RequireDelivery)
                    deliveryQty++;

                List<APLoadingData> nextPtOrders = poData.Value.SelectMany(p => p.PostpositionRelationOrders.Values.SelectMany(q => q)).ToList();

                // Rows that no row lists as a successor are the first processes; in ascending
                // order a null start sorts ahead of any date, and such a row then fails the check
                // just below.
                APLoadingData firstPtOrder = poData.Value.Where(p => !nextPtOrders.Contains(p)).OrderBy(p => p.ProcessSuggestStart).First();

                if (firstPtOrder.ProcessSuggestStart != null && firstPtOrder.RawMaterialDate != null)
                {
                    // Starting before the material date marks the order abnormal, while a start
                    // strictly after it counts as on time; equal times count in neither tally.
                    if (firstPtOrder.ProcessSuggestStart.Value < firstPtOrder.RawMaterialDate)
                        AbnormalStartQty++;

                    if (firstPtOrder.RawMaterialDate < firstPtOrder.ProcessSuggestStart)
                        startWorkQty++;
                }


                if (CalculateAbnormalGapQty(poData.Value))
                    this.AbnormalGapQty++;

                if (CalculateAbnormalProductRelationQty(poData.Value))
                    this.AbnormalProductRelationQty++;

            }
            // Both rates divide by every order, including the ones skipped above; for example, 7
            // on-time orders out of 9 give 0.778 after rounding to three decimals.
            this.DeliveryRate = Math.Round(deliveryQty * 1.0 / dicPoData.Count, 3);

            this.StartWorkRate = Math.Round(startWorkQty * 1.0 / dicPoData.Count, 3);
        }

        protected virtual bool CalculateAbnormalGapQty(List<APLoadingData> apLoadingDatas)
        {
            bool isAbnormal = false;

            int gapDay = UIDatacreator.Settings.QuotaGapDays;

            foreach (var orderData in apLoadingDatas)
            {
                if (orderData.ProcessSuggestStart == null || orderData.ProcessSuggestEnd == null) 
                {
                    continue;
                }

                // Only the earliest-starting successor matters, because it gives the smallest gap
                // after this row's end.
                APLoadingData nextOrderData = orderData.PostpositionRelationOrders.Values.SelectMany(p => p).Where(p => p.ProcessSuggestStart != null).OrderBy(p => p.ProcessSuggestStart).FirstOrDefault();

                // Only successors with a start value are considered.
                if (nextOrderData != null && (nextOrderData.ProcessSuggestStart.Value - orderData.ProcessSuggestEnd.Value).TotalDays > gapDay)
                {
                    isAbnormal = true;
                    // One gap is enough to flag the whole order, so the scan stops.
                    break;
                }
            }

            return isAbnormal;
        }

        protected virtual bool CalculateAbnormalProductRelationQty(List<APLoadingData> apLoadingDatas)
        {
            bool isAbnormal = false;

            foreach (var orderData in apLoadingDatas)
            {
                if (orderData.ProcessSuggestStart == null || orderData.ProcessSuggestEnd == null)
                {
                    continue;
                }

                APLoadingData nextOrderData = orderData.PostpositionRelationOrders.Values.SelectMany(p => p).Where(p => p.ProcessSuggestStart != null).OrderBy(p => p.ProcessSuggestStart).FirstOrDefault();

                // If the earliest successor starts before this row ends, the steps overlap; later
                // successors cannot overlap when the earliest does not.
                if (nextOrderData != null && nextOrderData.ProcessSuggestStart.Value < orderData.ProcessSuggestEnd.Value)
                {
                    isAbnormal = true;
                    break;
                }
            }

            return isAbnormal;
        }

        /// <summary>
        /// 计算产能类的KPI
        /// </summary>
        protected virtual void CalculateProductKPI()
        {
            var poEndDate = UIDatacreator.EndDate;
            var poStartDate = UIDatacreator.StartDate;

            // The dates are passed by ref, so this call can replace them before they bound the
            // capacity query.
            var hours = UIDatacreator.LoadingPool.GetOccupyConsumeHours(ref poEndDate, ref poStartDate);

            // The hours are rounded to one decimal before they feed TotalConsumeHours, FreeHours
            // and the utilization ratio.
            hours = Math.Round(hours, 1);

            TotalConsumeHours = hours;

            // After the swap, the variable passed first to GetCapacityHours holds the earlier
            // date.
            if (poEndDate > poStartDate)
            {
                var i = poStartDate;
                poStartDate = poEndDate;
                poEndDate = i;
            }

            var capaHours = UIDatacreator.CapacityPool.GetCapacityHours(poEndDate, poStartDate);
            
            capaHours = Math.Round(capaHours, 1);

            FreeHours = capaHours - hours;

            // For example, 412.5 consumed hours over 500 capacity hours give 0.825.
            ResourceUtilizeRate = Math.Round(hours / capaHours, 3);

            // The dictionaries nest site, factory, equipment and date down to hours, as the loop
            // variables below name them.
            Dictionary<double, Dictionary<double, Dictionary<double, Dictionary<DateTime, double>>>> occupyConsumes = UIDatacreator.LoadingPool.GetOccupyConsumes();

            Dictionary<double, Dictionary<double, Dictionary<double, Dictionary<DateTime, double>>>> capaHour = UIDatacreator.CapacityPool.GetCapacityHours();


            this.AbnormalLoadingDayQty = 0;

            // 负荷异常计算
            foreach (var site in occupyConsumes)
            {
                Dictionary<double, Dictionary<double, Dictionary<DateTime, double>>> capaRes = null;

                // A site, factory or equipment with load but no capacity entry is skipped rather
                // than counted.
                if (!capaHour.TryGetValue(site.Key, out capaRes))
                {
                    continue;
                }

                foreach (var factory in site.Value)
                {
                    Dictionary<double, Dictionary<DateTime, double>> capaFac = null;

                    if (!capaRes.TryGetValue(factory.Key, out capaFac))
                    {
                        continue;
                    }

                    foreach (var equipment in factory.Value)
                    {
                        Dictionary<DateTime, double> capaDays = null;

                        if (!capaFac.TryGetValue(equipment.Key, out capaDays))
                        {
                            continue;
                        }

                        // Both sums cover all dates for one equipment, so the counter rises once
                        // per overloaded equipment, not once per day.
                        double capa = capaDays.Sum(p => p.Value);

                        double load = equipment.Value.Sum(p => p.Value);

                        if (load > capa)
                        {
                            this.AbnormalLoadingDayQty++;
                        }

                    }
                }               
            }
        }
    

        /// <summary>
        /// 生产单个数
        /// </summary>
        [Category("生产订单指标")]
        [DisplayName("生产单数")]
        [Description("数据来源：高级计划查询范围内的生产单个数。")]
        public int ProductOrderQty { get; set; }

        /// <summary>
        /// 延误
        /// </summary>
        [Category("生产订单指标")]
        [DisplayName("延误订单数")]
        [KPICompare(false)]
        [Description("数据来源：高级计划查询范围内的订单最后一个制程的结束日期>=客户交期+N天的生产单笔数（N天在用户参数中配置）")]
        public int DelayProductQty { get; set; }

       /// <summary>
       /// 提前量
       /// </summary>
        [Category("生产订单指标")]
        [DisplayName("提前订单数")]
        [KPICompare(false)]
        [Description("数据来源：高级计划查询范围内的订单最后一个制程的结束日期<=客户交期-N天的生产单个数（N天在用户参数中配置）")]
        public int AdvanceProductQty { get; set; }

        /// <summary>
        /// 负荷异常天数
        /// </summary>
        [Category("生产订单指标")]
        [DisplayName("负荷异常天数")]
        [KPICompare(false)]
        [Description("数据来源：高级计划查询范围内负荷率超过100%的天数统计")]
        public int AbnormalLoadingDayQty { get; set; }


        /// <summary>
        /// 生产关系异常数
        /// </summary>
        [Category("生产订单指标")]
        [DisplayName("生产关系异常数")]
        [KPICompare(false)]
        [Description("数据来源：前后工序有交集的订单数")]
        public int AbnormalProductRelationQty { get; set; }

        /// <summary>
        /// 开工异常数
        /// </summary>
        [Category("生产订单指标")]
        [DisplayName("开工异常数")]
        [KPICompare(false)]
        [Description("数据来源：高级计划查询范围内：第一个制程工序开始日期早于最早齐套日期的订单笔数")]
        public int AbnormalStartQty { get; set; }

        /// <summary>
        /// 工序间空隙异常
        /// </summary>
        [Category("生产订单指标")]
        [DisplayName("工序间空隙异常")]
        [KPICompare(false)]
        [Description("数据来源：高级计划查询范围内：工序间的空隙大于N天的订单笔数（N天在用户参数中配置）")]
        public int AbnormalGapQty { get; set; }

        /// <summary>
        /// 交期准交率
        /// </summary>
        [Category("生产订单指标")]
        [DisplayName("交期准交率")]
        [KPICompare(true)]
        [Description("数据来源：Sum(高级计划查询范围内的订单最后一个制造的结束日期<客户交期的订单笔数)/总订单笔数")]
        public double DeliveryRate { get; set; }


        /// <summary>
        /// 开工准时率
        /// </summary>
        [Category("生产订单指标")]
        [DisplayName("开工准时率")]
        [KPICompare(true)]
        [Description("数据来源：Sum(高级计划查询范围内的订单齐套日期<第一个制程开始日期的订单笔数)/总订单笔数")]
        public double StartWorkRate { get; set; }

        /// <summary>
        /// 使用工时
        /// </summary>
        [Category("生产指标")]
        [DisplayName("总消耗小时数")]
        [KPICompare(false)]
        [Description("数据来源：Sum（高级计划查询范围内生产单占用的小时数）")]
        public double TotalConsumeHours { get; set; }

        /// <summary>
        /// 空闲工时
        /// </summary>
        [Category("生产指标")]
        [DisplayName("空闲小时数")]
        [KPICompare(false)]
        [Description("数据来源：Sum（高级计划查询范围内总产能小时数-总消耗小时数）")]
        public double FreeHours { get; set; }

        /// <summary>
        /// 资源利用率
        /// </summary>
        [Category("生产指标")]
        [DisplayName("资源利用率")]
        [KPICompare(true)]
        [Description("数据来源：总消耗小时数/总产能小时数")]
        public double ResourceUtilizeRate { get; set; }
    }
}
