/*
 * Holds one item's on-hand summary row: descriptive text fields, decimal quantity totals, and
 * integer counts of lots, LPNs and serial numbers. It only carries values and computes nothing.
 */
using System;

namespace CYVIVO.WMS.Interfaces.Datas
{
    public class ItemOnhandListData
    {
        public string ItemCode { get; set; }

        public string ItemName { get; set; }

        public string ItemSpecificationModel { get; set; }

        public string ItemUnitName { get; set; }

        public string AbcType { get; set; }

        public decimal Qty { get; set; }

        public decimal AvailableQty { get; set; }

        /// <summary>
        /// Decimal here is the same type as decimal above; this spelling is why the file imports
        /// System.
        /// </summary>
        public Decimal FreezingQty { get; set; }

        public Decimal AllottedQty { get; set; }

        public int LotCount { get; set; }

        public int LpnCount { get; set; }

        public int SnCount { get; set; }
    }
}
