/*
 * Quantity-and-ratio report row keyed by a customer. It adds a customer id and the Customer entity
 * that id refers to on top of QtyRateReport's Qty and Rate. Concrete reports such as
 * ShippingInspBillCustomerReport derive from it and supply the table mapping.
 */
using System;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MI.QMS.WorkBench
{
    [RootEntity, Serializable, Label("顾客数量比例分析报表")]
    public class CustomerQtyRateReport : QtyRateReport
    {
        /// <summary>
        /// Protected, so rows are created through derived report types rather than by direct
        /// construction.
        /// </summary>
        protected CustomerQtyRateReport() { }
        
        #region CustomerId
        public static readonly IRefIdProperty CustomerIdProperty = P<CustomerQtyRateReport>.RegisterRefId<double>(e => e.CustomerId);
 
        public double CustomerId
        {
            get
            {
                return (double)GetRefId(CustomerIdProperty);
            }
            set
            {
                SetRefId(CustomerIdProperty, value);
            }
        }
        #endregion
 
        #region Customer
        /// <summary>
        /// Registered with CustomerIdProperty as its key, which pairs this entity reference with
        /// the id above.
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<CustomerQtyRateReport>.RegisterRef<Customer>(e => e.Customer, CustomerIdProperty);
        
        public Customer Customer
        {
            get
            {
                return GetRefEntity(CustomerProperty);
            }
            set
            {
                SetRefEntity(CustomerProperty, value);
            }
        }
        #endregion
    }
}
