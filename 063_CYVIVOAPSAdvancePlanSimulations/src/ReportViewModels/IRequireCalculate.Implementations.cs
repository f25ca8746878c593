/*
 * Turns a process-tech order's quantity into demand per date. TotalRequireCalculate books the
 * whole quantity on the suggested start. DailyRequireCalculate finds the order's default facility,
 * reads that facility's work hours for each day between the suggested start and end, and splits
 * the quantity across those days in proportion to their hours.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.APS.AdvancePlan.Simulations.Pool;
using CYVIVO.APS.Common.Calendars;
using CYVIVO.APS.ProcessTechOrders;
using System.Collections.Generic;
using System.Linq;
using System;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Domain.Validation;
namespace CYVIVO.APS.AdvancePlan.Simulations.ReportViewModels
{
    public class TotalRequireCalculate : IRequireCalculate
    {
        /// <summary>
        /// 计算需求
        /// </summary>
        public Dictionary<DateTime, decimal> CalculateRequire(ProcessTechOrder ptOrder)
        {
           // SuggestStart must have a value, since reading Value on an empty nullable throws.
           return new Dictionary<DateTime, decimal> { { ptOrder.SuggestStart.Value, ptOrder.Qty } };
        }
    }
    
    public class DailyRequireCalculate : IRequireCalculate
    {
        CalendarPool CalPool { get; set; }
        FacilityPool FaPool { get; set; }
        /// <summary>
        /// Keyed by ProcessTechId; with the ProductOrderDic below, it is used only to find the
        /// default facility.
        /// </summary>
        Dictionary<double, ProcessTech> ProcessTechDic { get; set; }
        Dictionary<double, ProductOrder> ProductOrderDic { get; set; }

        public DailyRequireCalculate(CalendarPool calPool, FacilityPool faPool,
            Dictionary<double, ProcessTech> ptDic, Dictionary<double, ProductOrder> poDic)
        {
            CalPool = calPool;
            FaPool = faPool;
            ProcessTechDic = ptDic;
            ProductOrderDic = poDic;
        }

        /// <summary>
        /// 计算需求
        /// </summary>
        public Dictionary<DateTime, decimal> CalculateRequire(ProcessTechOrder ptOrder)
        {
            double faId = 0;
            // Both lookups must hit, or the order is rejected with a ValidationException.
            if (ProcessTechDic.ContainsKey(ptOrder.ProcessTechId) && ProductOrderDic.ContainsKey(ptOrder.ProductOrderId))
            {
                faId = FaPool.GetDefaultFacility(ProcessTechDic[ptOrder.ProcessTechId].ProcessTechTypeId, ProductOrderDic[ptOrder.ProductOrderId].FactoryId).ID;
            }
            else
            {
                throw new ValidationException("工艺单[{0}]CalculateRequire失败".L10nFormat(ptOrder.Code));
            }
            Dictionary<DateTime, decimal> dicResult = new Dictionary<DateTime, decimal>();
            var dailyWorkHour = CalPool.GetDailyDuration(faId, ptOrder.SuggestStart.Value, ptOrder.SuggestEnd.Value);
            // If the total is zero, each ratio is NaN and the decimal conversion throws.
            double totalWorkHours = dailyWorkHour.Values.Sum();
            // Each day is rounded up and capped at what remains, e.g. 10 units over 8 and 8 hours
            // gives 5 and 5; over 3 equal days it gives 4, 4, 2.
            decimal allocated = 0;
            foreach (var p in dailyWorkHour.OrderBy(d => d.Key))
            {
                // The cap means later days can get 0 once the quantity is used up.
                decimal share = Math.Min(Math.Ceiling(Convert.ToDecimal(p.Value / totalWorkHours) * ptOrder.Qty), ptOrder.Qty - allocated);
                dicResult.Add(p.Key, share);
                allocated += share;
            }
            //需要的数量  以工作时数 占比等比分配   传统分配时 最后一天 剩余的数量处理  此处处理为等比后 最后一天 计算结果和与订单总数之差
            dicResult[dailyWorkHour.Max(p => p.Key)] = dicResult[dailyWorkHour.Max(p => p.Key)]
                - (dicResult.Values.Sum() - ptOrder.Qty);
            // The latest date has taken the difference between the summed shares and Qty, so the
            // values total exactly Qty.
            return dicResult;
        }
    }
}
