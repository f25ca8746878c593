using System;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.APS.Scheduling.PlanTasks.ViewModel
{
    /// <summary>
    /// 订单Id和该订单的排程时间类
    /// </summary>
    [Serializable]
    public class OrderIdAndPlanTimeInfo
    {
        /// <summary>
        /// 订单id
        /// </summary>
        public double ProcessTechOrderId { get; set; }
        /// <summary>
        /// 排程开始时间
        /// </summary>
        public DateTime BeginTime { get; set; }
        /// <summary>
        /// 排程结束时间
        /// </summary>
        public DateTime EndTime { get; set; }
        /// <summary>
        /// 排程方
        /// </summary>
        public string PlanNo { get; set; }
        /// <summary>
        /// 相同关系--同一产品
        /// </summary>
        public ProductRelation Relation { get; set; }
    }
}
