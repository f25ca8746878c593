/*
 * Serializable record of one piece of a split order: its codes, item, quantities before and after
 * splitting, date span and type. SplitOrderSetting filters these records by PoType, by Code suffix
 * and by IsEndNote.
 */
using System;
using System.Timers;
using System.Runtime.Serialization.Formatters.Binary;

namespace CYVIVO.APS.AdvancePlan.Simulations
{
    [Serializable()]
    public class SplitOrderDetail
    {
        public string Code { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string ProductOrderCode { get; set; }
        public decimal Qty { get; set; }
        public decimal SplitQty { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int PoType { get; set; }
        public string OriginalCode { get; set; }
        public decimal OriginalQty { get; set; }
        public bool IsEndNote { get; set; }
        public string PreCode { get; set; }
        public bool IsSplited { get; set; }
    }
}
