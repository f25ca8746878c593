/*
 * Holds a defect description, a double-typed defect id and an integer fail quantity, with no
 * behaviour of its own.
 */
using System;

namespace CYVIVO.QMS.ApiModel.DataAnalysis
{
    /// <summary>
    /// 缺陷不良数
    /// </summary>
    [Serializable]
    public class InspBillDefect
    {        
        public string DefectDescription { get; set; }
        public double DefectId { get; set; }
        public int FailQty { get; set; }
    }
}
