/*
 * Holds one detail line as settable properties with no behaviour: item identity and descriptive
 * text, a requested Qty, and the location, LPN, lot, quality state and available quantity of the
 * stock behind it.
 */
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Shipment.Interfaces.Data
{
    public class DeliveryPlanDtlModel
    {
        public string No { get; set; }
        public double Id { get; set; }
        public double ItemId { get; set; }
        public string ItemCode { get; set; }

        public string ItemName { get; set; }
        public string ItemUnitName { get; set; }
        public string ItemManager { get; set; }
        public string ItemSpecificationModel { get; set; }
        /// <summary>
        /// Qty is kept apart from AvailableQty below, and nothing here checks that one does not
        /// exceed the other.
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// LineNo is a string, so ordering by it sorts as text, putting "10" before "2".
        /// </summary>
        public string LineNo { get; set; }

        public string StorageLoc { get; set; }

        /// <summary>LPN</summary>
        public string LPN { get; set; }
        /// <summary>来源库位编码</summary>
        public string SourceLocCode { get; set; }
        /// <summary>库位名称</summary>
        public string LocationName { get; set; }
        /// <summary>库存（质量）状态</summary>
        public CYVIVO.Inventory.Onhands.OnhandState QtyState { get; set; }
        /// <summary>可用数量</summary>
        public decimal AvailableQty { get; set; }
        /// <summary>批次号</summary>
        public string LotCode { get; set; }

    }
}
