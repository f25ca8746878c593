/*
 * Holds one date and its planned stock amount, the entries that StockPlanInfo keeps in DetailList.
 */
using System;

namespace CYVIVO.APS.Kitting.StockPlans.Models
{
    [Serializable]
    public class StockPlanDetailInfo
    {
        /// <summary>
        /// 日期
        /// </summary>
        public DateTime StartDate { set; get; }

        /// <summary>
        /// 计划库存
        /// </summary>
        public decimal PlanAmount { set; get; }
    }
}
