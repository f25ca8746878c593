/*
 * Serializable record of one day's planned quantity for a production order, with an optional
 * suggested start.
 */
using System;

namespace CYVIVO.APS.AdvancePlan.ApDailySchedules
{
    /// <summary>
    /// 生产订单的日计划：订单、建议开工、生产日期与数量
    /// </summary>
    [Serializable]
    public class ApDailyScheduleObject
    {
        public double ProdId { get; set; }

        public DateTime? SuggestStart { get; set; }

        public DateTime ProductionDate { get; set; }

        public decimal Qty { get; set; }
    }
}
