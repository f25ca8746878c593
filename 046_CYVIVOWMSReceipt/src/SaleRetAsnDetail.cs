/*
 * Defines the sales-return receipt detail line as a child entity whose parent is a SaleRetAsn,
 * reached through the AsnId/Asn reference pair. Most properties are read-only views registered
 * with a path expression, usually through Asn, sometimes through this line's own references, so
 * their getters only read values and never write them. The remaining properties are plain
 * registered values that other code must fill in, such as display strings, helper codes and
 * quantities. The constructor starts all eleven batch-attribute input flags as Hidden, so each one
 * has a non-null value until something overrides it.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 销售退货
    /// </summary>
    [Serializable]
    [ChildEntity]
    [LabelAttribute("收货明细（销售退货）")]

    [DisplayMember(nameof(LineNo))]
    public class SaleRetAsnDetail : BaseAsnDetail
    {
        /// <summary>
        /// This is a compile-time constant, so any assembly that reads it embeds the value;
        /// changing it means rebuilding those callers too.
        /// </summary>
        public const string LabelSourceType = "ASN";

        /// <summary>
        /// Runs for every new instance, so a line built with no further setup shows none of the
        /// date, batch-number or custom batch fields.
        /// </summary>
        public SaleRetAsnDetail()
        {
            // Sets all eleven InputType? flags declared below, from IsProductDate through
            // IsBatchArr12; any of them can be overridden later through its setter.
            IsProductDate = InputType.Hidden;
            IsInvalidDate = InputType.Hidden;
            IsProductBatch = InputType.Hidden;
            IsBatchArr05 = InputType.Hidden;
            IsBatchArr06 = InputType.Hidden;
            IsBatchArr07 = InputType.Hidden;
            IsBatchArr08 = InputType.Hidden;
            IsBatchArr09 = InputType.Hidden;
            IsBatchArr10 = InputType.Hidden;
            IsBatchArr11 = InputType.Hidden;
            IsBatchArr12 = InputType.Hidden;

        }

        /// <summary>
        /// Registered as the parent reference, which ties this line to its owning SaleRetAsn;
        /// AsnProperty below is built on this id property.
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty = P<SaleRetAsnDetail>.RegisterRefId(e => e.AsnId, ReferenceType.Parent);
        public double AsnId
        {
            // The stored id is unboxed with a cast to double, so the value held under
            // AsnIdProperty must really be a double.
            get { return (double)GetRefId(AsnIdProperty); }
            set { SetRefId(AsnIdProperty, value); }
        }

        /// <summary>
        /// The entity reference reuses AsnIdProperty, so setting Asn and setting AsnId act on the
        /// same link.
        /// </summary>
        public static readonly RefEntityProperty<SaleRetAsn> AsnProperty = P<SaleRetAsnDetail>.RegisterRef(e => e.Asn, AsnIdProperty);
        /// <summary>
        /// 收货主表
        /// </summary>
        public SaleRetAsn Asn
        {
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }
        #region 送货主表视图属性
        /// <summary>
        /// Starting from here, each view registration gives a path from this line to a field, and
        /// its getter returns what that path reads.
        /// </summary>
        [Label("送货单号")]
        public static readonly Property<string> AsnNoProperty = P<SaleRetAsnDetail>.RegisterView(e => e.AsnNo, p => p.Asn.No);

        /// <summary>
        /// The type is nullable, so a parent with no prepare state can be represented here.
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState?> AsnPrepareStateProperty = P<SaleRetAsnDetail>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);

        public string AsnNo { get { return GetProperty(AsnNoProperty); } }//对应Asn.No

        public GoodsPrepareState? AsnPrepareState { get { return GetProperty(AsnPrepareStateProperty); } }


        /// <summary>
        /// This path starts at this line's own ItemPackageRule reference, not at Asn.
        /// </summary>
        [Label("包装规则")]
        public static readonly Property<string> ItemPackageRuleCodeProperty = P<SaleRetAsnDetail>.RegisterView(e => e.ItemPackageRuleCode, p => p.ItemPackageRule.Code);
        public string ItemPackageRuleCode { get { return GetProperty(ItemPackageRuleCodeProperty); } }

        /// <summary>
        /// Like AsnSource below, this reads an enum straight from the parent's field.
        /// </summary>
        [Label("单据大类")]
        public static readonly Property<OrderType> AsnOrderTypeProperty = P<SaleRetAsnDetail>.RegisterView(e => e.AsnOrderType, p => p.Asn.OrderType);
        public OrderType AsnOrderType { get { return GetProperty(AsnOrderTypeProperty); } }

        /// <summary>
        /// A flag on the parent, exposed on every line so a line can be checked without loading its
        /// parent separately.
        /// </summary>
        [Label("启用送货明细")]
        public static readonly Property<bool> IsEnableDeliveryProperty = P<SaleRetAsnDetail>.RegisterView(e => e.IsEnableDelivery, p => p.Asn.IsEnableDelivery);
        public bool IsEnableDelivery { get { return GetProperty(IsEnableDeliveryProperty); } }

        /// <summary>
        /// Goes two levels deep, through Asn and then its Transaction; TransactionCode below
        /// follows the same path.
        /// </summary>
        [Label("单据小类")]
        public static readonly Property<string> AsnTransactionNameProperty = P<SaleRetAsnDetail>.RegisterView(e => e.AsnTransactionName, p => p.Asn.Transaction.Name);
        public string AsnTransactionName { get { return GetProperty(AsnTransactionNameProperty); } }
        [Label("单据小类编码")]
        public static readonly Property<string> TransactionCodeProperty = P<SaleRetAsnDetail>.RegisterView(e => e.TransactionCode, p => p.Asn.Transaction.Code);
        public string TransactionCode { get { return GetProperty(TransactionCodeProperty); } }


        /// <summary>
        /// The type is non-nullable double, matching AsnId; compare AsnSupplierId, which can be
        /// null.
        /// </summary>
        public static readonly Property<double> AsnWarehouseIdProperty = P<SaleRetAsnDetail>.RegisterView(e => e.AsnWarehouseId, p => p.Asn.WarehouseId);
        public double AsnWarehouseId { get { return GetProperty(AsnWarehouseIdProperty); } }//对应Asn.WarehouseId



        /// <summary>
        /// A nullable view, so a parent with no supplier id gives null here rather than a number.
        /// </summary>
        public static readonly Property<double?> AsnSupplierIdProperty = P<SaleRetAsnDetail>.RegisterView(e => e.AsnSupplierId, p => p.Asn.SupplierId);
        public double? AsnSupplierId { get { return GetProperty(AsnSupplierIdProperty); } }//对应Asn.SupplierId
        /// <summary>
        /// The instance getter for this name is not next to it; it sits further down, after
        /// PtExpectQty.
        /// </summary>
        [Label("供应商名称")]
        public static readonly Property<string> AsnSupplierNameProperty = P<SaleRetAsnDetail>.RegisterView(e => e.AsnSupplierName, p => p.Asn.Supplier.Name);
        [Label("收货仓库")]
        public static readonly Property<string> AsnWarehouseNameProperty = P<SaleRetAsnDetail>.RegisterView(e => e.AsnWarehouseName, p => p.Asn.Warehouse.Name);
        public string AsnWarehouseName { get { return GetProperty(AsnWarehouseNameProperty); } }

        [Label("来源")]
        public static readonly Property<AsnSource> AsnSourceProperty = P<SaleRetAsnDetail>.RegisterView(e => e.AsnSource, p => p.Asn.AsnSource);
        public AsnSource AsnSource { get { return GetProperty(AsnSourceProperty); } }

        /// <summary>
        /// Unlike the Asn views around it, this path starts at this line's own CollectBy reference.
        /// </summary>
        [Label("收货人")]
        public static readonly Property<string> CollectByNameProperty = P<SaleRetAsnDetail>.RegisterView(e => e.CollectByName, p => p.CollectBy.Name);
        public string CollectByName { get { return GetProperty(CollectByNameProperty); } }

        /// <summary>
        /// Nullable, so a parent with no delivery date yields null.
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<DateTime?> DeliveryDateProperty = P<SaleRetAsnDetail>.RegisterView(e => e.DeliveryDate, p => p.Asn.DeliveryDate);
        public DateTime? DeliveryDate { get { return GetProperty(DeliveryDateProperty); } }


        /// <summary>
        /// Reads the IsTemporary flag of this line's own receive location, not the parent's.
        /// </summary>
        [Label("收货暂存")]
        public static readonly Property<bool> ReceiveStorageLocationIsTemporaryProperty = P<SaleRetAsnDetail>.RegisterView(e => e.ReceiveStorageLocationIsTemporary, p => p.ReceiveStorageLocation.IsTemporary);
        public bool ReceiveStorageLocationIsTemporary { get { return GetProperty(ReceiveStorageLocationIsTemporaryProperty); } }



        /// <summary>
        /// This view reads ExpectQty from this same line, so it exposes the line's own expected
        /// quantity under a second property.
        /// </summary>
        [Label("预期数量")]
        public static readonly Property<decimal> PtExpectQtyProperty = P<SaleRetAsnDetail>.RegisterView(e => e.PtExpectQty, p => p.ExpectQty);

        public decimal PtExpectQty { get { return GetProperty(PtExpectQtyProperty); } }//对应明细ExpectQty


        //供应商名称
        public string AsnSupplierName { get { return GetProperty(AsnSupplierNameProperty); } }//对应Asn.Supplier.Name
        /// <summary>
        /// Registered with Register, not RegisterView, so it is not derived from
        /// ReceiveStorageLocation; it holds only what a caller sets.
        /// </summary>
        public static readonly Property<string> ReceiveStorageLocationNameProperty = P<SaleRetAsnDetail>.Register(e => e.ReceiveStorageLocationName);
        public string ReceiveStorageLocationName { get => GetProperty(ReceiveStorageLocationNameProperty); set => SetProperty(ReceiveStorageLocationNameProperty, value); }//收货库位名称
        /// <summary>
        /// 用于提升性能
        /// </summary>
        public static readonly Property<string> AsnDetailItemCodeProperty = P<SaleRetAsnDetail>.Register(e => e.AsnDetailItemCode);
        /// <summary>
        /// A plain stored code that the caller must fill in; nothing here keeps it in step with the
        /// item.
        /// </summary>
        public string AsnDetailItemCode { get => GetProperty(AsnDetailItemCodeProperty); set { SetProperty(AsnDetailItemCodeProperty, value); } }

        //包装规则名字
        public static readonly Property<string> ItemPackageRuleNameProperty = P<SaleRetAsnDetail>.Register(e => e.ItemPackageRuleName);
        /// <summary>
        /// Like the detail name below, this is stored text that stays unset until it is assigned.
        /// </summary>
        public string ItemPackageRuleName { get => GetProperty(ItemPackageRuleNameProperty); set { SetProperty(ItemPackageRuleNameProperty, value); } }
        //包装明细名字
        public static readonly Property<string> ItemPackageRuleDetailNameProperty = P<SaleRetAsnDetail>.Register(e => e.ItemPackageRuleDetailName);
        public string ItemPackageRuleDetailName { get => GetProperty(ItemPackageRuleDetailNameProperty); set { SetProperty(ItemPackageRuleDetailNameProperty, value); } }
        //预期数量(显示用)
        public static readonly Property<string> ExpectQtyExtProperty = P<SaleRetAsnDetail>.Register(e => e.ExpectQtyExt);
        /// <summary>
        /// A string, unlike the decimal PtExpectQty, so it carries display text and no numeric
        /// value.
        /// </summary>
        public string ExpectQtyExt { get => GetProperty(ExpectQtyExtProperty); set { SetProperty(ExpectQtyExtProperty, value); } }
        //实际数量(显示用)
        public static readonly Property<string> ActualQtyExtProperty = P<SaleRetAsnDetail>.Register(e => e.ActualQtyExt);
        /// <summary>
        /// A display string that other code sets; it is not computed from any quantity here.
        /// </summary>
        public string ActualQtyExt { get => GetProperty(ActualQtyExtProperty); set { SetProperty(ActualQtyExtProperty, value); } }

        //是否需要生产日期
        public static readonly Property<InputType?> IsProductDateProperty = P<SaleRetAsnDetail>.Register(e => e.IsProductDate);
        /// <summary>
        /// Starts as Hidden because the constructor sets it; the nullable type still allows an
        /// explicit null.
        /// </summary>
        public InputType? IsProductDate { get => GetProperty(IsProductDateProperty); set { SetProperty(IsProductDateProperty, value); } }
        //是否需要失效日期
        public static readonly Property<InputType?> IsInvalidDateProperty = P<SaleRetAsnDetail>.Register(e => e.IsInvalidDate);
        public InputType? IsInvalidDate { get => GetProperty(IsInvalidDateProperty); set { SetProperty(IsInvalidDateProperty, value); } }
        //是否需要批号
        public static readonly Property<InputType?> IsProductBatchProperty = P<SaleRetAsnDetail>.Register(e => e.IsProductBatch);
        public InputType? IsProductBatch { get => GetProperty(IsProductBatchProperty); set { SetProperty(IsProductBatchProperty, value); } }
        //是否需要自定义5批号
        public static readonly Property<InputType?> IsBatchArr05Property = P<SaleRetAsnDetail>.Register(e => e.IsBatchArr05);
        /// <summary>
        /// The custom batch flags run from 05 to 12 only, and the constructor sets each of them to
        /// Hidden.
        /// </summary>
        public InputType? IsBatchArr05 { get => GetProperty(IsBatchArr05Property); set { SetProperty(IsBatchArr05Property, value); } }
        //是否需要自定义6批号
        public static readonly Property<InputType?> IsBatchArr06Property = P<SaleRetAsnDetail>.Register(e => e.IsBatchArr06);
        public InputType? IsBatchArr06 { get => GetProperty(IsBatchArr06Property); set { SetProperty(IsBatchArr06Property, value); } }
        //是否需要自定义7批号
        public static readonly Property<InputType?> IsBatchArr07Property = P<SaleRetAsnDetail>.Register(e => e.IsBatchArr07);
        public InputType? IsBatchArr07 { get => GetProperty(IsBatchArr07Property); set { SetProperty(IsBatchArr07Property, value); } }
        //是否需要自定义8批号
        public static readonly Property<InputType?> IsBatchArr08Property = P<SaleRetAsnDetail>.Register(e => e.IsBatchArr08);
        public InputType? IsBatchArr08 { get => GetProperty(IsBatchArr08Property); set { SetProperty(IsBatchArr08Property, value); } }
        //是否需要自定义9批号
        public static readonly Property<InputType?> IsBatchArr09Property = P<SaleRetAsnDetail>.Register(e => e.IsBatchArr09);
        public InputType? IsBatchArr09 { get => GetProperty(IsBatchArr09Property); set { SetProperty(IsBatchArr09Property, value); } }
        //是否需要自定义10批号
        public static readonly Property<InputType?> IsBatchArr10Property = P<SaleRetAsnDetail>.Register(e => e.IsBatchArr10);
        public InputType? IsBatchArr10 { get => GetProperty(IsBatchArr10Property); set { SetProperty(IsBatchArr10Property, value); } }
        //是否需要自定义11批号
        public static readonly Property<InputType?> IsBatchArr11Property = P<SaleRetAsnDetail>.Register(e => e.IsBatchArr11);
        public InputType? IsBatchArr11 { get => GetProperty(IsBatchArr11Property); set { SetProperty(IsBatchArr11Property, value); } }
        //是否需要自定义12批号
        public static readonly Property<InputType?> IsBatchArr12Property = P<SaleRetAsnDetail>.Register(e => e.IsBatchArr12);
        public InputType? IsBatchArr12 { get => GetProperty(IsBatchArr12Property); set { SetProperty(IsBatchArr12Property, value); } }

        //保质期
        public static readonly Property<decimal?> ShelfLifeProperty = P<SaleRetAsnDetail>.Register(e => e.ShelfLife);
        /// <summary>
        /// Nullable decimal, so "no shelf life" can be stored as null rather than as a number.
        /// </summary>
        public decimal? ShelfLife { get => GetProperty(ShelfLifeProperty); set { SetProperty(ShelfLifeProperty, value); } }


        /// <summary>
        /// 采购单明细未收数量
        /// </summary>
        [Label("采购单未收数量")]
        public static readonly Property<decimal> NotRecQtyProperty = P<SaleRetAsnDetail>.Register(e => e.NotRecQty);
        /// <summary>
        /// A plain stored value, not a view; whatever code fills this line must supply it.
        /// </summary>
        public decimal NotRecQty { get => GetProperty(NotRecQtyProperty); set { SetProperty(NotRecQtyProperty, value); } }

        /// <summary>
        /// 未建单未收数量--经过采购单状态检查的未建单数量
        /// </summary>
        [Label("未建单未收数量")]
        public static readonly Property<decimal> UnbuiltQtyProperty = P<SaleRetAsnDetail>.Register(e => e.UnbuiltQty);
        /// <summary>
        /// Also stored and not computed here, so it reflects the purchase-order state check only if
        /// the caller has already run it.
        /// </summary>
        public decimal UnbuiltQty { get => GetProperty(UnbuiltQtyProperty); set { SetProperty(UnbuiltQtyProperty, value); } }

        //头条是否已生成预期
        public static readonly Property<bool> HasIsUpExpectProperty = P<SaleRetAsnDetail>.Register(e => e.HasIsUpExpect);
        /// <summary>
        /// Stored on the line, so it must be set by the code that decides whether the header has
        /// generated an expectation.
        /// </summary>
        public bool HasIsUpExpect { get => GetProperty(HasIsUpExpectProperty); set => SetProperty(HasIsUpExpectProperty, value); }
        //是否批量SN
        public static readonly Property<bool> IsBatchProperty = P<SaleRetAsnDetail>.Register(e => e.IsBatch);
        /// <summary>
        /// A plain stored flag with no link to the batch-attribute input flags above.
        /// </summary>
        public bool IsBatch { get => GetProperty(IsBatchProperty); set => SetProperty(IsBatchProperty, value); }


        #endregion
    }
}
