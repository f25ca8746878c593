/*
 * Defines the receipt detail line for a cost-center return as a child entity whose parent is a
 * CostCenterAsn, linked through AsnId and Asn. Its stored values are managed properties registered
 * with P<CostCenterAsnDetail> and accessed through GetProperty and SetProperty, not through
 * backing fields of this class. The constructor sets all eleven InputType? flags to NonNull before
 * any caller touches the line. The reference region holds getter-only view properties that read
 * values from the parent header and its transaction, supplier and warehouse, or from references
 * inherited from BaseAsnDetail. Those view values follow their sources and cannot be assigned on
 * the detail itself.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Core.Enums;
using CYVIVO.Core;
using CYVIVO.Common;
using CYVIVO.Inventory;
using CYVIVO.PO;
using CYVIVO.Equipments.Common;
namespace CYVIVO.WMS.Receipt
{
    /// <summary>成本中心收货单送转 明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember(nameof(LineNo))]
    [Label("收货明细（成本中心退料）")]
    public class CostCenterAsnDetail : BaseAsnDetail
    {
        /// <summary>
        /// Public string constant with the fixed value "ASN". No member of this class reads it.
        /// </summary>
        public const string LabelSourceType = "ASN";

        /// <summary>
        /// A new detail starts with every one of the eleven InputType? flags set to NonNull instead
        /// of null. A caller that needs a different setting for one line must assign it after
        /// construction. Removing an assignment here would leave that flag null on new lines.
        /// </summary>
        public CostCenterAsnDetail()
        {
            this.IsProductDate = InputType.NonNull;
            this.IsInvalidDate = InputType.NonNull;
            this.IsProductBatch = InputType.NonNull;
            this.IsBatchArr05 = InputType.NonNull;
            this.IsBatchArr06 = InputType.NonNull;
            this.IsBatchArr07 = InputType.NonNull;
            this.IsBatchArr08 = InputType.NonNull;
            this.IsBatchArr09 = InputType.NonNull;
            this.IsBatchArr10 = InputType.NonNull;
            this.IsBatchArr11 = InputType.NonNull;
            this.IsBatchArr12 = InputType.NonNull;
        }

        /// <summary>
        /// Registered with ReferenceType.Parent, which makes this id the link to the owning
        /// CostCenterAsn and matches the ChildEntity attribute. The getter casts the stored id to a
        /// non-nullable double, so a detail is expected to always have a parent id.
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty = P<CostCenterAsnDetail>.RegisterRefId<double>(e => e.AsnId, ReferenceType.Parent);
        public double AsnId
        {
            get { return (double)GetRefId(AsnIdProperty); }
            set { this.SetRefId(AsnIdProperty, value); }
        }

        /// <summary>
        /// Entity side of the same parent link, bound to AsnIdProperty so that Asn and AsnId
        /// describe one relationship. Every Asn.* view property below reads through this reference.
        /// </summary>
        public static readonly RefEntityProperty<CostCenterAsn> AsnProperty = P<CostCenterAsnDetail>.RegisterRef<CostCenterAsn>(e => e.Asn, AsnIdProperty);
        public CostCenterAsn Asn
        {
            get { return GetRefEntity(AsnProperty); }
            set { this.SetRefEntity(AsnProperty, value); }
        }

        /// <summary>
        /// 成本中心
        /// </summary>
        [Label("成本中心")]
        public static readonly IRefIdProperty CostCenterIdProperty = P<CostCenterAsnDetail>.RegisterRefId<double>(e => e.CostCenterId, ReferenceType.Normal);
        /// <summary>
        /// Registered as a double id but read and written through the nullable accessors, so a
        /// detail may have no cost center and CostCenterId is then null. Unlike AsnId, this is a
        /// Normal reference, not a parent link.
        /// </summary>
        public double? CostCenterId
        {
            get { return (double?)GetRefNullableId(CostCenterIdProperty); }
            set { SetRefNullableId(CostCenterIdProperty, value); }
        }
        /// <summary>
        /// Entity side of the cost-center link, bound to CostCenterIdProperty. Setting either the
        /// entity or the id updates the same reference.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.ZENNOTIA.BaseData.CostCenters.CostCenter> CostCenterProperty = P<CostCenterAsnDetail>.RegisterRef(e => e.CostCenter, CostCenterIdProperty);
        public CYVIVO.ZENNOTIA.BaseData.CostCenters.CostCenter CostCenter
        {
            get { return GetRefEntity(CostCenterProperty); }
            set { SetRefEntity(CostCenterProperty, value); }
        }

        #region 基础属性

        /// <summary>收货库位名称
        /// </summary>
        public static readonly Property<string> ReceiveStorageLocationNameProperty = P<CostCenterAsnDetail>.Register(e => e.ReceiveStorageLocationName);

        /// <summary>收货库位名称
        /// </summary>
        public string ReceiveStorageLocationName
        {
            // Stored as its own string, separate from the ReceiveStorageLocation reference that
            // ReceiveStorageLocationIsTemporary reads. Nothing in this class copies the name from
            // that reference or keeps the two in step.
            get { return GetProperty(ReceiveStorageLocationNameProperty); }
            set { this.SetProperty(ReceiveStorageLocationNameProperty, value); }
        }

        /// <summary>采购单明细产品编码
        /// </summary>
        public static readonly Property<string> AsnDetailItemCodeProperty = P<CostCenterAsnDetail>.Register(e => e.AsnDetailItemCode);

        /// <summary>采购单明细产品编码
        /// </summary>
        public string AsnDetailItemCode
        {
            get { return GetProperty(AsnDetailItemCodeProperty); }
            set { this.SetProperty(AsnDetailItemCodeProperty, value); }
        }

        /// <summary>产品包装规则名称
        /// </summary>
        public static readonly Property<string> ItemPackageRuleNameProperty = P<CostCenterAsnDetail>.Register(e => e.ItemPackageRuleName);

        /// <summary>产品包装规则名称
        /// </summary>
        public string ItemPackageRuleName
        {
            get { return GetProperty(ItemPackageRuleNameProperty); }
            set { this.SetProperty(ItemPackageRuleNameProperty, value); }
        }

        /// <summary>产品包装规则明细名称
        /// </summary>
        public static readonly Property<string> ItemPackageRuleDetailNameProperty = P<CostCenterAsnDetail>.Register(e => e.ItemPackageRuleDetailName);

        /// <summary>产品包装规则明细名称
        /// </summary>
        public string ItemPackageRuleDetailName
        {
            get { return GetProperty(ItemPackageRuleDetailNameProperty); }
            set { this.SetProperty(ItemPackageRuleDetailNameProperty, value); }
        }

        /// <summary>预期数量扩展
        /// </summary>
        public static readonly Property<string> ExpectQtyExtProperty = P<CostCenterAsnDetail>.Register(e => e.ExpectQtyExt);

        /// <summary>预期数量扩展
        /// </summary>
        public string ExpectQtyExt
        {
            // Held as a string and not tied to the decimal ExpectQty or PtExpectQty. No code here
            // parses it or keeps it consistent with them.
            get { return GetProperty(ExpectQtyExtProperty); }
            set { this.SetProperty(ExpectQtyExtProperty, value); }
        }

        /// <summary>实际收货量扩展
        /// </summary>
        public static readonly Property<string> ActualQtyExtProperty = P<CostCenterAsnDetail>.Register(e => e.ActualQtyExt);

        /// <summary>实际收货量扩展
        /// </summary>
        public string ActualQtyExt
        {
            // Like ExpectQtyExt, a free string with no link in this class to any decimal quantity.
            get { return GetProperty(ActualQtyExtProperty); }
            set { this.SetProperty(ActualQtyExtProperty, value); }
        }
        /// <summary>
        /// Nullable, so null is a distinct state from any InputType value. The constructor replaces
        /// the initial null with NonNull on new details.
        /// </summary>
        public static readonly Property<InputType?> IsProductDateProperty = P<CostCenterAsnDetail>.Register(e => e.IsProductDate);

        /// <summary>生产日期启用
        /// </summary>
        public InputType? IsProductDate
        {
            get { return GetProperty(IsProductDateProperty); }
            set { this.SetProperty(IsProductDateProperty, value); }
        }

        /// <summary>失效日期启用
        /// </summary>
        public static readonly Property<InputType?> IsInvalidDateProperty = P<CostCenterAsnDetail>.Register(e => e.IsInvalidDate);

        /// <summary>失效日期启用
        /// </summary>
        public InputType? IsInvalidDate
        {
            get { return GetProperty(IsInvalidDateProperty); }
            set { this.SetProperty(IsInvalidDateProperty, value); }
        }
        /// <summary>
        /// Same pattern as the two date flags: nullable, and set to NonNull by the constructor.
        /// </summary>
        public static readonly Property<InputType?> IsProductBatchProperty = P<CostCenterAsnDetail>.Register(e => e.IsProductBatch);

        /// <summary>生产批次启用
        /// </summary>
        public InputType? IsProductBatch
        {
            get { return GetProperty(IsProductBatchProperty); }
            set { this.SetProperty(IsProductBatchProperty, value); }
        }
        /// <summary>
        /// IsBatchArr05 through IsBatchArr12 form one run of eight flags with identical shape. The
        /// constructor sets each of them, so adding a ninth flag needs a matching line there if new
        /// details should start as NonNull.
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr05Property = P<CostCenterAsnDetail>.Register(e => e.IsBatchArr05);

        /// <summary>收货批次5(检验单号)启用
        /// </summary>
        public InputType? IsBatchArr05
        {
            get { return GetProperty(IsBatchArr05Property); }
            set { this.SetProperty(IsBatchArr05Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr06Property = P<CostCenterAsnDetail>.Register(e => e.IsBatchArr06);

        /// <summary>收货批次6(合同号)启用
        /// </summary>
        public InputType? IsBatchArr06
        {
            get { return GetProperty(IsBatchArr06Property); }
            set { this.SetProperty(IsBatchArr06Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr07Property = P<CostCenterAsnDetail>.Register(e => e.IsBatchArr07);

        /// <summary>收货批次7(物料集中号)启用
        /// </summary>
        public InputType? IsBatchArr07
        {
            get { return GetProperty(IsBatchArr07Property); }
            set { this.SetProperty(IsBatchArr07Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr08Property = P<CostCenterAsnDetail>.Register(e => e.IsBatchArr08);

        /// <summary>收货批次8(成本中心退料原因)启用
        /// </summary>
        public InputType? IsBatchArr08
        {
            get { return GetProperty(IsBatchArr08Property); }
            set { this.SetProperty(IsBatchArr08Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr09Property = P<CostCenterAsnDetail>.Register(e => e.IsBatchArr09);

        /// <summary>收货批次9(施工人员签字)启用
        /// </summary>
        public InputType? IsBatchArr09
        {
            get { return GetProperty(IsBatchArr09Property); }
            set { this.SetProperty(IsBatchArr09Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr10Property = P<CostCenterAsnDetail>.Register(e => e.IsBatchArr10);

        /// <summary>收货批次10(成本中心责任者部门)启用
        /// </summary>
        public InputType? IsBatchArr10
        {
            get { return GetProperty(IsBatchArr10Property); }
            set { this.SetProperty(IsBatchArr10Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr11Property = P<CostCenterAsnDetail>.Register(e => e.IsBatchArr11);

        /// <summary>收货批次11(成本中心责任者名称)启用
        /// </summary>
        public InputType? IsBatchArr11
        {
            get { return GetProperty(IsBatchArr11Property); }
            set { this.SetProperty(IsBatchArr11Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr12Property = P<CostCenterAsnDetail>.Register(e => e.IsBatchArr12);

        /// <summary>收货批次12(资产编码)启用
        /// </summary>
        public InputType? IsBatchArr12
        {
            get { return GetProperty(IsBatchArr12Property); }
            set { this.SetProperty(IsBatchArr12Property, value); }
        }
        /// <summary>
        /// A stored decimal that no code in this class computes or updates. A new detail holds 0
        /// until a caller sets it.
        /// </summary>
        [Label("采购单未收数量")]
        public static readonly Property<decimal> NotRecQtyProperty = P<CostCenterAsnDetail>.Register(e => e.NotRecQty);

        /// <summary>采购单未收数量
        /// </summary>
        public decimal NotRecQty
        {
            get { return GetProperty(NotRecQtyProperty); }
            set { this.SetProperty(NotRecQtyProperty, value); }
        }
        /// <summary>
        /// Also a stored decimal, independent of NotRecQty. Nothing here derives either quantity
        /// from the other or from ExpectQty.
        /// </summary>
        [Label("未建单未收数量")]
        public static readonly Property<decimal> UnbuiltQtyProperty = P<CostCenterAsnDetail>.Register(e => e.UnbuiltQty);

        /// <summary>未建单未收数量
        /// </summary>
        public decimal UnbuiltQty
        {
            get { return GetProperty(UnbuiltQtyProperty); }
            set { this.SetProperty(UnbuiltQtyProperty, value); }
        }
        /// <summary>
        /// Plain stored flag with no behaviour attached in this class. It defaults to false.
        /// </summary>
        public static readonly Property<bool> HasIsUpExpectProperty = P<CostCenterAsnDetail>.Register(e => e.HasIsUpExpect);

        public bool HasIsUpExpect
        {
            get { return GetProperty(HasIsUpExpectProperty); }
            set { this.SetProperty(HasIsUpExpectProperty, value); }
        }
        /// <summary>
        /// Stored separately and not derived from the eleven InputType? flags above. Setting those
        /// flags does not change IsBatch.
        /// </summary>
        public static readonly Property<bool> IsBatchProperty = P<CostCenterAsnDetail>.Register(e => e.IsBatch);

        public bool IsBatch
        {
            get { return GetProperty(IsBatchProperty); }
            set { this.SetProperty(IsBatchProperty, value); }
        }

        #endregion
        #region 引用属性
        /// <summary>
        /// View property: RegisterView projects Asn.No onto the detail. It has no setter, so the
        /// number changes only through the parent header.
        /// </summary>
        [Label("送货单号")]
        public static readonly Property<string> AsnNoProperty = P<CostCenterAsnDetail>.RegisterView(e => e.AsnNo, p => p.Asn.No);

        /// <summary>单号
        /// </summary>
        public string AsnNo
        {
            get { return GetProperty(AsnNoProperty); }
        }
        /// <summary>
        /// Nullable projection of the parent's PrepareState. A null here means the header has no
        /// value for it.
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState?> AsnPrepareStateProperty = P<CostCenterAsnDetail>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);

        /// <summary>备货进度枚举
        /// </summary>
        public GoodsPrepareState? AsnPrepareState
        {
            get { return GetProperty(AsnPrepareStateProperty); }
        }
        /// <summary>
        /// Reads Code through the ItemPackageRule reference inherited from BaseAsnDetail, not
        /// through Asn. It is a separate value from the stored ItemPackageRuleName string above.
        /// </summary>
        [Label("包装规则")]
        public static readonly Property<string> ItemPackageRuleCodeProperty = P<CostCenterAsnDetail>.RegisterView(e => e.ItemPackageRuleCode, p => p.ItemPackageRule.Code);

        /// <summary>包装规则编号
        /// </summary>
        public string ItemPackageRuleCode
        {
            get { return GetProperty(ItemPackageRuleCodeProperty); }
        }
        /// <summary>
        /// Non-nullable projection of the header's OrderType.
        /// </summary>
        [Label("单据大类")]
        public static readonly Property<OrderType> AsnOrderTypeProperty = P<CostCenterAsnDetail>.RegisterView(e => e.AsnOrderType, p => p.Asn.OrderType);

        /// <summary>单据大类
        /// </summary>
        public OrderType AsnOrderType
        {
            get { return GetProperty(AsnOrderTypeProperty); }
        }
        /// <summary>
        /// Mirrors the header's IsEnableDelivery. Every detail of one header therefore reports the
        /// same value.
        /// </summary>
        [Label("启用送货明细")]
        public static readonly Property<bool> IsEnableDeliveryProperty = P<CostCenterAsnDetail>.RegisterView(e => e.IsEnableDelivery, p => p.Asn.IsEnableDelivery);

        /// <summary>启用送货明细
        /// </summary>
        public bool IsEnableDelivery
        {
            get { return GetProperty(IsEnableDeliveryProperty); }
        }
        /// <summary>
        /// AsnTransactionName and TransactionCode each navigate two hops, Asn then Transaction.
        /// Both property registrations come before both accessors, and each accessor is matched to
        /// its own property.
        /// </summary>
        [Label("单据小类")]
        public static readonly Property<string> AsnTransactionNameProperty = P<CostCenterAsnDetail>.RegisterView(e => e.AsnTransactionName, p => p.Asn.Transaction.Name);

        /// <summary>单据小类编码
        /// </summary>
        [Label("单据小类编码")]
        public static readonly Property<string> TransactionCodeProperty = P<CostCenterAsnDetail>.RegisterView(e => e.TransactionCode, p => p.Asn.Transaction.Code);

        /// <summary>单据小类名称
        /// </summary>
        public string AsnTransactionName
        {
            get { return GetProperty(AsnTransactionNameProperty); }
        }
        public string TransactionCode
        {
            get { return GetProperty(TransactionCodeProperty); }
        }
        /// <summary>
        /// Non-nullable double, whereas the supplier id below is nullable, so a header always
        /// carries a warehouse id but may have no supplier.
        /// </summary>
        public static readonly Property<double> AsnWarehouseIdProperty = P<CostCenterAsnDetail>.RegisterView(e => e.AsnWarehouseId, p => p.Asn.WarehouseId);

        /// <summary>收货仓库
        /// </summary>
        public double AsnWarehouseId
        {
            get { return GetProperty(AsnWarehouseIdProperty); }
        }
        /// <summary>
        /// Nullable projection of the header's SupplierId. It is null when the header has no
        /// supplier.
        /// </summary>
        public static readonly Property<double?> AsnSupplierIdProperty = P<CostCenterAsnDetail>.RegisterView(e => e.AsnSupplierId, p => p.Asn.SupplierId);

        /// <summary>单据供应商ID
        /// </summary>
        public double? AsnSupplierId
        {
            get { return GetProperty(AsnSupplierIdProperty); }
        }
        /// <summary>
        /// Reads Name through the header's Supplier reference. It depends on the same supplier link
        /// as AsnSupplierId.
        /// </summary>
        [Label("供应商名称")]
        public static readonly Property<string> AsnSupplierNameProperty = P<CostCenterAsnDetail>.RegisterView(e => e.AsnSupplierName, p => p.Asn.Supplier.Name);

        /// <summary>单据供应商名称
        /// </summary>
        public string AsnSupplierName
        {
            get { return GetProperty(AsnSupplierNameProperty); }
        }
        /// <summary>
        /// Two-hop projection through the header's Warehouse reference.
        /// </summary>
        [Label("收货仓库")]
        public static readonly Property<string> AsnWarehouseNameProperty = P<CostCenterAsnDetail>.RegisterView(e => e.AsnWarehouseName, p => p.Asn.Warehouse.Name);

        /// <summary>仓库名称
        /// </summary>
        public string AsnWarehouseName
        {
            get { return GetProperty(AsnWarehouseNameProperty); }
        }
        /// <summary>
        /// Projection of the header's AsnSource value onto each line.
        /// </summary>
        [Label("来源")]
        public static readonly Property<AsnSource> AsnSourceProperty = P<CostCenterAsnDetail>.RegisterView(e => e.AsnSource, p => p.Asn.AsnSource);

        /// <summary>来源类型
        /// </summary>
        public AsnSource AsnSource
        {
            get { return GetProperty(AsnSourceProperty); }
        }
        /// <summary>
        /// Reads Name through the CollectBy reference inherited from BaseAsnDetail. It therefore
        /// follows the detail's own receiver, not a value on the header.
        /// </summary>
        [Label("收货人")]
        public static readonly Property<string> CollectByNameProperty = P<CostCenterAsnDetail>.RegisterView(e => e.CollectByName, p => p.CollectBy.Name);

        /// <summary>收货人名称
        /// </summary>
        public string CollectByName
        {
            get { return GetProperty(CollectByNameProperty); }
        }
        /// <summary>
        /// Nullable projection of the header's DeliveryDate. All lines of one header share it.
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<DateTime?> DeliveryDateProperty = P<CostCenterAsnDetail>.RegisterView(e => e.DeliveryDate, p => p.Asn.DeliveryDate);

        /// <summary>交货日期
        /// </summary>
        public DateTime? DeliveryDate
        {
            get { return GetProperty(DeliveryDateProperty); }
        }
        /// <summary>
        /// Follows the inherited ReceiveStorageLocation reference, not the stored
        /// ReceiveStorageLocationName string. Each of the two can change without the other.
        /// </summary>
        [Label("收货暂存")]
        public static readonly Property<bool> ReceiveStorageLocationIsTemporaryProperty = P<CostCenterAsnDetail>.RegisterView(e => e.ReceiveStorageLocationIsTemporary, p => p.ReceiveStorageLocation.IsTemporary);

        /// <summary>收货库位是否暂存
        /// </summary>
        public bool ReceiveStorageLocationIsTemporary
        {
            get { return GetProperty(ReceiveStorageLocationIsTemporaryProperty); }
        }
        /// <summary>
        /// Projects ExpectQty of this same detail, not of the header, so it always equals that
        /// inherited value. It offers the quantity as a read-only view property with its own label.
        /// </summary>
        [Label("预期数量")]
        public static readonly Property<decimal> PtExpectQtyProperty = P<CostCenterAsnDetail>.RegisterView(e => e.PtExpectQty, p => p.ExpectQty);

        /// <summary>预期数量
        /// </summary>
        public decimal PtExpectQty
        {
            get { return GetProperty(PtExpectQtyProperty); }
        }
        #endregion
    }
}
