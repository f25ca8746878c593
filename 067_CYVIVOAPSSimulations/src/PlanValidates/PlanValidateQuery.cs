/*
 * Carries the options for one plan validation run: which checks to run and the task start-time
 * window.
 */
using System;

namespace CYVIVO.APS.Simulations.PlanValidates
{
    [Serializable]
    public class PlanValidateQuery
    {
        /// <summary>
        /// By default only the order quantity and Sam checks run.
        /// </summary>
        public PlanValidateQuery()
        {
            OrderQuantity = true;
            Sam = true;
            RawMaterialDate = false;
            PromiseDelivery = false;
            SubResource = false;
            ProductRelation = false;
        }

        public bool OrderQuantity { get; set; }
        public bool Sam { get; set; }
        public bool RawMaterialDate { get; set; }
        public bool PromiseDelivery { get; set; }

        public bool SubResource { get; set; }
        public bool ProductRelation { get; set; }
        /// <summary>
        /// Both bounds are inclusive and are compared against each task's StartTime.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
