/*
 * Holds one gate report: device identity and the tags it read, each tag an epc string with three
 * integer readings.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.ERPInterface.Common.Datas.InductionGates
{
    [Serializable]
    public class InductionGateData
    {
        public string ip { get; set; }
        public string mac { get; set; }
        public string deviceNo { get; set; }
        /// <summary>
        /// Kept as a string, and nothing here ties it to epcs.Count.
        /// </summary>
        public string tagCount { get; set; }
        /// <summary>
        /// Starts empty, so a report with no tags gives an empty list, not null.
        /// </summary>
        public List<EpcData> epcs { get; set; } = new List<EpcData>();
    }
    [Serializable]
    public class EpcData
    {
        public string epc { get; set; }
        public int ant { get; set; }
        public int rssi { get; set; }
        public int readCount { get; set; }
    }
}
