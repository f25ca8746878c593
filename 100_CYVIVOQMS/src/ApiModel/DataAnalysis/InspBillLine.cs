/*
 * Holds a line name, a double-typed line id and an integer fail quantity, with no behaviour.
 */
using System;

namespace CYVIVO.QMS.ApiModel.DataAnalysis
{
    /// <summary>
    /// 产线不良
    /// </summary>
    [Serializable]
    public class InspBillLine
    {
        public string LineName { get; set; }
        public double LineId { get; set; }
        public int FailQty { get; set; }
    }
}
