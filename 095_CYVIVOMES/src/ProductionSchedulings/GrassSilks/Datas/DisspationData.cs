/*
 * Serializable plain data carrier that pairs a No string with decimal DissipationQty,
 * GrassSilkQty, Qty and ReductionQty values and a MergeIncrementNo string.
 */
using System;

namespace CYVIVO.MES.ProductionSchedulings.GrassSilks.Datas
{
    [Serializable]
    public class DisspationData
    {
        public string No { get; set; }
        public decimal DissipationQty { get; set; }
        public decimal GrassSilkQty { get; set; }
        public decimal Qty { get; set; }
        public decimal ReductionQty { get; set; }
        public string MergeIncrementNo { get; set; }


    }
}
