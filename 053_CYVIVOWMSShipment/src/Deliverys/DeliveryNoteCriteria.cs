/*
 * Holds the filter values for a delivery-note query and hands them to DeliveryNoteController to
 * get the matching list. Each filter is a static Property registered through
 * P<DeliveryNoteCriteria>.Register, using a lambda that names its accessor. Each accessor reads
 * and writes through GetProperty and SetProperty, so values live in the framework's property store
 * rather than in fields. Text filters are strings, the status and shipping flag are nullable, and
 * five date filters are DateRange values. Fetch passes the whole object, so every filter reaches
 * the controller in one call.
 */
using System;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.Deliverys
{
    /// <summary>
    /// 交货单查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("交货单查询实体")]
    public class DeliveryNoteCriteria : Criteria
    {

        #region 公共属性

        /// <summary>
        /// 单号
        /// </summary>
        [Label("单号")]
        [MaxLength(80)]
        public static readonly Property<string> NoProperty = P<DeliveryNoteCriteria>.Register(e => e.No);

        /// <summary>
        /// 单号 
        /// </summary> 
        public string No
        {
            // Reads the value stored under NoProperty, the same key the setter writes, so getter
            // and setter must name one registered Property or reads will miss writes.
            get { return GetProperty(NoProperty); }
            // The 80-character MaxLength attribute is attached to NoProperty, not to this
            // accessor, so any length rule comes from how the framework handles that property.
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 销售订单
        /// </summary>
        [MaxLength(80)]
        [Label("销售订单")]
        public static readonly Property<string> OrderNoProperty = P<DeliveryNoteCriteria>.Register(e => e.OrderNo);

        /// <summary>
        /// 销售订单 
        /// </summary> 
        public string OrderNo
        {
            // Keyed by OrderNoProperty, which also carries an 80-character MaxLength, the sales
            // order number.
            get { return GetProperty(OrderNoProperty); }
            set { this.SetProperty(OrderNoProperty, value); }
        }

        /// <summary>
        /// 行状态
        /// </summary>
        [Label("行状态")]
        public static readonly Property<DeliveryNoteState?> OrderStateProperty = P<DeliveryNoteCriteria>.Register(e => e.OrderState);

        /// <summary>
        /// 行状态 
        /// </summary> 
        public DeliveryNoteState? OrderState
        {
            // Nullable enum, so the criteria can hold no line state at all instead of a default
            // DeliveryNoteState member.
            get { return GetProperty(OrderStateProperty); }
            set { this.SetProperty(OrderStateProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<DeliveryNoteCriteria>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码 
        /// </summary> 
        public string ItemCode
        {
            // Unlike No and OrderNo, ItemCodeProperty has no MaxLength attribute.
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }


        /// <summary>
        /// 是否允许发货
        /// </summary>
        [Label("是否允许发货")]
        public static readonly Property<bool?> IsShippingProperty = P<DeliveryNoteCriteria>.Register(e => e.IsShipping);

        /// <summary>
        /// 是否允许发货 
        /// </summary> 
        public bool? IsShipping
        {
            // bool? allows three states: true, false, or null when the allow-shipping filter is
            // not set.
            get { return GetProperty(IsShippingProperty); }
            set { this.SetProperty(IsShippingProperty, value); }
        }


        /// <summary>
        /// 送达方
        /// </summary>
        [Label("送达方")]
        public static readonly Property<string> FinalCustomerProperty = P<DeliveryNoteCriteria>.Register(e => e.FinalCustomer);

        /// <summary>
        /// 送达方 
        /// </summary> 
        public string FinalCustomer
        {
            // The ship-to party is a plain string with no MaxLength attribute.
            get { return GetProperty(FinalCustomerProperty); }
            set { this.SetProperty(FinalCustomerProperty, value); }
        }

        /// <summary>
        /// 预计发货日期
        /// </summary>
        [Label("预计发货日期")]
        public static readonly Property<DateRange> DeliveryDateProperty =
            P<DeliveryNoteCriteria>.Register(e => e.DeliveryDate);
        /// <summary>
        /// 预计发货日期   
        /// </summary>  
        public DateRange DeliveryDate
        {
            // Expected ship date is a DateRange, so one property carries both ends of the range.
            get { return GetProperty(DeliveryDateProperty); }
            set { SetProperty(DeliveryDateProperty, value); }
        }

        /// <summary>
        /// 创建日期
        /// </summary>
        [Label("创建日期")]
        public static readonly Property<DateRange> CreateDateProperty =
            P<DeliveryNoteCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// 创建日期   
        /// </summary>  
        public DateRange CreateDate
        {
            // Creation date uses the same DateRange pattern, keyed by CreateDateProperty.
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// 过账日期
        /// </summary>
        [Label("过账日期")]
        public static readonly Property<DateRange> PostingDateProperty =
            P<DeliveryNoteCriteria>.Register(e => e.PostingDate);
        /// <summary>
        /// 过账日期   
        /// </summary>  
        public DateRange PostingDate
        {
            // Posting date, stored under PostingDateProperty.
            get { return GetProperty(PostingDateProperty); }
            set { SetProperty(PostingDateProperty, value); }
        }

        /// <summary>
        /// 外贸装柜日期
        /// </summary>
        [Label("外贸装柜日期")]
        public static readonly Property<DateRange> ForeignContainerDateProperty =
            P<DeliveryNoteCriteria>.Register(e => e.ForeignContainerDate);
        /// <summary>
        /// 外贸装柜日期   
        /// </summary>  
        public DateRange ForeignContainerDate
        {
            // Foreign-trade container loading date, stored under ForeignContainerDateProperty.
            get { return GetProperty(ForeignContainerDateProperty); }
            set { SetProperty(ForeignContainerDateProperty, value); }
        }

        /// <summary>
        /// 内贸车辆到厂日期
        /// </summary>
        [Label("内贸车辆到厂日期")]
        public static readonly Property<DateRange> DomesticVehicleDateProperty =
            P<DeliveryNoteCriteria>.Register(e => e.DomesticVehicleDate);
        /// <summary>
        /// 内贸车辆到厂日期   
        /// </summary>  
        public DateRange DomesticVehicleDate
        {
            // Domestic vehicle arrival date, stored under DomesticVehicleDateProperty.
            get { return GetProperty(DomesticVehicleDateProperty); }
            set { SetProperty(DomesticVehicleDateProperty, value); }
        }
        #endregion

        /// <summary>
        /// Resolves DeliveryNoteController from AppRuntime.Service on each call and passes this
        /// criteria object to GetLists, returning its EntityList as the query result.
        /// </summary>
        protected override EntityList Fetch() { return AppRuntime.Service.Resolve<DeliveryNoteController>().GetLists(this); }
    }
}
