/*
 * Defines the search criteria for purchase orders, with filters for order number, supplier, item,
 * state, audit and creation date ranges, item manager and two flags. Each filter is a managed
 * property registered statically through P<PurchaseOrderCriteria> and read or written through
 * GetProperty/SetProperty, so values live in the base class's property store rather than in
 * fields. The constructor presets the audit date range. Fetch hands the whole criteria object to
 * PurchaseOrderController.GetPurchaseOrders, which decides how each filter is applied.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.PO.PurchaseOrders
{
    /// <summary>
    /// Marked as a query entity whose display member is the order number; the Criteria base
    /// supplies the property store and calls Fetch to produce results.
    /// </summary>
    [Serializable]
    [QueryEntityAttribute]
    [DisplayMember(nameof(No))]
    [Label("采购订单查询")]
    public class PurchaseOrderCriteria : Criteria
    {
        /// <summary>
        /// Only AduitTime gets a DateRange instance here, configured for whole dates with a month
        /// range type; CreateDate is not initialised, so it holds whatever default the property
        /// store returns.
        /// </summary>
        public PurchaseOrderCriteria()
        {
            AduitTime = new DateRange();
            AduitTime.DateTimePart = DateTimePart.Date;
            AduitTime.DateRangeType = DateRangeType.Month;
        }

        /// <summary>
        /// Each filter pairs a static registration with an instance accessor; the lambda passed to
        /// Register names the accessor the registration belongs to.
        /// </summary>
        [Label("采购订单号")]
        public static readonly Property<string> NoProperty = P<PurchaseOrderCriteria>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        [Label("供应商编码")]
        public static readonly Property<string> SupplierCodeProperty = P<PurchaseOrderCriteria>.Register(e => e.SupplierCode);
        public string SupplierCode
        {
            get { return GetProperty(SupplierCodeProperty); }
            set { SetProperty(SupplierCodeProperty, value); }
        }

        [Label("供应商名称")]
        public static readonly Property<string> SupplierNameProperty = P<PurchaseOrderCriteria>.Register(e => e.SupplierName);
        public string SupplierName
        {
            get { return GetProperty(SupplierNameProperty); }
            set { SetProperty(SupplierNameProperty, value); }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PurchaseOrderCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// Nullable, so an unset state can be told apart from every real State value.
        /// </summary>
        [Label("订单状态")]
        public static readonly Property<State?> StateProperty = P<PurchaseOrderCriteria>.Register(e => e.State);
        public State? State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        [Label("审核时间")]
        public static readonly Property<DateRange> AduitTimeProperty = P<PurchaseOrderCriteria>.Register(e => e.AduitTime, new PropertyMetadata<DateRange>()
        {
            DateTimePart = ObjectModel.DateTimePart.Date
        });
        public DateRange AduitTime
        {
            get { return GetProperty(AduitTimeProperty); }
            set { SetProperty(AduitTimeProperty, value); }
        }

        /// <summary>
        /// 创建日期
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<PurchaseOrderCriteria>.Register(e => e.CreateDate, new PropertyMetadata<DateRange>()
        {
            DateTimePart = ObjectModel.DateTimePart.Date
        });
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }
        /// <summary>
        /// A plain bool, so this filter can only be on or off.
        /// </summary>
        [Label("ERP订单未关闭")]
        public static readonly Property<bool> NoCloseProperty = P<PurchaseOrderCriteria>.Register(e => e.NoClose);
        public bool NoClose
        {
            get { return GetProperty(NoCloseProperty); }
            set { SetProperty(NoCloseProperty, value); }
        }
        [Label("物料负责人")]
        public static readonly IRefIdProperty ItemManagerIdProperty = P<PurchaseOrderCriteria>.RegisterRefId<double>(e => e.ItemManagerId);
        public double? ItemManagerId
        {
            get { return GetRefNullableId<double>(ItemManagerIdProperty); }
            set { SetRefNullableId(ItemManagerIdProperty, value); }
        }
        /// <summary>
        /// Registered against ItemManagerIdProperty, so the Employee entity and the id above
        /// describe one reference; reads and writes go through the reference accessors rather than
        /// plain GetProperty.
        /// </summary>
        public static readonly RefEntityProperty<Resources.Employees.Employee> ItemManagerProperty = P<PurchaseOrderCriteria>.RegisterRef(e => e.ItemManager, ItemManagerIdProperty);
        public Resources.Employees.Employee ItemManager
        {
            get
            {
                return GetRefEntity(ItemManagerProperty);
            }
            set
            {
                SetRefEntity(ItemManagerProperty, value);
            }
        }
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<PurchaseOrderCriteria>.Register(e => e.ItemSpecificationModel);
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { SetProperty(ItemSpecificationModelProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PurchaseOrderCriteria>.Register(e => e.ItemName);

        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        /// <summary>
        /// A flag whose label describes a greater-than-zero condition.
        /// </summary>
        [Label("未建单数>0")]
        public static readonly Property<bool> HasUnDeliveredProperty = P<PurchaseOrderCriteria>.Register(e => e.HasUnDelivered);
        public bool HasUnDelivered
        {
            get { return GetProperty(HasUnDeliveredProperty); }
            set { SetProperty(HasUnDeliveredProperty, value); }
        }
        /// <summary>
        /// No filtering happens here; the controller receives this object and reads its properties,
        /// so any new filter must also be handled in GetPurchaseOrders to have any effect.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrders(this);
        }
    }
}
