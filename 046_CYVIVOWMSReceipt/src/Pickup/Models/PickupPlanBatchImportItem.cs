/*
 * Holds one batch import row: item code, supplier, arrive date and delivery quantity, with no
 * validation.
 */
using System;

namespace CYVIVO.WMS.Receipt.Pickup.Models
{
    public class PickupPlanBatchImportItem
    {
        public string ItemCode { get; set; }

        public string Supplier { get; set; }

        public DateTime ArriveDate { get; set; }

        public decimal DeliveryQty { get; set; }
    }
}
