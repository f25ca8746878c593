/*
 * Holds one imported route row as plain properties: the text columns stay strings, the node ids
 * are doubles, and the hierarchy and index values are integers.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.APS.ProcessTechRoutes.ImportTechRoute
{
    [RootEntity]
    public class ImportTechRouteData
    {
        public string TechRouteName { get; set; }
        public string Remark { get; set; }
        public string ProcessTechName { get; set; }
        public string PostProcessTechName { get; set; }
        public string ProductRelation { get; set; }
        public string TransferBatch { get; set; }
        public string BatchRatio { get; set; }
        public string TransportTime { get; set; }
        public double TechRouteNodeId { get; set; }

        /// <summary>
        /// This is nullable, so a row may carry no next node id, unlike the required
        /// TechRouteNodeId.
        /// </summary>
        public double? NextTechRouteNodeId { get; set; }
        public int Hierarchy { get; set; }

        public int Index { get; set; }
    }
}
