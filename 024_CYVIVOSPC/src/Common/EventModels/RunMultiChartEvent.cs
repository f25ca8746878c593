/*
 * Event payloads listing the chart record ids to run or stop together, with an optional InvOrg;
 * only the run event is marked serializable.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.SPC.Common.EventModels
{
    [Serializable]
    public class RunMultiChartEvent
    {
        public List<double> SpcChartRecIds { get; set; }
        public int? InvOrg { get; set; }
    }
    public class StopMultiChartEvent
    {
        public List<double> SpcChartRecIds { get; set; }
        public int? InvOrg { get; set; }
    }
}
