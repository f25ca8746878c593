/*
 * Holds the search inputs for packing lists: box number, box type, customer and shipping order
 * number. Each value is stored under a static registered property, and the instance accessors only
 * read and write through that property, so the framework tracks every value by its registered key
 * rather than by a backing field.
 */
namespace CYVIVO.WMS.Shipment.Packings
{
    using CYVIVO.Domain;
    using CYVIVO.ObjectModel;
    using CYVIVO.Packages.Packages;
    using System;

    /// <summary>
    /// 装箱清单查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("装箱清单查询实体")]
    public class RePackingListCriteria : Criteria
    {
        /// <summary>
        /// 箱号
        /// </summary>
        [Label("箱号")]
        public static readonly Property<string> BoxNoProperty = P<RePackingListCriteria>.Register(e => e.BoxNo);
        /// <summary>
        /// 箱号
        /// </summary>
        public string BoxNo
        {
            get { return GetProperty(BoxNoProperty); }
            set { SetProperty(BoxNoProperty, value); }
        }

        /// <summary>
        /// 箱型
        /// </summary>
        [Label("箱型")]
        public static readonly Property<BoxType?> BoxTypeProperty = P<RePackingListCriteria>.Register(e => e.BoxType);
        /// <summary>
        /// 箱型
        /// </summary>
        public BoxType? BoxType
        {
            // BoxType is nullable, so a criteria with no box type chosen can hold null instead of
            // one of the enum's values.
            get { return GetProperty(BoxTypeProperty); }
            set { SetProperty(BoxTypeProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<RePackingListCriteria>.RegisterRefId(e => e.CustomerId);
        /// <summary>
        /// 客户
        /// </summary>
        public double? CustomerId
        {
            // The customer is kept as a nullable id, so the criteria can leave it unset. The
            // reference property below is registered against CustomerIdProperty, so setting
            // Customer and setting CustomerId act on the same stored reference.
            get { return GetRefNullableId<double>(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        public static readonly RefEntityProperty<CSM.Customers.Customer> CustomerProperty = P<RePackingListCriteria>.RegisterRef(e => e.Customer, CustomerIdProperty);
        /// <summary>
        /// 客户
        /// </summary>
        public CSM.Customers.Customer Customer
        {
            // Reading Customer goes through CustomerProperty, which is tied to the id registered
            // above, so the entity returned follows CustomerId.
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// 发运单号
        /// </summary>
        [Label("发运单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<RePackingListCriteria>.Register(e => e.ShippingOrderNo);
        /// <summary>
        /// 发运单号
        /// </summary>
        public string ShippingOrderNo
        {
            get { return GetProperty(ShippingOrderNoProperty); }
            set { SetProperty(ShippingOrderNoProperty, value); }
        }
    }
}
