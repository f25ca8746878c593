/*
 * Carries one process line of an intention order as a flat serializable object. Related entities
 * are flattened into id, code and display-string fields instead of being held as references.
 */
using CYVIVO.ManagedProperty;
using System;

namespace CYVIVO.APS.AdvancePlan.IntentionOrders
{
    [Serializable]
    public class IntentionOrderItemViewModel
    {
        public Double ProductOrderId { get; set; }
        public Double ProcessTechOrderId { get; set; }
        public Double IntentionOrderId { get; set; }
        public String IntentionOrderCode { get; set; }
        /// <summary>
        /// Nullable ids such as this one may be absent. ProductOrderId, ProcessTechOrderId and
        /// IntentionOrderId above are plain doubles, so they read 0 when unset.
        /// </summary>
        public Double? ProcessItemId { get; set; }
        public String ProcessItemCode { get; set; }
        public String ProcessItemName { get; set; }
        public String ProcessTechCode { get; set; }

        public String ProcessTechName { get; set; }
        public Double? ProcessModelId { get; set; }
        public Double ProcessTechTypeId { get; set; }
        public Double ProcessTechId { get; set; }
        public String ProcessTechOrderCode { get; set; }
        public Decimal Amount { get; set; }
        public Decimal UnArrageQty { get; set; }
        public Double? EnterpriseId { get; set; }
        public String EnterpriseName { get; set; }
        public String ProcessOrderStateStr { get; set; }
        public DateTime? ProcessRawMaterialDate { get; set; }
        /// <summary>
        /// Not nullable, so an unset delivery date reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime RequireDelivery { get; set; }
        public DateTime PromiseDelivery { get; set; }
        public String ProductRelationStr { get; set; }
        public Double? NextSchedulingOrderId { get; set; }
        public String NextSchedulingOrderCode { get; set; }
        public Double? NextProcessTechId { get; set;}
        public String NextProcessTechName { get; set;}
        public DateTime? AssignProcessTechStartTime { get; set; }
        public DateTime? AssignProcessTechEndTime { get;set;}
        /// <summary>
        /// Holds the relation as an enum next to the ProductRelationStr text. Neither is derived
        /// from the other here, so whoever fills the object must set both.
        /// </summary>
        public Common.Schedulings.ProductRelation? ProductRelation { get; set; }
    }
}
