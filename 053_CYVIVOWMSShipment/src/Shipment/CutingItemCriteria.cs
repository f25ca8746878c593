/*
 * Query criteria for CutingItem lists. It holds the filter values a caller fills in: main and
 * bound labels, customer, sale order, shipping notice number and shipping order number. When
 * fetched, it passes itself to ShippingOrderController.GetCutingItems, which does the filtering.
 * None of these properties is read inside this class.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.CSM.Customers;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.Shipment
{
    [Serializable]
    [Label("加塞物料查询实体"), QueryEntity]
    public class CutingItemCriteria : Criteria
    {
        /// <summary>
        /// The label strings are plain text filters, and GetCutingItems decides how they are
        /// matched.
        /// </summary>
        [Label("主标签")]
        public static readonly Property<string> MainSnProperty = P<CutingItemCriteria>.Register(e => e.MainSn);
        public string MainSn
        {
            get { return GetProperty(MainSnProperty); }
            set { SetProperty(MainSnProperty, value); }
        }

        [Label("被绑定物料A标签")]
        public static readonly Property<string> BindASnProperty = P<CutingItemCriteria>.Register(e => e.BindASn);
        public string BindASn
        {
            get { return GetProperty(BindASnProperty); }
            set { SetProperty(BindASnProperty, value); }
        }

        /// <summary>
        /// CustomerId is nullable and shares its id property with Customer below, so setting either
        /// the entity or the id updates the same stored reference.
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<CutingItemCriteria>.RegisterRefId(e => e.CustomerId);
        public double? CustomerId
        {
            get { return GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<CutingItemCriteria>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        [Label("销售订单")]
        public static readonly Property<string> SaleoutNoProperty = P<CutingItemCriteria>.Register(e => e.SaleoutNo);
        public string SaleoutNo
        {
            get { return GetProperty(SaleoutNoProperty); }
            set { SetProperty(SaleoutNoProperty, value); }
        }
        [Label("发货通知单")]
        public static readonly Property<string> ShippingNoticeNoProperty = P<CutingItemCriteria>.Register(e => e.ShippingNoticeNo);
        public string ShippingNoticeNo
        {
            get { return GetProperty(ShippingNoticeNoProperty); }
            set { SetProperty(ShippingNoticeNoProperty, value); }
        }

        [Label("销售出库单")]
        public static readonly Property<string> ShippingOrderNoProperty = P<CutingItemCriteria>.Register(e => e.ShippingOrderNo);
        public string ShippingOrderNo
        {
            get { return GetProperty(ShippingOrderNoProperty); }
            set { SetProperty(ShippingOrderNoProperty, value); }
        }

        /// <summary>
        /// Resolves the controller from the runtime service container on every fetch rather than
        /// keeping it, and returns whatever list GetCutingItems builds from these criteria.
        /// </summary>
        protected override EntityList Fetch()
        {
            var identityService = AppRuntime.Service.Resolve<ShippingOrderController>();

            return identityService.GetCutingItems(this);
        }

    }
}
