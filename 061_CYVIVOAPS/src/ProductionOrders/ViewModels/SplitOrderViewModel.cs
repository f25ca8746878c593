/*
 * Editing model for splitting one production order into parts. The parent holds the order's header
 * fields and references, and a composed list of detail rows holds the quantity, dates and priority
 * for each part. The two types are linked in both directions: the detail list is registered as a
 * Composition on the parent, and each detail points back through a Parent reference keyed by a
 * string id. The detail list starts empty when loaded, so details exist only once a caller adds
 * them; nothing here persists or validates them.
 */
using System;
using CYVIVO.Items;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using CYVIVO.EventMessages;
using CYVIVO.CSM;
using CYVIVO.APS.ProductionOrders;


using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.APS.Common.Schedulings;



namespace CYVIVO.APS.ProductionOrders.ViewModels
{
    /// <summary>
    /// Parent of the split. Its labelled fields show the order's code, quantity, customer and
    /// factory delivery dates, priority, sales order number, material-ready date and state. It also
    /// references a customer, an item, a route and the order being split.
    /// </summary>
    [Serializable,RootEntity]
    public class SplitOrderViewModel:ViewModel
    {
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        /// <summary>
        /// The Label attributes sit on the static property registrations, not on the CLR
        /// properties, and give the display caption for each field.
        /// </summary>
        [Label("订单编号")]
        public static readonly Property<string> CodeProperty =
            P<SplitOrderViewModel>.Register(e => e.Code);

        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        [Label("订单数量")]
        public static readonly Property<decimal> QtyProperty =
            P<SplitOrderViewModel>.Register(e => e.Qty);

        public DateTime RequireDelivery
        {
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }
        [Label("客户交期")]
        public static readonly Property<DateTime> RequireDeliveryProperty =
            P<SplitOrderViewModel>.Register(e => e.RequireDelivery);

        public DateTime PromiseDelivery
        {
            get { return GetProperty(PromiseDeliveryProperty); }
            set { SetProperty(PromiseDeliveryProperty, value); }
        }
        [Label("工厂交期")]
        public static readonly Property<DateTime> PromiseDeliveryProperty =
            P<SplitOrderViewModel>.Register(e => e.PromiseDelivery);

        public int Priority
        {
            get { return GetProperty(PriorityProperty); }
            set { SetProperty(PriorityProperty, value); }
        }
        [Label("优先级")]
        public static readonly Property<int> PriorityProperty =
            P<SplitOrderViewModel>.Register(e => e.Priority);

        public string SaleNo
        {
            get { return GetProperty(SaleNoProperty); }
            set { SetProperty(SaleNoProperty, value); }
        }
        [Label("销售订单编号")]
        public static readonly Property<string> SaleNoProperty =
            P<SplitOrderViewModel>.Register(e => e.SaleNo);

        /// <summary>
        /// Nullable, unlike the customer and factory delivery dates, so it can be left empty.
        /// </summary>
        public DateTime? RawMaterialDate
        {
            get { return GetProperty(RawMaterialDateProperty); }
            set { SetProperty(RawMaterialDateProperty, value); }
        }
        [Label("齐料日期")]
        public static readonly Property<DateTime?> RawMaterialDateProperty =
            P<SplitOrderViewModel>.Register(e => e.RawMaterialDate);

        public ProductOrderState OrderState
        {
            get { return GetProperty(OrderStateProperty); }
            set { SetProperty(OrderStateProperty, value); }
        }
        [Label("状态")]
        public static readonly Property<ProductOrderState> OrderStateProperty =
            P<SplitOrderViewModel>.Register(e => e.OrderState);

        /// <summary>
        /// Customer and Item use GetRefId with a cast, while ProcessTechRoute and SplitProductOrder
        /// use GetRefNullableId. ItemId is the only reference id cast straight to a non-nullable
        /// double.
        /// </summary>
        public double? CustomerId
        {
            get { return (double?)GetRefId(CustomerIdProperty); }
            set { SetRefId(CustomerIdProperty, value); }
        }
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty =
            P<SplitOrderViewModel>.RegisterRefId<double>(e => e.CustomerId);
        /// <summary>
        /// RegisterRef pairs this entity property with CustomerIdProperty, so the id accessor and
        /// the entity accessor work on the same reference.
        /// </summary>
        public CYVIVO.CSM.Customers.Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.CSM.Customers.Customer> CustomerProperty =
            P<SplitOrderViewModel>.RegisterRef(e => e.Customer, CustomerIdProperty);

        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty =
            P<SplitOrderViewModel>.RegisterRefId<double>(e => e.ItemId);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty =
            P<SplitOrderViewModel>.RegisterRef(e => e.Item, ItemIdProperty);

        public double? ProcessTechRouteId
        {
            get { return (double?)GetRefNullableId(ProcessTechRouteIdProperty); }
            set { SetRefNullableId(ProcessTechRouteIdProperty, value); }
        }
        [Label("制程路线")]
        public static readonly IRefIdProperty ProcessTechRouteIdProperty =
            P<SplitOrderViewModel>.RegisterRefId<double>(e => e.ProcessTechRouteId);
        public CYVIVO.APS.ProcessTechRoutes.ProcessTechRoute ProcessTechRoute
        {
            get { return GetRefEntity(ProcessTechRouteProperty); }
            set { SetRefEntity(ProcessTechRouteProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.APS.ProcessTechRoutes.ProcessTechRoute> ProcessTechRouteProperty =
            P<SplitOrderViewModel>.RegisterRef(e => e.ProcessTechRoute, ProcessTechRouteIdProperty);

        /// <summary>
        /// Unlike the other fields this reference has no Label; it points at a ProductOrder entity.
        /// </summary>
        public double? SplitProductOrderId
        {
            get { return (double?)GetRefNullableId(SplitProductOrderIdProperty); }
            set { SetRefNullableId(SplitProductOrderIdProperty, value); }
        }
        public static readonly IRefIdProperty SplitProductOrderIdProperty =
            P<SplitOrderViewModel>.RegisterRefId<double>(e => e.SplitProductOrderId);
        public CYVIVO.APS.ProductionOrders.ProductOrder SplitProductOrder
        {
            get { return GetRefEntity(SplitProductOrderProperty); }
            set { SetRefEntity(SplitProductOrderProperty, value); }
        }
        public static readonly RefEntityProperty<ProductOrder> SplitProductOrderProperty =
            P<SplitOrderViewModel>.RegisterRef(e => e.SplitProductOrder, SplitProductOrderIdProperty);

        /// <summary>
        /// Getter only: the list comes from GetLazyList, so rows are added to the returned list
        /// instead of the list being replaced.
        /// </summary>
        public CYVIVO.Domain
            .EntityList<SplitOrderDetailViewModel> DetailList
        {
            get { return GetLazyList(DetailListProperty); }
        }
        [Label("拆分明细")]
        public static readonly ListProperty<CYVIVO.Domain.EntityList<SplitOrderDetailViewModel>> DetailListProperty =
        P<SplitOrderViewModel>.RegisterList(e => e.DetailList, new ListPropertyMeta { DataProvider = new ListLoaderProvider(e => (e as SplitOrderViewModel).LoadDetailList()), HasManyType = HasManyType.Composition });
        /// <summary>
        /// Returns a new empty list without running any query, so a freshly loaded view model has
        /// no split rows until the caller adds them.
        /// </summary>
        private CYVIVO.Domain.EntityList<SplitOrderDetailViewModel> LoadDetailList()
        {
            return new CYVIVO.Domain.EntityList<SplitOrderDetailViewModel>();
        }



    }

    /// <summary>
    /// One part of the split. Its Qty, RequireDelivery, PromiseDelivery and Priority carry the same
    /// labels as the parent's fields of those names, so each part holds its own values for those
    /// header fields.
    /// </summary>
    [Serializable, ChildEntity]
    public class SplitOrderDetailViewModel : ViewModel
    {
        /// <summary>
        /// The parent id is a string registered with ReferenceType.Parent, which ties each detail
        /// to the SplitOrderViewModel whose DetailList contains it.
        /// </summary>
        public string SplitOrderId
        {
            get { return (string)GetRefId(SplitOrderIdProperty); }
            set { SetRefId(SplitOrderIdProperty, value); }
        }
        public static readonly IRefIdProperty SplitOrderIdProperty =
        P<SplitOrderDetailViewModel>.RegisterRefId<string>(e => e.SplitOrderId, ReferenceType.Parent);
        public SplitOrderViewModel SplitOrder
        {
            get { return GetRefEntity(SplitOrderProperty); }
            set { SetRefEntity(SplitOrderProperty, value); }
        }
        public static readonly RefEntityProperty<SplitOrderViewModel> SplitOrderProperty =
            P<SplitOrderDetailViewModel>.RegisterRef(e => e.SplitOrder, SplitOrderIdProperty);

        /// <summary>
        /// Each part holds its own quantity, and these properties do not check it against the
        /// parent's Qty. Any check that the parts add up has to happen where the details are added.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        [Label("订单数量")]
        public static readonly Property<decimal> QtyProperty =
            P<SplitOrderDetailViewModel>.Register(e => e.Qty);

        public DateTime RequireDelivery
        {
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }
        [Label("客户交期")]
        public static readonly Property<DateTime> RequireDeliveryProperty =
            P<SplitOrderDetailViewModel>.Register(e => e.RequireDelivery);

        public DateTime PromiseDelivery
        {
            get { return GetProperty(PromiseDeliveryProperty); }
            set { SetProperty(PromiseDeliveryProperty, value); }
        }
        [Label("工厂交期")]
        public static readonly Property<DateTime> PromiseDeliveryProperty =
            P<SplitOrderDetailViewModel>.Register(e => e.PromiseDelivery);

        public int Priority
        {
            get { return GetProperty(PriorityProperty); }
            set { SetProperty(PriorityProperty, value); }
        }
        [Label("优先级")]
        public static readonly Property<int> PriorityProperty =
            P<SplitOrderDetailViewModel>.Register(e => e.Priority);

    }
}
