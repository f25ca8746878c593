/*
 * Defines the query entity for searching shipping orders. Each filter is registered as a static
 * managed property with a display label and exposed through a wrapper that reads and writes via
 * GetProperty and SetProperty, so the framework holds the values. Fetch passes the whole criteria
 * object to PtShippingOrderController.GetShippingOrder, which returns the matching list.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System.ComponentModel.DataAnnotations;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Portal.Shipment
{
    /// <summary>
    /// Serializable and marked as a query entity, so it can be passed along as a search object.
    /// </summary>
    [Serializable]
    [LabelAttribute("发运单查询实体")]
    [QueryEntity]
    public class PtShippingOrderCriteria : Criteria
    {
        /// <summary>
        /// Each registration binds the wrapper property through a lambda; the label is the caption
        /// attached to that field.
        /// </summary>
        [LabelAttribute("单号")]
        public static readonly Property<string> NoProperty = P<PtShippingOrderCriteria>.Register(e => e.No);

        [LabelAttribute("采购订单号")]
        public static readonly Property<string> OrderNoProperty = P<PtShippingOrderCriteria>.Register(e => e.OrderNo);

        [LabelAttribute("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PtShippingOrderCriteria>.Register(e => e.ItemCode);

        [LabelAttribute("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PtShippingOrderCriteria>.Register(e => e.ItemName);

        [LabelAttribute("供应商编码")]
        public static readonly Property<string> SupplierCodeProperty = P<PtShippingOrderCriteria>.Register(e => e.SupplierCode);

        [LabelAttribute("供应商名称")]
        public static readonly Property<string> SupplierNameProperty = P<PtShippingOrderCriteria>.Register(e => e.SupplierName);

        /// <summary>
        /// Nullable, so the criteria can hold no state value at all.
        /// </summary>
        [LabelAttribute("状态")]
        public static readonly Property<ShippingOrderState?> StateProperty = P<PtShippingOrderCriteria>.Register(e => e.State);

        /// <summary>
        /// Delivery and creation dates are filtered as ranges rather than single dates.
        /// </summary>
        [LabelAttribute("交货日期")]
        public static readonly Property<DateRange> DeliveryDateProperty = P<PtShippingOrderCriteria>.Register(e => e.DeliveryDate);

        [LabelAttribute("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<PtShippingOrderCriteria>.Register(e => e.CreateDate);

        #region 属性
        /// <summary>
        /// Wrappers store nothing themselves; every value lives in the managed property registered
        /// above.
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        public string OrderNo
        {
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }

        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        public string SupplierCode
        {
            get { return GetProperty(SupplierCodeProperty); }
            set { SetProperty(SupplierCodeProperty, value); }
        }

        public string SupplierName
        {
            get { return GetProperty(SupplierNameProperty); }
            set { SetProperty(SupplierNameProperty, value); }
        }

        public ShippingOrderState? State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        public DateRange DeliveryDate
        {
            get { return GetProperty(DeliveryDateProperty); }
            set { SetProperty(DeliveryDateProperty, value); }
        }

        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }
        #endregion

        /// <summary>
        /// All filtering is done by the controller; this override only forwards the criteria
        /// itself.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<PtShippingOrderController>().GetShippingOrder(this);
        }
    }

}
