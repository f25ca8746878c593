/*
 * Serializable carrier pairing an order Id with item code, name and extension property name.
 */
using System;
using CYVIVO.ManagedProperty;

namespace CYVIVO.APS.ProductionOrders.ViewModels
{
    [Serializable]
    public class ProductOrderItemInfo
    {
        public double Id { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string ItemExtPropName { get; set; }
    }
}
