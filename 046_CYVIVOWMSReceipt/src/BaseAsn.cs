/*
 * Describes the stored shape of a receipt notice document as a serializable root entity built on
 * BaseBill, with no behaviour beyond property access. Each field is a static descriptor registered
 * through P<BaseAsn>, and each instance property forwards to GetProperty/SetProperty or the
 * reference helpers with that descriptor rather than keeping a C# backing field. Links to other
 * entities come in pairs: an id descriptor registered with RegisterRefId, then an entity
 * descriptor built from it with RegisterRef. RegisterView descriptors declare read paths through
 * those references, such as Warehouse.Code or OutSourceItemBill.Item.Name, so each view property
 * is tied to the reference its path starts from. The only ordering the class needs is textual:
 * each id descriptor is declared before the entity descriptor that takes it.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Inventory.Transactions;
using CYVIVO.MES.OutSourceItemBills;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using CYVIVO.Warehouses;
using CYVIVO.CSM.Customers;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 单据Asn基类
    /// </summary>
    [Serializable]
    [CYVIVO.RootEntity]
    [Label("Asn单据基类")]
    public class BaseAsn : BaseBill
    {
        /// <summary>
        /// 退料原因
        /// </summary>
        public const string RETURN_REASON = "FReturnReason";

        #region 公共描述

        #region 基础描述
        /// <summary>
        /// 单据小类
        /// </summary>
        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<BaseAsn>.RegisterRefId<double>(e => e.TransactionId, ReferenceType.Required);
        /// <summary>
        /// Builds the entity side of the reference from TransactionIdProperty declared just above.
        /// Static readonly initializers run in textual order, so moving this line above the id
        /// descriptor would hand RegisterRef a null. Every reference pair in this class follows the
        /// same id-then-entity order.
        /// </summary>
        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<BaseAsn>.RegisterRef<Transaction>(e => e.Transaction, TransactionIdProperty);
        /// <summary>
        /// The key goes through the nullable-id helpers, so an unset transaction link reads as null
        /// rather than a number. TransactionName and TransactionCode further down are views whose
        /// paths start from this reference.
        /// </summary>
        public double? TransactionId
        {
            get => GetRefNullableId(TransactionIdProperty);
            set => SetRefNullableId(TransactionIdProperty, value);
        }

        /// <summary>
        /// The navigation side of the same registered reference. It goes through
        /// TransactionProperty, which was built from TransactionIdProperty, so the entity and
        /// TransactionId are two accessors onto one registered link, not two independent fields.
        /// </summary>
        public Transaction Transaction
        {
            get => GetRefEntity(TransactionProperty);
            set => SetRefEntity(TransactionProperty, value);
        }

        /// <summary>
        /// 货主编号
        /// </summary>
        [MaxLength(80)]
        [Label("货主编码")]
        public static readonly Property<string> ShipperCodeProperty = P<BaseAsn>.Register<string>(e => e.ShipperCode);
        /// <summary>
        /// Plain text with an 80-character MaxLength. It is stored separately from ShipperId and
        /// the Shipper reference, and no accessor here copies one into the other.
        /// </summary>
        public string ShipperCode
        {
            get => GetProperty(ShipperCodeProperty);
            set => SetProperty(ShipperCodeProperty, value);
        }

        /// <summary>
        /// 货主名称
        /// </summary>
        [MaxLength(240)]
        [Label("货主名称")]
        public static readonly Property<string> ShipperNameProperty = P<BaseAsn>.Register<string>(e => e.ShipperName);
        /// <summary>
        /// Holds up to 240 characters, three times the limit on ShipperCode. It is a stored string,
        /// not a view through Shipper, so it only changes when something assigns it.
        /// </summary>
        public string ShipperName
        {
            get => GetProperty(ShipperNameProperty);
            set => SetProperty(ShipperNameProperty, value);
        }

        /// <summary>
        /// 交货日期
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<DateTime?> DeliveryDateProperty = P<BaseAsn>.Register<DateTime?>(e => e.DeliveryDate);
        /// <summary>
        /// Declared nullable, so an unset delivery date reads as null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? DeliveryDate
        {
            get => GetProperty(DeliveryDateProperty);
            set => SetProperty(DeliveryDateProperty, value);
        }

        /// <summary>
        /// 交接人
        /// </summary>
        [MaxLength(80)]
        [Label("交接人")]
        public static readonly Property<string> ConnecterProperty = P<BaseAsn>.Register<string>(e => e.Connecter);
        /// <summary>
        /// Stored as up to 80 characters of free text rather than an Employee reference. Releaser,
        /// Shipmenter, CloseBy and ReverserBy, by contrast, are all Employee links.
        /// </summary>
        public string Connecter
        {
            get => GetProperty(ConnecterProperty);
            set => SetProperty(ConnecterProperty, value);
        }

        /// <summary>
        /// 释放状态
        /// </summary>
        [Label("释放状态")]
        public static readonly Property<bool> IsReleaseProperty = P<BaseAsn>.Register<bool>(e => e.IsRelease);
        /// <summary>
        /// The setter only forwards to SetProperty. It does not itself fill ReleaseDate or
        /// ReleaserId, so code that releases a notice has to set all three for them to agree.
        /// </summary>
        public bool IsRelease
        {
            get => GetProperty(IsReleaseProperty);
            set => SetProperty(IsReleaseProperty, value);
        }

        /// <summary>
        /// 释放时间
        /// </summary>
        [Label("释放时间")]
        public static readonly Property<DateTime?> ReleaseDateProperty = P<BaseAsn>.Register<DateTime?>(e => e.ReleaseDate);
        public DateTime? ReleaseDate
        {
            get => GetProperty(ReleaseDateProperty);
            set => SetProperty(ReleaseDateProperty, value);
        }

        /// <summary>
        /// 备注
        /// </summary>
        [MaxLength(2000)]
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<BaseAsn>.Register<string>(e => e.Remark);
        /// <summary>
        /// 2000 characters is the largest MaxLength declared in this class.
        /// </summary>
        public string Remark
        {
            get => GetProperty(RemarkProperty);
            set => SetProperty(RemarkProperty, value);
        }

        /// <summary>
        /// 来源单号
        /// </summary>
        [MaxLength(80)]
        [Label("来源单号")]
        public static readonly Property<string> RequireNoProperty = P<BaseAsn>.Register<string>(e => e.RequireNo);

        /// <summary>
        /// The source document number is kept as text with an 80-character limit. Its companion
        /// RequireId is not a registered reference, so there is no navigation property and no view
        /// columns derived from either.
        /// </summary>
        public string RequireNo
        {
            get => GetProperty(RequireNoProperty);
            set => SetProperty(RequireNoProperty, value);
        }

        /// <summary>
        /// Registered with plain Register rather than RegisterRefId, so it is only a stored
        /// nullable number. Nothing here ties it to an entity type or checks that it names the same
        /// document as RequireNo.
        /// </summary>
        public static readonly Property<double?> RequireIdProperty = P<BaseAsn>.Register<double?>(e => e.RequireId);

        public double? RequireId
        {
            get => GetProperty(RequireIdProperty);
            set => SetProperty(RequireIdProperty, value);
        }

        /// <summary>
        /// 注明ERP是否是盲收
        /// </summary>
        [Label("是否盲收")]
        public static readonly Property<bool> IsBlindProperty = P<BaseAsn>.Register<bool>(e => e.IsBlind);

        public bool IsBlind
        {
            get => GetProperty(IsBlindProperty);
            set => SetProperty(IsBlindProperty, value);
        }


        /// <summary>
        /// IsDelivery and IsEnableDelivery further down are two separate stored booleans. Nothing
        /// in this class keeps them in step.
        /// </summary>
        [Label("按送货明细收货")]
        public static readonly Property<bool> IsDeliveryProperty = P<BaseAsn>.Register<bool>(e => e.IsDelivery);
        public bool IsDelivery
        {
            get => GetProperty(IsDeliveryProperty);
            set => SetProperty(IsDeliveryProperty, value);
        }


        /// <summary>
        /// 释放人
        /// </summary>
        [Label("释放人")]
        public static readonly IRefIdProperty ReleaserIdProperty = P<BaseAsn>.RegisterRefId<double>(e => e.ReleaserId, ReferenceType.Required);
        public static readonly RefEntityProperty<Employee> ReleaserProperty = P<BaseAsn>.RegisterRef<Employee>(e => e.Releaser, ReleaserIdProperty);
        /// <summary>
        /// Uses the nullable-id helpers. ReleaserCode is declared as a view through Releaser, so it
        /// follows whichever employee this key points to.
        /// </summary>
        public double? ReleaserId
        {
            get => GetRefNullableId(ReleaserIdProperty);
            set => SetRefNullableId(ReleaserIdProperty, value);
        }

        public Employee Releaser
        {
            get => GetRefEntity(ReleaserProperty);
            set => SetRefEntity(ReleaserProperty, value);
        }

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<BaseAsn>.RegisterRefId<double>(e => e.CustomerId, ReferenceType.Required);
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<BaseAsn>.RegisterRef<Customer>(e => e.Customer, CustomerIdProperty);
        /// <summary>
        /// Shipper further down also targets the Customer entity, but through its own id, so the
        /// two links can point at different customer records. CustomerCode and CustomerName are
        /// views through this reference only, never through Shipper.
        /// </summary>
        public double? CustomerId
        {
            get => GetRefNullableId(CustomerIdProperty);
            set => SetRefNullableId(CustomerIdProperty, value);
        }

        public Customer Customer
        {
            get => GetRefEntity(CustomerProperty);
            set => SetRefEntity(CustomerProperty, value);
        }
        /// <summary>
        /// 来源
        /// </summary>
        [Label("来源")]
        public static readonly Property<AsnSource> AsnSourceProperty = P<BaseAsn>.Register<AsnSource>(e => e.AsnSource);
        /// <summary>
        /// AsnSource, PriorityType and AsnState are declared as non-nullable enums, unlike
        /// PrepareState and OutBusinessType. The class defines no transitions between AsnState
        /// values; the setter accepts any value.
        /// </summary>
        public AsnSource AsnSource
        {
            get => GetProperty(AsnSourceProperty);
            set => SetProperty(AsnSourceProperty, value);
        }

        /// <summary>
        /// 优先级
        /// </summary>
        [Label("优先级")]
        public static readonly Property<PriorityType> PriorityTypeProperty = P<BaseAsn>.Register<PriorityType>(e => e.PriorityType);
        public PriorityType PriorityType
        {
            get => GetProperty(PriorityTypeProperty);
            set => SetProperty(PriorityTypeProperty, value);
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<AsnState> AsnStateProperty = P<BaseAsn>.Register<AsnState>(e => e.AsnState);
        public AsnState AsnState
        {
            get => GetProperty(AsnStateProperty);
            set => SetProperty(AsnStateProperty, value);
        }

        /// <summary>
        /// 使用者（生产部门）
        /// </summary>
        [Label("生产部门")]
        public static readonly IRefIdProperty EnterpriseIdProperty = P<BaseAsn>.RegisterRefId<double>(e => e.EnterpriseId, ReferenceType.Required);
        public static readonly RefEntityProperty<Enterprise> EnterpriseProperty = P<BaseAsn>.RegisterRef<Enterprise>(e => e.Enterprise, EnterpriseIdProperty);
        /// <summary>
        /// Production department link. EnterpriseCode and EnterpriseName are views whose paths
        /// start from Enterprise.
        /// </summary>
        public double? EnterpriseId
        {
            get => GetRefNullableId(EnterpriseIdProperty);
            set => SetRefNullableId(EnterpriseIdProperty, value);
        }
        public Enterprise Enterprise
        {
            get => GetRefEntity(EnterpriseProperty);
            set => SetRefEntity(EnterpriseProperty, value);
        }

        /// <summary>
        /// 收货仓库
        /// </summary>
        [Label("收货仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<BaseAsn>.RegisterRefId<double>(e => e.WarehouseId, ReferenceType.Required);
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<BaseAsn>.RegisterRef<Warehouse>(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// Unlike most references here, the warehouse key is a non-nullable double read and written
        /// through GetRefId/SetRefId. Callers get a plain number and cannot assign null through
        /// this property.
        /// </summary>
        public double WarehouseId
        {
            get => GetRefId(WarehouseIdProperty);
            set => SetRefId(WarehouseIdProperty, value);
        }

        public Warehouse Warehouse
        {
            get => GetRefEntity(WarehouseProperty);
            set => SetRefEntity(WarehouseProperty, value);
        }

        /// <summary>
        /// 供应商
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<BaseAsn>.RegisterRefId<double>(e => e.SupplierId, ReferenceType.Required);
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<BaseAsn>.RegisterRef<Supplier>(e => e.Supplier, SupplierIdProperty);
        /// <summary>
        /// Supplier link through the nullable-id helpers. SupplierCode and SupplierName are the
        /// views that read through it.
        /// </summary>
        public double? SupplierId
        {
            get => GetRefNullableId(SupplierIdProperty);
            set => SetRefNullableId(SupplierIdProperty, value);
        }

        public Supplier Supplier
        {
            get => GetRefEntity(SupplierProperty);
            set => SetRefEntity(SupplierProperty, value);
        }

        /// <summary>
        /// 货主/客户
        /// </summary>
        [Label("货主")]
        public static readonly IRefIdProperty ShipperIdProperty = P<BaseAsn>.RegisterRefId<double>(e => e.ShipperId, ReferenceType.Required);
        public static readonly RefEntityProperty<Customer> ShipperProperty = P<BaseAsn>.RegisterRef<Customer>(e => e.Shipper, ShipperIdProperty);
        /// <summary>
        /// This reference points at a Customer entity, but it is separate from the Customer
        /// reference above. No view is declared through Shipper, so ShipperCode and ShipperName
        /// remain stored text, independent of this link.
        /// </summary>
        public double? ShipperId
        {
            get => GetRefNullableId(ShipperIdProperty);
            set => SetRefNullableId(ShipperIdProperty, value);
        }

        public Customer Shipper
        {
            get => GetRefEntity(ShipperProperty);
            set => SetRefEntity(ShipperProperty, value);
        }

        /// <summary>
        /// 备货状态
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState?> PrepareStateProperty = P<BaseAsn>.Register<GoodsPrepareState?>(e => e.PrepareState);
        /// <summary>
        /// The nullable enum lets a missing preparation state be represented as null, which the
        /// non-nullable AsnState cannot do.
        /// </summary>
        public GoodsPrepareState? PrepareState
        {
            get => GetProperty(PrepareStateProperty);
            set => SetProperty(PrepareStateProperty, value);
        }

        /// <summary>
        /// 发货时间
        /// </summary>
        [Label("发货时间")]
        public static readonly Property<DateTime?> ShipmentDateProperty = P<BaseAsn>.Register<DateTime?>(e => e.ShipmentDate);
        /// <summary>
        /// ShipmentDate and the Shipmenter reference below are separate properties. Neither
        /// accessor sets the other.
        /// </summary>
        public DateTime? ShipmentDate
        {
            get => GetProperty(ShipmentDateProperty);
            set => SetProperty(ShipmentDateProperty, value);
        }


        /// <summary>
        /// 发货人
        /// </summary>
        [Label("发货人")]
        public static readonly IRefIdProperty ShipmenterIdProperty = P<BaseAsn>.RegisterRefId<double>(e => e.ShipmenterId, ReferenceType.Required);
        public static readonly RefEntityProperty<Employee> ShipmenterProperty = P<BaseAsn>.RegisterRef<Employee>(e => e.Shipmenter, ShipmenterIdProperty);
        /// <summary>
        /// Nullable-id helpers again. No view property reads through Shipmenter, so only the key
        /// and the entity are available for the shipping employee.
        /// </summary>
        public double? ShipmenterId
        {
            get => GetRefNullableId(ShipmenterIdProperty);
            set => SetRefNullableId(ShipmenterIdProperty, value);
        }
        public Employee Shipmenter
        {
            get => GetRefEntity(ShipmenterProperty);
            set => SetRefEntity(ShipmenterProperty, value);
        }

        #endregion

        #region 送货明细单描述
        /// <summary>
        /// 启用送货明细
        /// </summary>
        [Label("启用送货明细")]
        public static readonly Property<bool> IsEnableDeliveryProperty = P<BaseAsn>.Register<bool>(e => e.IsEnableDelivery);
        /// <summary>
        /// Separate from IsDelivery. Turning one on has no effect on the other through these
        /// accessors.
        /// </summary>
        public bool IsEnableDelivery
        {
            get => GetProperty(IsEnableDeliveryProperty);
            set => SetProperty(IsEnableDeliveryProperty, value);
        }

        /// <summary>
        /// 项目号
        /// </summary>
        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<BaseAsn>.Register<string>(e => e.ProjectNo);
        /// <summary>
        /// ProjectNo and TaskNo are plain strings with no MaxLength attribute, unlike the shipper
        /// and remark fields.
        /// </summary>
        public string ProjectNo
        {
            get => GetProperty(ProjectNoProperty);
            set => SetProperty(ProjectNoProperty, value);
        }

        /// <summary>
        /// 任务号
        /// </summary>
        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<BaseAsn>.Register<string>(e => e.TaskNo);
        public string TaskNo
        {
            get => GetProperty(TaskNoProperty);
            set => SetProperty(TaskNoProperty, value);
        }
        #endregion

        #region 发运单越库收货

        /// <summary>
        /// 越库发运单号
        /// </summary>
        [MaxLength(500)]
        [Label("越库发运单号")]
        public static readonly Property<string> ShippingOrderNosProperty = P<BaseAsn>.Register<string>(e => e.ShippingOrderNos);
        /// <summary>
        /// One string with a 500-character limit holds the cross-docking shipping order numbers.
        /// The class defines no structure for it, so any separator or ordering is decided by the
        /// code that fills it.
        /// </summary>
        public string ShippingOrderNos
        {
            get => GetProperty(ShippingOrderNosProperty);
            set => SetProperty(ShippingOrderNosProperty, value);
        }
        /// <summary>
        /// 越库是否完成
        /// </summary>
        [Label("是否完成越库")]
        public static readonly Property<bool> IsFinishCrossProperty = P<BaseAsn>.Register<bool>(e => e.IsFinishCross);
        /// <summary>
        /// Stored independently of ShippingOrderNos. Nothing here derives completion from the order
        /// numbers.
        /// </summary>
        public bool IsFinishCross
        {
            get => GetProperty(IsFinishCrossProperty);
            set => SetProperty(IsFinishCrossProperty, value);
        }
        #endregion

        #region 线边退收货
        /// <summary>
        /// 是否原发料单退库
        /// </summary>
        [Label("原发料单退料")]
        public static readonly Property<bool> IsSourceReturnProperty = P<BaseAsn>.Register<bool>(e => e.IsSourceReturn);
        /// <summary>
        /// IsSourceReturn and IsReceiveNg are two independent booleans. This class enforces no
        /// combination between them.
        /// </summary>
        public bool IsSourceReturn
        {
            get => GetProperty(IsSourceReturnProperty);
            set => SetProperty(IsSourceReturnProperty, value);
        }

        /// <summary>
        /// 是否收不合格品
        /// </summary>
        [Label("收货到不合格")]
        public static readonly Property<bool> IsReceiveNgProperty = P<BaseAsn>.Register<bool>(e => e.IsReceiveNg);
        public bool IsReceiveNg
        {
            get => GetProperty(IsReceiveNgProperty);
            set => SetProperty(IsReceiveNgProperty, value);
        }
        #endregion

        #region 收货关闭描述

        /// <summary>
        /// 关闭(强制完成)人
        /// </summary>
        [Label("关闭人")]
        public static readonly IRefIdProperty CloseByIdProperty = P<BaseAsn>.RegisterRefId<double>(e => e.CloseById, ReferenceType.Required);
        public static readonly RefEntityProperty<Employee> CloseByProperty = P<BaseAsn>.RegisterRef<Employee>(e => e.CloseBy, CloseByIdProperty);
        /// <summary>
        /// CloseById and CloseTime together record a forced close. Like the release fields, they
        /// are separate properties that the caller has to set together.
        /// </summary>
        public double? CloseById
        {
            get => GetRefNullableId(CloseByIdProperty);
            set => SetRefNullableId(CloseByIdProperty, value);
        }
        public Employee CloseBy
        {
            get => GetRefEntity(CloseByProperty);
            set => SetRefEntity(CloseByProperty, value);
        }

        /// <summary>
        /// 关闭(强制完成)时间
        /// </summary>
        [Label("关闭时间")]
        public static readonly Property<DateTime?> CloseTimeProperty = P<BaseAsn>.Register<DateTime?>(e => e.CloseTime);
        /// <summary>
        /// Nullable, so a notice that has not been closed can carry null here.
        /// </summary>
        public DateTime? CloseTime
        {
            get => GetProperty(CloseTimeProperty);
            set => SetProperty(CloseTimeProperty, value);
        }
        #endregion

        #region 与Mes集成
        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<BaseAsn>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.Required);
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<BaseAsn>.RegisterRef<WorkOrder>(e => e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// Work order link. ProdOrderNo, LineNo and WorkOrderNo below are views whose paths start
        /// from WorkOrder.
        /// </summary>
        public double? WorkOrderId
        {
            get => GetRefId(WorkOrderIdProperty);
            set => SetRefId(WorkOrderIdProperty, value);
        }
        public WorkOrder WorkOrder
        {
            get => GetRefEntity(WorkOrderProperty);
            set => SetRefEntity(WorkOrderProperty, value);
        }

        #endregion

        #region 门户同步时间
        /// <summary>
        /// 同步门户时间
        /// </summary>
        [Label("门户同步时间")]
        public static readonly Property<DateTime?> PortalSyncTimeProperty = P<BaseAsn>.Register<DateTime?>(e => e.PortalSyncTime);
        /// <summary>
        /// Nullable time for portal synchronisation. It is a stored value, not a view, and only
        /// changes when assigned.
        /// </summary>
        public DateTime? PortalSyncTime
        {
            get => GetProperty(PortalSyncTimeProperty);
            set => SetProperty(PortalSyncTimeProperty, value);
        }
        #endregion

        #endregion

        #region 冗余事务字段

        #region 单据小类字段

        /// <summary>
        /// 单据小类名称
        /// </summary>
        [Label("单据小类名称")]
        public static readonly Property<string> TransactionNameProperty = P<BaseAsn>.RegisterView<string>(e => e.TransactionName, p => p.Transaction.Name);
        /// <summary>
        /// Registered with RegisterView on the path Transaction.Name. Unlike most views here, it
        /// also has a setter forwarding to SetProperty, while its sibling TransactionCode is
        /// getter-only.
        /// </summary>
        public string TransactionName
        {
            get => GetProperty(TransactionNameProperty);
            set => SetProperty(TransactionNameProperty, value);
        }

        /// <summary>
        /// 单据小类编码
        /// </summary>
        [Label("单据小类编码")]
        public static readonly Property<string> TransactionCodeProperty = P<BaseAsn>.RegisterView<string>(e => e.TransactionCode, p => p.Transaction.Code);
        /// <summary>
        /// No setter. The value is defined by the Transaction.Code path in the registration, so it
        /// depends on which transaction TransactionId references.
        /// </summary>
        public string TransactionCode
        {
            get => GetProperty(TransactionCodeProperty);
        }


        #endregion

        #region 客户字段
        /// <summary>
        /// 客户实体编号
        /// </summary>
        [Label("客户编码")]
        public static readonly Property<string> CustomerCodeProperty = P<BaseAsn>.RegisterView<string>(e => e.CustomerCode, p => p.Customer.Code);
        /// <summary>
        /// The path reads Customer.Code, so it reflects the Customer link and not Shipper, even
        /// though both reference customer records.
        /// </summary>
        public string CustomerCode
        {
            get => GetProperty(CustomerCodeProperty);
        }

        /// <summary>
        /// 客户实体名字
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<BaseAsn>.RegisterView<string>(e => e.CustomerName, p => p.Customer.Name);
        public string CustomerName
        {
            get => GetProperty(CustomerNameProperty);
        }
        #endregion

        #region 部门字段
        /// <summary>
        /// 部门实体编号
        /// </summary>
        [Label("部门编码")]
        public static readonly Property<string> EnterpriseCodeProperty = P<BaseAsn>.RegisterView<string>(e => e.EnterpriseCode, p => p.Enterprise.Code);
        /// <summary>
        /// Getter-only view on Enterprise.Code. EnterpriseName below takes Name from the same
        /// reference.
        /// </summary>
        public string EnterpriseCode
        {
            get => GetProperty(EnterpriseCodeProperty);
        }

        /// <summary>
        /// 部门实体名字
        /// </summary>
        [Label("部门名称")]
        public static readonly Property<string> EnterpriseNameProperty = P<BaseAsn>.RegisterView<string>(e => e.EnterpriseName, p => p.Enterprise.Name);
        public string EnterpriseName
        {
            get => GetProperty(EnterpriseNameProperty);
        }

        #endregion

        #region 供应商字段

        /// <summary>
        /// 供应商编号
        /// </summary>
        [Label("供应商")]
        public static readonly Property<string> SupplierCodeProperty = P<BaseAsn>.RegisterView<string>(e => e.SupplierCode, p => p.Supplier.Code);
        /// <summary>
        /// Getter-only view on Supplier.Code. SupplierName below reads Name through the same link.
        /// </summary>
        public string SupplierCode
        {
            get => GetProperty(SupplierCodeProperty);
        }

        /// <summary>
        /// 供应商名字
        /// </summary>
        [Label("供应商名称")]
        public static readonly Property<string> SupplierNameProperty = P<BaseAsn>.RegisterView<string>(e => e.SupplierName, p => p.Supplier.Name);
        public string SupplierName
        {
            get => GetProperty(SupplierNameProperty);
        }
        #endregion

        #region 收货仓库相关描述
        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("收货仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<BaseAsn>.RegisterView<string>(e => e.WarehouseCode, p => p.Warehouse.Code);
        /// <summary>
        /// Like TransactionName, this view has a setter besides its Warehouse.Code path.
        /// WarehouseName below is getter-only.
        /// </summary>
        public string WarehouseCode
        {
            get => GetProperty(WarehouseCodeProperty);
            set => SetProperty(WarehouseCodeProperty, value);
        }

        /// <summary>
        /// 仓库名称
        /// </summary>
        [Label("收货仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<BaseAsn>.RegisterView<string>(e => e.WarehouseName, p => p.Warehouse.Name);
        public string WarehouseName
        {
            get => GetProperty(WarehouseNameProperty);
        }
        #endregion

        #region 人相关描述
        /// <summary>
        /// 释放人编码
        /// </summary>
        [Label("释放人编码")]
        public static readonly Property<string> ReleaserCodeProperty = P<BaseAsn>.RegisterView<string>(e => e.ReleaserCode, p => p.Releaser.Code);
        /// <summary>
        /// Only the releaser's code is projected. No name view is declared through Releaser.
        /// </summary>
        public string ReleaserCode
        {
            get => GetProperty(ReleaserCodeProperty);
        }

        #endregion
        #region 工单相关描述
        /// <summary>
        /// 生产订单
        /// </summary>
        [Label("生产订单")]
        public static readonly Property<string> ProdOrderNoProperty = P<BaseAsn>.RegisterView<string>(e => e.ProdOrderNo, p => p.WorkOrder.ErpWorkOrderNo);
        /// <summary>
        /// Reads ErpWorkOrderNo from the linked work order. LineNo below takes ErpWorkOrderLineNo
        /// from the same work order, and WorkOrderNo takes the work order's own No.
        /// </summary>
        public string ProdOrderNo
        {
            get => GetProperty(ProdOrderNoProperty);
        }

        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<BaseAsn>.RegisterView<string>(e => e.LineNo, p => p.WorkOrder.ErpWorkOrderLineNo);
        public string LineNo
        {
            get => GetProperty(LineNoProperty);
        }

        /// <summary>
        /// 工单号
        /// </summary>
        [Label("生产订单")]
        public static readonly Property<string> WorkOrderNoProperty = P<BaseAsn>.RegisterView<string>(e => e.WorkOrderNo, p => p.WorkOrder.No);
        public string WorkOrderNo
        {
            get => GetProperty(WorkOrderNoProperty);
        }
        #endregion
        #region 目标委外订单相关字段
        /// <summary>
        /// 目标采购订单
        /// </summary>
        [Label("目标采购订单")]
        public static readonly Property<string> PoFullNoProperty = P<BaseAsn>.RegisterView<string>(e => e.PoFullNo, p => p.OutSourceItemBill.PoFullNo);
        /// <summary>
        /// The target-side views PoFullNo, OutSourceItemBillNo and the three OutSourceReturn fields
        /// all start from OutSourceItemBill, the target reference, not from SourceOSItemBill.
        /// </summary>
        public string PoFullNo
        {
            get => GetProperty(PoFullNoProperty);
        }

        /// <summary>
        /// 目标委外用料清单号
        /// </summary>
        [Label("目标委外用料清单")]
        public static readonly Property<string> OutSourceItemBillNoProperty = P<BaseAsn>.RegisterView<string>(e => e.OutSourceItemBillNo, p => p.OutSourceItemBill.No);
        public string OutSourceItemBillNo
        {
            get => GetProperty(OutSourceItemBillNoProperty);
        }

        /// <summary>
        /// 目标委外产品编码
        /// </summary>
        [Label("目标委外产品")]
        public static readonly Property<string> OutSourceReturnItemCodeProperty = P<BaseAsn>.RegisterView<string>(e => e.OutSourceReturnItemCode, p => p.OutSourceItemBill.Item.Code);
        /// <summary>
        /// A two-hop path, OutSourceItemBill.Item.Code, so it depends both on the bill reference
        /// and on the item that the bill points to. The name and specification views below use the
        /// same two hops.
        /// </summary>
        public string OutSourceReturnItemCode
        {
            get => GetProperty(OutSourceReturnItemCodeProperty);
        }

        /// <summary>
        /// 目标委外产品名称
        /// </summary>
        [Label("目标产品名称")]
        public static readonly Property<string> OutSourceReturnItemNameProperty = P<BaseAsn>.RegisterView<string>(e => e.OutSourceReturnItemName, p => p.OutSourceItemBill.Item.Name);
        public string OutSourceReturnItemName
        {
            get => GetProperty(OutSourceReturnItemNameProperty);
        }

        /// <summary>
        /// 目标委外产品规格型号
        /// </summary>
        [Label("目标产品规格型号")]
        public static readonly Property<string> OutSourceReturnSpecificationModelProperty = P<BaseAsn>.RegisterView<string>(e => e.OutSourceReturnSpecificationModel, p => p.OutSourceItemBill.Item.SpecificationModel);
        public string OutSourceReturnSpecificationModel
        {
            get => GetProperty(OutSourceReturnSpecificationModelProperty);
        }
        #endregion
        #region 源委外订单相关字段
        /// <summary>
        /// 源委外订单段号
        /// </summary>
        [Label("源委外订单")]
        public static readonly Property<string> SourceBillFullNoProperty = P<BaseAsn>.RegisterView<string>(e => e.SourceBillFullNo, p => p.SourceOSItemBill.BillFullNo);
        /// <summary>
        /// The source views read through SourceOSItemBill, a second reference of the same
        /// OutSourceItemBill type. BillFullNo is projected only on this source side. The target
        /// side keeps OSBillFullNo as stored text instead.
        /// </summary>
        public string SourceBillFullNo
        {
            get => GetProperty(SourceBillFullNoProperty);
        }
        /// <summary>
        /// 源采购订单
        /// </summary>
        [Label("源采购订单")]
        public static readonly Property<string> SourcePoFullNoProperty = P<BaseAsn>.RegisterView<string>(e => e.SourcePoFullNo, p => p.SourceOSItemBill.PoFullNo);
        public string SourcePoFullNo
        {
            get => GetProperty(SourcePoFullNoProperty);
        }
        #endregion

        #endregion

        #region 退料原因
        /// <summary>
        /// 退料原因
        /// </summary>
        [Label("退料原因")]
        public static readonly Property<string> ReasonProperty = P<BaseAsn>.Register<string>(e => e.Reason);
        /// <summary>
        /// Stored string with no MaxLength, registered under the property name Reason.
        /// </summary>
        public string Reason
        {
            get => GetProperty(ReasonProperty);
            set => SetProperty(ReasonProperty, value);
        }
        #endregion

        #region 调整库存
        /// <summary>
        /// 是否需要调整库存
        /// </summary>
        [Label("是否需要调整库存")]
        public static readonly Property<bool> IsAdjustProperty = P<BaseAsn>.Register<bool>(e => e.IsAdjust);
        /// <summary>
        /// Plain stored flag. Nothing in this class reads it or changes other fields when it is
        /// set.
        /// </summary>
        public bool IsAdjust
        {
            get => GetProperty(IsAdjustProperty);
            set => SetProperty(IsAdjustProperty, value);
        }
        #endregion

        #region ERP字段
        /// <summary>
        /// ERP创建人
        /// </summary>
        [Label("ERP创建人")]
        public static readonly Property<string> FCreatorFNameProperty = P<BaseAsn>.Register<string>(e => e.FCreatorFName);
        /// <summary>
        /// FCreatorFName and FEvtatroPG are free-text strings with no MaxLength. They are stored as
        /// given, not looked up through any reference.
        /// </summary>
        public string FCreatorFName
        {
            get => GetProperty(FCreatorFNameProperty);
            set => SetProperty(FCreatorFNameProperty, value);
        }

        /// <summary>
        /// ERP品管
        /// </summary>
        [Label("ERP品管")]
        public static readonly Property<string> FEvtatroPGProperty = P<BaseAsn>.Register<string>(e => e.FEvtatroPG);
        public string FEvtatroPG
        {
            get => GetProperty(FEvtatroPGProperty);
            set => SetProperty(FEvtatroPGProperty, value);
        }
        #endregion

        #region 反下达
        /// <summary>
        /// 是否允许反下达
        /// </summary>
        [Label("是否允许反下达")]
        public static readonly Property<bool?> IsReverseProperty = P<BaseAsn>.Register<bool?>(e => e.IsReverse);
        /// <summary>
        /// Being a nullable bool, it has three states: true, false and null. Code testing it needs
        /// an explicit comparison such as == true, or GetValueOrDefault, rather than using it
        /// directly as a condition.
        /// </summary>
        public bool? IsReverse
        {
            get => GetProperty(IsReverseProperty);
            set => SetProperty(IsReverseProperty, value);
        }
         
        /// <summary>
        /// 反下达时间
        /// </summary>
        [Label("反下达时间")]
        public static readonly Property<DateTime?> ReverseDateProperty = P<BaseAsn>.Register<DateTime?>(e => e.ReverseDate);
        public DateTime? ReverseDate
        {
            get => GetProperty(ReverseDateProperty);
            set => SetProperty(ReverseDateProperty, value);
        }

        /// <summary>
        /// 反下达人
        /// </summary>
        [Label("反下达人")]
        public static readonly IRefIdProperty ReverserByIdProperty = P<BaseAsn>.RegisterRefId<double>(e => e.ReverserById, ReferenceType.Required);
        public static readonly RefEntityProperty<Employee> ReverserByProperty = P<BaseAsn>.RegisterRef<Employee>(e => e.ReverserBy, ReverserByIdProperty);
        /// <summary>
        /// The reverser link uses the nullable-id helpers. Together with IsReverse and ReverseDate
        /// it forms a group of separate properties, and no accessor here sets one from another.
        /// </summary>
        public double? ReverserById
        {
            get => GetRefNullableId(ReverserByIdProperty);
            set => SetRefNullableId(ReverserByIdProperty, value);
        }
        public Employee ReverserBy
        {
            get => GetRefEntity(ReverserByProperty);
            set => SetRefEntity(ReverserByProperty, value);
        }

        #endregion

        #region 报告单扩展
        /// <summary>
        /// 采购收货单号（单独新增）
        /// </summary>
        [Label("ERP单号-扩展")]
        public static readonly Property<string> ErpNoAttr1Property = P<BaseAsn>.Register<string>(e => e.ErpNoAttr1);
        /// <summary>
        /// Extra ERP number stored as text with no MaxLength. It has no relation to RequireNo or
        /// any reference.
        /// </summary>
        public string ErpNoAttr1
        {
            get => GetProperty(ErpNoAttr1Property);
            set => SetProperty(ErpNoAttr1Property, value);
        }

        /// <summary>
        /// 业务类型
        /// </summary>
        [Label("业务类型")]
        public static readonly Property<OutBusinessType?> OutBusinessTypeProperty = P<BaseAsn>.Register<OutBusinessType?>(e => e.OutBusinessType);
        /// <summary>
        /// Nullable enum, so a notice with no business type reads as null.
        /// </summary>
        public OutBusinessType? OutBusinessType
        {
            get => GetProperty(OutBusinessTypeProperty);
            set => SetProperty(OutBusinessTypeProperty, value);
        }

        /// <summary>
        /// 委外订单号
        /// </summary>
        [Label("目标委外订单")]
        public static readonly Property<string> OSBillFullNoProperty = P<BaseAsn>.Register<string>(e => e.OSBillFullNo);
        /// <summary>
        /// Stored text, not derived from OutSourceItemBill. It can therefore differ from the
        /// PoFullNo or OutSourceItemBillNo views read through that reference.
        /// </summary>
        public string OSBillFullNo
        {
            get => GetProperty(OSBillFullNoProperty);
            set => SetProperty(OSBillFullNoProperty, value);
        }

        /// <summary>
        /// 委外用料清单
        /// </summary>
        [Label("委外用料清单")]
        public static readonly IRefIdProperty OutSourceItemBillIdProperty = P<BaseAsn>.RegisterRefId<double>(e => e.OutSourceItemBillId, ReferenceType.Required);
        public static readonly RefEntityProperty<OutSourceItemBill> OutSourceItemBillProperty = P<BaseAsn>.RegisterRef<OutSourceItemBill>(e => e.OutSourceItemBill, OutSourceItemBillIdProperty);
        /// <summary>
        /// Target outsourcing bill link. Every target-side view, including the two-hop item paths,
        /// starts here.
        /// </summary>
        public double? OutSourceItemBillId
        {
            get => GetRefId(OutSourceItemBillIdProperty);
            set => SetRefId(OutSourceItemBillIdProperty, value);
        }
        public OutSourceItemBill OutSourceItemBill
        {
            get => GetRefEntity(OutSourceItemBillProperty);
            set => SetRefEntity(OutSourceItemBillProperty, value);
        }

        /// <summary>
        /// 源委外用料清单
        /// </summary>
        [Label("源委外用料清单")]
        public static readonly IRefIdProperty SourceOSItemBillIdProperty = P<BaseAsn>.RegisterRefId<double>(e => e.SourceOSItemBillId, ReferenceType.Required);
        public static readonly RefEntityProperty<OutSourceItemBill> SourceOSItemBillProperty = P<BaseAsn>.RegisterRef<OutSourceItemBill>(e => e.SourceOSItemBill, SourceOSItemBillIdProperty);
        /// <summary>
        /// Second link to the same entity type, held in its own id. It may reference the same bill
        /// as OutSourceItemBillId or a different one, and the source-side views follow this key
        /// only.
        /// </summary>
        public double? SourceOSItemBillId
        {
            get => GetRefId(SourceOSItemBillIdProperty);
            set => SetRefId(SourceOSItemBillIdProperty, value);
        }
        public OutSourceItemBill SourceOSItemBill
        {
            get => GetRefEntity(SourceOSItemBillProperty);
            set => SetRefEntity(SourceOSItemBillProperty, value);
        }


        /// <summary>
        /// 创建来源委外用料清单
        /// </summary>
        [Label("创建来源委外用料清单")]
        public static readonly Property<bool> IsCreateByOsiBillProperty = P<BaseAsn>.Register<bool>(e => e.IsCreateByOsiBill);
        /// <summary>
        /// Stored flag. It is not computed from SourceOSItemBillId or OutSourceItemBillId.
        /// </summary>
        public bool IsCreateByOsiBill
        {
            get => GetProperty(IsCreateByOsiBillProperty);
            set => SetProperty(IsCreateByOsiBillProperty, value);
        }

        /// <summary>
        /// 过账库存组织
        /// </summary>
        [Label("过账库存组织")]
        public static readonly Property<string> PostingInvOrgProperty = P<BaseAsn>.Register(e => e.PostingInvOrg);
        /// <summary>
        /// Register is called without an explicit type argument. The string type is inferred from
        /// the lambda, giving the same Property&lt;string&gt; as the explicit registrations
        /// elsewhere.
        /// </summary>
        public string PostingInvOrg
        {
            get => GetProperty(PostingInvOrgProperty);
            set => SetProperty(PostingInvOrgProperty, value);
        }
        #endregion
    }
}
