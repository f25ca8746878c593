/*
 * Models one receipt detail line of a purchase delivery note (ASN), stored as a child of PurAsn,
 * with every value kept in a registered managed property instead of a field. Each CLR property
 * forwards to GetProperty or SetProperty on a static descriptor registered in the lower region, so
 * the accessors hold no logic of their own. Properties with setters hold the line's own data. The
 * read-only ones are registered as views whose values come from paths such as Asn.No or
 * Asn.Warehouse.Name, so they depend on the parent reference set through AsnId. The constructor
 * starts eleven manual-entry flags at Disallow, and the outsourcing deduction list is loaded on
 * demand by querying rows that point back at this line's Id.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>采购入库收货明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember(nameof(LineNo))]
    [Label("收货明细（采购入库）")]
    public class PurAsnDetail : BaseAsnDetail
    {

        /// <summary>
        /// 送货单类型的标识符
        /// </summary>
        public const string LabelSourceType = "ASN";

        #region 构造函数

        /// <summary>
        /// 初始化
        /// </summary>
        public PurAsnDetail()
        {
            //产品日期批次默认允许手填 否
            IsProductDate = InputType.Disallow;
            // The failure-date, product-lot and the eight numbered batch flags get the same
            // Disallow start as the production-date flag above, eleven flags in total. A detail
            // that should accept manual entry for any of them has to be changed after
            // construction.
            IsInvalidDate = InputType.Disallow;
            IsProductBatch = InputType.Disallow;
            IsBatchArr05 = InputType.Disallow;
            IsBatchArr06 = InputType.Disallow;
            IsBatchArr07 = InputType.Disallow;
            IsBatchArr08 = InputType.Disallow;
            IsBatchArr09 = InputType.Disallow;
            IsBatchArr10 = InputType.Disallow;
            IsBatchArr11 = InputType.Disallow;
            // This is the last of the eleven assignments. A flag added later is left as null
            // unless a matching line is added here.
            IsBatchArr12 = InputType.Disallow;
        }


        #endregion

        #region 属性
        #region 引用 - 单据

        /// <summary>
        /// asn标识
        /// </summary>
        public double AsnId
        {
            // The value from GetRefId is cast to double to match the double key type used across
            // this model. The id is registered with ReferenceType.Parent, which is what makes
            // PurAsn the owner of this child entity.
            get { return (double)GetRefId(AsnIdProperty); }
            // SetRefId stores only the key. AsnProperty is registered on top of AsnIdProperty, so
            // the entity reference below is keyed by this same id.
            set { SetRefId(AsnIdProperty, value); }
        }

        /// <summary>
        /// asn引用
        /// </summary>
        public PurAsn Asn
        {
            // Every Asn-based view further down reads through this reference: AsnNo, AsnOrderType,
            // AsnWarehouseName, AsnSupplierName, DeliveryDate and the others.
            get { return this.GetRefEntity(AsnProperty); }
            // SetRefEntity goes through AsnProperty, which is bound to AsnIdProperty, so assigning
            // a parent entity and assigning its id address the same relation.
            set { this.SetRefEntity(AsnProperty, value); }
        }

        #endregion

        /// <summary>
        /// 收货库位名称
        /// </summary>
        public string ReceiveStorageLocationName
        {
            // This is a stored copy of the location name, kept apart from the
            // ReceiveStorageLocation reference that the ReceiveStorageLocationIsTemporary view
            // reads. Nothing in this class keeps the two in step.
            get { return this.GetProperty(ReceiveStorageLocationNameProperty); }
            set { SetProperty(ReceiveStorageLocationNameProperty, value); }
        }

        /// <summary>
        /// 送货单明细物料编码
        /// </summary>
        public string AsnDetailItemCode
        {
            // This is a stored string with a setter, held on the detail itself rather than read
            // through the Asn reference like the view properties near the end.
            get { return this.GetProperty(AsnDetailItemCodeProperty); }
            set { SetProperty(AsnDetailItemCodeProperty, value); }
        }

        /// <summary>
        /// 包装规则名称
        /// </summary>
        public string ItemPackageRuleName
        {
            // The rule name is stored here, while ItemPackageRuleCode is a view over the
            // ItemPackageRule reference. Changing the reference leaves this name as it was until
            // it is assigned again.
            get { return this.GetProperty(ItemPackageRuleNameProperty); }
            set { SetProperty(ItemPackageRuleNameProperty, value); }
        }

        /// <summary>
        /// 包装规则明细名称
        /// </summary>
        public string ItemPackageRuleDetailName
        {
            // This is a stored name for the rule detail. Like ItemPackageRuleName, it is written
            // only through this setter and not derived from any reference.
            get { return this.GetProperty(ItemPackageRuleDetailNameProperty); }
            set { SetProperty(ItemPackageRuleDetailNameProperty, value); }
        }

        /// <summary>
        /// 预期数量
        /// </summary>
        public string ExpectQtyExt
        {
            // ExpectQtyExt is a string and is separate from the decimal PtExpectQty view further
            // down. Nothing in this class converts between them or keeps them aligned.
            get
            {
                return GetProperty(ExpectQtyExtProperty);
            }
            set
            {
                // Writes go straight to the managed property store. No parsing or range check is
                // applied to the text.
                SetProperty(ExpectQtyExtProperty, value);
            }
        }

        /// <summary>
        /// 实收数量
        /// </summary>
        public string ActualQtyExt
        {
            // ActualQtyExt is stored as text, so any numeric handling of the received quantity
            // happens outside this class.
            get
            {
                return GetProperty(ActualQtyExtProperty);
            }
            set
            {
                SetProperty(ActualQtyExtProperty, value);
            }
        }

        /// <summary>
        /// 生产日期允许手填
        /// </summary>
        public InputType? IsProductDate
        {
            // This is a nullable InputType, so null is a state distinct from Disallow. A detail
            // built through the constructor starts at Disallow, but one whose value was never
            // assigned can still read as null.
            get
            {
                return GetProperty(IsProductDateProperty);
            }
            set
            {
                SetProperty(IsProductDateProperty, value);
            }
        }

        /// <summary>
        /// 失效日期允许手填
        /// </summary>
        public InputType? IsInvalidDate
        {
            // This follows the same nullable pattern and the same Disallow start as IsProductDate.
            get
            {
                return GetProperty(IsInvalidDateProperty);
            }
            set
            {
                SetProperty(IsInvalidDateProperty, value);
            }
        }


        /// <summary>
        /// 产品批次允许手填
        /// </summary>
        public InputType? IsProductBatch
        {
            // The lot manual-entry flag also starts at Disallow in the constructor. Callers
            // reading it still need to handle null.
            get
            {
                return GetProperty(IsProductBatchProperty);
            }
            set
            {
                SetProperty(IsProductBatchProperty, value);
            }
        }

        /// <summary>
        /// 批次32允许手填
        /// </summary>
        public InputType? IsBatchArr05
        {
            // This is the first of eight numbered batch flags, IsBatchArr05 to IsBatchArr12, that
            // share one pattern. Each has its own registered descriptor, so adding another means
            // adding the property, a Register call and a constructor default.
            get
            {
                return GetProperty(IsBatchArr05Property);
            }
            set
            {
                SetProperty(IsBatchArr05Property, value);
            }
        }

        /// <summary>
        /// 批次33允许手填
        /// </summary>
        public InputType? IsBatchArr06
        {
            // Same accessor pattern as IsBatchArr05, backed by IsBatchArr06Property.
            get
            {
                return GetProperty(IsBatchArr06Property);
            }
            set
            {
                SetProperty(IsBatchArr06Property, value);
            }
        }

        /// <summary>
        /// 批次34允许手填
        /// </summary>
        public InputType? IsBatchArr07
        {
            // Same accessor pattern, backed by IsBatchArr07Property.
            get
            {
                return GetProperty(IsBatchArr07Property);
            }
            set
            {
                SetProperty(IsBatchArr07Property, value);
            }
        }

        /// <summary>
        /// 批次35允许手填
        /// </summary>
        public InputType? IsBatchArr08
        {
            // Same accessor pattern, backed by IsBatchArr08Property.
            get
            {
                return GetProperty(IsBatchArr08Property);
            }
            set
            {
                SetProperty(IsBatchArr08Property, value);
            }
        }
        /// <summary>
        /// 批次36允许手填
        /// </summary>
        public InputType? IsBatchArr09
        {
            // Same accessor pattern, backed by IsBatchArr09Property.
            get
            {
                return GetProperty(IsBatchArr09Property);
            }
            set
            {
                SetProperty(IsBatchArr09Property, value);
            }
        }
        /// <summary>
        /// 批次37允许手填
        /// </summary>
        public InputType? IsBatchArr10
        {
            // Same accessor pattern, backed by IsBatchArr10Property.
            get
            {
                return GetProperty(IsBatchArr10Property);
            }
            set
            {
                SetProperty(IsBatchArr10Property, value);
            }
        }
        /// <summary>
        /// 批次38允许手填
        /// </summary>
        public InputType? IsBatchArr11
        {
            // Same accessor pattern, backed by IsBatchArr11Property.
            get
            {
                return GetProperty(IsBatchArr11Property);
            }
            set
            {
                SetProperty(IsBatchArr11Property, value);
            }
        }
        /// <summary>
        /// 批次39允许手填
        /// </summary>
        public InputType? IsBatchArr12
        {
            // This is the last numbered flag, backed by IsBatchArr12Property and defaulted to
            // Disallow in the constructor.
            get
            {
                return GetProperty(IsBatchArr12Property);
            }
            set
            {
                SetProperty(IsBatchArr12Property, value);
            }
        }

        /// <summary>
        /// 保质期
        /// </summary>
        public Nullable<decimal> ShelfLife
        {
            // This is a nullable decimal, so an unset shelf life reads as null rather than 0.
            // Arithmetic on it yields null when no value is present.
            get
            {
                return GetProperty(ShelfLifeProperty);
            }
            set
            {
                SetProperty(ShelfLifeProperty, value);
            }
        }

        /// <summary>
        /// 采购单未收数量
        /// </summary>
        public decimal NotRecQty
        {
            // This is a non-nullable decimal, so an unassigned value reads as 0. That is
            // indistinguishable from a line with nothing left to receive against the purchase
            // order.
            get
            {
                return GetProperty(NotRecQtyProperty);
            }
            set
            {
                SetProperty(NotRecQtyProperty, value);
            }
        }

        /// <summary>
        /// 未建单未收数量
        /// </summary>
        public decimal UnbuiltQty
        {
            // This is also a non-nullable decimal defaulting to 0. It is stored alongside
            // NotRecQty, and neither value is computed from the other here.
            get
            {
                return GetProperty(UnbuiltQtyProperty);
            }
            set
            {
                SetProperty(UnbuiltQtyProperty, value);
            }
        }

        /// <summary>
        /// 是否修改过预期数量
        /// </summary>
        public bool HasIsUpExpect
        {
            // This is a plain stored flag. Nothing in this class sets it when ExpectQtyExt or the
            // expected quantity changes, so it changes only when assigned.
            get { return GetProperty(HasIsUpExpectProperty); }
            set
            {
                SetProperty(HasIsUpExpectProperty, value);
            }
        }

        /// <summary>
        /// 是否批次物料
        /// </summary>
        public bool IsBatch
        {
            // The batch-item flag is stored on the line and not derived from the item. It stays
            // false until something assigns it.
            get { return GetProperty(IsBatchProperty); }
            set { SetProperty(IsBatchProperty, value); }
        }

        /// <summary>
        /// 来源扩展属性
        /// </summary>
        public string SourceItemExtPropName
        {
            // This is a stored string with a setter, written and read only through this property's
            // descriptor.
            get
            {
                return GetProperty(SourceItemExtPropNameProperty);
            }
            set
            {
                SetProperty(SourceItemExtPropNameProperty, value);
            }
        }


        /// <summary>
        /// 原批次退
        /// </summary>
        public string IsReturnSourceLotExt
        {
            // Despite the Is prefix, this holds a string, so callers compare text rather than test
            // a bool.
            get
            {
                return GetProperty(IsReturnSourceLotExtProperty);
            }
            set
            {
                SetProperty(IsReturnSourceLotExtProperty, value);
            }
        }

        /// <summary>
        ///获取送货单编号
        /// </summary>
        public string AsnNo
        {
            // This is read-only because AsnNoProperty is a view over Asn.No. Its value follows the
            // parent note and cannot be set from the detail.
            get { return GetProperty(AsnNoProperty); }
        }

        /// <summary>
        /// 送货单的备货进度 从外部传过来的状态
        /// </summary>
        public GoodsPrepareState? AsnPrepareState
        {
            // The registered path is Asn.PrepareState and its declared type is nullable, so
            // callers must handle a null progress value.
            get { return GetProperty(AsnPrepareStateProperty); }
        }


        /// <summary>
        /// 包装规则编码 
        /// </summary>
        public string ItemPackageRuleCode
        {
            // The code comes through the detail's ItemPackageRule reference. The stored
            // ItemPackageRuleName is a separate field and can disagree with the rule this code is
            // read from.
            get
            {
                return GetProperty(ItemPackageRuleCodeProperty);
            }
        }

        /// <summary>
        /// 获取送货明细的单据类型
        /// </summary>
        public OrderType AsnOrderType
        {
            // The order type is read from the parent note through Asn.OrderType. It reflects the
            // parent's value rather than anything on the line.
            get
            {
                return GetProperty(AsnOrderTypeProperty);
            }
        }

        /// <summary>获取送货单是否启用送货明细
        /// </summary>
        public bool IsEnableDelivery
        {
            // This comes from Asn.IsEnableDelivery, so every detail under the same note reports
            // the same value.
            get
            {
                return GetProperty(IsEnableDeliveryProperty);
            }
        }

        /// <summary>
        /// 单据小类Name
        /// </summary>
        public string AsnTransactionName
        {
            // This walks two references, Asn then Transaction, and returns the Name at the end of
            // that path.
            get
            {
                return GetProperty(AsnTransactionNameProperty);
            }
        }


        /// <summary>
        /// 单据小类编码
        /// </summary>
        public string TransactionCode
        {
            // This uses the same Asn.Transaction path as AsnTransactionName but reads Code, so the
            // two always describe one transaction.
            get { return GetProperty(TransactionCodeProperty); }
        }

        /// <summary>
        /// 单据仓库ID
        /// </summary>
        public double AsnWarehouseId
        {
            // This is a non-nullable double taken from Asn.WarehouseId. The supplier id below is
            // nullable, so only the supplier side needs a null check.
            get
            {
                return GetProperty(AsnWarehouseIdProperty);
            }
        }

        /// <summary>
        /// 供应商ID
        /// </summary>
        public double? AsnSupplierId
        {
            // This is a nullable double from Asn.SupplierId, so a note without a supplier yields
            // null here.
            get
            {
                return GetProperty(AsnSupplierIdProperty);
            }
        }

        /// <summary>
        /// 供应商名称
        /// </summary>
        public string AsnSupplierName
        {
            // This walks Asn then Supplier to reach the name. It pairs with AsnSupplierId, which
            // is read from the same parent.
            get
            {
                return GetProperty(AsnSupplierNameProperty);
            }
        }

        /// <summary>
        /// 收货仓库名称
        /// </summary>
        public string AsnWarehouseName
        {
            // This walks Asn then Warehouse. It gives the name that belongs with the id exposed by
            // AsnWarehouseId.
            get
            {
                return GetProperty(AsnWarehouseNameProperty);
            }
        }


        /// <summary>
        /// 送货单来源
        /// </summary>
        public AsnSource AsnSource
        {
            // The source value is read from Asn.AsnSource. It is exposed only as a view and has no
            // setter on the detail.
            get
            {
                return GetProperty(AsnSourceProperty);
            }
        }

        /// <summary>
        /// 收货人
        /// </summary>
        public string CollectByName
        {
            // Unlike most views here, this path starts from the detail's own CollectBy reference
            // rather than from Asn.
            get
            {
                return GetProperty(CollectByNameProperty);
            }
        }

        /// <summary>
        /// 交货日期
        /// </summary>
        public DateTime? DeliveryDate
        {
            // The delivery date comes from the parent note through Asn.DeliveryDate, so every line
            // of one note shares it.
            get
            {
                return GetProperty(DeliveryDateProperty);
            }
        }

        /// <summary>
        /// 收货暂存
        /// </summary>
        public bool ReceiveStorageLocationIsTemporary
        {
            // This is read from the detail's ReceiveStorageLocation reference, not from the stored
            // ReceiveStorageLocationName string.
            get
            {
                return GetProperty(ReceiveStorageLocationIsTemporaryProperty);
            }
        }

        /// <summary>
        /// 预期数量
        /// </summary>
        public decimal PtExpectQty
        {
            // This is registered as a view over the detail's own ExpectQty, exposing that decimal
            // under a separate property name. It is not tied to the string ExpectQtyExt.
            get
            {
                return GetProperty(PtExpectQtyProperty);
            }
        }
        #endregion

        #region 注册属性

        #region 引用 - 单据

        /// <summary>
        /// 采购送货单标识 属性声明
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty = P<PurAsnDetail>.RegisterRefId(e => e.AsnId, ReferenceType.Parent);

        /// <summary>
        /// 采购送货单 属性声明
        /// </summary>
        public static readonly RefEntityProperty<PurAsn> AsnProperty = P<PurAsnDetail>.RegisterRef(e => e.Asn, AsnIdProperty);

        #endregion

        /// <summary>
        /// 收货库位名称
        /// </summary>
        public static readonly Property<string> ReceiveStorageLocationNameProperty = P<PurAsnDetail>.Register(e => e.ReceiveStorageLocationName);

        /// <summary>
        /// 送货单明细物料编码
        /// </summary>
        public static readonly Property<string> AsnDetailItemCodeProperty = P<PurAsnDetail>.Register(e => e.AsnDetailItemCode);

        /// <summary>
        /// 包装规则名称
        /// </summary>
        public static readonly Property<string> ItemPackageRuleNameProperty = P<PurAsnDetail>.Register(e => e.ItemPackageRuleName);

        /// <summary>
        /// 包装规则明细名称
        /// </summary>
        public static readonly Property<string> ItemPackageRuleDetailNameProperty = P<PurAsnDetail>.Register(e => e.ItemPackageRuleDetailName);

        /// <summary>
        /// 预期数量
        /// </summary>
        public static readonly Property<string> ExpectQtyExtProperty =
            P<PurAsnDetail>.Register(e => e.ExpectQtyExt);

        /// <summary>
        /// 实收数量
        /// </summary>
        public static readonly Property<string> ActualQtyExtProperty =
            P<PurAsnDetail>.Register(e => e.ActualQtyExt);

        /// <summary>
        /// 生产日期允许手填
        /// </summary>
        public static readonly Property<InputType?> IsProductDateProperty =
            P<PurAsnDetail>.Register(e => e.IsProductDate);

        /// <summary>
        /// 失效日期允许手填
        /// </summary>
        public static readonly Property<InputType?> IsInvalidDateProperty =
            P<PurAsnDetail>.Register(e => e.IsInvalidDate);


        /// <summary>
        /// 产品批次允许手填
        /// </summary>
        public static readonly Property<InputType?> IsProductBatchProperty =
            P<PurAsnDetail>.Register(e => e.IsProductBatch);

        /// <summary>
        /// 批次32允许手填
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr05Property =
            P<PurAsnDetail>.Register(e => e.IsBatchArr05);

        /// <summary>
        /// 批次33允许手填
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr06Property =
            P<PurAsnDetail>.Register(e => e.IsBatchArr06);

        /// <summary>
        /// 批次34允许手填
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr07Property =
            P<PurAsnDetail>.Register(e => e.IsBatchArr07);

        /// <summary>
        /// 批次35允许手填
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr08Property =
            P<PurAsnDetail>.Register(e => e.IsBatchArr08);

        /// <summary>
        /// 批次36允许手填
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr09Property =
            P<PurAsnDetail>.Register(e => e.IsBatchArr09);

        /// <summary>
        /// 批次37允许手填
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr10Property =
            P<PurAsnDetail>.Register(e => e.IsBatchArr10);

        /// <summary>
        /// 批次38允许手填
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr11Property =
            P<PurAsnDetail>.Register(e => e.IsBatchArr11);

        /// <summary>
        /// 批次39允许手填
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr12Property =
            P<PurAsnDetail>.Register(e => e.IsBatchArr12);

        /// <summary>
        /// 保质期
        /// </summary>
        public static readonly Property<decimal?> ShelfLifeProperty =
            P<PurAsnDetail>.Register(e => e.ShelfLife);

        /// <summary>
        /// 采购单未收数量
        /// </summary>
        [Label("采购单未收数量")]
        public static readonly Property<decimal> NotRecQtyProperty =
            P<PurAsnDetail>.Register(e => e.NotRecQty);

        /// <summary>
        /// 未建单未收数量
        /// </summary>
        [Label("未建单未收数量")]
        public static readonly Property<decimal> UnbuiltQtyProperty =
            P<PurAsnDetail>.Register(e => e.UnbuiltQty);

        /// <summary>
        /// 是否修改过预期数量
        /// </summary>
        public static readonly Property<bool> HasIsUpExpectProperty =
            P<PurAsnDetail>.Register(e => e.HasIsUpExpect);

        /// <summary>
        /// 是否批次物料
        /// </summary>
        public static readonly Property<bool> IsBatchProperty = P<PurAsnDetail>.Register(e => e.IsBatch);

        /// <summary>
        /// 来源扩展属性
        /// </summary>
        [Label("来源扩展属性")]
        public static readonly Property<string> SourceItemExtPropNameProperty =
            P<PurAsnDetail>.Register(e => e.SourceItemExtPropName);


        /// <summary>
        /// 原批次退
        /// </summary>
        [Label("原批次退")]
        public static readonly Property<string> IsReturnSourceLotExtProperty =
            P<PurAsnDetail>.Register(e => e.IsReturnSourceLotExt);



        /// <summary>
        /// 送货单编号
        /// </summary>
        [Label("送货单号")]
        public static readonly Property<string> AsnNoProperty = P<PurAsnDetail>.RegisterView(e => e.AsnNo, p => p.Asn.No);

        /// <summary>
        /// 备货状态（是否已将物料备货到拣货库位）
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState?> AsnPrepareStateProperty = P<PurAsnDetail>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);


        /// <summary>
        /// 包装规则编码 
        /// </summary>
        [Label("包装规则")]
        public static readonly Property<string> ItemPackageRuleCodeProperty = P<PurAsnDetail>.RegisterView(e => e.ItemPackageRuleCode, p => p.ItemPackageRule.Code);

        /// <summary>
        /// 单据大类
        /// </summary>
        [Label("单据大类")]
        public static readonly Property<OrderType> AsnOrderTypeProperty = P<PurAsnDetail>.RegisterView(e => e.AsnOrderType, p => p.Asn.OrderType);

        /// <summary>
        /// 是否启用送货明细
        /// </summary>
        [Label("启用送货明细")]
        public static readonly Property<bool> IsEnableDeliveryProperty = P<PurAsnDetail>.RegisterView(e => e.IsEnableDelivery, p => p.Asn.IsEnableDelivery);

        /// <summary>
        /// 单据小类名称
        /// </summary>
        [Label("单据小类")]
        public static readonly Property<string> AsnTransactionNameProperty = P<PurAsnDetail>.RegisterView(e => e.AsnTransactionName, p => p.Asn.Transaction.Name);

        /// <summary>
        /// 交易类型编码
        /// </summary>
        [Label("单据小类编码")]
        public static readonly Property<string> TransactionCodeProperty =
            P<PurAsnDetail>.RegisterView(e => e.TransactionCode, p => p.Asn.Transaction.Code);

        /// <summary>
        /// 仓库ID
        /// </summary>
        public static readonly Property<double> AsnWarehouseIdProperty =
            P<PurAsnDetail>.RegisterView(e => e.AsnWarehouseId, p => p.Asn.WarehouseId);

        /// <summary>
        /// 供应商ID
        /// </summary>
        public static readonly Property<double?> AsnSupplierIdProperty =
            P<PurAsnDetail>.RegisterView(e => e.AsnSupplierId, p => p.Asn.SupplierId);

        /// <summary>
        /// 供应商名称
        /// </summary>
        [Label("供应商名称")]
        public static readonly Property<string> AsnSupplierNameProperty = P<PurAsnDetail>.RegisterView(e => e.AsnSupplierName, p => p.Asn.Supplier.Name);

        /// <summary>
        /// 仓库名称
        /// </summary>
        [Label("收货仓库")]
        public static readonly Property<string> AsnWarehouseNameProperty =
            P<PurAsnDetail>.RegisterView(e => e.AsnWarehouseName, p => p.Asn.Warehouse.Name);

        /// <summary>
        /// 送货单来源
        /// </summary>
        [Label("来源")]
        public static readonly Property<AsnSource> AsnSourceProperty =
            P<PurAsnDetail>.RegisterView(e => e.AsnSource, p => p.Asn.AsnSource);

        /// <summary>
        /// 收货人
        /// </summary>
        [Label("收货人")]
        public static readonly Property<string> CollectByNameProperty =
            P<PurAsnDetail>.RegisterView(e => e.CollectByName, p => p.CollectBy.Name);

        /// <summary>
        /// 收货暂存
        /// </summary>
        [Label("收货暂存")]
        public static readonly Property<bool> ReceiveStorageLocationIsTemporaryProperty =
            P<PurAsnDetail>.RegisterView(e => e.ReceiveStorageLocationIsTemporary, p => p.ReceiveStorageLocation.IsTemporary);

        /// <summary>
        /// 交货日期
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<DateTime?> DeliveryDateProperty = P<PurAsnDetail>.RegisterView(e => e.DeliveryDate, p => p.Asn.DeliveryDate);

        /// <summary>
        /// 预期数量
        /// </summary>
        [Label("预期数量")]
        public static readonly Property<decimal> PtExpectQtyProperty =
            P<PurAsnDetail>.RegisterView(e => e.PtExpectQty, p => p.ExpectQty);

        /// <summary>
        /// 委外扣料明细（按收货明细Id加载）
        /// </summary>
        [Label("委外扣料明细")]
        public static readonly ListProperty<EntityList<CYVIVO.WMS.Receipt.PurReceipt.PurAsnFastenersDetail>> PurAsnFastenersDetailListProperty =
            P<PurAsnDetail>.RegisterList(e => e.PurAsnFastenersDetailList, new ListPropertyMeta
            {
                HasManyType = HasManyType.Aggregation,
                DataProvider = new ListLoaderProvider(e => ((PurAsnDetail)e).LoadPurAsnFastenersDetails())
            });

        /// <summary>
        /// 委外扣料明细
        /// </summary>
        public EntityList<CYVIVO.WMS.Receipt.PurReceipt.PurAsnFastenersDetail> PurAsnFastenersDetailList
        {
            // GetLazyList fills the list through the ListLoaderProvider registered on
            // PurAsnFastenersDetailListProperty, which calls LoadPurAsnFastenersDetails on this
            // detail.
            get { return GetLazyList(PurAsnFastenersDetailListProperty); }
        }

        /// <summary>
        /// This is reached only through the registered loader. It returns every deduction row whose
        /// PurAsnDetailId equals this detail's Id, and an empty list when none match.
        /// </summary>
        private EntityList<CYVIVO.WMS.Receipt.PurReceipt.PurAsnFastenersDetail> LoadPurAsnFastenersDetails()
        {
            // Copying Id into a local lets the query expression capture only the value, not the
            // entity instance.
            var id = this.Id;
            // ToList runs the query immediately and returns the matching rows as an EntityList for
            // the lazy list to hold.
            return RepositoryFactory.Query<CYVIVO.WMS.Receipt.PurReceipt.PurAsnFastenersDetail>().Where(p => p.PurAsnDetailId == id).ToList();
        }

        #endregion
    }
}
