/*
 * Holds optional month, year and day numbers plus an AnalysisTimeType, and does not check them
 * against each other.
 */
using CYVIVO.QMS.ApiModel.Enum;
using System;

namespace CYVIVO.QMS.ApiModel.DataAnalysis
{
    public class InspBillRateDateType
    {
        public int? Month { get; set; }
        public int? Year { get; set; }
        public int? Day { get; set; }
        public AnalysisTimeType Type { get; set; }        
    }
}
