/*
 * Pairs a string ResValue with ResourceGroup objects keyed by a double id; it holds no logic.
 */
using System;
using System.Collections.Generic;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.ResourceGroups;


namespace CYVIVO.APS.AdvancePlan.Simulations.Assign.Data
{
    [Serializable]
    public class ResGroupValue
    {
        public Dictionary<double, ResourceGroup> ResourceGroups { get; set; }

        public string ResValue { get; set; }

    }
}
