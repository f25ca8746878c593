/*
 * Fills in posting locations and sends posted quantities to inspection when pallets are tallied
 * after receipt; neither method keeps state.
 */
using System.Collections.Generic;
using CYVIVO.Domain;
using StockTrans = CYVIVO.Inventory.Transactions.StockTrans;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 码盘理货（收货后）的过账与报检
    /// </summary>
    public partial class AsnService
    {
        /// <summary>
        /// 按ASN明细补齐理货过账的库位：理货不移库位，未给出的来源、目标库位取明细的收货库位
        /// </summary>
        public static void GetPtwByAsn(Asn asn, AsnDetail asnDtl, StockTrans stockTrans)
        {
            // Locations already set on the transaction are kept. Only null ones take the receiving
            // location.
            if (stockTrans.FromLocationId == null) stockTrans.FromLocationId = asnDtl.ReceiveStorageLocationId;
            if (stockTrans.ToLocationId == null) stockTrans.ToLocationId = asnDtl.ReceiveStorageLocationId;
        }

        /// <summary>
        /// 理货过账的数量送检：需IQC且仍是已收货的明细按收货的自动送检规则送检
        /// </summary>
        public virtual void InvTagToInspection(decimal qty, AsnDetail asnDtl)
        {
            // Zero or negative quantities skip inspection entirely.
            if (qty <= 0) return;
            // Only the detail is passed on, not qty.
            AppRuntime.Service.Resolve<CommonCollectServcie>().AutoInspection(new List<AsnDetail> { asnDtl });
        }
    }
}
