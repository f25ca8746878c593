/*
 * Holds the filters for listing shipment packing bills and runs the query by handing itself to the
 * controller. Each filter value sits in a registered managed property and is read and written only
 * through the base class accessors. The class fields carry no state of their own.
 */
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Shipment.ShipmentPackingBills
{
    /// <summary>
    /// 装箱清单查询实体
    /// </summary>
    [QueryEntity, Label("装箱清单查询实体"), Serializable]
    public class ShipmentPackingBillCriteria : Criteria
    {
        /// <summary>
        /// 装箱需求单号
        /// </summary>
        [Label("装箱需求单号")]
        public static readonly Property<string> NoProperty = P<ShipmentPackingBillCriteria>.Register(e => e.No);
        /// <summary>
        /// 装箱需求单号
        /// </summary>
        [Label("装箱需求单号")]
        public string No
        {
            // The value is kept in the managed property, not in a backing field; every property
            // below follows the same pattern.
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        /// <summary>
        /// 箱码号
        /// </summary>
        [Label("箱码号")]
        public static readonly Property<string> BoxNoProperty = P<ShipmentPackingBillCriteria>.Register(e => e.BoxNo);
        /// <summary>
        /// 箱码号
        /// </summary>
        [Label("箱码号")]
        public string BoxNo
        {
            get { return GetProperty(BoxNoProperty); }
            set { SetProperty(BoxNoProperty, value); }
        }
        /// <summary>
        /// 客户Id
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<ShipmentPackingBillCriteria>.RegisterRefId(e => e.CustomerId, ReferenceType.Strong);
        /// <summary>
        /// 客户Id
        /// </summary>
        [Label("客户")]
        public double? CustomerId
        {
            // Null means no customer filter; the id is registered as a strong reference.
            get { return GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }
        /// <summary>
        /// 客户
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<ShipmentPackingBillCriteria>.RegisterRef(e => e.Customer, CustomerIdProperty);
        /// <summary>
        /// 客户
        /// </summary>
        public Customer Customer
        {
            // This entity is registered against CustomerIdProperty, so it and CustomerId describe
            // one reference.
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }
        /// <summary>
        /// 装箱状态
        /// </summary>
        [Label("装箱状态")]
        public static readonly Property<string> PackingStateTextProperty = P<ShipmentPackingBillCriteria>.Register(e => e.PackingStateText);
        /// <summary>
        /// 装箱状态
        /// </summary>
        [Label("装箱状态")]
        public string PackingStateText
        {
            // This is plain text, not the PackingState enum that the bills use.
            get { return GetProperty(PackingStateTextProperty); }
            set { SetProperty(PackingStateTextProperty, value); }
        }
        /// <summary>
        /// 序列号
        /// </summary>
        [Label("序列号")]
        public static readonly Property<string> SnProperty =
        P<ShipmentPackingBillCriteria>.Register(e => e.Sn);
        /// <summary>
        /// 序列号
        /// </summary>
        [Label("序列号")]
        public string Sn
        {
            get { return GetProperty(SnProperty); }
            set { SetProperty(SnProperty, value); }
        }

        /// <summary>
        /// Runs when the criteria is queried. It resolves the controller from the application
        /// runtime on every call and returns the list GetPacingLists builds from these filters.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ShipmentPackingBillController>().GetPacingLists(this);
        }
    }
}
