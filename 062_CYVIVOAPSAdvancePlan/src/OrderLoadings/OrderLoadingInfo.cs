/*
 * Serializable holder for one loading record: the process tech order and resource ids, the loading
 * date, the loading value and the plan amount.
 */
using System;

namespace CYVIVO.APS.AdvancePlan.OrderLoadings
{
    [global::System.Serializable]
    public class OrderLoadingInfo
    {
        public double Id { get; set; }
        public double ProcessTechOrderId { get; set; }
        public double ResourceGroupId { get; set; }
        public double SubResourceId { get; set; }
        public DateTime LoadingDate { get; set; }
        public decimal LoadingValue { get; set; }
        public decimal PlanAmount { get; set; }
    }
}
