/*
 * Holds product and item ids together with quantity and consumption amounts. ProductIds starts as
 * an empty list rather than null.
 */
using System.Collections.Generic;

namespace CYVIVO.MES.ProductionSchedulings
{
    public class GenerateSchedulingData
    {
        public double ProductId { get; set; }
        public List<double> ProductIds { get; set; }=new List<double>();
        public double ItemId { get; set; }
        public decimal Qty { get; set; }
        public decimal BasicQty { get; set; }
        public decimal Consumption { get; set; }
    }
}
