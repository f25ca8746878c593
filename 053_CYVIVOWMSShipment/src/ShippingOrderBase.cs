using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;

using CYVIVO.Common.Configs;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.OutSourceItemBills;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment.Configs;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Warehouses;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Inventory.Commom;
using CYVIVO.CSM.Customers;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses.Stations;
using CYVIVO.WMS.Shipment.Shipment;
using CYVIVO.WMS.Shipment.Shipment.WorkFeedSO;
using SourceType = CYVIVO.Inventory.Task.SourceType;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// The class attributes register the entity with the framework. It is a root entity, its
    /// condition queries use ShippingOrderCriteria, and it is displayed by the No value held on the
    /// bill. Two configuration types are attached to it: ShippingOrderNoConfig and
    /// CancelShippingConfig.
    /// </summary>
    [Serializable]//序列化标记必须要加
    [RootEntity]
    [MetaModel.ConditionQueryType(typeof(ShippingOrderCriteria))]
    [DisplayMember(nameof(No))]
    [Label("发运单")]
    [EntityWithConfig(typeof(ShippingOrderNoConfig))]
    [EntityWithConfig(typeof(CancelShippingConfig))]
    public class ShippingOrderBase : BaseBill
    {

        /// <summary>
        /// This is the id side of the Transaction reference, registered as weak and stored as a
        /// double. TransactionProperty below is registered against this id property, which is what
        /// binds the id and the entity into one reference.
        /// </summary>
        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<ShippingOrderBase>.RegisterRefId<double>(e => e.TransactionId, ReferenceType.Weak);

        /// <summary>
        /// The id is a non-nullable double, unlike SupplierId or CustomerId. The getter casts the
        /// stored id straight to double and the setter uses SetRefId rather than SetRefNullableId.
        /// So the type itself leaves no way to express "no transaction".
        /// </summary>
        public double TransactionId
        {
            get { return (double)GetRefId(TransactionIdProperty); }
            set { this.SetRefId(TransactionIdProperty, value); }
        }

        /// <summary>
        /// This is the entity side of the reference, with the type given explicitly to RegisterRef.
        /// TransactionCode and TransactionName further down are views declared over paths through
        /// this reference.
        /// </summary>
        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<ShippingOrderBase>.RegisterRef<Transaction>(e => e.Transaction, TransactionIdProperty);

        /// <summary>
        /// The referenced Transaction is read and assigned through the managed-property store
        /// rather than a backing field. The id and the entity therefore live in the same property
        /// machinery and are not two independent fields.
        /// </summary>
        public Transaction Transaction
        {
            get { return GetRefEntity<Transaction>(TransactionProperty); }
            set { this.SetRefEntity(TransactionProperty, value); }
        }



        /// <summary>
        /// ShipperCode and ShipperName are plain strings kept on the order itself, each capped at
        /// 80 characters by MaxLength. Neither is bound to a reference property, so they are not
        /// derived from any other entity.
        /// </summary>
        [Label("货主编码")]
        [MaxLength(80)]
        public static readonly Property<string> ShipperCodeProperty = P<ShippingOrderBase>.Register<string>(e => e.ShipperCode);
        public string ShipperCode
        {
            get { return GetProperty(ShipperCodeProperty); }
            set { this.SetProperty(ShipperCodeProperty, value); }
        }

        [Label("货主名称")]
        [MaxLength(80)]
        public static readonly Property<string> ShipperNameProperty = P<ShippingOrderBase>.Register<string>(e => e.ShipperName);
        public string ShipperName
        {
            get { return GetProperty(ShipperNameProperty); }
            set { this.SetProperty(ShipperNameProperty, value); }
        }



        /// <summary>
        /// DeliveryDate, TransDate, ReleaseDate and CloseDate are all Nullable&lt;DateTime&gt;. An
        /// order can therefore be stored before any of them is known, and readers must handle null
        /// rather than a default date.
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<Nullable<DateTime>> DeliveryDateProperty = P<ShippingOrderBase>.Register<Nullable<DateTime>>(e => e.DeliveryDate);
        public Nullable<DateTime> DeliveryDate
        {
            get { return GetProperty(DeliveryDateProperty); }
            set { this.SetProperty(DeliveryDateProperty, value); }
        }

        [Label("事务日期")]
        public static readonly Property<Nullable<DateTime>> TransDateProperty = P<ShippingOrderBase>.Register<Nullable<DateTime>>(e => e.TransDate);
        public Nullable<DateTime> TransDate
        {
            get { return GetProperty(TransDateProperty); }
            set { this.SetProperty(TransDateProperty, value); }
        }

        /// <summary>
        /// IsRelease is a stored bool. ReleaseDate and ReleaserId are stored separately, and
        /// nothing in this class keeps the three consistent, so code that changes one is
        /// responsible for the others.
        /// </summary>
        [Label("释放状态")]
        public static readonly Property<bool> IsReleaseProperty = P<ShippingOrderBase>.Register<bool>(e => e.IsRelease);
        public bool IsRelease
        {
            get { return GetProperty(IsReleaseProperty); }
            set { SetProperty(IsReleaseProperty, value); }
        }

        [Label("释放日期")]
        public static readonly Property<Nullable<DateTime>> ReleaseDateProperty = P<ShippingOrderBase>.Register<Nullable<DateTime>>(e => e.ReleaseDate);
        public Nullable<DateTime> ReleaseDate
        {
            get { return GetProperty(ReleaseDateProperty); }
            set { this.SetProperty(ReleaseDateProperty, value); }
        }


        /// <summary>
        /// RequireNo is capped at 80 characters but, unlike its neighbours, carries no Label
        /// attribute, so this declaration gives it no display caption.
        /// </summary>
        [MaxLength(80)]
        public static readonly Property<string> RequireNoProperty = P<ShippingOrderBase>.Register<string>(e => e.RequireNo);
        public string RequireNo
        {
            get { return GetProperty(RequireNoProperty); }
            set { this.SetProperty(RequireNoProperty, value); }
        }

        /// <summary>
        /// Remark allows up to 2000 characters. That is the widest limit used in this class, shared
        /// with CancelReason, Address, CollectRemark and PickUpRemark.
        /// </summary>
        [MaxLength(2000)]
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ShippingOrderBase>.Register<string>(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// IsPartShipping is a stored flag. No method in this class reads it or derives it from the
        /// order's detail data.
        /// </summary>
        [Label("是否部分发货")]
        public static readonly Property<bool> IsPartShippingProperty = P<ShippingOrderBase>.Register<bool>(e => e.IsPartShipping);
        public bool IsPartShipping
        {
            get { return GetProperty(IsPartShippingProperty); }
            set { SetProperty(IsPartShippingProperty, value); }
        }

        /// <summary>
        /// CancelReason is free text of up to 2000 characters. It is stored independently of
        /// OrderState, so this class does not tie a reason to any particular state value.
        /// </summary>
        [MaxLength(2000)]
        [Label("取消原因")]
        public static readonly Property<string> CancelReasonProperty = P<ShippingOrderBase>.Register<string>(e => e.CancelReason);
        public string CancelReason
        {
            get { return GetProperty(CancelReasonProperty); }
            set { this.SetProperty(CancelReasonProperty, value); }
        }

        /// <summary>
        /// Supplier is an optional reference. The id is declared double? and read through
        /// GetRefNullableId, so an order with no supplier keeps a null id. GetSupplierRequire below
        /// states the one order type for which a supplier is expected.
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<ShippingOrderBase>.RegisterRefId<double>(e => e.SupplierId, ReferenceType.Weak);

        public double? SupplierId
        {
            get { return (double?)GetRefNullableId(SupplierIdProperty); }
            set { this.SetRefNullableId(SupplierIdProperty, value); }
        }

        /// <summary>
        /// Here RegisterRef infers the entity type from the lambda, while TransactionProperty
        /// passes it explicitly. Both forms register the entity against its id property in the same
        /// way.
        /// </summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<ShippingOrderBase>.RegisterRef(e => e.Supplier, SupplierIdProperty);

        public Supplier Supplier
        {
            get { return GetRefEntity<Supplier>(SupplierProperty); }
            set { this.SetRefEntity(SupplierProperty, value); }
        }

        /// <summary>
        /// This view is declared over the path Supplier.Name and has only a getter, so it is not
        /// assigned directly on the order. SupplierName further down is declared over the same
        /// path.
        /// </summary>
        [Label("供应商名称")]
        public static readonly Property<string> SupplierNickNameProperty = P<ShippingOrderBase>.RegisterView(e => e.SupplierNickName, p => p.Supplier.Name);

        public string SupplierNickName
        {
            get { return GetProperty(SupplierNickNameProperty); }
        }



        /// <summary>
        /// Customer is an optional reference held like Supplier: a nullable id plus an entity
        /// property registered against it. GetCustomerRequire ties it to sales shipping orders, and
        /// CustomerName reads through it.
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<ShippingOrderBase>.RegisterRefId<double>(e => e.CustomerId, ReferenceType.Weak);

        public double? CustomerId
        {
            get { return (double?)GetRefNullableId(CustomerIdProperty); }
            set { this.SetRefNullableId(CustomerIdProperty, value); }
        }

        /// <summary>
        /// The entity property for Customer is bound to CustomerIdProperty, so the id and the
        /// loaded customer describe one reference.
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<ShippingOrderBase>.RegisterRef(e => e.Customer, CustomerIdProperty);

        public Customer Customer
        {
            get { return GetRefEntity<Customer>(CustomerProperty); }
            set { this.SetRefEntity(CustomerProperty, value); }
        }



        /// <summary>
        /// OrderState is the order's ShippingOrderState value, stored on the order. It is separate
        /// from the nullable receive State further down; the two are different enums and are not
        /// derived from each other.
        /// </summary>
        [Label("订单状态")]
        public static readonly Property<ShippingOrderState> OrderStateProperty = P<ShippingOrderBase>.Register<ShippingOrderState>(e => e.OrderState);
        public ShippingOrderState OrderState
        {
            get { return GetProperty(OrderStateProperty); }
            set { this.SetProperty(OrderStateProperty, value); }
        }




        /// <summary>
        /// The shipping warehouse id is a non-nullable double, like TransactionId. WarehouseCode,
        /// WarehouseName and LibraryType are views declared over paths through this reference.
        /// </summary>
        [Label("发货仓库")]
        public static readonly IRefIdProperty ShippingWareHouseIdProperty = P<ShippingOrderBase>.RegisterRefId<double>(e => e.ShippingWareHouseId, ReferenceType.Weak);

        public double ShippingWareHouseId
        {
            get { return (double)GetRefId(ShippingWareHouseIdProperty); }
            set { this.SetRefId(ShippingWareHouseIdProperty, value); }
        }

        /// <summary>
        /// The warehouse entity is bound to ShippingWareHouseIdProperty. RecWarehouseProperty
        /// further down also targets Warehouse but is bound to a different id, so the two warehouse
        /// references never share storage.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> ShippingWareHouseProperty = P<ShippingOrderBase>.RegisterRef(e => e.ShippingWareHouse, ShippingWareHouseIdProperty);

        public Warehouse ShippingWareHouse
        {
            get { return GetRefEntity<Warehouse>(ShippingWareHouseProperty); }
            set { this.SetRefEntity(ShippingWareHouseProperty, value); }
        }



        /// <summary>
        /// PriorityType is a stored enum value. No method here orders or compares orders by it.
        /// </summary>
        [Label("优先级类型")]
        public static readonly Property<PriorityType> PriorityTypeProperty = P<ShippingOrderBase>.Register<PriorityType>(e => e.PriorityType);
        public PriorityType PriorityType
        {
            get { return GetProperty(PriorityTypeProperty); }
            set { this.SetProperty(PriorityTypeProperty, value); }
        }


        /// <summary>
        /// Enterprise is an optional department reference with a nullable id. GetEnterpriseRequire
        /// expects it for work-feed and BOM shipping orders, and EnterpriseName reads its Name
        /// through this reference.
        /// </summary>
        [Label("生产部门")]
        public static readonly IRefIdProperty EnterpriseIdProperty = P<ShippingOrderBase>.RegisterRefId<double>(e => e.EnterpriseId, ReferenceType.Weak);

        public double? EnterpriseId
        {
            get { return (double?)GetRefNullableId(EnterpriseIdProperty); }
            set { this.SetRefNullableId(EnterpriseIdProperty, value); }
        }

        public static readonly RefEntityProperty<Enterprise> EnterpriseProperty = P<ShippingOrderBase>.RegisterRef(e => e.Enterprise, EnterpriseIdProperty);

        public Enterprise Enterprise
        {
            get { return GetRefEntity<Enterprise>(EnterpriseProperty); }
            set { this.SetRefEntity(EnterpriseProperty, value); }
        }



        /// <summary>
        /// The releaser is stored as an optional Employee id. CloseBy and Picker further down are
        /// the other two Employee references, so an order can point at up to three different
        /// employees through separate ids.
        /// </summary>
        [Label("释放人")]
        public static readonly IRefIdProperty ReleaserIdProperty = P<ShippingOrderBase>.RegisterRefId<double>(e => e.ReleaserId, ReferenceType.Weak);

        public double? ReleaserId
        {
            get { return (double?)GetRefNullableId(ReleaserIdProperty); }
            set { this.SetRefNullableId(ReleaserIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> ReleaserProperty = P<ShippingOrderBase>.RegisterRef(e => e.Releaser, ReleaserIdProperty);

        public Employee Releaser
        {
            get { return GetRefEntity<Employee>(ReleaserProperty); }
            set { this.SetRefEntity(ReleaserProperty, value); }
        }


        /// <summary>
        /// MergeWo holds merged work-order text, while IsMergeWo is a separate flag. This class
        /// does not derive one from the other, so they can disagree unless both are written
        /// together.
        /// </summary>
        [Label("合并工单号")]
        public static readonly Property<string> MergeWoProperty = P<ShippingOrderBase>.Register<string>(e => e.MergeWo);
        public string MergeWo
        {
            get { return GetProperty(MergeWoProperty); }
            set { this.SetProperty(MergeWoProperty, value); }
        }

        [Label("是否合并工单标记")]
        public static readonly Property<bool> IsMergeWoProperty = P<ShippingOrderBase>.Register<bool>(e => e.IsMergeWo);
        public bool IsMergeWo
        {
            get { return GetProperty(IsMergeWoProperty); }
            set { SetProperty(IsMergeWoProperty, value); }
        }

        /// <summary>
        /// ProcessSegment is a free-text field with no MaxLength attribute, unlike most strings in
        /// this class.
        /// </summary>
        [Label("工单工段")]
        public static readonly Property<string> ProcessSegmentProperty = P<ShippingOrderBase>.Register<string>(e => e.ProcessSegment);
        public string ProcessSegment
        {
            get { return GetProperty(ProcessSegmentProperty); }
            set { this.SetProperty(ProcessSegmentProperty, value); }
        }


        /// <summary>
        /// IsBySuit, IsReqCancel, IsPickByPackage and IsAllotType are independent stored flags.
        /// This class applies no rule between them, so any combination of them can be persisted.
        /// </summary>
        [Label("是否套料")]
        public static readonly Property<bool> IsBySuitProperty = P<ShippingOrderBase>.Register<bool>(e => e.IsBySuit);
        public bool IsBySuit
        {
            get { return GetProperty(IsBySuitProperty); }
            set { SetProperty(IsBySuitProperty, value); }
        }

        [Label("是否需求取消")]
        public static readonly Property<bool> IsReqCancelProperty = P<ShippingOrderBase>.Register<bool>(e => e.IsReqCancel);
        public bool IsReqCancel
        {
            get { return GetProperty(IsReqCancelProperty); }
            set { SetProperty(IsReqCancelProperty, value); }
        }

        [Label("按包装分配")]
        public static readonly Property<bool> IsPickByPackageProperty = P<ShippingOrderBase>.Register<bool>(e => e.IsPickByPackage);
        public bool IsPickByPackage
        {
            get { return GetProperty(IsPickByPackageProperty); }
            set { SetProperty(IsPickByPackageProperty, value); }
        }

        /// <summary>
        /// IsAllotType shares its caption with AllotModel below. They are stored separately, one as
        /// a bool and one as a nullable enum, and neither is computed from the other.
        /// </summary>
        [Label("调拨模式")]
        public static readonly Property<bool> IsAllotTypeProperty = P<ShippingOrderBase>.Register<bool>(e => e.IsAllotType);
        public bool IsAllotType
        {
            get { return GetProperty(IsAllotTypeProperty); }
            set { SetProperty(IsAllotTypeProperty, value); }
        }


        /// <summary>
        /// The receiving warehouse is optional: the id is double? and goes through
        /// GetRefNullableId. This contrasts with the non-nullable shipping warehouse id, so an
        /// order always has a shipping warehouse id but may have no receiving one.
        /// </summary>
        [Label("收货仓库")]
        public static readonly IRefIdProperty RecWarehouseIdProperty = P<ShippingOrderBase>.RegisterRefId<double>(e => e.RecWarehouseId, ReferenceType.Weak);

        public double? RecWarehouseId
        {
            get { return (double?)GetRefNullableId(RecWarehouseIdProperty); }
            set { this.SetRefNullableId(RecWarehouseIdProperty, value); }
        }

        public static readonly RefEntityProperty<Warehouse> RecWarehouseProperty = P<ShippingOrderBase>.RegisterRef(e => e.RecWarehouse, RecWarehouseIdProperty);

        public Warehouse RecWarehouse
        {
            get { return GetRefEntity<Warehouse>(RecWarehouseProperty); }
            set { this.SetRefEntity(RecWarehouseProperty, value); }
        }


        /// <summary>
        /// PickingArea is free text of up to 240 characters. It is not a reference, so it is not
        /// checked against any warehouse or area entity here.
        /// </summary>
        [Label("领料货区")]
        [MaxLength(240)]
        public static readonly Property<string> PickingAreaProperty = P<ShippingOrderBase>.Register<string>(e => e.PickingArea);
        public string PickingArea
        {
            get { return GetProperty(PickingAreaProperty); }
            set { this.SetProperty(PickingAreaProperty, value); }
        }

        /// <summary>
        /// SourceType resolves to the alias declared at the top of the file,
        /// CYVIVO.Inventory.Task.SourceType. The alias picks that enum over any other SourceType in
        /// the imported namespaces.
        /// </summary>
        [Label("来源")]
        public static readonly Property<SourceType> SourceTypeProperty = P<ShippingOrderBase>.Register<SourceType>(e => e.SourceType);
        public SourceType SourceType
        {
            get { return GetProperty(SourceTypeProperty); }
            set { this.SetProperty(SourceTypeProperty, value); }
        }

        /// <summary>
        /// The outbound station is an optional reference with a nullable id. Station below is
        /// registered against StationIdProperty.
        /// </summary>
        [Label("出库站台")]
        public static readonly IRefIdProperty StationIdProperty = P<ShippingOrderBase>.RegisterRefId<double>(e => e.StationId, ReferenceType.Weak);

        public double? StationId
        {
            get { return (double?)GetRefNullableId(StationIdProperty); }
            set { this.SetRefNullableId(StationIdProperty, value); }
        }

        public static readonly RefEntityProperty<Station> StationProperty = P<ShippingOrderBase>.RegisterRef(e => e.Station, StationIdProperty);

        public Station Station
        {
            get { return GetRefEntity<Station>(StationProperty); }
            set { this.SetRefEntity(StationProperty, value); }
        }

        /// <summary>
        /// AllotModel is a nullable enum, so null means no model has been chosen and is distinct
        /// from every AllotModel value.
        /// </summary>
        [Label("调拨模式")]
        public static readonly Property<Nullable<AllotModel>> AllotModelProperty = P<ShippingOrderBase>.Register<Nullable<AllotModel>>(e => e.AllotModel);

        public Nullable<AllotModel> AllotModel
        {
            get { return GetProperty(AllotModelProperty); }
            set { this.SetProperty(AllotModelProperty, value); }
        }

        /// <summary>
        /// IsRecBillReturn is a stored flag. This class does not link it to SourceNo or to any
        /// receiving bill reference.
        /// </summary>
        [Label("原收货单退货")]
        public static readonly Property<bool> IsRecBillReturnProperty = P<ShippingOrderBase>.Register<bool>(e => e.IsRecBillReturn);
        public bool IsRecBillReturn
        {
            get { return GetProperty(IsRecBillReturnProperty); }
            set { SetProperty(IsRecBillReturnProperty, value); }
        }

        /// <summary>
        /// SourceNo is free text with no MaxLength. It is not a reference, so nothing here resolves
        /// it to another bill.
        /// </summary>
        [Label("来源单号")]
        public static readonly Property<string> SourceNoProperty = P<ShippingOrderBase>.Register<string>(e => e.SourceNo);
        public string SourceNo
        {
            get { return GetProperty(SourceNoProperty); }
            set { this.SetProperty(SourceNoProperty, value); }
        }

        /// <summary>
        /// CloseBy and CloseDate record who closed the order and when. They are stored
        /// independently of OrderState and of each other.
        /// </summary>
        [Label("关闭人")]
        public static readonly IRefIdProperty CloseByIdProperty = P<ShippingOrderBase>.RegisterRefId<double>(e => e.CloseById, ReferenceType.Weak);

        public double? CloseById
        {
            get { return (double?)GetRefNullableId(CloseByIdProperty); }
            set { this.SetRefNullableId(CloseByIdProperty, value); }
        }

        /// <summary>
        /// The CloseBy entity is bound to CloseByIdProperty. It targets Employee like Releaser and
        /// Picker, but through its own id.
        /// </summary>
        public static readonly RefEntityProperty<Employee> CloseByProperty = P<ShippingOrderBase>.RegisterRef(e => e.CloseBy, CloseByIdProperty);

        public Employee CloseBy
        {
            get { return GetRefEntity<Employee>(CloseByProperty); }
            set { this.SetRefEntity(CloseByProperty, value); }
        }

        [Label("关闭时间")]
        public static readonly Property<Nullable<DateTime>> CloseDateProperty = P<ShippingOrderBase>.Register<Nullable<DateTime>>(e => e.CloseDate);
        public Nullable<DateTime> CloseDate
        {
            get { return GetProperty(CloseDateProperty); }
            set { this.SetProperty(CloseDateProperty, value); }
        }


        /// <summary>
        /// This helper is static and takes the order as an argument. It returns true only when
        /// OrderType equals SalesShippingOrder; for example, a PurchaseReturnOrder gives false here
        /// and true from GetSupplierRequire. A null argument throws NullReferenceException when
        /// OrderType is read.
        /// </summary>
        public static bool GetCustomerRequire(ShippingOrderBase shippingOrder)
        {
            return shippingOrder.OrderType == OrderType.SalesShippingOrder;
        }

        /// <summary>
        /// This returns true only for PurchaseReturnOrder. The three helpers test different
        /// OrderType values: a sales order requires a customer but not a supplier or enterprise,
        /// and an order type that none of them names requires none of the three.
        /// </summary>
        public static bool GetSupplierRequire(ShippingOrderBase shippingOrder)
        {
            return shippingOrder.OrderType == OrderType.PurchaseReturnOrder;
        }

        /// <summary>
        /// Two order types qualify here. For OrderType.BomShippingOrder, the first comparison fails
        /// and the second passes, giving true. For WorkFeedShippingOrder, the first comparison
        /// already gives true.
        /// </summary>
        public static bool GetEnterpriseRequire(ShippingOrderBase shippingOrder)
        {
            return shippingOrder.OrderType == OrderType.WorkFeedShippingOrder || shippingOrder.OrderType == OrderType.BomShippingOrder;
        }

        /// <summary>
        /// The receiving-party details are stored as free text on the order: company, contact,
        /// phone, an address split into country, province, city and area, and a remark. Nothing in
        /// this class fills them from the Customer reference.
        /// </summary>
        [Label("收货公司")]
        [MaxLength(240)]
        public static readonly Property<string> CollectCompanyProperty = P<ShippingOrderBase>.Register(e => e.CollectCompany);
        public string CollectCompany
        {
            get { return GetProperty(CollectCompanyProperty); }
            set { this.SetProperty(CollectCompanyProperty, value); }
        }


        /// <summary>
        /// Contacts has no MaxLength attribute, while the neighbouring phone field is capped at 80
        /// characters.
        /// </summary>
        [Label("收货人")]
        public static readonly Property<string> ContactsProperty = P<ShippingOrderBase>.Register(e => e.Contacts);
        public string Contacts
        {
            get { return GetProperty(ContactsProperty); }
            set { this.SetProperty(ContactsProperty, value); }
        }


        [Label("收货联系电话")]
        [MaxLength(80)]
        public static readonly Property<string> ContactsNumberProperty = P<ShippingOrderBase>.Register(e => e.ContactsNumber);
        public string ContactsNumber
        {
            get { return GetProperty(ContactsNumberProperty); }
            set { this.SetProperty(ContactsNumberProperty, value); }
        }


        /// <summary>
        /// Address allows up to 2000 characters. The country, province, city and area fields below
        /// each allow 80 and are stored separately, so this class does not assemble them into
        /// Address.
        /// </summary>
        [Label("收货地址")]
        [MaxLength(2000)]
        public static readonly Property<string> AddressProperty = P<ShippingOrderBase>.Register(e => e.Address);
        public string Address
        {
            get { return GetProperty(AddressProperty); }
            set { this.SetProperty(AddressProperty, value); }
        }

        [Label("国家")]
        [MaxLength(80)]
        public static readonly Property<string> CountryProperty = P<ShippingOrderBase>.Register(e => e.Country);
        public string Country
        {
            get { return GetProperty(CountryProperty); }
            set { this.SetProperty(CountryProperty, value); }
        }

        [Label("省")]
        [MaxLength(80)]
        public static readonly Property<string> ProvinceProperty = P<ShippingOrderBase>.Register(e => e.Province);
        public string Province
        {
            get { return GetProperty(ProvinceProperty); }
            set { this.SetProperty(ProvinceProperty, value); }
        }

        [Label("市")]
        [MaxLength(80)]
        public static readonly Property<string> CityProperty = P<ShippingOrderBase>.Register(e => e.City);
        public string City
        {
            get { return GetProperty(CityProperty); }
            set { this.SetProperty(CityProperty, value); }
        }

        [Label("区")]
        [MaxLength(80)]
        public static readonly Property<string> AreaProperty = P<ShippingOrderBase>.Register(e => e.Area);
        public string Area
        {
            get { return GetProperty(AreaProperty); }
            set { this.SetProperty(AreaProperty, value); }
        }

        [Label("收货备注")]
        [MaxLength(2000)]
        public static readonly Property<string> CollectRemarkProperty = P<ShippingOrderBase>.Register(e => e.CollectRemark);
        public string CollectRemark
        {
            get { return GetProperty(CollectRemarkProperty); }
            set { this.SetProperty(CollectRemarkProperty, value); }
        }


        /// <summary>
        /// TransportCompany allows up to 240 characters and TransportNo up to 80. Both are plain
        /// text, not references to carrier entities.
        /// </summary>
        [Label("运输/快递公司")]
        [MaxLength(240)]
        public static readonly Property<string> TransportCompanyProperty = P<ShippingOrderBase>.Register(e => e.TransportCompany);
        public string TransportCompany
        {
            get { return GetProperty(TransportCompanyProperty); }
            set { this.SetProperty(TransportCompanyProperty, value); }
        }


        [Label("运单/快递号")]
        [MaxLength(80)]
        public static readonly Property<string> TransportNoProperty = P<ShippingOrderBase>.Register(e => e.TransportNo);
        public string TransportNo
        {
            get { return GetProperty(TransportNoProperty); }
            set { this.SetProperty(TransportNoProperty, value); }
        }

        /// <summary>
        /// The pickup person, phone and remark mirror the receiving-party fields. Connecter has no
        /// MaxLength, the phone allows 80 characters and the remark allows 2000.
        /// </summary>
        [Label("提货人")]
        public static readonly Property<string> ConnecterProperty = P<ShippingOrderBase>.Register(e => e.Connecter);
        public string Connecter
        {
            get { return GetProperty(ConnecterProperty); }
            set { this.SetProperty(ConnecterProperty, value); }
        }

        [Label("提货联系电话")]
        [MaxLength(80)]
        public static readonly Property<string> PickUpNumberProperty = P<ShippingOrderBase>.Register(e => e.PickUpNumber);
        public string PickUpNumber
        {
            get { return GetProperty(PickUpNumberProperty); }
            set { this.SetProperty(PickUpNumberProperty, value); }
        }

        [Label("提货备注")]
        [MaxLength(2000)]
        public static readonly Property<string> PickUpRemarkProperty = P<ShippingOrderBase>.Register(e => e.PickUpRemark);
        public string PickUpRemark
        {
            get { return GetProperty(PickUpRemarkProperty); }
            set { this.SetProperty(PickUpRemarkProperty, value); }
        }

        /// <summary>
        /// IsWo and IsWoShip are independent stored flags. Neither is derived from whether
        /// WorkOrderId is set.
        /// </summary>
        [Label("是否引用工单")]
        public static readonly Property<bool> IsWoProperty = P<ShippingOrderBase>.Register<bool>(e => e.IsWo);
        public bool IsWo
        {
            get { return GetProperty(IsWoProperty); }
            set { SetProperty(IsWoProperty, value); }
        }

        [Label("是否工单超发")]
        public static readonly Property<bool> IsWoShipProperty = P<ShippingOrderBase>.Register<bool>(e => e.IsWoShip);
        public bool IsWoShip
        {
            get { return GetProperty(IsWoShipProperty); }
            set { SetProperty(IsWoShipProperty, value); }
        }


        /// <summary>
        /// The picker is an Employee reference. Picker below resolves the entity through
        /// PickerProperty, which is registered against this id.
        /// </summary>
        [Label("领料人")]
        public static readonly IRefIdProperty PickerIdProperty = P<ShippingOrderBase>.RegisterRefId<double>(e => e.PickerId, ReferenceType.Weak);

        public double? PickerId
        {
            get { return (double?)GetRefId(PickerIdProperty); }
            set { this.SetRefId(PickerIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> PickerProperty = P<ShippingOrderBase>.RegisterRef(e => e.Picker, PickerIdProperty);

        public Employee Picker
        {
            get { return GetRefEntity<Employee>(PickerProperty); }
            set { this.SetRefEntity(PickerProperty, value); }
        }

        /// <summary>
        /// This is the work order reference. ProdOrderNo, ErpLineNo, WorkOrderNo,
        /// ItemSpecificationModel, PlanBeginDate and SaleOrderNo are all views declared over paths
        /// through it.
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<ShippingOrderBase>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.Weak);

        public double? WorkOrderId
        {
            get { return (double?)GetRefId(WorkOrderIdProperty); }
            set { this.SetRefId(WorkOrderIdProperty, value); }
        }

        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<ShippingOrderBase>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);

        public WorkOrder WorkOrder
        {
            get { return GetRefEntity<WorkOrder>(WorkOrderProperty); }
            set { this.SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// This is the outsourced item bill reference. ItemCode, ItemName, SpecificationModel and
        /// the four OutWorkFeed number views all read through it.
        /// </summary>
        [Label("委外用料清单")]
        public static readonly IRefIdProperty OutSourceItemBillIdProperty = P<ShippingOrderBase>.RegisterRefId<double>(e => e.OutSourceItemBillId, ReferenceType.Weak);

        public double? OutSourceItemBillId
        {
            get { return (double?)GetRefId(OutSourceItemBillIdProperty); }
            set { this.SetRefId(OutSourceItemBillIdProperty, value); }
        }

        public static readonly RefEntityProperty<OutSourceItemBill> OutSourceItemBillProperty = P<ShippingOrderBase>.RegisterRef(e => e.OutSourceItemBill, OutSourceItemBillIdProperty);

        public OutSourceItemBill OutSourceItemBill
        {
            get { return GetRefEntity<OutSourceItemBill>(OutSourceItemBillProperty); }
            set { this.SetRefEntity(OutSourceItemBillProperty, value); }
        }

        /// <summary>
        /// The receive state is nullable, so null stands for no receive state recorded. It is a
        /// different property and type from OrderState. The setter is written before the getter
        /// here, which makes no difference to behaviour.
        /// </summary>
        [Label("接收状态")]
        public static readonly Property<Nullable<ReceiveState>> StateProperty = P<ShippingOrderBase>.Register<Nullable<ReceiveState>>(e => e.State);

        public Nullable<ReceiveState> State
        {
            set { this.SetProperty(StateProperty, value); }
            get { return GetProperty(StateProperty); }
        }


        /// <summary>
        /// IsItemPull is a stored flag. ItemManagerName below is a plain name string, not an
        /// Employee reference.
        /// </summary>
        [Label("是否拉式")]
        public static readonly Property<bool> IsItemPullProperty = P<ShippingOrderBase>.Register(e => e.IsItemPull);
        public bool IsItemPull
        {
            get { return GetProperty(IsItemPullProperty); }
            set { SetProperty(IsItemPullProperty, value); }
        }

        [Label("物料负责人")]
        public static readonly Property<string> ItemManagerNameProperty = P<ShippingOrderBase>.Register(e => e.ItemManagerName);
        public string ItemManagerName
        {
            get { return GetProperty(ItemManagerNameProperty); }
            set { this.SetProperty(ItemManagerNameProperty, value); }
        }

        /// <summary>
        /// IsAdjust is a stored flag. No method in this class acts on it.
        /// </summary>
        [Label("是否需要调整库存")]
        public static readonly Property<bool> IsAdjustProperty = P<ShippingOrderBase>.Register<bool>(e => e.IsAdjust);
        public bool IsAdjust
        {
            get { return GetProperty(IsAdjustProperty); }
            set { SetProperty(IsAdjustProperty, value); }
        }

        /// <summary>
        /// SalesDepartment is free text. It is separate from the Enterprise reference, which
        /// carries the production department.
        /// </summary>
        [Label("销售部门")]
        public static readonly Property<string> SalesDepartmentProperty = P<ShippingOrderBase>.Register(e => e.SalesDepartment);
        public string SalesDepartment
        {
            get { return GetProperty(SalesDepartmentProperty); }
            set { this.SetProperty(SalesDepartmentProperty, value); }
        }

        /// <summary>
        /// ReturnMethod and ReturnMethodName are two separate strings that share one caption. This
        /// class does not derive the name from the method, so both must be written to stay
        /// consistent.
        /// </summary>
        [Label("退料方式")]
        public static readonly Property<string> ReturnMethodProperty = P<ShippingOrderBase>.Register(e => e.ReturnMethod);
        public string ReturnMethod
        {
            get { return GetProperty(ReturnMethodProperty); }
            set { this.SetProperty(ReturnMethodProperty, value); }
        }

        [Label("退料方式")]
        public static readonly Property<string> ReturnMethodNameProperty = P<ShippingOrderBase>.Register(e => e.ReturnMethodName);
        public string ReturnMethodName
        {
            get { return GetProperty(ReturnMethodNameProperty); }
            set { this.SetProperty(ReturnMethodNameProperty, value); }
        }

        /// <summary>
        /// The finished-print status and the finished-print count are stored independently. Code
        /// that prints must set the status and increment the count itself; for example, the count
        /// becomes 2 after two prints only if each print adds one.
        /// </summary>
        [Label("完单打印状态")]
        public static readonly Property<PrintStatus> FinishedPrintStatusProperty = P<ShippingOrderBase>.Register<PrintStatus>(e => e.FinishedPrintStatus);
        public PrintStatus FinishedPrintStatus
        {
            get { return GetProperty(FinishedPrintStatusProperty); }
            set { this.SetProperty(FinishedPrintStatusProperty, value); }
        }


        [Label("完单打印次数")]
        public static readonly Property<int> FinishedPrintTimesProperty = P<ShippingOrderBase>.Register(e => e.FinishedPrintTimes);
        public int FinishedPrintTimes
        {
            get { return GetProperty(FinishedPrintTimesProperty); }
            set { this.SetProperty(FinishedPrintTimesProperty, value); }
        }

        /// <summary>
        /// MarkVal is a nullable enum, so null means no mark has been set.
        /// </summary>
        [Label("标识")]
        public static readonly Property<Nullable<MarkVal>> MarkValProperty = P<ShippingOrderBase>.Register<Nullable<MarkVal>>(e => e.MarkVal);
        public Nullable<MarkVal> MarkVal
        {
            get { return GetProperty(MarkValProperty); }
            set { this.SetProperty(MarkValProperty, value); }
        }


        /// <summary>
        /// Weight is a nullable decimal, so null means no weight was recorded, which is distinct
        /// from a weight of 0. The setter appears before the getter, with no effect on behaviour.
        /// </summary>
        [Label("重量")]
        public static readonly Property<Nullable<decimal>> WeightProperty = P<ShippingOrderBase>.Register<Nullable<decimal>>(e => e.Weight);
        public Nullable<decimal> Weight
        {
            set { this.SetProperty(WeightProperty, value); }
            get { return GetProperty(WeightProperty); }
        }

        /// <summary>
        /// IsPacking is a stored flag. IsDeliveryPacking further down is a separate flag with its
        /// own caption.
        /// </summary>
        [Label("是否装箱")]
        public static readonly Property<bool> IsPackingProperty = P<ShippingOrderBase>.Register<bool>(e => e.IsPacking);
        public bool IsPacking
        {
            get { return GetProperty(IsPackingProperty); }
            set { SetProperty(IsPackingProperty, value); }
        }
        /// <summary>
        /// HasDetail has no Label attribute and is a stored bool. This class does not compute it
        /// from any detail collection.
        /// </summary>
        public static readonly Property<bool> HasDetailProperty = P<ShippingOrderBase>.Register<bool>(e => e.HasDetail);
        public bool HasDetail
        {
            get { return GetProperty(HasDetailProperty); }
            set { SetProperty(HasDetailProperty, value); }
        }

        /// <summary>
        /// The picking-print status and count mirror the finished-print pair. They are again stored
        /// independently, so the count is not derived from the status.
        /// </summary>
        [Label("拣货打印状态")]
        public static readonly Property<PrintStatus> PickingStatusProperty = P<ShippingOrderBase>.Register<PrintStatus>(e => e.PickingStatus);
        public PrintStatus PickingStatus
        {
            get { return GetProperty(PickingStatusProperty); }
            set { this.SetProperty(PickingStatusProperty, value); }
        }


        [Label("拣货打印次数")]
        public static readonly Property<int> PickingPrintTimesProperty = P<ShippingOrderBase>.Register(e => e.PickingPrintTimes);
        public int PickingPrintTimes
        {
            get { return GetProperty(PickingPrintTimesProperty); }
            set { this.SetProperty(PickingPrintTimesProperty, value); }
        }

        /// <summary>
        /// IsDeliveryPacking is a separate stored flag from IsPacking. The two can hold different
        /// values.
        /// </summary>
        [Label("发货装箱")]
        public static readonly Property<bool> IsDeliveryPackingProperty = P<ShippingOrderBase>.Register<bool>(e => e.IsDeliveryPacking);
        /// <summary>
        /// 发货装箱
        /// </summary>
        public bool IsDeliveryPacking
        {
            get { return GetProperty(IsDeliveryPackingProperty); }
            set { SetProperty(IsDeliveryPackingProperty, value); }
        }
        /// <summary>
        /// IsCollect is a stored flag. Nothing in this class sets it from other properties.
        /// </summary>
        [Label("是否出库采集")]
        public static readonly Property<bool> IsCollectProperty = P<ShippingOrderBase>.Register<bool>(e => e.IsCollect);
        /// <summary>
        /// 是否采集
        /// </summary>
        public bool IsCollect
        {
            get { return GetProperty(IsCollectProperty); }
            set { SetProperty(IsCollectProperty, value); }
        }

        /// <summary>
        /// PackingRequireBillNo is free text with no MaxLength. It is not a reference to another
        /// bill entity.
        /// </summary>
        [Label("装箱需求单号")]
        public static readonly Property<string> PackingRequireBillNoProperty = P<ShippingOrderBase>.Register<string>(e => e.PackingRequireBillNo);
        public string PackingRequireBillNo
        {
            get { return GetProperty(PackingRequireBillNoProperty); }
            set { this.SetProperty(PackingRequireBillNoProperty, value); }
        }


        /// <summary>
        /// TransactionCode is a read-only view over Transaction.Code. It has no setter, so it
        /// changes only by pointing the order at another transaction.
        /// </summary>
        [Label("属性名")]
        public static readonly Property<string> TransactionCodeProperty = P<ShippingOrderBase>.RegisterView(e => e.TransactionCode, p => p.Transaction.Code);

        public string TransactionCode
        {
            get { return GetProperty(TransactionCodeProperty); }
        }

        /// <summary>
        /// EnterpriseName is a view over Enterprise.Name. Because EnterpriseId is nullable, an
        /// order without an enterprise has nothing along this path.
        /// </summary>
        [Label("部门名称")]
        public static readonly Property<string> EnterpriseNameProperty = P<ShippingOrderBase>.RegisterView(e => e.EnterpriseName, p => p.Enterprise.Name);

        public string EnterpriseName
        {
            get { return GetProperty(EnterpriseNameProperty); }
        }


        /// <summary>
        /// CustomerName is a view over Customer.Name. It is read-only and follows the optional
        /// customer reference.
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<ShippingOrderBase>.RegisterView(e => e.CustomerName, p => p.Customer.Name);

        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
        }

        /// <summary>
        /// SupplierName is declared over the same Supplier.Name path as SupplierNickName above,
        /// with its own caption and descriptor.
        /// </summary>
        [Label("供应商名称")]
        public static readonly Property<string> SupplierNameProperty = P<ShippingOrderBase>.RegisterView(e => e.SupplierName, p => p.Supplier.Name);

        public string SupplierName
        {
            get { return GetProperty(SupplierNameProperty); }
        }



        /// <summary>
        /// TransactionName is declared as a view over Transaction.Name. Unlike the other views
        /// here, it also has a setter, which writes through SetProperty on the view descriptor.
        /// </summary>
        [Label("单据小类名称")]
        public static readonly Property<string> TransactionNameProperty = P<ShippingOrderBase>.RegisterView(e => e.TransactionName, p => p.Transaction.Name);

        public string TransactionName
        {
            get { return GetProperty(TransactionNameProperty); }
            set { SetProperty(TransactionNameProperty, value); }
        }




        /// <summary>
        /// WarehouseCode, WarehouseName and LibraryType are read-only views through the
        /// non-nullable shipping warehouse reference. They do not go through RecWarehouse.
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<ShippingOrderBase>.RegisterView(e => e.WarehouseCode, p => p.ShippingWareHouse.Code);

        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
        }

        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<ShippingOrderBase>.RegisterView(e => e.WarehouseName, p => p.ShippingWareHouse.Name);

        public string WarehouseName
        {
            get { return GetProperty(WarehouseNameProperty); }
        }

        /// <summary>
        /// LibraryType is typed as the LibraryType enum of the shipping warehouse rather than a
        /// string. Comparisons against it therefore use enum values.
        /// </summary>
        [Label("仓库类型")]
        public static readonly Property<LibraryType> LibraryTypeProperty = P<ShippingOrderBase>.RegisterView(e => e.LibraryType, p => p.ShippingWareHouse.LibraryType);

        public LibraryType LibraryType
        {
            get { return GetProperty(LibraryTypeProperty); }
        }


        /// <summary>
        /// ProdOrderNo reads the work order's ErpWorkOrderNo. WorkOrderNo below reads WorkOrder.No
        /// instead, so the two numbers come from different fields of the same work order.
        /// </summary>
        [Label("生产订单")]
        public static readonly Property<string> ProdOrderNoProperty = P<ShippingOrderBase>.RegisterView(e => e.ProdOrderNo, p => p.WorkOrder.ErpWorkOrderNo);

        public string ProdOrderNo
        {
            get { return GetProperty(ProdOrderNoProperty); }
        }

        /// <summary>
        /// ErpLineNo is a view over WorkOrder.ErpWorkOrderLineNo and pairs with ProdOrderNo above.
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> ErpLineNoProperty = P<ShippingOrderBase>.RegisterView(e => e.ErpLineNo, p => p.WorkOrder.ErpWorkOrderLineNo);

        public string ErpLineNo
        {
            get { return GetProperty(ErpLineNoProperty); }
        }

        /// <summary>
        /// WorkOrderNo is the work order's own No, as opposed to the ERP order number exposed by
        /// ProdOrderNo.
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<ShippingOrderBase>.RegisterView(e => e.WorkOrderNo, p => p.WorkOrder.No);

        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
        }
        /// <summary>
        /// ItemCode is a two-hop view: from the order to OutSourceItemBill, then to its Item, then
        /// to Code. ItemName below follows the same two hops to Name.
        /// </summary>
        [Label("委外产品编码")]
        public static readonly Property<string> ItemCodeProperty = P<ShippingOrderBase>.RegisterView(e => e.ItemCode, p => p.OutSourceItemBill.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        [Label("委外产品名称")]
        public static readonly Property<string> ItemNameProperty = P<ShippingOrderBase>.RegisterView(e => e.ItemName, p => p.OutSourceItemBill.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 产品规格
        /// </summary>
        [Label("产品规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<ShippingOrderBase>.RegisterView(e => e.SpecificationModel, p => p.OutSourceItemBill.Item.SpecificationModel);
        /// <summary>
        /// SpecificationModel comes from the outsourced bill's item. ItemSpecificationModel below
        /// comes from the work order's product, so the two can differ on the same order.
        /// </summary>
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
        }

        /// <summary>
        /// ItemSpecificationModel follows WorkOrder.Product.SpecificationModel, a two-hop path
        /// through the work order reference rather than the outsourced item bill.
        /// </summary>
        [Label("产品规格")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<ShippingOrderBase>.RegisterView(e => e.ItemSpecificationModel, p => p.WorkOrder.Product.SpecificationModel);
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }


        /// <summary>
        /// PlanBeginDate is a view typed as non-nullable DateTime over WorkOrder.PlanBeginDate. It
        /// differs from the stored dates above, which are all Nullable&lt;DateTime&gt;.
        /// </summary>
        [Label("订单计划开工时间")]
        public static readonly Property<DateTime> PlanBeginDateProperty = P<ShippingOrderBase>.RegisterView(e => e.PlanBeginDate, p => p.WorkOrder.PlanBeginDate);

        public DateTime PlanBeginDate
        {
            get { return GetProperty(PlanBeginDateProperty); }
        }

        /// <summary>
        /// SaleOrderNo is read-only and is taken from WorkOrder.SaleOrderNo, not from the Customer
        /// reference.
        /// </summary>
        [Label("销售订单")]
        public static readonly Property<string> SaleOrderNoProperty = P<ShippingOrderBase>.RegisterView(e => e.SaleOrderNo, p => p.WorkOrder.SaleOrderNo);
        public string SaleOrderNo
        {
            get { return GetProperty(SaleOrderNoProperty); }
        }

        /// <summary>
        /// OutWorkFeedBillNo and OutWorkFeedBillFullNo share one caption but read different fields,
        /// BillNo and BillFullNo, of the outsourced item bill.
        /// </summary>
        [Label("委外订单号")]
        public static readonly Property<string> OutWorkFeedBillNoProperty = P<ShippingOrderBase>.RegisterView(e => e.OutWorkFeedBillNo, p => p.OutSourceItemBill.BillNo);
        public string OutWorkFeedBillNo
        {
            get { return GetProperty(OutWorkFeedBillNoProperty); }
        }

        [Label("委外订单号")]
        public static readonly Property<string> OutWorkFeedBillFullNoProperty = P<ShippingOrderBase>.RegisterView(e => e.OutWorkFeedBillFullNo, p => p.OutSourceItemBill.BillFullNo);
        public string OutWorkFeedBillFullNo
        {
            get { return GetProperty(OutWorkFeedBillFullNoProperty); }
        }

        /// <summary>
        /// OutWorkFeedPoNo reads OutSourceItemBill.PoNo. OutWorkFeedPoFullNo below reads PoFullNo,
        /// giving the short and full forms of the purchase order number.
        /// </summary>
        [Label("委外采购订单号")]
        public static readonly Property<string> OutWorkFeedPoNoProperty = P<ShippingOrderBase>.RegisterView(e => e.OutWorkFeedPoNo, p => p.OutSourceItemBill.PoNo);
        public string OutWorkFeedPoNo
        {
            get { return GetProperty(OutWorkFeedPoNoProperty); }
        }
        /// <summary>
        /// OutWorkFeedPoFullNo is a view over OutSourceItemBill.PoFullNo with only a getter, like
        /// the other views that read through the outsourced item bill.
        /// </summary>
        [Label("委外采购订单")]
        public static readonly Property<string> OutWorkFeedPoFullNoProperty = P<ShippingOrderBase>.RegisterView(e => e.OutWorkFeedPoFullNo, p => p.OutSourceItemBill.PoFullNo);
        public string OutWorkFeedPoFullNo
        {
            get { return GetProperty(OutWorkFeedPoFullNoProperty); }
        }
    }
}
