/*
 * Carries one in-transit supply record as a plain serializable value with no behavior beyond
 * construction. The full constructor copies its arguments one to one into the settable properties,
 * so a record can be assembled apart from the persisted SupplyOnway entity. The only conversion it
 * applies is that an absent expected delivery date becomes a concrete DateTime.
 */
using CYVIVO.APS.Kitting.SupplyOnways;
using System;

namespace CYVIVO.APS.Kitting.SupplyOnways.Models
{
    /// <summary>
    /// [Serializable] marks the type for .NET runtime serialization, so every property type it
    /// holds must also be serializable.
    /// </summary>
    [Serializable]
    public class SupplyOnwayInfo
    {
        /// <summary>
        /// Leaves every property at its type default: Id, ItemId and Quantity start at zero, and
        /// the strings and nullable ids start at null.
        /// </summary>
        public SupplyOnwayInfo()
        {
        }

        public SupplyOnwayInfo(double id, double itemId, string itemExtProp, string itemExtPropName, DateTime? expectedDeliveryDate,
            decimal quantity, double? warehouseId, string warehouseCode, double? supplierId, string supplierCode, string specialNo,
            string docNumber, string docLine, SupplyType supplyType)
        {
            Id = id;
            ItemId = itemId;
            ItemExtProp = itemExtProp;
            ItemExtPropName = itemExtPropName;
            // A null date collapses to default(DateTime), which is DateTime.MinValue, so a record
            // built without a date cannot be told apart from one given DateTime.MinValue.
            ExpectedDeliveryDate = expectedDeliveryDate.GetValueOrDefault();
            Quantity = quantity;
            WarehouseId = warehouseId;
            WarehouseCode = warehouseCode;
            SupplierId = supplierId;
            SupplierCode = supplierCode;
            SpecialNo = specialNo;
            DocNumber = docNumber;
            DocLine = docLine;
            SupplyType = supplyType;
        }

        public double Id { get; set; }
        public double ItemId { get; set; }
        public string ItemExtProp { get; set; }
        public string ItemExtPropName { get; set; }
        public DateTime ExpectedDeliveryDate { get; set; }
        public decimal Quantity { get; set; }
        public double? WarehouseId { get; set; }
        public string WarehouseCode { get; set; }
        public double? SupplierId { get; set; }
        public string SupplierCode { get; set; }
        public string SpecialNo { get; set; }
        public string DocNumber { get; set; }
        public string DocLine { get; set; }
        public SupplyType SupplyType { get; set; }
    }
}
