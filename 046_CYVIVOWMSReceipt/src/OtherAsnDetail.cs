/*
 * Defines the detail line of an "other inbound" receipt order as a managed-property entity that
 * sits under an OtherAsn parent. Each stored value is registered once as a static descriptor and
 * is read or written through GetProperty and SetProperty, while AsnIdProperty and AsnProperty tie
 * the line to its parent order by id. The constructor sets every batch-attribute input flag to
 * Disabled, so a new line starts with those fields locked until other code changes them. A block
 * of getter-only view properties brings fields of the parent order, the package rule, the receiver
 * and the storage location onto the line itself.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// Marked as a child entity and displayed by its line number, so lists of lines under one order
    /// identify each row by LineNo rather than by any field declared here.
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember(nameof(LineNo))]
    [Label("收货明细（其他入库）")]
    public class OtherAsnDetail : BaseAsnDetail
    {
        /// <summary>
        /// Constant source-type tag for callers that build labels; nothing in this class reads it.
        /// </summary>
        public const string LabelSourceType = "ASN";

        /// <summary>
        /// Sets all eleven batch-attribute flags to Disabled instead of leaving them null:
        /// production date, expiry date, production batch and the numbered attributes 05 to 12.
        /// Code that enables a flag for an item must run after construction, because building a new
        /// instance resets every flag to Disabled.
        /// </summary>
        public OtherAsnDetail()
        {
            IsProductDate = InputType.Disabled;
            IsInvalidDate = InputType.Disabled;
            IsProductBatch = InputType.Disabled;
            IsBatchArr05 = InputType.Disabled;
            IsBatchArr06 = InputType.Disabled;
            IsBatchArr07 = InputType.Disabled;
            IsBatchArr08 = InputType.Disabled;
            IsBatchArr09 = InputType.Disabled;
            IsBatchArr10 = InputType.Disabled;
            IsBatchArr11 = InputType.Disabled;
            IsBatchArr12 = InputType.Disabled;
        }

        /// <summary>
        /// Foreign-key descriptor for the parent order, registered with ReferenceType.Parent so the
        /// line belongs to its OtherAsn. The key is a double, matching the double ids exposed by
        /// the view properties below.
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty = P<OtherAsnDetail>.RegisterRefId<double>(e => e.AsnId, ReferenceType.Parent);
        /// <summary>
        /// The getter casts the stored id to double and returns only the key, without going through
        /// the Asn reference.
        /// </summary>
        public double AsnId
        {
            get => (double)GetRefId(AsnIdProperty);
            set => SetRefId(AsnIdProperty, value);
        }

        /// <summary>
        /// Entity reference built on AsnIdProperty, so Asn and AsnId describe one link: the id is
        /// the stored key and Asn is the entity it points to.
        /// </summary>
        public static readonly RefEntityProperty<OtherAsn> AsnProperty = P<OtherAsnDetail>.RegisterRef(e => e.Asn, AsnIdProperty);
        public OtherAsn Asn
        {
            get => GetRefEntity(AsnProperty);
            set => SetRefEntity(AsnProperty, value);
        }

        /// <summary>
        /// Stored text copy of the receiving location's name. It is separate from
        /// ReceiveStorageLocationIsTemporary below, which is read through the location reference
        /// instead.
        /// </summary>
        public static readonly Property<string> ReceiveStorageLocationNameProperty = P<OtherAsnDetail>.Register(e => e.ReceiveStorageLocationName);
        public string ReceiveStorageLocationName
        {
            get => GetProperty(ReceiveStorageLocationNameProperty);
            set => SetProperty(ReceiveStorageLocationNameProperty, value);
        }

        public static readonly Property<string> AsnDetailItemCodeProperty = P<OtherAsnDetail>.Register(e => e.AsnDetailItemCode);
        public string AsnDetailItemCode
        {
            get => GetProperty(AsnDetailItemCodeProperty);
            set => SetProperty(AsnDetailItemCodeProperty, value);
        }

        public static readonly Property<string> ItemPackageRuleNameProperty = P<OtherAsnDetail>.Register(e => e.ItemPackageRuleName);
        public string ItemPackageRuleName
        {
            get => GetProperty(ItemPackageRuleNameProperty);
            set => SetProperty(ItemPackageRuleNameProperty, value);
        }

        public static readonly Property<string> ItemPackageRuleDetailNameProperty =
            P<OtherAsnDetail>.Register(e => e.ItemPackageRuleDetailName);
        public string ItemPackageRuleDetailName
        {
            get => GetProperty(ItemPackageRuleDetailNameProperty);
            set => SetProperty(ItemPackageRuleDetailNameProperty, value);
        }

        /// <summary>
        /// ExpectQtyExt and ActualQtyExt are strings, not numbers, so they carry quantity text
        /// alongside the numeric quantities. Nothing in this class parses them, checks them or
        /// keeps them in step with ExpectQty.
        /// </summary>
        public static readonly Property<string> ExpectQtyExtProperty = P<OtherAsnDetail>.Register(e => e.ExpectQtyExt);
        public string ExpectQtyExt
        {
            get => GetProperty(ExpectQtyExtProperty);
            set => SetProperty(ExpectQtyExtProperty, value);
        }

        public static readonly Property<string> ActualQtyExtProperty = P<OtherAsnDetail>.Register(e => e.ActualQtyExt);
        public string ActualQtyExt
        {
            get => GetProperty(ActualQtyExtProperty);
            set => SetProperty(ActualQtyExtProperty, value);
        }

        /// <summary>
        /// Nullable input-type flag. After construction it holds Disabled, and it becomes null only
        /// if something assigns null later.
        /// </summary>
        public static readonly Property<InputType?> IsProductDateProperty = P<OtherAsnDetail>.Register(e => e.IsProductDate);
        public InputType? IsProductDate
        {
            get => GetProperty(IsProductDateProperty);
            set => SetProperty(IsProductDateProperty, value);
        }

        public static readonly Property<InputType?> IsInvalidDateProperty = P<OtherAsnDetail>.Register(e => e.IsInvalidDate);
        public InputType? IsInvalidDate
        {
            get => GetProperty(IsInvalidDateProperty);
            set => SetProperty(IsInvalidDateProperty, value);
        }

        public static readonly Property<InputType?> IsProductBatchProperty = P<OtherAsnDetail>.Register(e => e.IsProductBatch);
        public InputType? IsProductBatch
        {
            get => GetProperty(IsProductBatchProperty);
            set => SetProperty(IsProductBatchProperty, value);
        }

        /// <summary>
        /// The numbered batch attributes 05 to 12 follow the same pattern as IsProductDate: they
        /// are nullable, start as Disabled and are stored with no rule of their own in this class.
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr05Property = P<OtherAsnDetail>.Register(e => e.IsBatchArr05);
        public InputType? IsBatchArr05
        {
            get => GetProperty(IsBatchArr05Property);
            set => SetProperty(IsBatchArr05Property, value);
        }

        public static readonly Property<InputType?> IsBatchArr06Property = P<OtherAsnDetail>.Register(e => e.IsBatchArr06);
        public InputType? IsBatchArr06
        {
            get => GetProperty(IsBatchArr06Property);
            set => SetProperty(IsBatchArr06Property, value);
        }

        public static readonly Property<InputType?> IsBatchArr07Property = P<OtherAsnDetail>.Register(e => e.IsBatchArr07);
        public InputType? IsBatchArr07
        {
            get => GetProperty(IsBatchArr07Property);
            set => SetProperty(IsBatchArr07Property, value);
        }

        public static readonly Property<InputType?> IsBatchArr08Property = P<OtherAsnDetail>.Register(e => e.IsBatchArr08);
        public InputType? IsBatchArr08
        {
            get => GetProperty(IsBatchArr08Property);
            set => SetProperty(IsBatchArr08Property, value);
        }

        public static readonly Property<InputType?> IsBatchArr09Property = P<OtherAsnDetail>.Register(e => e.IsBatchArr09);
        public InputType? IsBatchArr09
        {
            get => GetProperty(IsBatchArr09Property);
            set => SetProperty(IsBatchArr09Property, value);
        }

        public static readonly Property<InputType?> IsBatchArr10Property = P<OtherAsnDetail>.Register(e => e.IsBatchArr10);
        public InputType? IsBatchArr10
        {
            get => GetProperty(IsBatchArr10Property);
            set => SetProperty(IsBatchArr10Property, value);
        }

        public static readonly Property<InputType?> IsBatchArr11Property = P<OtherAsnDetail>.Register(e => e.IsBatchArr11);
        public InputType? IsBatchArr11
        {
            get => GetProperty(IsBatchArr11Property);
            set => SetProperty(IsBatchArr11Property, value);
        }

        public static readonly Property<InputType?> IsBatchArr12Property = P<OtherAsnDetail>.Register(e => e.IsBatchArr12);
        public InputType? IsBatchArr12
        {
            get => GetProperty(IsBatchArr12Property);
            set => SetProperty(IsBatchArr12Property, value);
        }

        /// <summary>
        /// Nullable decimal, so a missing shelf life is null rather than zero. No unit is fixed by
        /// this class.
        /// </summary>
        public static readonly Property<decimal?> ShelfLifeProperty = P<OtherAsnDetail>.Register(e => e.ShelfLife);
        public decimal? ShelfLife //保质期
        {
            get => GetProperty(ShelfLifeProperty);
            set => SetProperty(ShelfLifeProperty, value);
        }

        /// <summary>
        /// 采购单未收数量
        /// </summary>
        [Label("采购单未收数量")]
        public static readonly Property<decimal> NotRecQtyProperty = P<OtherAsnDetail>.Register(e => e.NotRecQty);
        /// <summary>
        /// Non-nullable, unlike ShelfLife, so it cannot express an unknown amount. This class only
        /// stores the value and never derives it from purchase-order quantities.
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
        public static readonly Property<decimal> UnbuiltQtyProperty = P<OtherAsnDetail>.Register(e => e.UnbuiltQty);
        /// <summary>
        /// Stored independently of NotRecQty, and no relation between the two quantities is
        /// enforced here.
        /// </summary>
        public decimal UnbuiltQty
        {
            get => GetProperty(UnbuiltQtyProperty);
            set => SetProperty(UnbuiltQtyProperty, value);
        }

        /// <summary>
        /// Per its summary, this flag only controls whether the forced-receipt switch is shown; the
        /// switch value itself is not declared in this class.
        /// </summary>
        public static readonly Property<bool> HasIsUpExpectProperty = P<OtherAsnDetail>.Register(p => p.HasIsUpExpect);
        /// <summary>
        /// 是否显示强制收货开关
        /// </summary>
        public bool HasIsUpExpect
        {
            get => GetProperty(HasIsUpExpectProperty);
            set => SetProperty(HasIsUpExpectProperty, value);
        }

        /// <summary>
        /// Stored flag for batch-managed items. It is separate from the eleven input-type flags,
        /// and setting it does not change them.
        /// </summary>
        public static readonly Property<bool> IsBatchProperty = P<OtherAsnDetail>.Register(e => e.IsBatch);
        /// <summary>
        /// 批次物料启用的判断
        /// </summary>
        public bool IsBatch
        {
            get => GetProperty(IsBatchProperty);
            set => SetProperty(IsBatchProperty, value);
        }

        #region View
        /// <summary>
        /// From here on, properties are registered with RegisterView and a path lambda and have
        /// only getters, so they cannot be assigned through this class. Their values come from the
        /// path, here the parent order's No.
        /// </summary>
        [Label("送货单号")]
        public static readonly Property<string> AsnNoProperty = P<OtherAsnDetail>.RegisterView(e => e.AsnNo, p => p.Asn.No);
        public string AsnNo
        {
            get => GetProperty(AsnNoProperty);
        }

        /// <summary>
        /// Nullable, so an order with no preparation state reads null here rather than a default
        /// enum member.
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState?> AsnPrepareStateProperty = P<OtherAsnDetail>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);
        public GoodsPrepareState? AsnPrepareState
        {
            get => GetProperty(AsnPrepareStateProperty);
        }

        [Label("包装规则")]
        public static readonly Property<string> ItemPackageRuleCodeProperty = P<OtherAsnDetail>.RegisterView(e => e.ItemPackageRuleCode, p => p.ItemPackageRule.Code);
        public string ItemPackageRuleCode
        {
            get => GetProperty(ItemPackageRuleCodeProperty);
        }

        /// <summary>
        /// Unlike AsnPrepareState, this is a non-nullable enum, so it always yields an OrderType
        /// value.
        /// </summary>
        [Label("单据大类")]
        public static readonly Property<OrderType> AsnOrderTypeProperty = P<OtherAsnDetail>.RegisterView(e => e.AsnOrderType, p => p.Asn.OrderType);
        public OrderType AsnOrderType
        {
            get => GetProperty(AsnOrderTypeProperty);
        }

        [Label("启用送货明细")]
        public static readonly Property<bool> IsEnableDeliveryProperty = P<OtherAsnDetail>.RegisterView(e => e.IsEnableDelivery, p => p.Asn.IsEnableDelivery);
        public bool IsEnableDelivery
        {
            get => GetProperty(IsEnableDeliveryProperty);
        }

        /// <summary>
        /// Two-step path through the parent order's Transaction; TransactionCode below reads the
        /// code along the same route.
        /// </summary>
        [Label("单据小类")]
        public static readonly Property<string> AsnTransactionNameProperty = P<OtherAsnDetail>.RegisterView(e => e.AsnTransactionName, p => p.Asn.Transaction.Name);
        public string AsnTransactionName
        {
            get => GetProperty(AsnTransactionNameProperty);
        }

        [Label("单据小类编码")]
        public static readonly Property<string> TransactionCodeProperty = P<OtherAsnDetail>.RegisterView(e => e.TransactionCode, p => p.Asn.Transaction.Code);
        public string TransactionCode
        {
            get => GetProperty(TransactionCodeProperty);
        }

        /// <summary>
        /// The warehouse id is non-nullable, while AsnSupplierId below is nullable, so an order
        /// without a supplier reads null there but always has a warehouse id.
        /// </summary>
        public static readonly Property<double> AsnWarehouseIdProperty = P<OtherAsnDetail>.RegisterView(e => e.AsnWarehouseId, p => p.Asn.WarehouseId);
        public double AsnWarehouseId
        {
            get => GetProperty(AsnWarehouseIdProperty);
        }

        public static readonly Property<double?> AsnSupplierIdProperty = P<OtherAsnDetail>.RegisterView(e => e.AsnSupplierId, p => p.Asn.SupplierId);
        public double? AsnSupplierId
        {
            get => GetProperty(AsnSupplierIdProperty);
        }

        /// <summary>
        /// The supplier name follows Asn.Supplier, so it matches AsnSupplierId rather than any
        /// supplier field on the line.
        /// </summary>
        [Label("供应商名称")]
        public static readonly Property<string> AsnSupplierNameProperty = P<OtherAsnDetail>.RegisterView(e => e.AsnSupplierName, p => p.Asn.Supplier.Name);
        public string AsnSupplierName
        {
            get => GetProperty(AsnSupplierNameProperty);
        }

        [Label("收货仓库")]
        public static readonly Property<string> AsnWarehouseNameProperty = P<OtherAsnDetail>.RegisterView(e => e.AsnWarehouseName, p => p.Asn.Warehouse.Name);
        public string AsnWarehouseName
        {
            get => GetProperty(AsnWarehouseNameProperty);
        }
        [Label("来源")]
        public static readonly Property<AsnSource> AsnSourceProperty = P<OtherAsnDetail>.RegisterView(e => e.AsnSource, p => p.Asn.AsnSource);
        public AsnSource AsnSource
        {
            get => GetProperty(AsnSourceProperty);
        }

        /// <summary>
        /// Reads through the line's own CollectBy reference, not the parent order, so it names the
        /// receiver recorded on this line.
        /// </summary>
        [Label("收货人")]
        public static readonly Property<string> CollectByNameProperty = P<OtherAsnDetail>.RegisterView(e => e.CollectByName, p => p.CollectBy.Name);
        public string CollectByName
        {
            get => GetProperty(CollectByNameProperty);
        }

        /// <summary>
        /// The delivery date comes from the parent order, so every line of one order shows the same
        /// date.
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<DateTime?> DeliveryDateProperty = P<OtherAsnDetail>.RegisterView(e => e.DeliveryDate, p => p.Asn.DeliveryDate);
        public DateTime? DeliveryDate
        {
            get => GetProperty(DeliveryDateProperty);
        }

        /// <summary>
        /// The path goes through the line's ReceiveStorageLocation reference, not through the
        /// stored ReceiveStorageLocationName text above.
        /// </summary>
        [Label("收货暂存")]
        public static readonly Property<bool> ReceiveStorageLocationIsTemporaryProperty = P<OtherAsnDetail>.RegisterView(e => e.ReceiveStorageLocationIsTemporary, p => p.ReceiveStorageLocation.IsTemporary);
        public bool ReceiveStorageLocationIsTemporary
        {
            get => GetProperty(ReceiveStorageLocationIsTemporaryProperty);
        }

        /// <summary>
        /// Exposes the line's own ExpectQty again as a read-only view with its own label.
        /// Quantities must be changed through ExpectQty, because PtExpectQty has no setter.
        /// </summary>
        [Label("预期数量")]
        public static readonly Property<decimal> PtExpectQtyProperty = P<OtherAsnDetail>.RegisterView(e => e.PtExpectQty,p => p.ExpectQty);
        public decimal PtExpectQty
        {
            get => GetProperty(PtExpectQtyProperty); 
        }
        #endregion
    }
}
