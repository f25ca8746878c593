/*
 * Bundles a route table with an int-to-int map, both created empty so callers can fill them
 * without null checks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CYVIVO.Domain;

namespace CYVIVO.APS.ProcessTechRoutes.Models
{
    [RootEntity]
    [Serializable]
    public class ExportData
    {
        public DataTable DtTechRoute { get; set; } = new DataTable();
        public Dictionary<int, int> MergeRowDatas { get; set; } = new Dictionary<int, int>();
    }
}
