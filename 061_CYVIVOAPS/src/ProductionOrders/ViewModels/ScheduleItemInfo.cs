/*
 * Serializable item snapshot for scheduling: Id, code, name, specification and optional source
 * type.
 */
using System;

namespace CYVIVO.APS.ProductionOrders.ViewModels
{
    [Serializable]
    public class ScheduleItemInfo 
    {
        public double ItemId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string SpecificationModel { get; set; }
        public CYVIVO.Items.ItemSourceType? ItemSourceType { get; set; }
    }
}
