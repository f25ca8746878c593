/*
 * Defines the detail-line entity for production-return receipts (RetAsnDetail), a child of RetAsn
 * that extends BaseAsnDetail with return-specific fields. Each value is kept in a property
 * registered through P<RetAsnDetail> and read or written via GetProperty/SetProperty, so the
 * static Property fields and the CLR properties must stay paired one to one. The AsnId/Asn pair
 * links the line to its parent header. The many read-only view properties follow lambda paths,
 * mostly through Asn and some through inherited references, so they cannot be set on the line. The
 * constructor gives every input-type flag the value NotEnabled before any caller assigns its own.
 */
namespace CYVIVO.WMS.Receipt
{
    using System;
    using CYVIVO.Core.Enums;
    using CYVIVO.Domain;
    using CYVIVO.ObjectModel;

    /// <summary>
    /// 收货单明细（生产退料）实体
    /// </summary>
    [Serializable]
    [ObjectModel.Label("收货明细（生产退料）")]
    [DisplayMember(nameof(LineNo))]
    [ChildEntity]
    public class RetAsnDetail : BaseAsnDetail
    {
        #region 属性

        /// <summary>
        ///   ASN标签来源类型
        /// </summary>
        public const string LabelSourceType = "ASN";

        /// <summary>
        /// 构造函数，初始化日期及批次属性的输入方式
        /// </summary>
        public RetAsnDetail()
        {
            // All eleven InputType? flags are set here: the three date and batch flags plus
            // IsBatchArr05 through IsBatchArr12. A new line therefore starts with each one at
            // NotEnabled rather than unset. Add any new flag of this kind here as well, or it will
            // start unset while the rest start at NotEnabled.
            IsProductDate = InputType.NotEnabled;
            IsInvalidDate = InputType.NotEnabled;
            IsProductBatch = InputType.NotEnabled;
            IsBatchArr05 = InputType.NotEnabled;
            IsBatchArr06 = InputType.NotEnabled;
            IsBatchArr07 = InputType.NotEnabled;
            IsBatchArr08 = InputType.NotEnabled;
            IsBatchArr09 = InputType.NotEnabled;
            IsBatchArr10 = InputType.NotEnabled;
            IsBatchArr11 = InputType.NotEnabled;
            IsBatchArr12 = InputType.NotEnabled;
        }

        /// <summary>
        ///     父ID
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty = P<RetAsnDetail>.RegisterRefId(e => e.AsnId, ReferenceType.Parent);
        /// <summary>
        /// Registered with ReferenceType.Parent, so this id ties the line to its owning RetAsn. The
        /// getter casts the stored reference id to double, and the setter stores it through
        /// SetRefId and not SetProperty.
        /// </summary>
        public double AsnId { get => (double)GetRefId(AsnIdProperty); set => SetRefId(AsnIdProperty, value); }

        /// <summary>
        ///     父引用
        /// </summary>
        public static readonly RefEntityProperty<RetAsn> AsnProperty = P<RetAsnDetail>.RegisterRef(e => e.Asn, AsnIdProperty);
        /// <summary>
        /// AsnProperty is registered against AsnIdProperty, so this entity reference and AsnId are
        /// two views of one link. Every view path below that starts with Asn goes through it.
        /// </summary>
        public RetAsn Asn { get => GetRefEntity(AsnProperty); set => SetRefEntity(AsnProperty, value); }

        #region 基础信息

        /// <summary>
        /// 收货库位
        /// </summary>
        public static readonly Property<string> ReceiveStorageLocationNameProperty = P<RetAsnDetail>.Register(e => e.ReceiveStorageLocationName);
        /// <summary>
        /// A stored string, separate from the inherited ReceiveStorageLocation reference behind
        /// ReceiveStorageLocationIsTemporary. Nothing in this class keeps the two in step.
        /// </summary>
        public string ReceiveStorageLocationName { get => GetProperty(ReceiveStorageLocationNameProperty); set => SetProperty(ReceiveStorageLocationNameProperty, value); }

        /// <summary>
        /// 送货单物料
        /// </summary>
        public static readonly Property<string> AsnDetailItemCodeProperty = P<RetAsnDetail>.Register(e => e.AsnDetailItemCode);
        /// <summary>
        /// Stored as a plain string on the line, not as a reference or a view, so it holds whatever
        /// value a caller writes.
        /// </summary>
        public string AsnDetailItemCode { get => GetProperty(AsnDetailItemCodeProperty); set => SetProperty(AsnDetailItemCodeProperty, value); }

        /// <summary>
        /// 包装规则
        /// </summary>
        public static readonly Property<string> ItemPackageRuleNameProperty = P<RetAsnDetail>.Register(e => e.ItemPackageRuleName);
        public string ItemPackageRuleName { get => GetProperty(ItemPackageRuleNameProperty); set => SetProperty(ItemPackageRuleNameProperty, value); }

        /// <summary>
        /// 物料条码规则
        /// </summary>
        public static readonly Property<string> ItemPackageRuleDetailNameProperty = P<RetAsnDetail>.Register(e => e.ItemPackageRuleDetailName);
        public string ItemPackageRuleDetailName { get => GetProperty(ItemPackageRuleDetailNameProperty); set => SetProperty(ItemPackageRuleDetailNameProperty, value); }

        /// <summary>
        /// 预期数量 (扩展字段)
        /// <para>作用：用于记录非标准（QAD编码）单位下的值</para>
        /// </summary>
        public static readonly Property<string> ExpectQtyExtProperty = P<RetAsnDetail>.Register(e => e.ExpectQtyExt);
        /// <summary>
        /// The value is a string, not a decimal, so arithmetic or comparison with the numeric
        /// quantities first needs parsing.
        /// </summary>
        public string ExpectQtyExt { get => GetProperty(ExpectQtyExtProperty); set => SetProperty(ExpectQtyExtProperty, value); }

        /// <summary>
        /// 实际数量 (扩展字段)
        /// <para>作用：用于记录非标准（QAD编码）单位下的值</para>
        /// </summary>
        public static readonly Property<string> ActualQtyExtProperty = P<RetAsnDetail>.Register(e => e.ActualQtyExt);
        /// <summary>
        /// Like ExpectQtyExt this is a string, so it is not checked against any numeric quantity on
        /// the line.
        /// </summary>
        public string ActualQtyExt { get => GetProperty(ActualQtyExtProperty); set => SetProperty(ActualQtyExtProperty, value); }

        /// <summary>
        /// 是否生产日期产品
        /// </summary>
        public static readonly Property<InputType?> IsProductDateProperty = P<RetAsnDetail>.Register(e => e.IsProductDate);
        /// <summary>
        /// Nullable, so callers can see three states: null, NotEnabled as set by the constructor,
        /// or any other InputType value assigned later.
        /// </summary>
        public InputType? IsProductDate
        {
            get => GetProperty(IsProductDateProperty);
            set => SetProperty(IsProductDateProperty, value);
        }

        /// <summary>
        /// 是否失效日期产品
        /// </summary>
        public static readonly Property<InputType?> IsInvalidDateProperty = P<RetAsnDetail>.Register(e => e.IsInvalidDate);
        /// <summary>
        /// Same pattern as IsProductDate, and it also starts at NotEnabled from the constructor.
        /// </summary>
        public InputType? IsInvalidDate
        {
            get => GetProperty(IsInvalidDateProperty);
            set => SetProperty(IsInvalidDateProperty, value);
        }

        /// <summary>
        /// 是否生产批次产品
        /// </summary>
        public static readonly Property<InputType?> IsProductBatchProperty = P<RetAsnDetail>.Register(e => e.IsProductBatch);
        public InputType? IsProductBatch
        {
            get => GetProperty(IsProductBatchProperty);
            set => SetProperty(IsProductBatchProperty, value);
        }

        /// <summary>
        /// 批次属性0--5
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr05Property = P<RetAsnDetail>.Register(e => e.IsBatchArr05);
        /// <summary>
        /// IsBatchArr05 through IsBatchArr12 share this pattern: each is an InputType? property
        /// with its own registered field, and the constructor sets each to NotEnabled.
        /// </summary>
        public InputType? IsBatchArr05 { get => GetProperty(IsBatchArr05Property); set => SetProperty(IsBatchArr05Property, value); }

        /// <summary>
        /// B库存状态码 
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr06Property = P<RetAsnDetail>.Register(e => e.IsBatchArr06);
        /// <summary>
        /// Although its summary describes a status code, the type is InputType? like the other
        /// IsBatchArr flags, and it starts at NotEnabled.
        /// </summary>
        public InputType? IsBatchArr06 { get => GetProperty(IsBatchArr06Property); set => SetProperty(IsBatchArr06Property, value); }

        /// <summary>
        /// 批次属性0--7
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr07Property = P<RetAsnDetail>.Register(e => e.IsBatchArr07);
        public InputType? IsBatchArr07 { get => GetProperty(IsBatchArr07Property); set => SetProperty(IsBatchArr07Property, value); }

        /// <summary>
        /// 批次属性0--8
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr08Property = P<RetAsnDetail>.Register(e => e.IsBatchArr08);
        public InputType? IsBatchArr08 { get => GetProperty(IsBatchArr08Property); set => SetProperty(IsBatchArr08Property, value); }

        /// <summary>
        /// 批次属性0--9
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr09Property = P<RetAsnDetail>.Register(e => e.IsBatchArr09);
        public InputType? IsBatchArr09 { get => GetProperty(IsBatchArr09Property); set => SetProperty(IsBatchArr09Property, value); }

        /// <summary>
        /// 批次属性0--10
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr10Property = P<RetAsnDetail>.Register(e => e.IsBatchArr10);
        public InputType? IsBatchArr10 { get => GetProperty(IsBatchArr10Property); set => SetProperty(IsBatchArr10Property, value); }

        /// <summary>
        /// 批次属性0--11
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr11Property = P<RetAsnDetail>.Register(e => e.IsBatchArr11);
        public InputType? IsBatchArr11 { get => GetProperty(IsBatchArr11Property); set => SetProperty(IsBatchArr11Property, value); }

        /// <summary>
        /// 批次属性0--12
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr12Property = P<RetAsnDetail>.Register(e => e.IsBatchArr12);
        public InputType? IsBatchArr12 { get => GetProperty(IsBatchArr12Property); set => SetProperty(IsBatchArr12Property, value); }

        /// <summary>
        /// 保质期
        /// </summary>
        public static readonly Property<decimal?> ShelfLifeProperty = P<RetAsnDetail>.Register(e => e.ShelfLife);
        /// <summary>
        /// A nullable decimal, so null means no shelf life was given, as distinct from 0.
        /// </summary>
        public decimal? ShelfLife
        {
            get => GetProperty(ShelfLifeProperty);
            set => SetProperty(ShelfLifeProperty, value);
        }

        /// <summary>
        /// 采购单未收数量
        /// </summary>
        [Label("采购单未收数量")]
        public static readonly Property<decimal> NotRecQtyProperty = P<RetAsnDetail>.Register(e => e.NotRecQty);
        /// <summary>
        /// Non-nullable decimal, so the line never reports null here. Zero and "not filled" cannot
        /// be told apart.
        /// </summary>
        public decimal NotRecQty
        {
            get => GetProperty(NotRecQtyProperty);
            set => SetProperty(NotRecQtyProperty, value);
        }

        /// <summary>
        /// 未建单未收数量
        /// </summary>
        [Label("未建单未收数量")]
        public static readonly Property<decimal> UnbuiltQtyProperty = P<RetAsnDetail>.Register(e => e.UnbuiltQty);
        /// <summary>
        /// Also a non-nullable decimal, with the same zero-versus-unset limit as NotRecQty.
        /// </summary>
        public decimal UnbuiltQty
        {
            get => GetProperty(UnbuiltQtyProperty);
            set => SetProperty(UnbuiltQtyProperty, value);
        }

        /// <summary>
        /// 是否已经更新预期数量
        /// </summary>
        public static readonly Property<bool> HasIsUpExpectProperty = P<RetAsnDetail>.Register(e => e.HasIsUpExpect);
        /// <summary>
        /// A plain bool flag stored on the line. Nothing in this class reads or changes it, so any
        /// meaning it carries comes from the code that sets it.
        /// </summary>
        public bool HasIsUpExpect
        {
            get => GetProperty(HasIsUpExpectProperty);
            set => SetProperty(HasIsUpExpectProperty, value);
        }

        #region 参照

        /// <summary>
        /// 是否批次产品
        /// </summary>
        public static readonly Property<bool> IsBatchProperty = P<RetAsnDetail>.Register(e => e.IsBatch);
        /// <summary>
        /// A stored bool, with no link in this class to IsProductBatch or the IsBatchArr flags.
        /// </summary>
        public bool IsBatch { get => GetProperty(IsBatchProperty); set => SetProperty(IsBatchProperty, value); }

        #endregion

        #endregion

        #region 父级视图（ASN）

        /// <summary>
        /// ASN单头送货单号
        /// </summary>
        [Label("送货单号")]
        public static readonly Property<string> AsnNoProperty =
            P<RetAsnDetail>.RegisterView(e => e.AsnNo, p => p.Asn.No);
        /// <summary>
        /// The header's No, read through the Asn reference. The property has no setter, so a number
        /// can only be changed on the parent RetAsn.
        /// </summary>
        public string AsnNo => GetProperty(AsnNoProperty);

        /// <summary>
        /// ASN单头备货进度
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState?> AsnPrepareStateProperty =
            P<RetAsnDetail>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);
        /// <summary>
        /// The parent's PrepareState, kept nullable, so a header with no state shows null on the
        /// line.
        /// </summary>
        public GoodsPrepareState? AsnPrepareState => GetProperty(AsnPrepareStateProperty);

        #endregion

        #region 父级视图（ASN对应包装规则）

        /// <summary>
        /// 包装规则编码
        /// </summary>
        [Label("包装规则")]
        public static readonly Property<string> ItemPackageRuleCodeProperty =
            P<RetAsnDetail>.RegisterView(e => e.ItemPackageRuleCode, p => p.ItemPackageRule.Code);
        public string ItemPackageRuleCode => GetProperty(ItemPackageRuleCodeProperty);

        #endregion

        #region 父级视图（ASN对应事务）

        /// <summary>
        /// 单据大类
        /// </summary>
        [Label("单据大类")]
        public static readonly Property<OrderType> AsnOrderTypeProperty =
            P<RetAsnDetail>.RegisterView(e => e.AsnOrderType, p => p.Asn.OrderType);
        /// <summary>
        /// Non-nullable OrderType taken from the header, so the line cannot hold a different order
        /// type from its parent.
        /// </summary>
        public OrderType AsnOrderType => GetProperty(AsnOrderTypeProperty);

        /// <summary>
        /// 启用送货明细
        /// </summary>
        [Label("启用送货明细")]
        public static readonly Property<bool> IsEnableDeliveryProperty =
            P<RetAsnDetail>.RegisterView(e => e.IsEnableDelivery, p => p.Asn.IsEnableDelivery);
        /// <summary>
        /// Read-only copy of the header's IsEnableDelivery setting, seen from the line.
        /// </summary>
        public bool IsEnableDelivery => GetProperty(IsEnableDeliveryProperty);

        /// <summary>
        /// 单据小类
        /// </summary>
        [Label("单据小类")]
        public static readonly Property<string> AsnTransactionNameProperty =
            P<RetAsnDetail>.RegisterView(e => e.AsnTransactionName, p => p.Asn.Transaction.Name);
        /// <summary>
        /// A two-step path, Asn then Transaction then Name. The value depends on both the parent
        /// and that parent's transaction.
        /// </summary>
        public string AsnTransactionName => GetProperty(AsnTransactionNameProperty);

        /// <summary>
        /// 单据小类编码
        /// </summary>
        [Label("单据小类编码")]
        public static readonly Property<string> TransactionCodeProperty =
            P<RetAsnDetail>.RegisterView(e => e.TransactionCode, p => p.Asn.Transaction.Code);
        /// <summary>
        /// Same two-step path as AsnTransactionName but ending at Code.
        /// </summary>
        public string TransactionCode => GetProperty(TransactionCodeProperty);

        #endregion

        #region 父级视图（ASN对应供应商）

        /// <summary>
        /// 仓库Id
        /// </summary>
        public static readonly Property<double> AsnWarehouseIdProperty =
            P<RetAsnDetail>.RegisterView(e => e.AsnWarehouseId, p => p.Asn.WarehouseId);
        /// <summary>
        /// Non-nullable double from the header's WarehouseId, so every line reports a warehouse id
        /// through its parent.
        /// </summary>
        public double AsnWarehouseId => GetProperty(AsnWarehouseIdProperty);

        /// <summary>
        /// 供应商Id
        /// </summary>
        public static readonly Property<double?> AsnSupplierIdProperty =
            P<RetAsnDetail>.RegisterView(e => e.AsnSupplierId, p => p.Asn.SupplierId);
        /// <summary>
        /// Nullable, unlike AsnWarehouseId, so a header with no supplier gives null here.
        /// </summary>
        public double? AsnSupplierId => GetProperty(AsnSupplierIdProperty);
        
        /// <summary>
        /// 供应商名称
        /// </summary>
        [Label("供应商名称")]
        public static readonly Property<string> AsnSupplierNameProperty =
            P<RetAsnDetail>.RegisterView(e => e.AsnSupplierName, p => p.Asn.Supplier.Name);
        /// <summary>
        /// Goes through Asn and then Supplier. When AsnSupplierId is null there is no supplier at
        /// the end of this path to supply a name.
        /// </summary>
        public string AsnSupplierName => GetProperty(AsnSupplierNameProperty);

        #endregion

        #region 父级视图（ASN对应仓库）

        /// <summary>
        /// 收货仓库
        /// </summary>
        [Label("收货仓库")]
        public static readonly Property<string> AsnWarehouseNameProperty =
            P<RetAsnDetail>.RegisterView(e => e.AsnWarehouseName, p => p.Asn.Warehouse.Name);
        public string AsnWarehouseName => GetProperty(AsnWarehouseNameProperty);

        #endregion

        #region 父级视图（ASN）

        /// <summary>
        /// 来源
        /// </summary>
        [Label("来源")]
        public static readonly Property<AsnSource> AsnSourceProperty =
            P<RetAsnDetail>.RegisterView(e => e.AsnSource, p => p.Asn.AsnSource);
        /// <summary>
        /// The header's AsnSource enum, exposed read-only on each line.
        /// </summary>
        public AsnSource AsnSource => GetProperty(AsnSourceProperty);

        #endregion

        #region 父级视图（ASN对应员工）

        /// <summary>
        /// 收货人
        /// </summary>
        [Label("收货人")]
        public static readonly Property<string> CollectByNameProperty =
            P<RetAsnDetail>.RegisterView(e => e.CollectByName, p => p.CollectBy.Name);
        /// <summary>
        /// Starts at the inherited CollectBy reference on the line itself, not at Asn, so each line
        /// can show its own receiver.
        /// </summary>
        public string CollectByName => GetProperty(CollectByNameProperty);

        #endregion

        /// <summary>
        /// 交货日期
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<DateTime?> DeliveryDateProperty =
            P<RetAsnDetail>.RegisterView(e => e.DeliveryDate, p => p.Asn.DeliveryDate);
        /// <summary>
        /// Nullable DateTime from the header, so lines of a header with no delivery date show null.
        /// </summary>
        public DateTime? DeliveryDate => GetProperty(DeliveryDateProperty);

        /// <summary>
        /// 收货暂存
        /// <para>通过收货库位变更而变化</para>
        /// </summary>
        [Label("收货暂存")]
        public static readonly Property<bool> ReceiveStorageLocationIsTemporaryProperty = P<RetAsnDetail>.RegisterView(
            e => e.ReceiveStorageLocationIsTemporary, p => p.ReceiveStorageLocation.IsTemporary);
        /// <summary>
        /// Follows the inherited ReceiveStorageLocation reference, so the flag reflects whichever
        /// location entity the line points at.
        /// </summary>
        public bool ReceiveStorageLocationIsTemporary => GetProperty(ReceiveStorageLocationIsTemporaryProperty);

        /// <summary>
        /// ASN单身的预期数量
        /// </summary>
        [Label("预期数量")]
        public static readonly Property<decimal> PtExpectQtyProperty = P<RetAsnDetail>.RegisterView(e => e.PtExpectQty, p => p.ExpectQty);
        /// <summary>
        /// A read-only mirror of the line's own inherited ExpectQty, not the header's. It cannot be
        /// written, so ExpectQty stays the only writable source.
        /// </summary>
        public decimal PtExpectQty => GetProperty(PtExpectQtyProperty);

        /// <summary>
        /// 预留单号
        /// </summary>
        [Label("预留单号")]
        public static readonly Property<string> ReserveNoProperty = P<RetAsnDetail>.Register(e => e.ReserveNo);
        /// <summary>
        /// Stored as a string, so reservation numbers keep any leading zeros or letters they carry.
        /// </summary>
        public string ReserveNo
        {
            get { return GetProperty(ReserveNoProperty); }
            set { SetProperty(ReserveNoProperty, value); }
        }

        /// <summary>
        /// 预留行号
        /// </summary>
        [Label("预留行号")]
        public static readonly Property<string> ReserveLineNoProperty = P<RetAsnDetail>.Register(e => e.ReserveLineNo);
        /// <summary>
        /// Also a string, even though it is a line number, so sorting on it is textual: "10" sorts
        /// before "9".
        /// </summary>
        public string ReserveLineNo
        {
            get { return GetProperty(ReserveLineNoProperty); }
            set { SetProperty(ReserveLineNoProperty, value); }
        }

        /// <summary>
        /// 分配Id
        /// </summary>
        [Label("分配Id")]
        public static readonly Property<string> AssignIdProperty = P<RetAsnDetail>.Register(e => e.AssignId);
        /// <summary>
        /// A string id, unlike the double AsnId, so it is not a reference to another entity here.
        /// </summary>
        public string AssignId
        {
            get { return GetProperty(AssignIdProperty); }
            set { SetProperty(AssignIdProperty, value); }
        }

        /// <summary>
        /// 是否非线上过账
        /// </summary>
        [Label("是否非线上过账")]
        public static readonly Property<bool?> IsUnPostingProperty = P<RetAsnDetail>.Register(e => e.IsUnPosting);
        /// <summary>
        /// A nullable bool, so it holds three states: null for not given, true, and false.
        /// </summary>
        public bool? IsUnPosting
        {
            get { return GetProperty(IsUnPostingProperty); }
            set { SetProperty(IsUnPostingProperty, value); }
        }

        #endregion
    }
}
