/*
 * Defines one detail row of a customer-supplied goods receipt, a child entity that extends
 * BaseAsnDetail and hangs under a parent CustAsn through AsnId. Each value lives in the entity's
 * property store: a static descriptor is registered through P<CustAsnDetail>, and the instance
 * property reads and writes it with GetProperty/SetProperty. Stored fields hold this row's own
 * names, quantities and input flags. Getter-only view properties, registered with RegisterView,
 * are read through reference paths into the parent CustAsn or into references the row inherits.
 * The constructor sets the batch-attribute input flags before any caller touches the row.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Core.Enums;
using CYVIVO.Common;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// The [ChildEntity] attribute and the Parent-typed AsnId reference together mark this row as
    /// owned by a CustAsn. DisplayMember names LineNo, which this class does not declare, so it
    /// comes from BaseAsnDetail.
    /// </summary>
    [Serializable]
    [Label("收货明细（客供入库）")]
    [DisplayMember(nameof(LineNo))]
    [ChildEntity]
    public class CustAsnDetail : BaseAsnDetail
    {
        /// <summary>
        /// A public const is compiled into each caller's assembly, so changing this value needs
        /// those callers rebuilt before they see it.
        /// </summary>
        public const string LabelSourceType = "ASN";

        /// <summary>
        /// Sets every one of the eleven InputType? flags declared below to Disabled, so a fresh row
        /// never starts with them null. Any flag a caller wants editable must be changed after
        /// construction.
        /// </summary>
        public CustAsnDetail()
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
        /// ReferenceType.Parent makes this the id that binds the row to its owning CustAsn. The
        /// getter casts the stored value to a plain double.
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty = P<CustAsnDetail>.RegisterRefId(e => e.AsnId, ReferenceType.Parent);
        public double AsnId
        {
            get { return (double)GetRefId(AsnIdProperty); }
            set { SetRefId(AsnIdProperty, value); }
        }

        /// <summary>
        /// Registered against AsnIdProperty, so the Asn entity and AsnId are two views of the same
        /// reference. The view properties below that start at p.Asn all read through this link.
        /// </summary>
        public static readonly RefEntityProperty<CustAsn> AsnProperty = P<CustAsnDetail>.RegisterRef(e => e.Asn, AsnIdProperty);
        public CustAsn Asn
        {
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }

        /// <summary>
        /// A stored string kept on the row itself. It is separate from the view
        /// ReceiveStorageLocationIsTemporary further down, which reads from the
        /// ReceiveStorageLocation reference.
        /// </summary>
        public static readonly Property<string> ReceiveStorageLocationNameProperty = P<CustAsnDetail>.Register(e => e.ReceiveStorageLocationName);
        public string ReceiveStorageLocationName
        {
            get { return GetProperty(ReceiveStorageLocationNameProperty); }
            set { SetProperty(ReceiveStorageLocationNameProperty, value); }
        }

        /// <summary>
        /// Plain stored strings like this one and the package-rule names hold whatever value is
        /// assigned. Nothing in this class derives them from other properties.
        /// </summary>
        public static readonly Property<string> AsnDetailItemCodeProperty = P<CustAsnDetail>.Register(e => e.AsnDetailItemCode);
        public string AsnDetailItemCode
        {
            get { return GetProperty(AsnDetailItemCodeProperty); }
            set { SetProperty(AsnDetailItemCodeProperty, value); }
        }

        public static readonly Property<string> ItemPackageRuleNameProperty = P<CustAsnDetail>.Register(e => e.ItemPackageRuleName);
        public string ItemPackageRuleName
        {
            get { return GetProperty(ItemPackageRuleNameProperty); }
            set { SetProperty(ItemPackageRuleNameProperty, value); }
        }

        public static readonly Property<string> ItemPackageRuleDetailNameProperty = P<CustAsnDetail>.Register(e => e.ItemPackageRuleDetailName);
        public string ItemPackageRuleDetailName
        {
            get { return GetProperty(ItemPackageRuleDetailNameProperty); }
            set { SetProperty(ItemPackageRuleDetailNameProperty, value); }
        }

        /// <summary>
        /// ExpectQtyExt and ActualQtyExt are strings. They sit beside the numeric quantities, and
        /// nothing here keeps them in step with those numbers.
        /// </summary>
        public static readonly Property<string> ExpectQtyExtProperty = P<CustAsnDetail>.Register(e => e.ExpectQtyExt);
        public string ExpectQtyExt
        {
            get { return GetProperty(ExpectQtyExtProperty); }
            set { SetProperty(ExpectQtyExtProperty, value); }
        }

        public static readonly Property<string> ActualQtyExtProperty = P<CustAsnDetail>.Register(e => e.ActualQtyExt);
        public string ActualQtyExt
        {
            get { return GetProperty(ActualQtyExtProperty); }
            set { SetProperty(ActualQtyExtProperty, value); }
        }

        /// <summary>
        /// All eleven flags are nullable. The constructor fills them, but each setter still accepts
        /// null afterwards.
        /// </summary>
        public static readonly Property<InputType?> IsProductDateProperty = P<CustAsnDetail>.Register(e => e.IsProductDate);
        public InputType? IsProductDate
        {
            get { return GetProperty(IsProductDateProperty); }
            set { SetProperty(IsProductDateProperty, value); }
        }

        public static readonly Property<InputType?> IsInvalidDateProperty = P<CustAsnDetail>.Register(e => e.IsInvalidDate);
        public InputType? IsInvalidDate
        {
            get { return GetProperty(IsInvalidDateProperty); }
            set { SetProperty(IsInvalidDateProperty, value); }
        }

        public static readonly Property<InputType?> IsProductBatchProperty = P<CustAsnDetail>.Register(e => e.IsProductBatch);
        public InputType? IsProductBatch
        {
            get { return GetProperty(IsProductBatchProperty); }
            set { SetProperty(IsProductBatchProperty, value); }
        }

        public static readonly Property<InputType?> IsBatchArr05Property = P<CustAsnDetail>.Register(e => e.IsBatchArr05);
        public InputType? IsBatchArr05
        {
            get { return GetProperty(IsBatchArr05Property); }
            set { SetProperty(IsBatchArr05Property, value); }
        }

        public static readonly Property<InputType?> IsBatchArr06Property = P<CustAsnDetail>.Register(e => e.IsBatchArr06);
        public InputType? IsBatchArr06
        {
            get { return GetProperty(IsBatchArr06Property); }
            set { SetProperty(IsBatchArr06Property, value); }
        }

        public static readonly Property<InputType?> IsBatchArr07Property = P<CustAsnDetail>.Register(e => e.IsBatchArr07);
        public InputType? IsBatchArr07
        {
            get { return GetProperty(IsBatchArr07Property); }
            set { SetProperty(IsBatchArr07Property, value); }
        }

        public static readonly Property<InputType?> IsBatchArr08Property = P<CustAsnDetail>.Register(e => e.IsBatchArr08);
        public InputType? IsBatchArr08
        {
            get { return GetProperty(IsBatchArr08Property); }
            set { SetProperty(IsBatchArr08Property, value); }
        }

        public static readonly Property<InputType?> IsBatchArr09Property = P<CustAsnDetail>.Register(e => e.IsBatchArr09);
        public InputType? IsBatchArr09
        {
            get { return GetProperty(IsBatchArr09Property); }
            set { SetProperty(IsBatchArr09Property, value); }
        }

        public static readonly Property<InputType?> IsBatchArr10Property = P<CustAsnDetail>.Register(e => e.IsBatchArr10);
        public InputType? IsBatchArr10
        {
            get { return GetProperty(IsBatchArr10Property); }
            set { SetProperty(IsBatchArr10Property, value); }
        }

        public static readonly Property<InputType?> IsBatchArr11Property = P<CustAsnDetail>.Register(e => e.IsBatchArr11);
        public InputType? IsBatchArr11
        {
            get { return GetProperty(IsBatchArr11Property); }
            set { SetProperty(IsBatchArr11Property, value); }
        }

        public static readonly Property<InputType?> IsBatchArr12Property = P<CustAsnDetail>.Register(e => e.IsBatchArr12);
        public InputType? IsBatchArr12
        {
            get { return GetProperty(IsBatchArr12Property); }
            set { SetProperty(IsBatchArr12Property, value); }
        }

        /// <summary>
        /// Nullable decimal, so a row can carry no shelf life at all. The two quantity fields below
        /// are non-nullable decimal and always hold a number.
        /// </summary>
        public static readonly Property<decimal?> ShelfLifeProperty = P<CustAsnDetail>.Register(e => e.ShelfLife);
        public decimal? ShelfLife
        {
            get { return GetProperty(ShelfLifeProperty); }
            set { SetProperty(ShelfLifeProperty, value); }
        }

        /// <summary>
        /// Non-nullable decimal. Whatever value it holds is assigned from outside this class, which
        /// does no arithmetic on it.
        /// </summary>
        [Label("采购单未收数量")]
        public static readonly Property<Decimal> NotRecQtyProperty = P<CustAsnDetail>.Register(e => e.NotRecQty);
        public decimal NotRecQty
        {
            get { return GetProperty(NotRecQtyProperty); }
            set { SetProperty(NotRecQtyProperty, value); }
        }

        [Label("未建单未收数量")]
        public static readonly Property<Decimal> UnbuiltQtyProperty = P<CustAsnDetail>.Register(e => e.UnbuiltQty);
        public decimal UnbuiltQty
        {
            get { return GetProperty(UnbuiltQtyProperty); }
            set { SetProperty(UnbuiltQtyProperty, value); }
        }

        /// <summary>
        /// Stored bool flags. This class only holds them and attaches no logic to their value.
        /// </summary>
        public static readonly Property<bool> HasIsUpExpectProperty = P<CustAsnDetail>.Register(e => e.HasIsUpExpect);
        public bool HasIsUpExpect
        {
            get { return GetProperty(HasIsUpExpectProperty); }
            set { SetProperty(HasIsUpExpectProperty, value); }
        }

        public static readonly Property<bool> IsBatchProperty = P<CustAsnDetail>.Register(e => e.IsBatch);
        public bool IsBatch
        {
            get { return GetProperty(IsBatchProperty); }
            set { SetProperty(IsBatchProperty, value); }
        }


        /// <summary>
        /// RegisterView defines a read-only property computed from the path p.Asn.No. It has no
        /// setter, so the value can only change through the parent CustAsn.
        /// </summary>
        [Label("送货单号")]
        public static readonly Property<string> AsnNoProperty = P<CustAsnDetail>.RegisterView(e => e.AsnNo, p => p.Asn.No);
        public string AsnNo
        {
            get { return GetProperty(AsnNoProperty); }
        }

        /// <summary>
        /// Nullable because the parent's PrepareState is read as GoodsPrepareState? here. A row
        /// whose parent has no state set reports null rather than a default enum value.
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState?> AsnPrepareStateProperty = P<CustAsnDetail>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);
        public GoodsPrepareState? AsnPrepareState
        {
            get { return GetProperty(AsnPrepareStateProperty); }
        }

        /// <summary>
        /// Unlike most views here, this path starts at the row's own ItemPackageRule reference, not
        /// at Asn. The stored ItemPackageRuleName above is a separate field.
        /// </summary>
        [Label("包装规则")]
        public static readonly Property<string> ItemPackageRuleCodeProperty = P<CustAsnDetail>.RegisterView(e => e.ItemPackageRuleCode, p => p.ItemPackageRule.Code);
        public string ItemPackageRuleCode
        {
            get { return GetProperty(ItemPackageRuleCodeProperty); }
        }

        /// <summary>
        /// Non-nullable OrderType, mirroring the parent's OrderType through a single hop.
        /// </summary>
        [Label("单据大类")]
        public static readonly Property<OrderType> AsnOrderTypeProperty = P<CustAsnDetail>.RegisterView(e => e.AsnOrderType, p => p.Asn.OrderType);
        public OrderType AsnOrderType
        {
            get { return GetProperty(AsnOrderTypeProperty); }
        }

        /// <summary>
        /// Mirrors the parent's IsEnableDelivery flag, so every row under the same CustAsn reports
        /// the same value.
        /// </summary>
        [Label("启用送货明细")]
        public static readonly Property<bool> IsEnableDeliveryProperty = P<CustAsnDetail>.RegisterView(e => e.IsEnableDelivery, p => p.Asn.IsEnableDelivery);
        public bool IsEnableDelivery
        {
            get { return GetProperty(IsEnableDeliveryProperty); }
        }

        /// <summary>
        /// Two-hop path: parent Asn, then its Transaction, then Name. The next property walks the
        /// same path to reach Code.
        /// </summary>
        [Label("单据小类")]
        public static readonly Property<string> AsnTransactionNameProperty = P<CustAsnDetail>.RegisterView(e => e.AsnTransactionName, p => p.Asn.Transaction.Name);
        public string AsnTransactionName
        {
            get { return GetProperty(AsnTransactionNameProperty); }
        }

        [Label("单据小类编码")]
        public static readonly Property<string> TransactionCodeProperty = P<CustAsnDetail>.RegisterView(e => e.TransactionCode, p => p.Asn.Transaction.Code);
        public string TransactionCode
        {
            get { return GetProperty(TransactionCodeProperty); }
        }

        /// <summary>
        /// The id views mirror the parent's types. The warehouse id is a plain double, while the
        /// supplier id below is double?, so a parent without a supplier yields null.
        /// </summary>
        public static readonly Property<double> AsnWarehouseIdProperty = P<CustAsnDetail>.RegisterView(e => e.AsnWarehouseId, p => p.Asn.WarehouseId);
        public double AsnWarehouseId
        {
            get { return GetProperty(AsnWarehouseIdProperty); }
        }

        public static readonly Property<double?> AsnSupplierIdProperty = P<CustAsnDetail>.RegisterView(e => e.AsnSupplierId, p => p.Asn.SupplierId);
        public double? AsnSupplierId
        {
            get { return GetProperty(AsnSupplierIdProperty); }
        }

        /// <summary>
        /// Reads the name through the parent's Supplier reference, the same link whose id
        /// AsnSupplierId exposes.
        /// </summary>
        [Label("供应商名称")]
        public static readonly Property<string> AsnSupplierNameProperty = P<CustAsnDetail>.RegisterView(e => e.AsnSupplierName, p => p.Asn.Supplier.Name);
        public string AsnSupplierName
        {
            get { return GetProperty(AsnSupplierNameProperty); }
        }

        /// <summary>
        /// Paired with AsnWarehouseId above. Both follow the parent's Warehouse link, one giving
        /// the id and one the name.
        /// </summary>
        [Label("收货仓库")]
        public static readonly Property<string> AsnWarehouseNameProperty = P<CustAsnDetail>.RegisterView(e => e.AsnWarehouseName, p => p.Asn.Warehouse.Name);
        public string AsnWarehouseName
        {
            get { return GetProperty(AsnWarehouseNameProperty); }
        }

        /// <summary>
        /// AsnSource is both the property name and its enum type. Inside the class the bare
        /// identifier can refer to either one, so edits that use it need care.
        /// </summary>
        [Label("来源")]
        public static readonly Property<AsnSource> AsnSourceProperty = P<CustAsnDetail>.RegisterView(e => e.AsnSource, p => p.Asn.AsnSource);
        public AsnSource AsnSource
        {
            get { return GetProperty(AsnSourceProperty); }
        }

        /// <summary>
        /// Path starts at the row's own CollectBy reference, not the parent's, so different rows
        /// under one CustAsn can report different collectors.
        /// </summary>
        [Label("收货人")]
        public static readonly Property<string> CollectByNameProperty = P<CustAsnDetail>.RegisterView(e => e.CollectByName, p => p.CollectBy.Name);
        public string CollectByName
        {
            get { return GetProperty(CollectByNameProperty); }
        }

        /// <summary>
        /// DateTime? mirrors the parent's DeliveryDate, so an unset date on the CustAsn shows as
        /// null on every row.
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<DateTime?> DeliveryDateProperty = P<CustAsnDetail>.RegisterView(e => e.DeliveryDate, p => p.Asn.DeliveryDate);
        public DateTime? DeliveryDate
        {
            get { return GetProperty(DeliveryDateProperty); }
        }

        /// <summary>
        /// Reads IsTemporary from the row's own ReceiveStorageLocation reference, not from the
        /// stored ReceiveStorageLocationName string.
        /// </summary>
        [Label("收货暂存")]
        public static readonly Property<Boolean> ReceiveStorageLocationIsTemporaryProperty = P<CustAsnDetail>.RegisterView(e => e.ReceiveStorageLocationIsTemporary, p => p.ReceiveStorageLocation.IsTemporary);
        public bool ReceiveStorageLocationIsTemporary
        {
            get { return GetProperty(ReceiveStorageLocationIsTemporaryProperty); }
        }


        /// <summary>
        /// A view over the row's own ExpectQty rather than a path into another entity. It exposes
        /// the same decimal as a separate read-only property.
        /// </summary>
        [Label("预期数量")]
        public static readonly Property<decimal> PtExpectQtyProperty = P<CustAsnDetail>.RegisterView(e => e.PtExpectQty, p => p.ExpectQty);
        public decimal PtExpectQty
        {
            get { return GetProperty(PtExpectQtyProperty); }
        }

    }


}
