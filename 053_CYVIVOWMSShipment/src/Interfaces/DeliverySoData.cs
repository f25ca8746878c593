/*
 * Carries one sales order row: id and number, state, an optional delivery date, customer,
 * department, supplier, order type, creator, a part-shipping flag and a mark value.
 */
namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class DeliverySoData
    {
        public double SoId { get; set; }
        public string SoNo { get; set; }

        public string OrderState { get; set; }

        public System.DateTime? DeliveryDate { get; set; }

        public string CustName { get; set; }
        public string ProdDept { get; set; }
        public string SupplierName { get; set; }

        public string OrderType { get; set; }


        public string CreateBy { get; set; }


        /// <summary>
        /// CreateDate is text, unlike the DateTime? DeliveryDate, so its format is whatever the
        /// code that fills it writes.
        /// </summary>
        public string CreateDate { get; set; }

        public bool IsPartShipping { get; set; }

        public string MarkVal { get; set; }
    }
}
