/*
 * Internal holder for one time slice of a split: its time span, work hours, resource and quantity.
 */
using System;

namespace CYVIVO.APS.AdvancePlan.Simulations
{
    class SplitRange
    {
        internal DateTime StartDate { get; set; }

        internal DateTime EndDate { get; set; }

        internal Double WorkHours { get; set; }

        internal Double ResId { get; set; }
        
        internal decimal SplitQty { get; set; }
    }
}
