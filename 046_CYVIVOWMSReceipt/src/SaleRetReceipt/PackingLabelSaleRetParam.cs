/*
 * Serializable parameter that bundles a return order id, a detail line id and a list of
 * PackingLabelEx labels.
 */
using System;
using System.Collections.Generic;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Receipt.SaleRetReceipt
{
    [Serializable]
    public class PackingLabelSaleRetParam
    {
        public double AsnId { get; set; }
        public double AsnDetailId { get; set; }
        public List<PackingLabelEx> PackingLabelExList { get; set; }
    }
}
