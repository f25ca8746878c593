/*
 * Carries two id lists, AllSoAssignIds and CurrentSoAssignIds, both null until assigned.
 */
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Interfaces.Data
{
   public class ManualPickRetData
    {
        public List<double> AllSoAssignIds { get; set; }
        public List<double> CurrentSoAssignIds { get; set; }
    }
}
