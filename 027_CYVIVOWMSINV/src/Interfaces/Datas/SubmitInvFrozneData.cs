/*
 * Carries freeze submissions. One form holds a single on-hand record with its quantity, location,
 * pallet and serial numbers; the other holds a batch of on-hand ids that share one reason and
 * order type.
 */
using System.Collections.Generic;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    public class SubmitInvFrozneData
    {
        public double WarehouseId { get; set; }
        public double LotLpnOnhandId { get; set; }
        public decimal Qty { get; set; }
        /// <summary>
        /// 储位编码
        /// </summary>
        public string LocCode { get; set; }
        /// <summary>
        /// Lpn
        /// </summary>
        public string Lpn { get; set; }
        public double ReasonId { get; set; }
        public int OrderType { get; set; }
        public List<string> Sns { get; set; }
    }

    public class SubmitBathInvFrozneData
    {
        public SubmitBathInvFrozneData()
        {
            // Starts the id list empty rather than null. Sns in the single form has no default and
            // stays null until it is set.
            LotLpnOnhandIdList = new List<double>();
        }
        /// <summary>
        /// 仓库Id
        /// </summary>
        public double WarehouseId { get; set; }
        public List<double> LotLpnOnhandIdList { get; set; }
        public double ReasonId { get; set; }
        public int OrderType { get; set; }
    }
}
