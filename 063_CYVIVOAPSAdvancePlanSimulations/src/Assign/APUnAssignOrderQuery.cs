/*
 * Holds optional filter criteria for orders as a serializable object with no behaviour of its own;
 * each field is nullable or a reference, so an unset criterion stays null and the code that reads
 * the query decides what null or an empty list means.
 */
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Schedulings;
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.AdvancePlan.Simulations.Assign
{
    [Serializable]
    public class APUnAssignOrderQuery
    {
        public string ProductOrderCode { get; set; }
        public string ItemCode { get; set; }
        public List<double> ItemIds { get; set; }
        /// <summary>
        /// Quantity and delivery bounds come as separate nullable start and end values, so either
        /// end of a range may be set alone; whether a bound is inclusive is not decided in this
        /// class.
        /// </summary>
        public decimal? OrderQtyStart { get; set; }
        public decimal? OrderQtyEnd { get; set; }
        
        public DateTime? RequireDeliveryEnd { get; set; }
        public DateTime? RequireDeliveryStart { get; set; }
        public double? ProductModelId { get; set; }
        public ProductOrderType? OrderType { get; set; }
        public RealStatus? RealStatus { get; set; }
        public string Territoriality { get; set; }
        public string CustomerName { get; set; }
        public List<double> CustomerIds { get; set; }
        public double? ProcessTechTypeId { get; set; }
        public List<double> ProcessTechIds { get; set; }
        public string SaleCode { get; set; }


    }
}
