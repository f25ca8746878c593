/*
 * Serializable order line holding a line number, decimal quantity and item id.
 */
using System;

namespace CYVIVO.WMS
{
    [Serializable]
    public class PoDetailData
    {
        public int LineNo { get; set; }

        public decimal Qty { get; set; }

        public double ItemId { get; set; }
    }
}
