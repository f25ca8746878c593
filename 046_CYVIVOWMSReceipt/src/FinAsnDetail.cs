/*
 * Describes one line of a finished-goods receipt (ASN) as a child entity whose values are not held
 * in fields. Each value goes through GetProperty/SetProperty, keyed by a static descriptor
 * registered with P<FinAsnDetail>. Stored properties have both accessors. Properties registered
 * with RegisterView have only a getter, and each is bound to a path expression on the parent Asn
 * or on a related entity of this line. The parent link is a pair: AsnIdProperty holds the id and
 * AsnProperty holds the entity, registered against that id. The constructor hides all eleven
 * batch-attribute input flags before any caller sees the instance.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Core.Enums;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    #region 收货明细（成品入库）实体


    /// <summary>
    /// 子表：收货明细
    /// </summary>
    [Serializable]
    [LabelAttribute("收货明细（成品入库）")]
    [DisplayMemberAttribute("LineNo")]
    [ChildEntity]
    public class FinAsnDetail : BaseAsnDetail
    {
        /// <summary>
        /// Public constant string whose value is the text ASN, available to callers as a label
        /// source type.
        /// </summary>
        public const string LabelSourceType = "ASN";

        /// <summary>
        /// Eleven InputType? flags are set here: production date, invalid date, production batch
        /// and batch attributes 05 through 12. Without this they would start as null rather than
        /// Hide. A caller that needs one of these fields shown must overwrite the flag after
        /// construction.
        /// </summary>
        public FinAsnDetail()
        {
            this.IsProductDate = InputType.Hide;
            this.IsInvalidDate = InputType.Hide;
            this.IsProductBatch = InputType.Hide;
            this.IsBatchArr05 = InputType.Hide;
            this.IsBatchArr06 = InputType.Hide;
            this.IsBatchArr07 = InputType.Hide;
            this.IsBatchArr08 = InputType.Hide;
            this.IsBatchArr09 = InputType.Hide;
            this.IsBatchArr10 = InputType.Hide;
            this.IsBatchArr11 = InputType.Hide;
            this.IsBatchArr12 = InputType.Hide;
        }
        #region 属性
        #region 单据编号

        /// <summary>
        /// Id of the parent FinAsn, kept through the framework's reference-id storage rather than a
        /// backing field.
        /// </summary>
        public double AsnId
        {
            // GetRefId's result is cast to object and then unboxed to Double, so the stored value
            // must be a boxed double. A boxed int or long would throw InvalidCastException here.
            get { return (Double)(Object)this.GetRefId(FinAsnDetail.AsnIdProperty); }
            // The double is boxed to object before it is handed to SetRefId.
            set { this.SetRefId(FinAsnDetail.AsnIdProperty, (Object)value); }
        }
        /// <summary>
        /// Registered with ReferenceType.COMPONENT, the kind this child uses for its link to the
        /// parent document. This field must stay declared above AsnProperty, because static
        /// initializers run in textual order. If it came later, it would still be null when
        /// RegisterRef reads it.
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty = P<FinAsnDetail>.RegisterRefId(e => e.AsnId, ReferenceType.COMPONENT);

        #endregion
        #region 单据编号(FinAsn)


        /// <summary>
        /// Parent FinAsn as an entity, read and written through the same reference that AsnId holds
        /// as a number.
        /// </summary>
        public FinAsn Asn
        {
            get { return this.GetRefEntity(FinAsnDetail.AsnProperty); }
            set { this.SetRefEntity(FinAsnDetail.AsnProperty, value); }
        }
        /// <summary>
        /// Ties the entity reference to AsnIdProperty, so Asn and AsnId describe one link. Every
        /// view property below whose path starts with p.Asn depends on this link.
        /// </summary>
        public static readonly RefEntityProperty<FinAsn> AsnProperty = P<FinAsnDetail>.RegisterRef(e => e.Asn, FinAsnDetail.AsnIdProperty);

        #endregion
        #region 收货暂存

        /// <summary>
        /// 收货暂存
        /// </summary>
        public string ReceiveStorageLocationName
        {
            // Plain stored text. It is not derived from ReceiveStorageLocation, unlike
            // ReceiveStorageLocationIsTemporary further down.
            get { return this.GetProperty(FinAsnDetail.ReceiveStorageLocationNameProperty); }
            set { this.SetProperty(FinAsnDetail.ReceiveStorageLocationNameProperty, value); }
        }
        public static readonly Property<string> ReceiveStorageLocationNameProperty = P<FinAsnDetail>.Register(e => e.ReceiveStorageLocationName);


        #endregion
        #region 物料编码

        /// <summary>
        /// 物料编码
        /// </summary>
        public string AsnDetailItemCode
        {
            // Stored item code text, kept on the line itself and not read through any related
            // entity.
            get { return this.GetProperty(FinAsnDetail.AsnDetailItemCodeProperty); }
            set { this.SetProperty(FinAsnDetail.AsnDetailItemCodeProperty, value); }
        }
        public static readonly Property<string> AsnDetailItemCodeProperty = P<FinAsnDetail>.Register(e => e.AsnDetailItemCode);


        #endregion
        #region 包装规则代码

        /// <summary>
        /// 随附包装
        /// </summary>
        public string ItemPackageRuleName
        {
            // Stored text for the package rule name. The rule's code is exposed separately by the
            // read-only ItemPackageRuleCode view.
            get { return this.GetProperty(FinAsnDetail.ItemPackageRuleNameProperty); }
            set { this.SetProperty(FinAsnDetail.ItemPackageRuleNameProperty, value); }
        }
        public static readonly Property<string> ItemPackageRuleNameProperty = P<FinAsnDetail>.Register(e => e.ItemPackageRuleName);


        #endregion
        #region 包装规则名称

        public string ItemPackageRuleDetailName
        {
            // Stored text for the package rule detail name, independent of the package rule
            // reference.
            get { return this.GetProperty(FinAsnDetail.ItemPackageRuleDetailNameProperty); }
            set { this.SetProperty(FinAsnDetail.ItemPackageRuleDetailNameProperty, value); }
        }
        public static readonly Property<string> ItemPackageRuleDetailNameProperty = P<FinAsnDetail>.Register(e => e.ItemPackageRuleDetailName);


        #endregion
        #region 预期数量

      /// <summary>
        /// 预期数量
      /// </summary>
        public string ExpectQtyExt
        {
            // A string, separate from the numeric ExpectQty that PtExpectQty exposes. Nothing in
            // this class keeps the two in step.
            get { return this.GetProperty(FinAsnDetail.ExpectQtyExtProperty); }
            set { this.SetProperty(FinAsnDetail.ExpectQtyExtProperty, value); }
        }
        public static readonly Property<string> ExpectQtyExtProperty = P<FinAsnDetail>.Register(e => e.ExpectQtyExt);
    

        #endregion
        #region 实收数量

        /// <summary>
        /// 实收数量
        /// </summary>
        public string ActualQtyExt
        {
            // Actual received quantity kept as text. No conversion to or from a number happens in
            // this class.
            get { return this.GetProperty(FinAsnDetail.ActualQtyExtProperty); }
            set { this.SetProperty(FinAsnDetail.ActualQtyExtProperty, value); }
        }
        public static readonly Property<string> ActualQtyExtProperty = P<FinAsnDetail>.Register(e => e.ActualQtyExt);


        #endregion
        #region 生产日期

        /// <summary>
        /// Nullable input mode for the production date field. The constructor sets it to Hide, but
        /// a later assignment of null is accepted.
        /// </summary>
        public InputType? IsProductDate
        {
            get { return this.GetProperty(FinAsnDetail.IsProductDateProperty); }
            set { this.SetProperty(FinAsnDetail.IsProductDateProperty, value); }
        }
        public static readonly Property<InputType?> IsProductDateProperty = P<FinAsnDetail>.Register(e => e.IsProductDate);


        #endregion
        #region 失效日期

        /// <summary>
        /// Input mode for the invalid date field, Hide by default from the constructor.
        /// </summary>
        public InputType? IsInvalidDate
        {
            get { return this.GetProperty(FinAsnDetail.IsInvalidDateProperty); }
            set { this.SetProperty(FinAsnDetail.IsInvalidDateProperty, value); }
        }
        public static readonly Property<InputType?> IsInvalidDateProperty = P<FinAsnDetail>.Register(e => e.IsInvalidDate);


        #endregion
        #region 生产批号

        /// <summary>
        /// Input mode for the production batch field, Hide by default from the constructor.
        /// </summary>
        public InputType? IsProductBatch
        {
            get { return this.GetProperty(FinAsnDetail.IsProductBatchProperty); }
            set { this.SetProperty(FinAsnDetail.IsProductBatchProperty, value); }
        }
        public static readonly Property<InputType?> IsProductBatchProperty = P<FinAsnDetail>.Register(e => e.IsProductBatch);


        #endregion
        #region 批属性5

        /// <summary>
        /// IsBatchArr05 through IsBatchArr12 repeat one pattern: a nullable InputType per batch
        /// attribute, each set to Hide in the constructor.
        /// </summary>
        public InputType? IsBatchArr05
        {
            get { return this.GetProperty(FinAsnDetail.IsBatchArr05Property); }
            set { this.SetProperty(FinAsnDetail.IsBatchArr05Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr05Property = P<FinAsnDetail>.Register(e => e.IsBatchArr05);


        #endregion
        #region 批属性6

        public InputType? IsBatchArr06
        {
            get { return this.GetProperty(FinAsnDetail.IsBatchArr06Property); }
            set { this.SetProperty(FinAsnDetail.IsBatchArr06Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr06Property = P<FinAsnDetail>.Register(e => e.IsBatchArr06);


        #endregion
        #region 批属性7

        public InputType? IsBatchArr07
        {
            get { return this.GetProperty(FinAsnDetail.IsBatchArr07Property); }
            set { this.SetProperty(FinAsnDetail.IsBatchArr07Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr07Property = P<FinAsnDetail>.Register(e => e.IsBatchArr07);


        #endregion
        #region 批属性8

        public InputType? IsBatchArr08
        {
            get { return this.GetProperty(FinAsnDetail.IsBatchArr08Property); }
            set { this.SetProperty(FinAsnDetail.IsBatchArr08Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr08Property = P<FinAsnDetail>.Register(e => e.IsBatchArr08);


        #endregion
        #region 批属性9

        public InputType? IsBatchArr09
        {
            get { return this.GetProperty(FinAsnDetail.IsBatchArr09Property); }
            set { this.SetProperty(FinAsnDetail.IsBatchArr09Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr09Property = P<FinAsnDetail>.Register(e => e.IsBatchArr09);


        #endregion
        #region 批属性10

        public InputType? IsBatchArr10
        {
            get { return this.GetProperty(FinAsnDetail.IsBatchArr10Property); }
            set { this.SetProperty(FinAsnDetail.IsBatchArr10Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr10Property = P<FinAsnDetail>.Register(e => e.IsBatchArr10);


        #endregion
        #region 批属性11

        public InputType? IsBatchArr11
        {
            get { return this.GetProperty(FinAsnDetail.IsBatchArr11Property); }
            set { this.SetProperty(FinAsnDetail.IsBatchArr11Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr11Property = P<FinAsnDetail>.Register(e => e.IsBatchArr11);


        #endregion
        #region 批属性12

        public InputType? IsBatchArr12
        {
            get { return this.GetProperty(FinAsnDetail.IsBatchArr12Property); }
            set { this.SetProperty(FinAsnDetail.IsBatchArr12Property, value); }
        }
        public static readonly Property<InputType?> IsBatchArr12Property = P<FinAsnDetail>.Register(e => e.IsBatchArr12);


        #endregion     
        #region 保质期

        /// <summary>
        /// Nullable decimal, so a line can have no shelf life value at all. No unit is fixed by
        /// this class.
        /// </summary>
        public decimal? ShelfLife
        {
            get { return this.GetProperty(FinAsnDetail.ShelfLifeProperty); }
            set { this.SetProperty(FinAsnDetail.ShelfLifeProperty, value); }
        }
        public static readonly Property<decimal?> ShelfLifeProperty = P<FinAsnDetail>.Register(e => e.ShelfLife);


        #endregion
        #region 采购单未收数量

        /// <summary>
        /// A non-nullable decimal, so it reads as 0 until something sets it, never null.
        /// </summary>
        public decimal NotRecQty
        {
            get { return this.GetProperty(FinAsnDetail.NotRecQtyProperty); }
            set { this.SetProperty(FinAsnDetail.NotRecQtyProperty, value); }
        }
        [Label("采购单未收数量")]
        public static readonly Property<decimal> NotRecQtyProperty = P<FinAsnDetail>.Register(e => e.NotRecQty);

        #endregion
        #region 未建单未收数量

        /// <summary>
        /// Non-nullable like NotRecQty, so 0 and unset cannot be told apart from this property
        /// alone.
        /// </summary>
        public decimal UnbuiltQty
        {
            get { return this.GetProperty(FinAsnDetail.UnbuiltQtyProperty); }
            set { this.SetProperty(FinAsnDetail.UnbuiltQtyProperty, value); }
        }
        [Label("未建单未收数量")]
        public static readonly Property<decimal> UnbuiltQtyProperty = P<FinAsnDetail>.Register(e => e.UnbuiltQty);

        #endregion
        #region 是否更新预期数量

        /// <summary>
        /// Plain stored flag. This class neither reads it nor changes ExpectQtyExt or ExpectQty
        /// based on it.
        /// </summary>
        public bool HasIsUpExpect
        {
            get { return this.GetProperty(FinAsnDetail.HasIsUpExpectProperty); }
            set { this.SetProperty(FinAsnDetail.HasIsUpExpectProperty, value); }
        }
        public static readonly Property<bool> HasIsUpExpectProperty = P<FinAsnDetail>.Register(e => e.HasIsUpExpect);

        #endregion
        #region 是否批次

        /// <summary>
        /// Stored flag on the line itself, separate from the eleven InputType flags that control
        /// field visibility.
        /// </summary>
        public bool IsBatch
        {
            get { return this.GetProperty(FinAsnDetail.IsBatchProperty); }
            set { this.SetProperty(FinAsnDetail.IsBatchProperty, value); }
        }
        public static readonly Property<bool> IsBatchProperty = P<FinAsnDetail>.Register(e => e.IsBatch);


        #endregion
        #region 是否生成序列号

        /// <summary>
        /// Stored flag. It defaults to false for a new instance because the property type is a
        /// non-nullable bool.
        /// </summary>
        public bool IsCreateSn
        {
            get { return this.GetProperty(FinAsnDetail.IsCreateSnProperty); }
            set { this.SetProperty(FinAsnDetail.IsCreateSnProperty, value); }
        }
        [Label("是否生成序列号")]
        public static readonly Property<bool> IsCreateSnProperty = P<FinAsnDetail>.Register(e => e.IsCreateSn);

        #endregion
        #region 送货单号
        /// <summary>
        /// Getter only: the value comes from the view path p.Asn.No, so it follows the linked
        /// parent and cannot be assigned on the line.
        /// </summary>
        public string AsnNo
        {
            get { return this.GetProperty(FinAsnDetail.AsnNoProperty); }
        }
        [Label("送货单号")]
        public static readonly Property<string> AsnNoProperty = P<FinAsnDetail>.RegisterView(e => e.AsnNo, p => p.Asn.No);
        #endregion
        #region 备货进度

        /// <summary>
        /// Nullable view of the parent's PrepareState, read through the Asn link.
        /// </summary>
        public GoodsPrepareState? AsnPrepareState
        {
            get { return this.GetProperty(FinAsnDetail.AsnPrepareStateProperty); }
        }
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState?> AsnPrepareStateProperty = P<FinAsnDetail>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);
        #endregion
        #region 包装规则

        /// <summary>
        /// The path is p.ItemPackageRule.Code. It goes through the line's own package rule
        /// reference, not through Asn, unlike most views here.
        /// </summary>
        public string ItemPackageRuleCode
        {
            get { return this.GetProperty(FinAsnDetail.ItemPackageRuleCodeProperty); }
        }
        [Label("包装规则")]
        public static readonly Property<string> ItemPackageRuleCodeProperty = P<FinAsnDetail>.RegisterView(e => e.ItemPackageRuleCode, p => p.ItemPackageRule.Code);
        #endregion
        #region 单据大类
        /// <summary>
        /// Non-nullable OrderType taken from the parent's OrderType.
        /// </summary>
        public OrderType AsnOrderType
        {
            get { return this.GetProperty(FinAsnDetail.AsnOrderTypeProperty); }
        }
        [Label("单据大类")]
        public static readonly Property<OrderType> AsnOrderTypeProperty = P<FinAsnDetail>.RegisterView(e => e.AsnOrderType, p => p.Asn.OrderType);

        #endregion

        #region 启用送货明细

        /// <summary>
        /// Read-only flag mirrored from the parent's IsEnableDelivery, so all lines of one ASN
        /// report the same value.
        /// </summary>
        public bool IsEnableDelivery
        {
            get { return this.GetProperty(FinAsnDetail.IsEnableDeliveryProperty); }
        }
        [Label("启用送货明细")]
        public static readonly Property<bool> IsEnableDeliveryProperty = P<FinAsnDetail>.RegisterView(e => e.IsEnableDelivery, p => p.Asn.IsEnableDelivery);

        #endregion
        #region 单据小类
        /// <summary>
        /// Two hops: the parent's Transaction, then its Name. AsnTransactionName and
        /// TransactionCode read the same Transaction entity.
        /// </summary>
        public string AsnTransactionName
        {
            get { return this.GetProperty(FinAsnDetail.AsnTransactionNameProperty); }
        }
        [Label("单据小类")]
        public static readonly Property<string> AsnTransactionNameProperty = P<FinAsnDetail>.RegisterView(e => e.AsnTransactionName, p => p.Asn.Transaction.Name);

        #endregion
        #region 单据小类编码

        /// <summary>
        /// Code of the parent's Transaction, next to the name exposed by AsnTransactionName.
        /// </summary>
        public string TransactionCode
        {
            get { return this.GetProperty(FinAsnDetail.TransactionCodeProperty); }
        }
        [Label("单据小类编码")]
        public static readonly Property<string> TransactionCodeProperty = P<FinAsnDetail>.RegisterView(e => e.TransactionCode, p => p.Asn.Transaction.Code);

        #endregion

        #region 收货仓库编码
        /// <summary>
        /// Typed double without null, matching the parent's WarehouseId. AsnSupplierId below is
        /// double? because the parent's SupplierId is.
        /// </summary>
        public double AsnWarehouseId
        {
            get { return this.GetProperty(FinAsnDetail.AsnWarehouseIdProperty); }
        }
        public static readonly Property<double> AsnWarehouseIdProperty = P<FinAsnDetail>.RegisterView(e => e.AsnWarehouseId, p => p.Asn.WarehouseId);

        #endregion
        #region 供应商编码
        /// <summary>
        /// Nullable because the view path reads the parent's SupplierId.
        /// </summary>
        public double? AsnSupplierId
        {
            get { return this.GetProperty(FinAsnDetail.AsnSupplierIdProperty); }
        }
        public static readonly Property<double?> AsnSupplierIdProperty = P<FinAsnDetail>.RegisterView(e => e.AsnSupplierId, p => p.Asn.SupplierId);

        #endregion

        #region 供应商名称

        /// <summary>
        /// Reads Name through the parent's Supplier reference, the same link whose id AsnSupplierId
        /// exposes.
        /// </summary>
        public string AsnSupplierName
        {
            get { return this.GetProperty(FinAsnDetail.AsnSupplierNameProperty); }
        }
        [Label("供应商名称")]
        public static readonly Property<string> AsnSupplierNameProperty = P<FinAsnDetail>.RegisterView(e => e.AsnSupplierName, p => p.Asn.Supplier.Name);

        #endregion
        #region 收货仓库

        /// <summary>
        /// Reads Name through the parent's Warehouse, paired with the id exposed by AsnWarehouseId.
        /// </summary>
        public string AsnWarehouseName
        {
            get { return this.GetProperty(FinAsnDetail.AsnWarehouseNameProperty); }
        }
        [Label("收货仓库")]
        public static readonly Property<string> AsnWarehouseNameProperty = P<FinAsnDetail>.RegisterView(e => e.AsnWarehouseName, p => p.Asn.Warehouse.Name);

        #endregion
        #region 来源

        /// <summary>
        /// Read-only copy of the parent's AsnSource value.
        /// </summary>
        public AsnSource AsnSource
        {
            get { return this.GetProperty(FinAsnDetail.AsnSourceProperty); }
        }
        [Label("来源")]
        public static readonly Property<AsnSource> AsnSourceProperty = P<FinAsnDetail>.RegisterView(e => e.AsnSource, p => p.Asn.AsnSource);

        #endregion
        #region 收货人

        /// <summary>
        /// Path starts from the line's own CollectBy reference, not from Asn, so lines of one ASN
        /// can show different receivers.
        /// </summary>
        public string CollectByName
        {
            get { return this.GetProperty(FinAsnDetail.CollectByNameProperty); }
        }
        [Label("收货人")]
        public static readonly Property<string> CollectByNameProperty = P<FinAsnDetail>.RegisterView(e => e.CollectByName, p => p.CollectBy.Name);

        #endregion
        #region 交货日期

        /// <summary>
        /// Nullable date taken from the parent's DeliveryDate.
        /// </summary>
        public DateTime? DeliveryDate
        {
            get { return this.GetProperty(FinAsnDetail.DeliveryDateProperty); }
        }
        [Label("交货日期")]
        public static readonly Property<DateTime?> DeliveryDateProperty = P<FinAsnDetail>.RegisterView(e => e.DeliveryDate, p => p.Asn.DeliveryDate);

        #endregion
        #region 收货暂存

        /// <summary>
        /// 收货暂存
        /// </summary>
        public bool ReceiveStorageLocationIsTemporary
        {
            // Derived from the line's ReceiveStorageLocation reference, whereas
            // ReceiveStorageLocationName above is stored text with no tie to it.
            get { return this.GetProperty(FinAsnDetail.ReceiveStorageLocationIsTemporaryProperty); }
        }
        [Label("收货暂存")]
        public static readonly Property<bool> ReceiveStorageLocationIsTemporaryProperty = P<FinAsnDetail>.RegisterView(e => e.ReceiveStorageLocationIsTemporary, p => p.ReceiveStorageLocation.IsTemporary);

        #endregion

        #region 预期数量

        /// <summary>
        /// Read-only decimal view of this line's own ExpectQty, as opposed to the string
        /// ExpectQtyExt.
        /// </summary>
        public decimal PtExpectQty 
        {
            get { return this.GetProperty(FinAsnDetail.PtExpectQtyProperty); }        
        }
        [Label("预期数量")]
        public static readonly Property<decimal> PtExpectQtyProperty = P<FinAsnDetail>.RegisterView(e => e.PtExpectQty, p => p.ExpectQty);

        /// <summary>
        /// 是否非线上过账
        /// </summary>
        [Label("是否非线上过账")]
        public static readonly Property<bool?> IsUnPostingProperty = P<FinAsnDetail>.Register(e => e.IsUnPosting);
        /// <summary>
        /// Nullable, so it has three states: null, true and false. Its descriptor is declared above
        /// the accessor, unlike the rest of the class, and it is registered with Register, so it is
        /// stored and writable.
        /// </summary>
        public bool? IsUnPosting
        {
            get { return GetProperty(IsUnPostingProperty); }
            set { SetProperty(IsUnPostingProperty, value); }
        }
    

        #endregion
        #endregion
    } 

    #endregion
}
