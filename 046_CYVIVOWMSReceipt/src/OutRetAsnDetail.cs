/*
 * Defines the receipt line for outsourced-material returns as a child entity under an OutRetAsn
 * header, building on BaseAsnDetail. Each stored value is a static managed property registered
 * through P<OutRetAsnDetail>, and each instance property reads and writes it through GetProperty
 * and SetProperty. The constructor presets every input-type flag to ScanMust before any caller
 * touches the object. The RegisterView properties further down have only getters and take their
 * values along paths through Asn or inherited references, so they depend on those links being
 * present.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 收货明细（外协退料）
    /// </summary>
    [Serializable]
    [DisplayMember("LineNo")]
    [Label("收货明细（外协退料）")]
    [ChildEntity]
    public class OutRetAsnDetail : BaseAsnDetail
    {
        /// <summary>
        /// Public compile-time constant holding the text ASN; other assemblies that reference it
        /// get the value built in when they compile.
        /// </summary>
        public const string LabelSourceType = "ASN";

        /// <summary>
        /// Runs on every construction, so a new line starts with all eleven input-type flags set to
        /// ScanMust. A caller can still overwrite any of them afterwards, because each has a public
        /// setter and accepts null.
        /// </summary>
        public OutRetAsnDetail()
        {
            IsProductDate = InputType.ScanMust;
            IsInvalidDate = InputType.ScanMust;
            IsProductBatch = InputType.ScanMust;
            // The eight numbered batch attribute flags, 05 to 12, get the same ScanMust default as
            // the date and batch flags above.
            IsBatchArr05 = InputType.ScanMust;
            IsBatchArr06 = InputType.ScanMust;
            IsBatchArr07 = InputType.ScanMust;
            IsBatchArr08 = InputType.ScanMust;
            IsBatchArr09 = InputType.ScanMust;
            IsBatchArr10 = InputType.ScanMust;
            IsBatchArr11 = InputType.ScanMust;
            IsBatchArr12 = InputType.ScanMust;
        }

        /// <summary>
        /// ASN Id
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty = P<OutRetAsnDetail>.RegisterRefId(e => e.AsnId, ReferenceType.Parent);
        /// <summary>
        /// Parent reference id registered with ReferenceType.Parent, which makes the OutRetAsn
        /// header the owner of this child line. The id is typed as double rather than as an integer
        /// type.
        /// </summary>
        public double AsnId
        {
            // The object from GetRefId is unboxed directly to double, so it must hold a boxed
            // double. A null or a different numeric type would throw here instead of converting.
            get { return (double)GetRefId(AsnIdProperty); }
            set { SetRefId(AsnIdProperty, value); }
        }

        /// <summary>
        /// The Asn reference is registered against AsnIdProperty, which ties the navigation entity
        /// to that id. Most of the view properties below read through this reference.
        /// </summary>
        public static readonly RefEntityProperty<OutRetAsn> AsnProperty = P<OutRetAsnDetail>.RegisterRef<OutRetAsn>(e => e.Asn, AsnIdProperty);
        public OutRetAsn Asn
        {
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }
        /// <summary>
        /// Plain stored name fields that sit beside related references such as the receive location
        /// and the package rule. They are registered with Register, not RegisterView, so callers
        /// must set them directly.
        /// </summary>
        public static readonly Property<string> ReceiveStorageLocationNameProperty = P<OutRetAsnDetail>.Register(e => e.ReceiveStorageLocationName);
        public string ReceiveStorageLocationName
        {
            get { return GetProperty(ReceiveStorageLocationNameProperty); }
            set { SetProperty(ReceiveStorageLocationNameProperty, value); }
        }
        public static readonly Property<string> AsnDetailItemCodeProperty = P<OutRetAsnDetail>.Register(e => e.AsnDetailItemCode);
        public string AsnDetailItemCode
        {
            get { return GetProperty(AsnDetailItemCodeProperty); }
            set { SetProperty(AsnDetailItemCodeProperty, value); }
        }
        public static readonly Property<string> ItemPackageRuleNameProperty = P<OutRetAsnDetail>.Register(e => e.ItemPackageRuleName);
        public string ItemPackageRuleName
        {
            get { return GetProperty(ItemPackageRuleNameProperty); }
            set { SetProperty(ItemPackageRuleNameProperty, value); }
        }
        public static readonly Property<string> ItemPackageRuleDetailNameProperty = P<OutRetAsnDetail>.Register(e => e.ItemPackageRuleDetailName);
        public string ItemPackageRuleDetailName
        {
            get { return GetProperty(ItemPackageRuleDetailNameProperty); }
            set { SetProperty(ItemPackageRuleDetailNameProperty, value); }
        }
        /// <summary>
        /// Expected and actual quantities kept as free text next to the numeric quantities; nothing
        /// in this class parses them or checks them against PtExpectQty.
        /// </summary>
        public static readonly Property<string> ExpectQtyExtProperty = P<OutRetAsnDetail>.Register(e => e.ExpectQtyExt);
        public string ExpectQtyExt
        {
            get { return GetProperty(ExpectQtyExtProperty); }
            set { SetProperty(ExpectQtyExtProperty, value); }
        }
        public static readonly Property<string> ActualQtyExtProperty = P<OutRetAsnDetail>.Register(e => e.ActualQtyExt);
        public string ActualQtyExt
        {
            get { return GetProperty(ActualQtyExtProperty); }
            set { SetProperty(ActualQtyExtProperty, value); }
        }
        /// <summary>
        /// Nullable InputType flag, so null is a valid state distinct from the ScanMust value the
        /// constructor assigns.
        /// </summary>
        public static readonly Property<InputType?> IsProductDateProperty = P<OutRetAsnDetail>.Register(e => e.IsProductDate);
        public InputType? IsProductDate
        {
            get { return GetProperty(IsProductDateProperty); }
            set { SetProperty(IsProductDateProperty, value); }
        }
        public static readonly Property<InputType?> IsInvalidDateProperty = P<OutRetAsnDetail>.Register(e => e.IsInvalidDate);
        public InputType? IsInvalidDate
        {
            get { return GetProperty(IsInvalidDateProperty); }
            set { SetProperty(IsInvalidDateProperty, value); }
        }
        public static readonly Property<InputType?> IsProductBatchProperty = P<OutRetAsnDetail>.Register(e => e.IsProductBatch);
        public InputType? IsProductBatch
        {
            get { return GetProperty(IsProductBatchProperty); }
            set { SetProperty(IsProductBatchProperty, value); }
        }
        public static readonly Property<InputType?> IsBatchArr05Property = P<OutRetAsnDetail>.Register(e => e.IsBatchArr05);
        public InputType? IsBatchArr05
        {
            get { return GetProperty(IsBatchArr05Property); }
            set { SetProperty(IsBatchArr05Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr06Property = P<OutRetAsnDetail>.Register(e => e.IsBatchArr06);
        public InputType? IsBatchArr06
        {
            get { return GetProperty(IsBatchArr06Property); }
            set { SetProperty(IsBatchArr06Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr07Property = P<OutRetAsnDetail>.Register(e => e.IsBatchArr07);
        public InputType? IsBatchArr07
        {
            get { return GetProperty(IsBatchArr07Property); }
            set { SetProperty(IsBatchArr07Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr08Property = P<OutRetAsnDetail>.Register(e => e.IsBatchArr08);
        public InputType? IsBatchArr08
        {
            get { return GetProperty(IsBatchArr08Property); }
            set { SetProperty(IsBatchArr08Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr09Property = P<OutRetAsnDetail>.Register(e => e.IsBatchArr09);
        public InputType? IsBatchArr09
        {
            get { return GetProperty(IsBatchArr09Property); }
            set { SetProperty(IsBatchArr09Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr10Property = P<OutRetAsnDetail>.Register(e => e.IsBatchArr10);
        public InputType? IsBatchArr10
        {
            get { return GetProperty(IsBatchArr10Property); }
            set { SetProperty(IsBatchArr10Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr11Property = P<OutRetAsnDetail>.Register(e => e.IsBatchArr11);
        public InputType? IsBatchArr11
        {
            get { return GetProperty(IsBatchArr11Property); }
            set { SetProperty(IsBatchArr11Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr12Property = P<OutRetAsnDetail>.Register(e => e.IsBatchArr12);
        public InputType? IsBatchArr12
        {
            get { return GetProperty(IsBatchArr12Property); }
            set { SetProperty(IsBatchArr12Property, value); }
        }
        /// <summary>
        /// Nullable decimal, so an unset shelf life can read as null rather than as a number.
        /// </summary>
        public static readonly Property<decimal?> ShelfLifeProperty = P<OutRetAsnDetail>.Register(e => e.ShelfLife);
        public decimal? ShelfLife
        {
            get { return GetProperty(ShelfLifeProperty); }
            set { SetProperty(ShelfLifeProperty, value); }
        }
        /// <summary>
        /// 采购单未收数量
        /// </summary>
        [Label("采购单未收数量")]
        public static readonly Property<decimal> NotRecQtyProperty = P<OutRetAsnDetail>.Register(e => e.NotRecQty);
        /// <summary>
        /// Non-nullable, unlike ShelfLife, so it always yields a number and cannot signal an unset
        /// state.
        /// </summary>
        public decimal NotRecQty
        {
            get { return GetProperty(NotRecQtyProperty); }
            set { SetProperty(NotRecQtyProperty, value); }
        }
        /// <summary>
        /// 未建单未收数量
        /// </summary>
        [Label("未建单未收数量")]
        public static readonly Property<decimal> UnbuiltQtyProperty = P<OutRetAsnDetail>.Register(e => e.UnbuiltQty);
        /// <summary>
        /// Also non-nullable; kept separately from NotRecQty and not computed from it in this
        /// class.
        /// </summary>
        public decimal UnbuiltQty
        {
            get { return GetProperty(UnbuiltQtyProperty); }
            set { SetProperty(UnbuiltQtyProperty, value); }
        }
        /// <summary>
        /// Stored boolean flags that callers set; this class attaches no logic to either one.
        /// </summary>
        public static readonly Property<bool> HasIsUpExpectProperty = P<OutRetAsnDetail>.Register(e => e.HasIsUpExpect);
        public bool HasIsUpExpect
        {
            get { return GetProperty(HasIsUpExpectProperty); }
            set { SetProperty(HasIsUpExpectProperty, value); }
        }
        public static readonly Property<bool> IsBatchProperty = P<OutRetAsnDetail>.Register(e => e.IsBatch);
        public bool IsBatch
        {
            get { return GetProperty(IsBatchProperty); }
            set { SetProperty(IsBatchProperty, value); }
        }
        /// <summary>
        /// From here down the properties are views. Each is registered with a path lambda and
        /// exposes only a getter, so AsnNo is the linked header's No and cannot be assigned on the
        /// line.
        /// </summary>
        [Label("送货单号")]
        public static readonly Property<string> AsnNoProperty = P<OutRetAsnDetail>.RegisterView(e => e.AsnNo, p => p.Asn.No);
        public string AsnNo
        {
            get { return GetProperty(AsnNoProperty); }
        }
        /// <summary>
        /// Nullable state read from the header, so every line under the same header reports that
        /// header's preparation progress.
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState?> AsnPrepareStateProperty = P<OutRetAsnDetail>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);
        public GoodsPrepareState? AsnPrepareState
        {
            get { return GetProperty(AsnPrepareStateProperty); }
        }
        /// <summary>
        /// Reads through the inherited ItemPackageRule reference rather than through Asn, and pairs
        /// with the stored ItemPackageRuleName above.
        /// </summary>
        [Label("包装规则")]
        public static readonly Property<string> ItemPackageRuleCodeProperty = P<OutRetAsnDetail>.RegisterView(e => e.ItemPackageRuleCode, p => p.ItemPackageRule.Code);
        public string ItemPackageRuleCode
        {
            get { return GetProperty(ItemPackageRuleCodeProperty); }
        }
        /// <summary>
        /// Non-nullable enum view of the header's order type.
        /// </summary>
        [Label("单据大类")]
        public static readonly Property<OrderType> AsnOrderTypeProperty = P<OutRetAsnDetail>.RegisterView(e => e.AsnOrderType, p => p.Asn.OrderType);
        public OrderType AsnOrderType
        {
            get { return GetProperty(AsnOrderTypeProperty); }
        }
        [Label("启用送货明细")]
        public static readonly Property<bool> IsEnableDeliveryProperty = P<OutRetAsnDetail>.RegisterView(e => e.IsEnableDelivery, p => p.Asn.IsEnableDelivery);
        public bool IsEnableDelivery
        {
            get { return GetProperty(IsEnableDeliveryProperty); }
        }
        /// <summary>
        /// Two-step path through Asn and then its Transaction. The name comes here and the code in
        /// TransactionCode below, and both need the transaction link to be present.
        /// </summary>
        [Label("单据小类")]
        public static readonly Property<string> AsnTransactionNameProperty = P<OutRetAsnDetail>.RegisterView(e => e.AsnTransactionName, p => p.Asn.Transaction.Name);
        public string AsnTransactionName
        {
            get { return GetProperty(AsnTransactionNameProperty); }
        }
        [Label("单据小类编码")]
        public static readonly Property<string> TransactionCodeProperty = P<OutRetAsnDetail>.RegisterView(e => e.TransactionCode, p => p.Asn.Transaction.Code);
        public string TransactionCode
        {
            get { return GetProperty(TransactionCodeProperty); }
        }
        /// <summary>
        /// The warehouse id view is a non-nullable double, while the supplier id view below is
        /// nullable, so a header without a supplier can report null there.
        /// </summary>
        public static readonly Property<double> AsnWarehouseIdProperty = P<OutRetAsnDetail>.RegisterView(e => e.AsnWarehouseId, p => p.Asn.WarehouseId);
        public double AsnWarehouseId
        {
            get { return GetProperty(AsnWarehouseIdProperty); }
        }
        public static readonly Property<double?> AsnSupplierIdProperty = P<OutRetAsnDetail>.RegisterView(e => e.AsnSupplierId, p => p.Asn.SupplierId);
        public double? AsnSupplierId
        {
            get { return GetProperty(AsnSupplierIdProperty); }
        }
        /// <summary>
        /// Name reached through Asn.Supplier; it pairs with the AsnSupplierId view above.
        /// </summary>
        [Label("供应商名称")]
        public static readonly Property<string> AsnSupplierNameProperty = P<OutRetAsnDetail>.RegisterView(e => e.AsnSupplierName, p => p.Asn.Supplier.Name);
        public string AsnSupplierName
        {
            get { return GetProperty(AsnSupplierNameProperty); }
        }
        [Label("收货仓库")]
        public static readonly Property<string> AsnWarehouseNameProperty = P<OutRetAsnDetail>.RegisterView(e => e.AsnWarehouseName, p => p.Asn.Warehouse.Name);
        public string AsnWarehouseName
        {
            get { return GetProperty(AsnWarehouseNameProperty); }
        }
        [Label("来源")]
        public static readonly Property<AsnSource> AsnSourceProperty = P<OutRetAsnDetail>.RegisterView(e => e.AsnSource, p => p.Asn.AsnSource);
        public AsnSource AsnSource
        {
            get { return GetProperty(AsnSourceProperty); }
        }
        /// <summary>
        /// Reads the inherited CollectBy reference on the line itself, not on the header.
        /// </summary>
        [Label("收货人")]
        public static readonly Property<string> CollectByNameProperty = P<OutRetAsnDetail>.RegisterView(e => e.CollectByName, p => p.CollectBy.Name);
        public string CollectByName
        {
            get { return GetProperty(CollectByNameProperty); }
        }
        /// <summary>
        /// The delivery date comes from the header, so lines under the same header share it instead
        /// of holding it per line.
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<DateTime?> DeliveryDateProperty = P<OutRetAsnDetail>.RegisterView(e => e.DeliveryDate, p => p.Asn.DeliveryDate);
        public DateTime? DeliveryDate
        {
            get { return GetProperty(DeliveryDateProperty); }
        }
        /// <summary>
        /// Path through the line's ReceiveStorageLocation; the location's name is held separately
        /// in the stored ReceiveStorageLocationName field.
        /// </summary>
        [Label("收货暂存")]
        public static readonly Property<bool> ReceiveStorageLocationIsTemporaryProperty = P<OutRetAsnDetail>.RegisterView(e => e.ReceiveStorageLocationIsTemporary, p => p.ReceiveStorageLocation.IsTemporary);
        public bool ReceiveStorageLocationIsTemporary
        {
            get { return GetProperty(ReceiveStorageLocationIsTemporaryProperty); }
        }
        /// <summary>
        /// Mirrors the inherited ExpectQty under a different name and label, giving a read-only
        /// decimal view of the same quantity.
        /// </summary>
        [Label("预期数量")]
        public static readonly Property<decimal> PtExpectQtyProperty = P<OutRetAsnDetail>.RegisterView(e => e.PtExpectQty, p => p.ExpectQty);
        public decimal PtExpectQty
        {
            get { return GetProperty(PtExpectQtyProperty); }
        }
    }
}
