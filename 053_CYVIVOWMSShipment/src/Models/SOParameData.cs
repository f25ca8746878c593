/*
 * Parameter bag that carries warehouse, order, party and work-order fields as one object. Its
 * constructor creates RIDList as an empty list, so a new instance can take Add calls at once.
 */
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Models
{
    public class SOParameData
    {
        public SOParameData()
        {
            RIDList = new List<string>();
        } 
        public double WarehouseId { get; set; }
        public string WarehouseCode { get; set; }
        public int OrderType { get; set; }
        public double TransactionId { get; set; }
        public string CustomerCode { get; set; }
        public string EnterpriseCode { get; set; }
        public string Workship { get; set; }
        public string WorkOrderNo { get; set; }
        public string ProLine { get; set; }
        public string SupplierCode { get; set; }
        public string Remark { get; set; }
        public string RequireNo { get; set; }
        /// <summary>
        /// WoQty starts at zero rather than being left unset. It is a decimal, while the id fields
        /// are double.
        /// </summary>
        public decimal WoQty { get; set; } = 0;
        public string ProcessSegment { get; set; }
        public List<string> RIDList { get; set; }
        /// <summary>
        /// EnterpriseId is nullable, unlike WarehouseId and TransactionId, so an absent enterprise
        /// can be told apart from id 0.
        /// </summary>
        public double? EnterpriseId { get; set; }
        public string EnterpriseName { get; set; }
    }
}
