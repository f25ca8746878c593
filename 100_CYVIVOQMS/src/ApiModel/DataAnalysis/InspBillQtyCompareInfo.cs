/*
 * Holds integer Qty and PassQty values with their last-year and last-month counterparts, plus
 * three DateTime fields named date, LastYear and LastMonth; it has no logic.
 */
using System;

namespace CYVIVO.QMS.ApiModel.DataAnalysis
{
    public class InspBillQtyCompareInfo
    {
        public int Qty { get; set; }
        public int PassQty { get; set; }
        public int LastYearQty { get; set; }
        public int LastMonthQty { get; set; }
        public int LastYearPassQty { get; set; }
        public int LastMonthPassQty { get; set; }      
        public DateTime date { get; set; }
        public DateTime LastYear { get; set; }
        public DateTime LastMonth { get; set; }
    }
}
