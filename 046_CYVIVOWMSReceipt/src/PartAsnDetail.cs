/*
 * Defines the receipt detail line for semi-finished goods as a child entity of PartAsn, built on a
 * managed-property framework. Each value lives in a static registered Property, and the instance
 * accessors read or write it through GetProperty and SetProperty. Three kinds of property appear:
 * the parent link (AsnId plus Asn, registered as a Parent reference), read-only view properties
 * pulled along a path such as Asn.No or Asn.Transaction.Code, and stored extension fields for
 * names, text quantities, capture flags and counters. The constructor seeds every
 * capture-requirement flag, and the static registrations depend on their textual order.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 收货明细单-半成品
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember(nameof(LineNo))]
    [Label("收货明细（半成品入库）")]
    public class PartAsnDetail : BaseAsnDetail
    {
        /// <summary>
        /// A new detail starts with all eleven nullable capture flags set to NotRequired, so code
        /// reading them right after construction sees a concrete InputType rather than relying on
        /// whatever the property registration would otherwise supply.
        /// </summary>
        public PartAsnDetail()
        {
            // Production date, invalid date and product batch come first. The eight IsBatchArr
            // flags, numbered 05 through 12, follow, matching the eight flags registered further
            // down.
            IsProductDate = InputType.NotRequired;
            IsInvalidDate = InputType.NotRequired;
            IsProductBatch = InputType.NotRequired;
            IsBatchArr05 = InputType.NotRequired;
            IsBatchArr06 = InputType.NotRequired;
            IsBatchArr07 = InputType.NotRequired;
            IsBatchArr08 = InputType.NotRequired;
            IsBatchArr09 = InputType.NotRequired;
            IsBatchArr10 = InputType.NotRequired;
            IsBatchArr11 = InputType.NotRequired;
            IsBatchArr12 = InputType.NotRequired;
        }

        /// <summary>
        /// 送货单
        /// </summary>
        public double AsnId
        {
            // The parent id is read through the reference-id channel of AsnIdProperty, not a plain
            // stored property. The result is cast to double, the same numeric type used for
            // AsnWarehouseId and AsnSupplierId.
            get { return (double)GetRefId(AsnIdProperty); }
            // Writing the id goes through SetRefId. Because AsnProperty is registered with
            // AsnIdProperty as its id, this is the same link that the Asn entity accessor reads.
            set { SetRefId(AsnIdProperty, value); }
        }

        #region 状态数据

        /// <summary>
        /// 送货单号
        /// </summary>
        [Label("送货单号")]
        public static readonly Property<String> AsnNoProperty = P<PartAsnDetail>.RegisterView(e => e.AsnNo, e => e.Asn.No);
        /// <summary>
        /// A read-only view: there is no setter, and the value is projected along e.Asn.No, so it
        /// reflects the parent header's number rather than anything stored on the detail.
        /// </summary>
        public string AsnNo { get { return GetProperty(AsnNoProperty); } }
        /// <summary>
        /// 备货进度
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState?> AsnPrepareStateProperty = P<PartAsnDetail>.RegisterView(e => e.AsnPrepareState, e => e.Asn.PrepareState);
        /// <summary>
        /// Nullable because the registration declares GoodsPrepareState?. Callers must handle a
        /// missing prepare state instead of assuming a default enum value.
        /// </summary>
        public GoodsPrepareState? AsnPrepareState { get { return GetProperty(AsnPrepareStateProperty); } }

        /// <summary>
        /// 包装规则
        /// </summary>
        [Label("包装规则")]
        public static readonly Property<string> ItemPackageRuleCodeProperty = P<PartAsnDetail>.RegisterView(e => e.ItemPackageRuleCode, e => e.ItemPackageRule.Code);
        /// <summary>
        /// This view follows this detail's own ItemPackageRule reference, not the parent, so it
        /// changes when the line's package rule changes.
        /// </summary>
        public string ItemPackageRuleCode { get { return GetProperty(ItemPackageRuleCodeProperty); } }

        /// <summary>
        /// 单据大类
        /// </summary>
        [Label("单据大类")]
        public static readonly Property<OrderType> AsnOrderTypeProperty = P<PartAsnDetail>.RegisterView(e => e.AsnOrderType, e => e.Asn.OrderType);
        /// <summary>
        /// Projected from the parent's OrderType. Unlike the prepare state, it is declared
        /// non-nullable.
        /// </summary>
        public OrderType AsnOrderType { get { return GetProperty(AsnOrderTypeProperty); } }
        /// <summary>
        /// 启用送货明细
        /// </summary>
        [Label("启用送货明细")]
        public static readonly Property<bool> IsEnableDeliveryProperty = P<PartAsnDetail>.RegisterView(e => e.IsEnableDelivery, e => e.Asn.IsEnableDelivery);
        /// <summary>
        /// Mirrors the parent's IsEnableDelivery flag, so every detail under the same PartAsn
        /// reports the same value.
        /// </summary>
        public bool IsEnableDelivery { get { return GetProperty(IsEnableDeliveryProperty); } }

        /// <summary>
        /// 单据小类
        /// </summary>
        [Label("单据小类")]
        public static readonly Property<string> AsnTransactionNameProperty = P<PartAsnDetail>.RegisterView(e => e.AsnTransactionName, e => e.Asn.Transaction.Name);
        /// <summary>
        /// This path goes two levels deep, Asn then Transaction then Name, so the value depends on
        /// both the parent header and its transaction reference.
        /// </summary>
        public string AsnTransactionName { get { return GetProperty(AsnTransactionNameProperty); } }
        /// <summary>
        /// 单据小类编码
        /// </summary>
        [Label("单据小类编码")]
        public static readonly Property<string> TransactionCodeProperty = P<PartAsnDetail>.RegisterView(e => e.TransactionCode, e => e.Asn.Transaction.Code);
        /// <summary>
        /// Same two-level path as AsnTransactionName, but it yields the Code.
        /// </summary>
        public string TransactionCode { get { return GetProperty(TransactionCodeProperty); } }

        /// <summary>
        /// 收货仓库
        /// </summary>
        public static readonly Property<double> AsnWarehouseIdProperty = P<PartAsnDetail>.RegisterView(e => e.AsnWarehouseId, e => e.Asn.WarehouseId);
        /// <summary>
        /// Warehouse id taken from the parent header. It is non-nullable here, while the supplier
        /// id below is double?.
        /// </summary>
        public double AsnWarehouseId { get { return GetProperty(AsnWarehouseIdProperty); } }
        /// <summary>
        /// 供应商
        /// </summary>
        public static readonly Property<double?> AsnSupplierIdProperty = P<PartAsnDetail>.RegisterView(e => e.AsnSupplierId, e => e.Asn.SupplierId);
        /// <summary>
        /// Nullable, matching the Property&lt;double?&gt; registration. A header without a supplier
        /// reads as null rather than zero.
        /// </summary>
        public double? AsnSupplierId { get { return GetProperty(AsnSupplierIdProperty); } }
        /// <summary>
        /// 供应商名称
        /// </summary>
        [Label("供应商名称")]
        public static readonly Property<String> AsnSupplierNameProperty = P<PartAsnDetail>.RegisterView(e => e.AsnSupplierName, e => e.Asn.Supplier.Name);
        /// <summary>
        /// Two-level path through Asn.Supplier, pairing the display name with AsnSupplierId above.
        /// </summary>
        public string AsnSupplierName { get { return GetProperty(AsnSupplierNameProperty); } }
        /// <summary>
        /// 收货仓库
        /// </summary>
        [Label("收货仓库")]
        public static readonly Property<String> AsnWarehouseNameProperty = P<PartAsnDetail>.RegisterView(e => e.AsnWarehouseName, e => e.Asn.Warehouse.Name);
        /// <summary>
        /// Two-level path through Asn.Warehouse. It is the display counterpart of AsnWarehouseId.
        /// </summary>
        public string AsnWarehouseName { get { return GetProperty(AsnWarehouseNameProperty); } }

        /// <summary>
        /// 来源
        /// </summary>
        [Label("来源")]
        public static readonly Property<AsnSource> AsnSourceProperty = P<PartAsnDetail>.RegisterView(e => e.AsnSource, e => e.Asn.AsnSource);
        /// <summary>
        /// The source value comes from the parent header's AsnSource, typed with the AsnSource
        /// enum.
        /// </summary>
        public AsnSource AsnSource { get { return GetProperty(AsnSourceProperty); } }
        /// <summary>
        /// 收货人
        /// </summary>
        [Label("收货人")]
        public static readonly Property<String> CollectByNameProperty = P<PartAsnDetail>.RegisterView(e => e.CollectByName, e => e.CollectBy.Name);
        /// <summary>
        /// Unlike most views here, this one follows the detail's own CollectBy reference and not
        /// the parent.
        /// </summary>
        public string CollectByName { get { return GetProperty(CollectByNameProperty); } }
        /// <summary>
        /// 交货日期
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<DateTime?> DeliveryDateProperty = P<PartAsnDetail>.RegisterView(e => e.DeliveryDate, e => e.Asn.DeliveryDate);
        /// <summary>
        /// Nullable DateTime projected from the header's DeliveryDate, so a header with no delivery
        /// date yields null here.
        /// </summary>
        public DateTime? DeliveryDate { get { return GetProperty(DeliveryDateProperty); } }
        /// <summary>
        /// 收货暂存
        /// </summary>
        [Label("收货暂存")]
        public static readonly Property<bool> ReceiveStorageLocationIsTemporaryProperty = P<PartAsnDetail>.RegisterView(e => e.ReceiveStorageLocationIsTemporary, e => e.ReceiveStorageLocation.IsTemporary);
        /// <summary>
        /// Follows the detail's own ReceiveStorageLocation reference and exposes its IsTemporary
        /// flag as a non-nullable bool.
        /// </summary>
        public bool ReceiveStorageLocationIsTemporary { get { return GetProperty(ReceiveStorageLocationIsTemporaryProperty); } }
        /// <summary>
        /// 预期数量
        /// </summary>
        [Label("预期数量")]
        public static readonly Property<decimal> PtExpectQtyProperty = P<PartAsnDetail>.RegisterView(e => e.PtExpectQty, e=>e.ExpectQty);
        /// <summary>
        /// Projects this detail's own ExpectQty under a second property, PtExpectQty, so both names
        /// read the same decimal value. It has no setter, so changes must go through ExpectQty.
        /// </summary>
        public decimal PtExpectQty { get { return GetProperty(PtExpectQtyProperty); } }
        #endregion

        /// <summary>
        /// 送货单
        /// </summary>
        public PartAsn Asn
        {
            // Returns the parent PartAsn through the reference registered in the FKey region,
            // whose id is AsnIdProperty.
            get { return GetRefEntity(AsnProperty); }
            // Assigns the parent entity through SetRefEntity on the same AsnProperty that the
            // getter reads.
            set { SetRefEntity(AsnProperty, value); }
        }

        /// <summary>
        /// 送货单
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty = P<PartAsnDetail>.RegisterRefId(e => e.AsnId, ReferenceType.Parent);
        /// <summary>
        /// 字段拓展1
        /// </summary>
        public static readonly Property<string> ReceiveStorageLocationNameProperty = P<PartAsnDetail>.Register(e => e.ReceiveStorageLocationName);
        /// <summary>
        /// 物料名称（冗余）
        /// </summary>
        public static readonly Property<string> AsnDetailItemCodeProperty = P<PartAsnDetail>.Register(e => e.AsnDetailItemCode);
        /// <summary>
        /// 字段拓展7
        /// </summary>
        public static readonly Property<string> ItemPackageRuleNameProperty = P<PartAsnDetail>.Register(e => e.ItemPackageRuleName);
        /// <summary>
        /// 字段拓展8
        /// </summary>
        public static readonly Property<string> ItemPackageRuleDetailNameProperty = P<PartAsnDetail>.Register(e => e.ItemPackageRuleDetailName);
        /// <summary>
        /// 字段拓展9
        /// </summary>
        public static readonly Property<string> ExpectQtyExtProperty = P<PartAsnDetail>.Register(e => e.ExpectQtyExt);
        /// <summary>
        /// 字段拓展10
        /// </summary>
        public static readonly Property<string> ActualQtyExtProperty = P<PartAsnDetail>.Register(e => e.ActualQtyExt);

        /// <summary>
        /// 是否生产日期
        /// </summary>
        public static readonly Property<InputType?> IsProductDateProperty = P<PartAsnDetail>.Register(e => e.IsProductDate);
        /// <summary>
        /// 是否失效日期
        /// </summary>
        public static readonly Property<InputType?> IsInvalidDateProperty = P<PartAsnDetail>.Register(e => e.IsInvalidDate);
        /// <summary>
        /// 是否批号
        /// </summary>
        public static readonly Property<InputType?> IsProductBatchProperty = P<PartAsnDetail>.Register(e => e.IsProductBatch);
        /// <summary>
        /// 外部批次1
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr05Property = P<PartAsnDetail>.Register(e => e.IsBatchArr05);
        /// <summary>
        /// 外部批次2
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr06Property = P<PartAsnDetail>.Register(e => e.IsBatchArr06);
        /// <summary>
        /// 外部批次3
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr07Property = P<PartAsnDetail>.Register(e => e.IsBatchArr07);
        /// <summary>
        /// 外部批次4
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr08Property = P<PartAsnDetail>.Register(e => e.IsBatchArr08);
        /// <summary>
        /// 外部批次5
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr09Property = P<PartAsnDetail>.Register(e => e.IsBatchArr09);
        /// <summary>
        /// 外部批次6
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr10Property = P<PartAsnDetail>.Register(e => e.IsBatchArr10);
        /// <summary>
        /// 外部批次7
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr11Property = P<PartAsnDetail>.Register(e => e.IsBatchArr11);
        /// <summary>
        /// 外部批次8
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr12Property = P<PartAsnDetail>.Register(e => e.IsBatchArr12);
        /// <summary>
        /// 保质期
        /// </summary>
        public static readonly Property<decimal?> ShelfLifeProperty = P<PartAsnDetail>.Register(e => e.ShelfLife);
        /// <summary>
        /// 采购单未收数量
        /// </summary>
        [Label("采购单未收数量")]
        public static readonly Property<Decimal> NotRecQtyProperty = P<PartAsnDetail>.Register(e => e.NotRecQty);
        /// <summary>
        /// 未建单未收数量
        /// </summary>
        [Label("未建单未收数量")]
        public static readonly Property<Decimal> UnbuiltQtyProperty = P<PartAsnDetail>.Register(e => e.UnbuiltQty);
        /// <summary>
        /// 是否已上传更新预期数量
        /// </summary>
        public static readonly Property<bool> HasIsUpExpectProperty = P<PartAsnDetail>.Register(e => e.HasIsUpExpect);

        /// <summary>
        /// 来数据已审核
        /// </summary>
        public static readonly Property<bool> IsBatchProperty = P<PartAsnDetail>.Register(e => e.IsBatch);


        #region FKey
        /// <summary>
        /// 送货单
        /// </summary>
        public static readonly RefEntityProperty<PartAsn> AsnProperty = P<PartAsnDetail>.RegisterRef(e => e.Asn, AsnIdProperty);
        #endregion

        #region 拓展字段
        /// <summary>
        /// 收货货位
        /// </summary>
        public String ReceiveStorageLocationName
        {
            // Stored as a plain string on the detail, independent of the ReceiveStorageLocation
            // reference used by ReceiveStorageLocationIsTemporary.
            get { return GetProperty(ReceiveStorageLocationNameProperty); }
            set { SetProperty(ReceiveStorageLocationNameProperty, value); }
        }

        /// <summary>
        /// 物料名称（冗余）
        /// </summary>
        public String AsnDetailItemCode
        {
            // A stored string that is not projected from any reference, so it keeps whatever value
            // was last assigned.
            get { return GetProperty(AsnDetailItemCodeProperty); }
            set { SetProperty(AsnDetailItemCodeProperty, value); }
        }


        /// <summary>
        /// 包装规则名称
        /// </summary>
        public String ItemPackageRuleName
        {
            // A stored name kept separately from the ItemPackageRuleCode view. Nothing here keeps
            // the two in step.
            get { return GetProperty(ItemPackageRuleNameProperty); }
            set { SetProperty(ItemPackageRuleNameProperty, value); }
        }



        /// <summary>
        /// 包装规则明细名称
        /// </summary>
        public String ItemPackageRuleDetailName
        {
            // A stored string. No accessor in this class derives it from the package rule.
            get { return GetProperty(ItemPackageRuleDetailNameProperty); }
            set { SetProperty(ItemPackageRuleDetailNameProperty, value); }
        }
        /// <summary>
        /// 预期数量（扩展字段）
        /// </summary>
        public String ExpectQtyExt
        {
            // A text field, not a decimal. It is separate from the numeric PtExpectQty view, and
            // no conversion between them happens here.
            get { return GetProperty(ExpectQtyExtProperty); }
            set { SetProperty(ExpectQtyExtProperty, value); }
        }
        /// <summary>
        /// 实际数量（扩展字段）
        /// </summary>
        public String ActualQtyExt
        {
            // Also text. Any parsing into a number is left to whoever reads it.
            get { return GetProperty(ActualQtyExtProperty); }
            set { SetProperty(ActualQtyExtProperty, value); }
        }

        /// <summary>
        /// 是否生产日期（扩展字段）
        /// </summary>
        public InputType? IsProductDate
        {
            // Starts as NotRequired from the constructor. Since the type is InputType?, a caller
            // may still assign null afterwards.
            get { return GetProperty(IsProductDateProperty); }
            set { SetProperty(IsProductDateProperty, value); }
        }

        /// <summary>
        /// 是否失效日期（扩展字段）
        /// </summary>
        public InputType? IsInvalidDate
        {
            // Same default and nullability as IsProductDate.
            get { return GetProperty(IsInvalidDateProperty); }
            set { SetProperty(IsInvalidDateProperty, value); }
        }

        /// <summary>
        /// 是否批号（扩展字段）
        /// </summary>
        public InputType? IsProductBatch
        {
            // Same default and nullability as IsProductDate.
            get { return GetProperty(IsProductBatchProperty); }
            set { SetProperty(IsProductBatchProperty, value); }
        }

        /// <summary>
        /// 是否ASN属性5（扩展字段）
        /// </summary>
        public InputType? IsBatchArr05
        {
            // The first of the eight IsBatchArr flags, 05 through 12, each registered separately
            // and each seeded to NotRequired by the constructor.
            get { return GetProperty(IsBatchArr05Property); }
            set { SetProperty(IsBatchArr05Property, value); }
        }

        /// <summary>
        /// 是否ASN属性6（扩展字段）
        /// </summary>
        public InputType? IsBatchArr06
        {
            // Follows the same pattern as IsBatchArr05.
            get { return GetProperty(IsBatchArr06Property); }
            set { SetProperty(IsBatchArr06Property, value); }
        }

        /// <summary>
        /// 是否ASN属性7（扩展字段）
        /// </summary>
        public InputType? IsBatchArr07
        {
            // Follows the same pattern as IsBatchArr05.
            get { return GetProperty(IsBatchArr07Property); }
            set { SetProperty(IsBatchArr07Property, value); }
        }

        /// <summary>
        /// 是否ASN属性8（扩展字段）
        /// </summary>
        public InputType? IsBatchArr08
        {
            // Follows the same pattern as IsBatchArr05.
            get { return GetProperty(IsBatchArr08Property); }
            set { SetProperty(IsBatchArr08Property, value); }
        }

        /// <summary>
        /// 是否ASN属性9（扩展字段）
        /// </summary>
        public InputType? IsBatchArr09
        {
            // Follows the same pattern as IsBatchArr05.
            get { return GetProperty(IsBatchArr09Property); }
            set { SetProperty(IsBatchArr09Property, value); }
        }

        /// <summary>
        /// 是否ASN属性10（扩展字段）
        /// </summary>
        public InputType? IsBatchArr10
        {
            // Follows the same pattern as IsBatchArr05.
            get { return GetProperty(IsBatchArr10Property); }
            set { SetProperty(IsBatchArr10Property, value); }
        }

        /// <summary>
        /// 是否ASN属性11（扩展字段）
        /// </summary>
        public InputType? IsBatchArr11
        {
            // Follows the same pattern as IsBatchArr05.
            get { return GetProperty(IsBatchArr11Property); }
            set { SetProperty(IsBatchArr11Property, value); }
        }

        /// <summary>
        /// 是否ASN属性12（扩展字段）
        /// </summary>
        public InputType? IsBatchArr12
        {
            // The last of the eight IsBatchArr flags.
            get { return GetProperty(IsBatchArr12Property); }
            set { SetProperty(IsBatchArr12Property, value); }
        }

        /// <summary>
        /// 保质期（扩展字段）
        /// </summary>
        public decimal? ShelfLife
        {
            // Nullable decimal with no default set in the constructor, unlike the InputType flags.
            get { return GetProperty(ShelfLifeProperty); }
            set { SetProperty(ShelfLifeProperty, value); }
        }


        /// <summary>
        /// 采购单未收数量
        /// </summary>
        public decimal NotRecQty
        {
            // A non-nullable decimal held on the detail. The class itself does not compute it.
            get { return GetProperty(NotRecQtyProperty); }
            set { SetProperty(NotRecQtyProperty, value); }
        }
        /// <summary>
        /// 未建单未收数量
        /// </summary>
        public decimal UnbuiltQty
        {
            // A non-nullable decimal stored independently of NotRecQty. No relation between the
            // two is enforced here.
            get { return GetProperty(UnbuiltQtyProperty); }

            // The setter writes straight to the registered property with no range check, so
            // negative values are accepted.
            set { SetProperty(UnbuiltQtyProperty, value); }
        }
        /// <summary>
        /// 是否已上传更新预期数量
        /// </summary>
        public bool HasIsUpExpect
        {
            // A plain stored bool. Nothing in this class sets or clears it.
            get { return GetProperty(HasIsUpExpectProperty); }
            set { SetProperty(HasIsUpExpectProperty, value); }
        }


        /// <summary>
        /// 来数据已审核
        /// </summary>
        public bool IsBatch
        {
            // A plain stored bool, used as it stands. Nothing in this class derives its value.
            get { return GetProperty(IsBatchProperty); }
            set { SetProperty(IsBatchProperty, value); }
        }



        #endregion

        /// <summary>
        /// A compile-time constant, so referencing assemblies embed "ASN" when they compile.
        /// Changing it requires rebuilding those assemblies, or they keep the old value.
        /// </summary>
        public const string LabelSourceType = "ASN";
    }
}
