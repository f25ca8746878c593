/*
 * Defines one detail line of an allocation receipt as a child entity built on BaseAsnDetail, with
 * each field stored through properties registered by P<AllocateAsnDetail>. The line links to its
 * parent AllocateAsn through the AsnId/Asn reference pair, and many read-only properties are
 * projected through that link. Those view properties read through Asn, ItemPackageRule, CollectBy
 * or ReceiveStorageLocation, and have no setters. The constructor sets every batch-attribute input
 * flag to InputType.Close, so new lines start with batch entry switched off until a caller changes
 * it. Fields described as calculated (unreceived quantities, the over-expectation flag, IsBatch)
 * are only stored here, and callers must assign them.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 收货明细（调拨入库）
    /// </summary>
    [ChildEntity]
    [Serializable]
    [DisplayMember(nameof(LineNo))]
    [Label("收货明细（调拨入库）")]
    public class AllocateAsnDetail : BaseAsnDetail
    {
        /// <summary>
        /// Public constant for the label source type. Because it is a C# const, assemblies that
        /// reference it copy the value in at build time, so changing it means rebuilding them as
        /// well.
        /// </summary>
        public const string LabelSourceType = "ASN";

        /// <summary>
        /// Runs when an instance is created and sets all eleven batch-input flags (production date,
        /// invalid date, production batch and custom attributes 5 to 12) to InputType.Close.
        /// Without this, these nullable flags would start out with no value. Code that assigns them
        /// later, for example from item settings, overwrites these defaults.
        /// </summary>
        public AllocateAsnDetail()
        {
            // The order of these assignments does not matter: each one writes a separate property
            // and none reads another.
            IsProductDate = InputType.Close;
            IsInvalidDate = InputType.Close;
            IsProductBatch = InputType.Close;
            IsBatchArr05 = InputType.Close;
            IsBatchArr06 = InputType.Close;
            IsBatchArr07 = InputType.Close;
            IsBatchArr08 = InputType.Close;
            IsBatchArr09 = InputType.Close;
            IsBatchArr10 = InputType.Close;
            IsBatchArr11 = InputType.Close;
            // Attribute 12 is the last flag. There are no flags here for custom attributes 1 to 4
            // apart from the three named date and batch flags above.
            IsBatchArr12 = InputType.Close;
        }

        /// <summary>
        /// Foreign-key id of the parent receipt. It is registered with
        /// ReferenceType.PreventCascade, and the entity reference registered next is bound to this
        /// id property, so the id and the entity describe the same link.
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty = P<AllocateAsnDetail>.RegisterRefId(e => e.AsnId, ReferenceType.PreventCascade);
        /// <summary>
        /// The id is typed as double. The getter casts the stored reference id to double before
        /// returning it, and the setter passes the value straight to SetRefId.
        /// </summary>
        public double AsnId { get => (double)GetRefId(AsnIdProperty); set => SetRefId(AsnIdProperty, value); }
        /// <summary>
        /// Pairs the AllocateAsn entity with AsnIdProperty. Every view property below whose path
        /// starts with p.Asn (number, prepare state, order type, warehouse, supplier, source,
        /// delivery date and others) reads through this reference.
        /// </summary>
        public static readonly RefEntityProperty<AllocateAsn> AsnProperty = P<AllocateAsnDetail>.RegisterRef(e => e.Asn, AsnIdProperty);
        /// <summary>
        /// Reading or writing Asn goes through GetRefEntity/SetRefEntity on AsnProperty, so it
        /// stays tied to the same link as AsnId.
        /// </summary>
        public AllocateAsn Asn { get => GetRefEntity(AsnProperty); set => SetRefEntity(AsnProperty, value); }

        /// <summary>
        /// 收货暂存名称
        /// </summary>
        public static readonly Property<string> ReceiveStorageLocationNameProperty = P<AllocateAsnDetail>.Register(e => e.ReceiveStorageLocationName);
        /// <summary>
        /// Plain stored text for the name of the receiving staging location. It is not derived from
        /// a reference in this class, so nothing here keeps it in step with
        /// ReceiveStorageLocationIsTemporary, which is read through the ReceiveStorageLocation
        /// reference.
        /// </summary>
        public string ReceiveStorageLocationName { get => GetProperty(ReceiveStorageLocationNameProperty); set => SetProperty(ReceiveStorageLocationNameProperty, value); }

        /// <summary>
        /// Item code as typed on the front end, held as free text. No code here checks it against
        /// an item or resolves it to one.
        /// </summary>
        public static readonly Property<string> AsnDetailItemCodeProperty = P<AllocateAsnDetail>.Register(e => e.AsnDetailItemCode);
        /// <summary>
        /// 物料（前端输入）
        /// </summary>
        public string AsnDetailItemCode { get => GetProperty(AsnDetailItemCodeProperty); set => SetProperty(AsnDetailItemCodeProperty, value); }

        /// <summary>
        /// 物料包装规则名称
        /// </summary>
        [Label("物料包装规则名称")]
        public static readonly Property<string> ItemPackageRuleNameProperty = P<AllocateAsnDetail>.Register(e => e.ItemPackageRuleName);
        /// <summary>
        /// Stored name of the item packaging rule. The packaging rule code further down is a view
        /// read through ItemPackageRule, so the name and the code come from different sources and
        /// can disagree unless callers set both.
        /// </summary>
        public string ItemPackageRuleName { get => GetProperty(ItemPackageRuleNameProperty); set => SetProperty(ItemPackageRuleNameProperty, value); }

        /// <summary>
        /// 物料包装规则明细名称
        /// </summary>
        public static readonly Property<string> ItemPackageRuleDetailNameProperty = P<AllocateAsnDetail>.Register(e => e.ItemPackageRuleDetailName);
        /// <summary>
        /// 物料包装规则明细名称
        /// </summary>
        public string ItemPackageRuleDetailName { get => GetProperty(ItemPackageRuleDetailNameProperty); set => SetProperty(ItemPackageRuleDetailNameProperty, value); }

        /// <summary>
        /// 计划数量
        /// </summary>
        public static readonly Property<string> ExpectQtyExtProperty = P<AllocateAsnDetail>.Register(e => e.ExpectQtyExt);
        /// <summary>
        /// Planned quantity kept as a string. The numeric expected quantity is exposed separately
        /// as the decimal view PtExpectQty (from ExpectQty), so arithmetic must use that or parse
        /// this text.
        /// </summary>
        public string ExpectQtyExt { get => GetProperty(ExpectQtyExtProperty); set => SetProperty(ExpectQtyExtProperty, value); }

        /// <summary>
        /// 实际收货数量
        /// </summary>
        public static readonly Property<string> ActualQtyExtProperty = P<AllocateAsnDetail>.Register(e => e.ActualQtyExt);
        /// <summary>
        /// Actual received quantity kept as a string, like ExpectQtyExt. It is not linked to any
        /// numeric quantity field in this class.
        /// </summary>
        public string ActualQtyExt { get => GetProperty(ActualQtyExtProperty); set => SetProperty(ActualQtyExtProperty, value); }

        /// <summary>
        /// Entry mode for production date. The constructor sets it to Close; a null value is only
        /// possible if a caller assigns null explicitly.
        /// </summary>
        public static readonly Property<InputType?> IsProductDateProperty = P<AllocateAsnDetail>.Register(e => e.IsProductDate);
        /// <summary>
        /// 生产日期
        /// </summary>
        public InputType? IsProductDate { get => GetProperty(IsProductDateProperty); set => SetProperty(IsProductDateProperty, value); }

        /// <summary>
        /// Entry mode for invalid date, set to Close by the constructor.
        /// </summary>
        public static readonly Property<InputType?> IsInvalidDateProperty = P<AllocateAsnDetail>.Register(e => e.IsInvalidDate);
        /// <summary>
        /// 失效日期
        /// </summary>
        public InputType? IsInvalidDate { get => GetProperty(IsInvalidDateProperty); set => SetProperty(IsInvalidDateProperty, value); }

        /// <summary>
        /// Entry mode for production batch, set to Close by the constructor.
        /// </summary>
        public static readonly Property<InputType?> IsProductBatchProperty = P<AllocateAsnDetail>.Register(e => e.IsProductBatch);
        /// <summary>
        /// 生产批次
        /// </summary>
        public InputType? IsProductBatch { get => GetProperty(IsProductBatchProperty); set => SetProperty(IsProductBatchProperty, value); }

        /// <summary>
        /// Custom batch attributes 5 to 12 follow the same pattern: a nullable InputType flag,
        /// registered on this class and defaulted to Close in the constructor.
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr05Property = P<AllocateAsnDetail>.Register(e => e.IsBatchArr05);
        /// <summary>
        /// 自定义批次属性5
        /// </summary>
        public InputType? IsBatchArr05 { get => GetProperty(IsBatchArr05Property); set => SetProperty(IsBatchArr05Property, value); }

        /// <summary>
        /// Entry mode for custom batch attribute 6.
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr06Property = P<AllocateAsnDetail>.Register(e => e.IsBatchArr06);
        /// <summary>
        /// 自定义批次属性6
        /// </summary>
        public InputType? IsBatchArr06 { get => GetProperty(IsBatchArr06Property); set => SetProperty(IsBatchArr06Property, value); }

        /// <summary>
        /// Entry mode for custom batch attribute 7.
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr07Property = P<AllocateAsnDetail>.Register(e => e.IsBatchArr07);
        /// <summary>
        /// 自定义批次属性7
        /// </summary>
        public InputType? IsBatchArr07 { get => GetProperty(IsBatchArr07Property); set => SetProperty(IsBatchArr07Property, value); }

        /// <summary>
        /// Entry mode for custom batch attribute 8.
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr08Property = P<AllocateAsnDetail>.Register(e => e.IsBatchArr08);
        /// <summary>
        /// 自定义批次属性8
        /// </summary>
        public InputType? IsBatchArr08 { get => GetProperty(IsBatchArr08Property); set => SetProperty(IsBatchArr08Property, value); }

        /// <summary>
        /// Entry mode for custom batch attribute 9.
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr09Property = P<AllocateAsnDetail>.Register(e => e.IsBatchArr09);
        /// <summary>
        /// 自定义批次属性9
        /// </summary>
        public InputType? IsBatchArr09 { get => GetProperty(IsBatchArr09Property); set => SetProperty(IsBatchArr09Property, value); }

        /// <summary>
        /// Entry mode for custom batch attribute 10.
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr10Property = P<AllocateAsnDetail>.Register(e => e.IsBatchArr10);
        /// <summary>
        /// 自定义批次属性10
        /// </summary>
        public InputType? IsBatchArr10 { get => GetProperty(IsBatchArr10Property); set => SetProperty(IsBatchArr10Property, value); }

        /// <summary>
        /// Entry mode for custom batch attribute 11.
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr11Property = P<AllocateAsnDetail>.Register(e => e.IsBatchArr11);
        /// <summary>
        /// 自定义批次属性11
        /// </summary>
        public InputType? IsBatchArr11 { get => GetProperty(IsBatchArr11Property); set => SetProperty(IsBatchArr11Property, value); }

        /// <summary>
        /// Entry mode for custom batch attribute 12.
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr12Property = P<AllocateAsnDetail>.Register(e => e.IsBatchArr12);
        /// <summary>
        /// 自定义批次属性12
        /// </summary>
        public InputType? IsBatchArr12 { get => GetProperty(IsBatchArr12Property); set => SetProperty(IsBatchArr12Property, value); }

        /// <summary>
        /// Shelf life as a nullable decimal, where null means no value has been set. No unit is
        /// defined or applied in this class.
        /// </summary>
        public static readonly Property<decimal?> ShelfLifeProperty = P<AllocateAsnDetail>.Register(e => e.ShelfLife);
        /// <summary>
        /// 保质期
        /// </summary>
        public decimal? ShelfLife { get => GetProperty(ShelfLifeProperty); set => SetProperty(ShelfLifeProperty, value); }

        /// <summary>
        /// 采购单需求数量，计算字段
        /// </summary>
        [Label("采购单未收数量")]
        public static readonly Property<decimal> NotRecQtyProperty = P<AllocateAsnDetail>.Register(e => e.NotRecQty);
        /// <summary>
        /// Called a calculated field, but it has an ordinary setter and nothing in this class
        /// computes it, so its value is whatever a caller last stored. It is non-nullable, unlike
        /// ShelfLife.
        /// </summary>
        public decimal NotRecQty { get => GetProperty(NotRecQtyProperty); set => SetProperty(NotRecQtyProperty, value); }

        /// <summary>
        /// 不需要创建生产日程订单的数量计算字段
        /// </summary>
        [Label("未建单未收数量")]
        public static readonly Property<decimal> UnbuiltQtyProperty = P<AllocateAsnDetail>.Register(e => e.UnbuiltQty);
        /// <summary>
        /// Like NotRecQty, this is stored rather than computed here. Any caller that relies on it
        /// must set it first.
        /// </summary>
        public decimal UnbuiltQty { get => GetProperty(UnbuiltQtyProperty); set => SetProperty(UnbuiltQtyProperty, value); }
 
        /// <summary>
        /// 本次加上已收件数是否大于预期件数
        /// </summary>
        public static readonly Property<bool> HasIsUpExpectProperty = P<AllocateAsnDetail>.Register(e => e.HasIsUpExpect);
        /// <summary>
        /// Flag meaning that the quantity received this time plus the quantity already received
        /// exceeds the expected quantity. For example, with 10 already received, 5 now and 12
        /// expected, 15 is greater than 12, so it should be true. This class does not compare the
        /// quantities itself; callers set the flag.
        /// </summary>
        public bool HasIsUpExpect { get => GetProperty(HasIsUpExpectProperty); set => SetProperty(HasIsUpExpectProperty, value); }

        /// <summary>
        /// 是否需要填写批次，按物料属性计算，控制UI界面；物料中一个属性必填，这个就是true，如果物料中的属性都是否，则是False
        /// </summary>
        public static readonly Property<bool> IsBatchProperty = P<AllocateAsnDetail>.Register(e => e.IsBatch);
        /// <summary>
        /// Set by callers to control whether the UI asks for batch data. It is independent of the
        /// eleven InputType flags above: changing it does not change them, and they do not change
        /// it.
        /// </summary>
        public bool IsBatch { get => GetProperty(IsBatchProperty); set => SetProperty(IsBatchProperty, value); }


        /// <summary>
        /// 送货单号
        /// </summary>
        [Label("送货单号")]
        public static readonly Property<string> AsnNoProperty = P<AllocateAsnDetail>.RegisterView(e => e.AsnNo, p => p.Asn.No);
        /// <summary>
        /// 页面查询跳转使用 属性(送货单号)
        /// </summary>
        public string AsnNo => GetProperty(AsnNoProperty);

        /// <summary>
        /// 备货状态
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState?> AsnPrepareStateProperty = P<AllocateAsnDetail>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);
        /// <summary>
        /// 备货状态
        /// </summary>
        public GoodsPrepareState? AsnPrepareState => GetProperty(AsnPrepareStateProperty);

        /// <summary>
        /// 包装规则
        /// </summary>
        [Label("包装规则")]
        public static readonly Property<string> ItemPackageRuleCodeProperty = P<AllocateAsnDetail>.RegisterView(e => e.ItemPackageRuleCode, p => p.ItemPackageRule.Code);
        /// <summary>
        /// 包装规则
        /// </summary>
        public string ItemPackageRuleCode => GetProperty(ItemPackageRuleCodeProperty);

        /// <summary>
        /// 送货单单据类别
        /// </summary>
        [Label("单据大类")]
        public static readonly Property<Core.Enums.OrderType> AsnOrderTypeProperty = P<AllocateAsnDetail>.RegisterView(e => e.AsnOrderType, p => p.Asn.OrderType);
        /// <summary>
        /// 送货单单据类别
        /// </summary>
        public Core.Enums.OrderType AsnOrderType => GetProperty(AsnOrderTypeProperty);

        /// <summary>
        /// 启用送货明细
        /// </summary>
        [Label("启用送货明细")]
        public static readonly Property<bool> IsEnableDeliveryProperty = P<AllocateAsnDetail>.RegisterView(e => e.IsEnableDelivery, p => p.Asn.IsEnableDelivery);
        /// <summary>
        /// 启用送货明细
        /// </summary>
        public bool IsEnableDelivery => GetProperty(IsEnableDeliveryProperty);

        /// <summary>
        /// 送货单事物反驳 属性(名称)
        /// </summary>
        [Label("单据小类")]
        public static readonly Property<string> AsnTransactionNameProperty = P<AllocateAsnDetail>.RegisterView(e => e.AsnTransactionName, p => p.Asn.Transaction.Name);
        /// <summary>
        /// 送货单事物反驳 属性(名称)
        /// </summary>
        public string AsnTransactionName => GetProperty(AsnTransactionNameProperty);

        /// <summary>
        /// 送货单事物反驳 属性(编码)
        /// </summary>
        [Label("单据小类编码")]
        public static readonly Property<string> TransactionCodeProperty = P<AllocateAsnDetail>.RegisterView(e => e.TransactionCode, p => p.Asn.Transaction.Code);
        /// <summary>
        /// 送货单事物反驳 属性(编码)
        /// </summary>
        public string TransactionCode => GetProperty(TransactionCodeProperty);

        /// <summary>
        /// 送货单收货仓库Id
        /// </summary>
        public static readonly Property<double> AsnWarehouseIdProperty = P<AllocateAsnDetail>.RegisterView(e => e.AsnWarehouseId, p => p.Asn.WarehouseId);
        /// <summary>
        /// 送货单收货仓库Id
        /// </summary>
        public double AsnWarehouseId => GetProperty(AsnWarehouseIdProperty);

        /// <summary>
        /// 送货单供应商
        /// </summary>
        public static readonly Property<double?> AsnSupplierIdProperty = P<AllocateAsnDetail>.RegisterView(e => e.AsnSupplierId, p => p.Asn.SupplierId);
        /// <summary>
        /// 送货单供应商
        /// </summary>
        public double? AsnSupplierId => GetProperty(AsnSupplierIdProperty);

        /// <summary>
        /// 送货单供应商名称
        /// </summary>
        [Label("供应商名称")]
        public static readonly Property<string> AsnSupplierNameProperty = P<AllocateAsnDetail>.RegisterView(e => e.AsnSupplierName, p => p.Asn.Supplier.Name);
        /// <summary>
        /// 送货单供应商名称
        /// </summary>
        public string AsnSupplierName => GetProperty(AsnSupplierNameProperty);

        /// <summary>
        /// 收货仓库
        /// </summary>
        [Label("收货仓库")]
        public static readonly Property<string> AsnWarehouseNameProperty = P<AllocateAsnDetail>.RegisterView(e => e.AsnWarehouseName, p => p.Asn.Warehouse.Name);
        /// <summary>
        /// 收货仓库
        /// </summary>
        public string AsnWarehouseName => GetProperty(AsnWarehouseNameProperty);

        /// <summary>
        /// 来源
        /// </summary>
        [Label("来源")]
        public static readonly Property<AsnSource> AsnSourceProperty = P<AllocateAsnDetail>.RegisterView(e => e.AsnSource, p => p.Asn.AsnSource);
        /// <summary>
        /// 来源
        /// </summary>
        public AsnSource AsnSource => GetProperty(AsnSourceProperty);

        /// <summary>
        /// 收货人
        /// </summary>
        [Label("收货人")]
        public static readonly Property<string> CollectByNameProperty = P<AllocateAsnDetail>.RegisterView(e => e.CollectByName, p => p.CollectBy.Name);
        /// <summary>
        /// 收货人
        /// </summary>
        public string CollectByName => GetProperty(CollectByNameProperty);

        /// <summary>
        /// 交货日期
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<DateTime?> DeliveryDateProperty = P<AllocateAsnDetail>.RegisterView(e => e.DeliveryDate, p => p.Asn.DeliveryDate);
        /// <summary>
        /// 交货日期
        /// </summary>
        public DateTime? DeliveryDate => GetProperty(DeliveryDateProperty);

        /// <summary>
        /// 收货暂存
        /// </summary>
        [Label("收货暂存")]
        public static readonly Property<bool> ReceiveStorageLocationIsTemporaryProperty = P<AllocateAsnDetail>.RegisterView(e => e.ReceiveStorageLocationIsTemporary, p => p.ReceiveStorageLocation.IsTemporary);
        /// <summary>
        /// 收货暂存 
        /// </summary>
        public bool ReceiveStorageLocationIsTemporary => GetProperty(ReceiveStorageLocationIsTemporaryProperty);

        /// <summary>
        /// 预期数量
        /// </summary>
        [Label("预期数量")]
        public static readonly Property<decimal> PtExpectQtyProperty = P<AllocateAsnDetail>.RegisterView(e => e.PtExpectQty, p => p.ExpectQty);
        /// <summary>
        /// 预期数量
        /// </summary>
        public decimal PtExpectQty => GetProperty(PtExpectQtyProperty);

    }
}
