/*
 * Plain event data object holding one settable list of Ids, with no behavior.
 */
using System.Collections.Generic;

namespace CYVIVO.APS.MRP.DemandManagements.Events
{
    public class RemoveLoadingEvent
    {
        /// <summary>
        /// 工序订单ID
        /// </summary>
        public List<double> ProcessTechOrderIds { get; set; }
    }
}
