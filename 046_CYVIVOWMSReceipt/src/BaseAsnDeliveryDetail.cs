/*
 * Holds one delivery line as a root data entity; every value sits in the managed-property store,
 * and the class has no instance fields of its own. Each stored value has a static Property key
 * made by P<BaseAsnDeliveryDetail>.Register. Its CLR property is a thin wrapper that reads the key
 * with GetProperty and writes it with SetProperty. References come in pairs: an IRefIdProperty
 * holds the foreign id, and a RefEntityProperty registered against that id key exposes the linked
 * entity. The final block of RegisterView properties has getters only and reads values along paths
 * through the Item, the purchase order line, the package rule, the ERP warehouses and the
 * outsourcing return bill. No member here ties one quantity to another.
 */
namespace CYVIVO.WMS.Receipt
{
    using CYVIVO.Domain;
    using CYVIVO.Items;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MES.OutSourceReturnBills;
    using CYVIVO.ObjectModel;
    using CYVIVO.PO.PurchaseOrders;
    using CYVIVO.Warehouses;
    using CYVIVO.Packages;
    using System;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// 送货明细
    /// </summary>
    [Serializable, RootEntity, Label("送货明细")]
    public class BaseAsnDeliveryDetail : DataEntity
    {
        /// <summary>
        /// 预期数量
        /// </summary>
        [Label("预期数量")]
        public readonly static Property<decimal> ExpectQtyProperty= P<BaseAsnDeliveryDetail>.Register<decimal>(e => e.ExpectQty);
        /// <summary>
        /// 预期数量
        /// </summary>
        public decimal ExpectQty
        {
            // Both accessors must pass the same static key. Passing another property's key would
            // read or write that other value without any error, because every key has the same
            // Property<decimal> shape.
            get { return GetProperty(ExpectQtyProperty); }
            // The value is stored exactly as given. This class checks no sign or range and makes
            // no comparison with ReceiveQty or CancelQty.
            set { this.SetProperty(ExpectQtyProperty, value); }
        }

        /// <summary>
        /// 已收数量
        /// </summary>
        [Label("已收数量")]
        public readonly static Property<decimal> ReceiveQtyProperty= P<BaseAsnDeliveryDetail>.Register<decimal>(e => e.ReceiveQty);
        /// <summary>
        /// 已收数量
        /// </summary>
        public decimal ReceiveQty
        {
            // ReceiveQty is a plain stored number and is not derived from PassQty or FailQty. For
            // example, setting PassQty to 8 and FailQty to 2 leaves ReceiveQty at whatever value
            // was last written here.
            get { return GetProperty(ReceiveQtyProperty); }
            // Writing a received amount changes no other quantity on the line. Any follow-on value
            // such as a remaining count has to be recomputed by the code that calls this setter.
            set { this.SetProperty(ReceiveQtyProperty, value); }
        }

        /// <summary>
        /// 取消数量
        /// </summary>
        [Label("取消数量")]
        public readonly static Property<decimal> CancelQtyProperty= P<BaseAsnDeliveryDetail>.Register<decimal>(e => e.CancelQty);
        /// <summary>
        /// 取消数量
        /// </summary>
        public decimal CancelQty
        {
            // CancelQty is stored independently of ExpectQty. With ExpectQty 100 and CancelQty 30,
            // ExpectQty still reads 100; a reader who wants the open amount of 70 has to subtract
            // it.
            get { return GetProperty(CancelQtyProperty); }
            // No check ties the cancelled amount to the expected or received amounts, so a value
            // larger than ExpectQty is stored as given.
            set { this.SetProperty(CancelQtyProperty, value); }
        }

        /// <summary>
        /// 物料(RefId属性)
        /// </summary>
        [Label("物料")]
        public readonly static IRefIdProperty ItemIdProperty = P<BaseAsnDeliveryDetail>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Association);
        
        /// <summary>
        /// 物料(RefEntity属性)
        /// </summary>
        public readonly static RefEntityProperty<Item> ItemProperty = P<BaseAsnDeliveryDetail>.RegisterRef<Item>(e => e.Item, BaseAsnDeliveryDetail.ItemIdProperty);

        /// <summary>
        /// 物料
        /// </summary>
        public double ItemId
        {
    	    // The id is a non-nullable double read with GetRefId. PurchaseOrderDetailId, by
    	    // contrast, uses the nullable pair GetRefNullableId and SetRefNullableId. The declared
    	    // id type decides which pair fits.
    	    get { return GetRefId(ItemIdProperty);}
    	    // ItemProperty was registered against ItemIdProperty, so changing the id changes which
    	    // entity the Item property resolves. It also changes every view property whose path
    	    // starts at Item.
    	    set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
    	    // ItemProperty is built by passing ItemIdProperty into RegisterRef. C# runs static
    	    // field initializers in textual order, so the id field must stay declared above the
    	    // entity field; moving it lower would pass null at registration. The same ordering
    	    // holds for every RefId and RefEntity pair in this class.
    	    get { return GetRefEntity<Item>(ItemProperty);}
    	    // Assigning an entity goes through the same link as setting ItemId. ItemCode,
    	    // ItemName, ItemSpecificationModel and the other Item views read through this
    	    // reference.
    	    set { SetRefEntity(ItemProperty, value);}
        }

        /// <summary>
        /// 采购订单明细(RefId属性)
        /// </summary>
        [Label("采购订单明细")]
        public readonly static IRefIdProperty PurchaseOrderDetailIdProperty = P<BaseAsnDeliveryDetail>.RegisterRefId<double>(e => e.PurchaseOrderDetailId, ReferenceType.Association);
        
        /// <summary>
        /// 采购订单明细(RefEntity属性)
        /// </summary>
        public readonly static RefEntityProperty<PurchaseOrderDetail> PurchaseOrderDetailProperty = P<BaseAsnDeliveryDetail>.RegisterRef<PurchaseOrderDetail>(e => e.PurchaseOrderDetail, BaseAsnDeliveryDetail.PurchaseOrderDetailIdProperty);

        /// <summary>
        /// 采购订单明细
        /// </summary>
        public double? PurchaseOrderDetailId
        {
    	    // The id is a double?, so a line with no purchase order line can hold null rather than
    	    // a numeric placeholder. That is why the nullable accessor pair is used here.
    	    get { return GetRefNullableId(PurchaseOrderDetailIdProperty);}
    	    // Setting null removes the order-line link. Every view whose path begins with
    	    // PurchaseOrderDetail, such as PoNo, UnitPrice and DeliveryDate, then has no order
    	    // line to read from.
    	    set { SetRefNullableId(PurchaseOrderDetailIdProperty, value); }
        }

        /// <summary>
        /// 采购订单明细
        /// </summary>
        public PurchaseOrderDetail PurchaseOrderDetail
        {
    	    // The entity resolved here comes from PurchaseOrderDetailId through the registered
    	    // pair. Fourteen view properties further down start their paths at this reference.
    	    get { return GetRefEntity<PurchaseOrderDetail>(PurchaseOrderDetailProperty);}
    	    set { SetRefEntity(PurchaseOrderDetailProperty, value);}
        }

        /// <summary>
        /// 合格数量
        /// </summary>
        [Label("合格数量")]
        public readonly static Property<decimal?> PassQtyProperty= P<BaseAsnDeliveryDetail>.Register<decimal?>(e => e.PassQty);
        /// <summary>
        /// 合格数量
        /// </summary>
        public decimal? PassQty
        {
            // PassQty is nullable, so an unrecorded result stays distinct from a recorded 0. Code
            // that adds PassQty and FailQty must handle null on either side.
            get { return GetProperty(PassQtyProperty); }
            set { this.SetProperty(PassQtyProperty, value); }
        }

        /// <summary>
        /// 不合格数量
        /// </summary>
        [Label("不合格数量")]
        public readonly static Property<decimal?> FailQtyProperty= P<BaseAsnDeliveryDetail>.Register<decimal?>(e => e.FailQty);
        /// <summary>
        /// 不合格数量
        /// </summary>
        public decimal? FailQty
        {
            // FailQty is nullable like PassQty and stored independently of it. Nothing here makes
            // PassQty plus FailQty equal ReceiveQty.
            get { return GetProperty(FailQtyProperty); }
            set { this.SetProperty(FailQtyProperty, value); }
        }

        /// <summary>
        /// 来料退货数
        /// </summary>
        [Label("来料退货数")]
        public readonly static Property<decimal> ReturnQtyProperty= P<BaseAsnDeliveryDetail>.Register<decimal>(e => e.ReturnQty);
        /// <summary>
        /// 来料退货数
        /// </summary>
        public decimal ReturnQty
        {
            // ReturnQty is a non-nullable decimal, unlike the nullable PassQty and FailQty, so it
            // can never read as "not set". Nothing links it to the other quantities.
            get { return GetProperty(ReturnQtyProperty); }
            set { this.SetProperty(ReturnQtyProperty, value); }
        }

        /// <summary>
        /// 已上架数
        /// </summary>
        [Label("已上架数")]
        public readonly static Property<decimal?> GroupQtyProperty= P<BaseAsnDeliveryDetail>.Register<decimal?>(e => e.GroupQty);
        /// <summary>
        /// 已上架数
        /// </summary>
        public decimal? GroupQty
        {
            // GroupQty is nullable and stored only. It is not computed from ReceiveQty or PassQty,
            // so it changes only when this setter is called.
            get { return GetProperty(GroupQtyProperty); }
            set { this.SetProperty(GroupQtyProperty, value); }
        }

        /// <summary>
        /// 相关单号
        /// </summary>
        [Label("相关单号")]
        public readonly static Property<string> OrderNoProperty= P<BaseAsnDeliveryDetail>.Register<string>(e => e.OrderNo);
        /// <summary>
        /// 相关单号
        /// </summary>
        public string OrderNo
        {
            // OrderNo is free text and is not kept in step with PurchaseOrderDetailId. It can
            // therefore differ from PoNo, which is read through the order-line reference.
            get { return GetProperty(OrderNoProperty); }
            set { this.SetProperty(OrderNoProperty, value); }
        }

        /// <summary>
        /// 相关单行号
        /// </summary>
        [Label("相关单行号")]
        public readonly static Property<string> OrderLineNoProperty= P<BaseAsnDeliveryDetail>.Register<string>(e => e.OrderLineNo);
        /// <summary>
        /// 相关单行号
        /// </summary>
        public string OrderLineNo
        {
            // OrderLineNo is stored text, separate from PoDtlLineNo, which is read from the linked
            // order line. Changing the reference does not update this field.
            get { return GetProperty(OrderLineNoProperty); }
            set { this.SetProperty(OrderLineNoProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        public readonly static Property<string> ItemExtPropNameProperty= P<BaseAsnDeliveryDetail>.Register<string>(e => e.ItemExtPropName);
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtPropName
        {
            // ItemExtPropName and ItemExtProp carry the same label text. Anything that displays
            // labels shows two fields with one heading, so tell them apart by property name.
            get { return GetProperty(ItemExtPropNameProperty); }
            set { this.SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        public readonly static Property<string> ItemExtPropProperty= P<BaseAsnDeliveryDetail>.Register<string>(e => e.ItemExtProp);
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp
        {
            // This value is stored on the line and is not read from the Item.
            // ItemEnableExtendProperty further down is the view that reads the item's own switch.
            get { return GetProperty(ItemExtPropProperty); }
            set { this.SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 发运单号
        /// </summary>
        [Label("发运单号")]
        public readonly static Property<string> ShippingOrderNoProperty= P<BaseAsnDeliveryDetail>.Register<string>(e => e.ShippingOrderNo);
        /// <summary>
        /// 发运单号
        /// </summary>
        public string ShippingOrderNo
        {
            // ShippingOrderNo is plain stored text; no reference or view path sits behind it.
            get { return GetProperty(ShippingOrderNoProperty); }
            set { this.SetProperty(ShippingOrderNoProperty, value); }
        }

        /// <summary>
        /// 发运单明细ID
        /// </summary>
        [Label("发运单明细ID")]
        public readonly static Property<double?> SoDetailIdProperty= P<BaseAsnDeliveryDetail>.Register<double?>(e => e.SoDetailId);
        /// <summary>
        /// 发运单明细ID
        /// </summary>
        public double? SoDetailId
        {
            // SoDetailId is registered with Register<double?>, not RegisterRefId. It has no
            // RefEntity partner and no view path, so it is only a number, unlike
            // PurchaseOrderDetailId.
            get { return GetProperty(SoDetailIdProperty); }
            set { this.SetProperty(SoDetailIdProperty, value); }
        }

        /// <summary>
        /// 发运单明细行号
        /// </summary>
        [Label("发运单明细行号")]
        public readonly static Property<string> SoDetailLineNoProperty= P<BaseAsnDeliveryDetail>.Register<string>(e => e.SoDetailLineNo);
        /// <summary>
        /// 发运单明细行号
        /// </summary>
        public string SoDetailLineNo
        {
            // SoDetailLineNo is stored text with no link to SoDetailId. The two are set separately
            // and can disagree.
            get { return GetProperty(SoDetailLineNoProperty); }
            set { this.SetProperty(SoDetailLineNoProperty, value); }
        }

        /// <summary>
        /// 是否需要Iqc检验
        /// </summary>
        [Label("是否需要Iqc检验")]
        public readonly static Property<bool> IsNeedIqcProperty = P<BaseAsnDeliveryDetail>.Register<bool>(e => e.IsNeedIqc);
        /// <summary>
        /// 是否需要Iqc检验
        /// </summary>
        public bool IsNeedIqc
        {
            // IsNeedIqc is stored on the line itself rather than read from the Item through a
            // view. Changing ItemId therefore leaves this flag as it was.
            get { return GetProperty(IsNeedIqcProperty); }
            set { SetProperty(IsNeedIqcProperty, value); }
        }

        /// <summary>
        /// 包装规则(RefId属性)
        /// </summary>
        [Label("包装规则")]
        public readonly static IRefIdProperty ItemPackageRuleIdProperty = P<BaseAsnDeliveryDetail>.RegisterRefId<double>(e => e.ItemPackageRuleId, ReferenceType.Association);
        
        /// <summary>
        /// 包装规则(RefEntity属性)
        /// </summary>
        public readonly static RefEntityProperty<ItemPackageRule> ItemPackageRuleProperty = P<BaseAsnDeliveryDetail>.RegisterRef<ItemPackageRule>(e => e.ItemPackageRule, BaseAsnDeliveryDetail.ItemPackageRuleIdProperty);

        /// <summary>
        /// 包装规则
        /// </summary>
        public double ItemPackageRuleId
        {
    	    // The package-rule id is a non-nullable double read with GetRefId, following the same
    	    // pattern as ItemId.
    	    get { return GetRefId(ItemPackageRuleIdProperty); }
    	    // Changing this id changes what ItemPackageRuleCode and ItemPackRuleName read. It does
    	    // not change ItemPackageRuleDetailId, which is a separate link.
    	    set { SetRefId(ItemPackageRuleIdProperty, value); }
        }

        /// <summary>
        /// 包装规则
        /// </summary>
        public ItemPackageRule ItemPackageRule
        {
    	    // ItemPackageRuleProperty was registered against ItemPackageRuleIdProperty, which is
    	    // declared above it, as the static initializer order requires.
    	    get { return GetRefEntity<ItemPackageRule>(ItemPackageRuleProperty);}
    	    set { SetRefEntity(ItemPackageRuleProperty, value);}
        }

        /// <summary>
        /// 包装单位(RefId属性)
        /// </summary>
        [Label("包装单位")]
        public readonly static IRefIdProperty ItemPackageRuleDetailIdProperty = P<BaseAsnDeliveryDetail>.RegisterRefId<double>(e => e.ItemPackageRuleDetailId, ReferenceType.Association);
        
        /// <summary>
        /// 包装单位(RefEntity属性)
        /// </summary>
        public readonly static RefEntityProperty<ItemPackageRuleDetail> ItemPackageRuleDetailProperty = P<BaseAsnDeliveryDetail>.RegisterRef<ItemPackageRuleDetail>(e => e.ItemPackageRuleDetail, BaseAsnDeliveryDetail.ItemPackageRuleDetailIdProperty);

        /// <summary>
        /// 包装单位
        /// </summary>
        public double ItemPackageRuleDetailId
        {
    	    // The package-unit link is independent of the package-rule link. Nothing here forces
    	    // the chosen ItemPackageRuleDetail to belong to the chosen ItemPackageRule.
    	    get { return GetRefId(ItemPackageRuleDetailIdProperty); }
    	    set { SetRefId(ItemPackageRuleDetailIdProperty, value); }
        }

        /// <summary>
        /// 包装单位
        /// </summary>
        public ItemPackageRuleDetail ItemPackageRuleDetail
        {
    	    // PackageUnitCode and PackageUnitName read through this reference, two hops down into
    	    // PackageUnit.
    	    get { return GetRefEntity<ItemPackageRuleDetail>(ItemPackageRuleDetailProperty);}
    	    set { SetRefEntity(ItemPackageRuleDetailProperty, value);}
        }

        /// <summary>
        /// 包装产品数
        /// </summary>
        [Label("包装产品数")]
        public readonly static Property<decimal> ItemPackQtyProperty= P<BaseAsnDeliveryDetail>.Register<decimal>(e => e.ItemPackQty);
        /// <summary>
        /// 包装产品数
        /// </summary>
        public decimal ItemPackQty
        {
            // ItemPackQty is stored, not derived from the package rule or its detail. Changing
            // either reference leaves this number as it was.
            get { return GetProperty(ItemPackQtyProperty); }
            set { this.SetProperty(ItemPackQtyProperty, value); }
        }

        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public readonly static Property<string> LineNoProperty= P<BaseAsnDeliveryDetail>.Register<string>(e => e.LineNo);
        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo
        {
            // LineNo is a string, so any ordering on it is textual. For example, "10" sorts before
            // "9" in an ordinal comparison unless the numbers are padded.
            get { return GetProperty(LineNoProperty); }
            set { this.SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// 分子
        /// </summary>
        [Label("分子")]
        public readonly static Property<decimal?> NumeratorProperty= P<BaseAsnDeliveryDetail>.Register<decimal?>(e => e.Numerator);
        /// <summary>
        /// 分子
        /// </summary>
        public decimal? Numerator
        {
            // Numerator and Denominator are nullable and stored only, and neither setter checks
            // its value. Code that divides one by the other has to handle null and 0 itself.
            get { return GetProperty(NumeratorProperty); }
            set { this.SetProperty(NumeratorProperty, value); }
        }

        /// <summary>
        /// 分母
        /// </summary>
        [Label("分母")]
        public readonly static Property<decimal?> DenominatorProperty= P<BaseAsnDeliveryDetail>.Register<decimal?>(e => e.Denominator);
        /// <summary>
        /// 分母
        /// </summary>
        public decimal? Denominator
        {
            // Denominator is read back exactly as stored. No conversion is computed from it inside
            // this class.
            get { return GetProperty(DenominatorProperty); }
            set { this.SetProperty(DenominatorProperty, value); }
        }

        /// <summary>
        /// 采购转主转换率
        /// </summary>
        [Label("采购转主转换率")]
        public readonly static Property<decimal?> ConvertFigreProperty= P<BaseAsnDeliveryDetail>.Register<decimal?>(e => e.ConvertFigre);
        /// <summary>
        /// 采购转主转换率
        /// </summary>
        public decimal? ConvertFigre
        {
            // ConvertFigre is stored separately from Numerator and Denominator. Setting one does
            // not recompute the other, so a caller can leave them inconsistent.
            get { return GetProperty(ConvertFigreProperty); }
            set { this.SetProperty(ConvertFigreProperty, value); }
        }

        /// <summary>
        /// 调入ERP子库(RefId属性)
        /// </summary>
        [Label("调入ERP子库")]
        public readonly static IRefIdProperty ToErpWarehouseIdProperty = P<BaseAsnDeliveryDetail>.RegisterRefId<double>(e => e.ToErpWarehouseId, ReferenceType.Association);
        
        /// <summary>
        /// 调入ERP子库(RefEntity属性)
        /// </summary>
        public readonly static RefEntityProperty<ErpWarehouse> ToErpWarehouseProperty = P<BaseAsnDeliveryDetail>.RegisterRef<ErpWarehouse>(e => e.ToErpWarehouse, BaseAsnDeliveryDetail.ToErpWarehouseIdProperty);

        /// <summary>
        /// 调入ERP子库
        /// </summary>
        public double? ToErpWarehouseId
        {
    	    // The destination warehouse id is nullable and read with GetRefNullableId, so a line
    	    // can leave it empty.
    	    get { return GetRefNullableId(ToErpWarehouseIdProperty);}
    	    // Setting this id changes what ToErpWarehouseCode reads further down.
    	    set { SetRefNullableId(ToErpWarehouseIdProperty, value); }
        }

        /// <summary>
        /// 调入ERP子库
        /// </summary>
        public ErpWarehouse ToErpWarehouse
        {
    	    // The entity is resolved through ToErpWarehouseIdProperty. SourceErpWarehouse resolves
    	    // the same ErpWarehouse type through its own id key, so the two links never share
    	    // storage.
    	    get { return GetRefEntity<ErpWarehouse>(ToErpWarehouseProperty);}
    	    set { SetRefEntity(ToErpWarehouseProperty, value);}
        }

        /// <summary>
        /// 调出ERP子库(RefId属性)
        /// </summary>
        [Label("调出ERP子库")]
        public readonly static IRefIdProperty SourceErpWarehouseIdProperty = P<BaseAsnDeliveryDetail>.RegisterRefId<double>(e => e.SourceErpWarehouseId, ReferenceType.Association);
        
        /// <summary>
        /// 调出ERP子库(RefEntity属性)
        /// </summary>
        public readonly static RefEntityProperty<ErpWarehouse> SourceErpWarehouseProperty = P<BaseAsnDeliveryDetail>.RegisterRef<ErpWarehouse>(e => e.SourceErpWarehouse, BaseAsnDeliveryDetail.SourceErpWarehouseIdProperty);

        /// <summary>
        /// 调出ERP子库
        /// </summary>
        public double? SourceErpWarehouseId
        {
    	    // This source-warehouse id is separate from ToErpWarehouseId. The two can point at the
    	    // same warehouse or different ones, and nothing here compares them.
    	    get { return GetRefNullableId(SourceErpWarehouseIdProperty);}
    	    set { SetRefNullableId(SourceErpWarehouseIdProperty, value); }
        }

        /// <summary>
        /// 调出ERP子库
        /// </summary>
        [Label("调出ERP子库")]
        public ErpWarehouse SourceErpWarehouse
        {
    	    // The label on this entity property repeats the text on SourceErpWarehouseIdProperty
    	    // and on SourceErpWarehouseCodeProperty, so three members share one heading.
    	    get { return GetRefEntity<ErpWarehouse>(SourceErpWarehouseProperty);}
    	    set { SetRefEntity(SourceErpWarehouseProperty, value);}
        }

        /// <summary>
        /// 来源主键
        /// </summary>
        [Label("来源主键")]
        public readonly static Property<string> SourceKeyProperty= P<BaseAsnDeliveryDetail>.Register<string>(e => e.SourceKey);
        /// <summary>
        /// 来源主键
        /// </summary>
        public string SourceKey
        {
            // SourceKey is stored text with no reference behind it. It is not checked against
            // SourceNo.
            get { return GetProperty(SourceKeyProperty); }
            set { this.SetProperty(SourceKeyProperty, value); }
        }

        /// <summary>
        /// 来源单号
        /// </summary>
        [Label("来源单号")]
        public readonly static Property<string> SourceNoProperty= P<BaseAsnDeliveryDetail>.Register<string>(e => e.SourceNo);
        /// <summary>
        /// 来源单号
        /// </summary>
        public string SourceNo
        {
            // SourceNo is stored independently of OrderNo and ShippingOrderNo, and each of the
            // three is written only by its own setter.
            get { return GetProperty(SourceNoProperty); }
            set { this.SetProperty(SourceNoProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public readonly static Property<string> FKHProperty= P<BaseAsnDeliveryDetail>.Register<string>(e => e.FKH);
        /// <summary>
        /// 客户
        /// </summary>
        public string FKH
        {
            get { return GetProperty(FKHProperty); }
            set { this.SetProperty(FKHProperty, value); }
        }

        /// <summary>
        /// 是否赠品
        /// </summary>
        [Label("是否赠品")]
        public readonly static Property<bool> IsGiftProperty = P<BaseAsnDeliveryDetail>.Register<bool>(e => e.IsGift);
        /// <summary>
        /// 是否赠品
        /// </summary>
        public bool IsGift
        {
            // IsGift is a stored flag; no quantity or price in this class depends on it.
            get { return GetProperty(IsGiftProperty); }
            set { SetProperty(IsGiftProperty, value); }
        }

        /// <summary>
        /// 超收数量
        /// </summary>
        [Label("超收数量")]
        public readonly static Property<decimal?> AllowMoreQtyProperty= P<BaseAsnDeliveryDetail>.Register<decimal?>(e => e.AllowMoreQty);
        /// <summary>
        /// 超收数量
        /// </summary>
        public decimal? AllowMoreQty
        {
            // AllowMoreQty is nullable and stored only. This class does not use it to limit
            // ReceiveQty against ExpectQty.
            get { return GetProperty(AllowMoreQtyProperty); }
            set { this.SetProperty(AllowMoreQtyProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public readonly static Property<string> RemarkProperty= P<BaseAsnDeliveryDetail>.Register<string>(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            // Remark and FEntryNote are two separate text fields. Writing one leaves the other
            // untouched.
            get { return GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 明细备注
        /// </summary>
        [Label("明细备注")]
        public readonly static Property<string> FEntryNoteProperty= P<BaseAsnDeliveryDetail>.Register<string>(e => e.FEntryNote);
        /// <summary>
        /// 明细备注
        /// </summary>
        public string FEntryNote
        {
            // FEntryNote is stored as given, with no length or content check here.
            get { return GetProperty(FEntryNoteProperty); }
            set { this.SetProperty(FEntryNoteProperty, value); }
        }

        /// <summary>
        /// 样本破坏数
        /// </summary>
        [Label("样本破坏数")]
        public readonly static Property<decimal> SampleDestructQtyProperty= P<BaseAsnDeliveryDetail>.Register<decimal>(e => e.SampleDestructQty);
        /// <summary>
        /// 样本破坏数
        /// </summary>
        public decimal SampleDestructQty
        {
            // SampleDestructQty is non-nullable and stored independently. It is not subtracted
            // from ReceiveQty or PassQty in this class.
            get { return GetProperty(SampleDestructQtyProperty); }
            set { this.SetProperty(SampleDestructQtyProperty, value); }
        }

        /// <summary>
        /// 批号
        /// </summary>
        [Label("批号")]
        public readonly static Property<string> LotCodeProperty= P<BaseAsnDeliveryDetail>.Register<string>(e => e.LotCode);
        /// <summary>
        /// 批号
        /// </summary>
        public string LotCode
        {
            // LotCode is stored text and is not derived from ProduceDate or LotAtt08.
            get { return GetProperty(LotCodeProperty); }
            set { this.SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// 批次属性08
        /// </summary>
        [Label("批次属性08")]
        public readonly static Property<string> LotAtt08Property= P<BaseAsnDeliveryDetail>.Register<string>(e => e.LotAtt08);
        /// <summary>
        /// 批次属性08
        /// </summary>
        public string LotAtt08
        {
            // LotAtt08 is stored text like LotCode, with no link between the two.
            get { return GetProperty(LotAtt08Property); }
            set { this.SetProperty(LotAtt08Property, value); }
        }

        /// <summary>
        /// 生产日期
        /// </summary>
        [Label("生产日期")]
        public readonly static Property<DateTime?> ProduceDateProperty= P<BaseAsnDeliveryDetail>.Register<DateTime?>(e => e.ProduceDate);
        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? ProduceDate
        {
            // ProduceDate is a nullable DateTime, so a line without a production date holds null
            // rather than a default date.
            get { return GetProperty(ProduceDateProperty); }
            set { this.SetProperty(ProduceDateProperty, value); }
        }

        /// <summary>
        /// 委外领退数据表(RefId属性)
        /// </summary>
        [Label("委外领退数据表")]
        public readonly static IRefIdProperty OutSourceReturnBillIdProperty = P<BaseAsnDeliveryDetail>.RegisterRefId<double>(e => e.OutSourceReturnBillId, ReferenceType.Association);
        
        /// <summary>
        /// 委外领退数据表(RefEntity属性)
        /// </summary>
        public readonly static RefEntityProperty<OutSourceReturnBill> OutSourceReturnBillProperty = P<BaseAsnDeliveryDetail>.RegisterRef<OutSourceReturnBill>(e => e.OutSourceReturnBill, BaseAsnDeliveryDetail.OutSourceReturnBillIdProperty);

        /// <summary>
        /// 委外领退数据表
        /// </summary>
        public double? OutSourceReturnBillId
        {
    	    get { return GetRefId(OutSourceReturnBillIdProperty);}
    	    set { SetRefId(OutSourceReturnBillIdProperty, value); }
        }

        /// <summary>
        /// 委外领退数据表
        /// </summary>
        public OutSourceReturnBill OutSourceReturnBill
        {
    	    // BillFullNo, PoFullNo and the Out* views all begin their paths at this reference.
    	    get { return GetRefEntity<OutSourceReturnBill>(OutSourceReturnBillProperty);}
    	    set { SetRefEntity(OutSourceReturnBillProperty, value);}
        }



        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public readonly static Property<string> ItemCodeProperty= P<BaseAsnDeliveryDetail>.RegisterView<string>(e => e.ItemCode, p=>p.Item.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // ItemCode is registered with RegisterView and the path p => p.Item.Code, and it has
            // no setter. To change what it reads, change ItemId or Item.
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public readonly static Property<string> ItemNameProperty= P<BaseAsnDeliveryDetail>.RegisterView<string>(e => e.ItemName, p=>p.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            // ItemName follows the same Item reference as ItemCode, so both always come from the
            // same item.
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public readonly static Property<string> ItemSpecificationModelProperty= P<BaseAsnDeliveryDetail>.RegisterView<string>(e => e.ItemSpecificationModel, p=>p.Item.SpecificationModel);
        /// <summary>
        /// 规格型号
        /// </summary>
        public string ItemSpecificationModel
        {
            // ItemSpecificationModel is read from the linked item; this line stores no copy of it.
            get { return GetProperty(ItemSpecificationModelProperty); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public readonly static Property<string> ItemUnitNameProperty= P<BaseAsnDeliveryDetail>.RegisterView<string>(e => e.ItemUnitName, p=>p.Item.Unit.Name);
        /// <summary>
        /// 单位
        /// </summary>
        public string ItemUnitName
        {
            // ItemUnitName goes two hops, through Item and then Unit. A change to the item's unit
            // shows up here without anything on this line being written.
            get { return GetProperty(ItemUnitNameProperty); }
        }

        /// <summary>
        /// 来源类型
        /// </summary>
        [Label("来源类型")]
        public readonly static Property<ItemSourceType> ItemSourceTypeProperty= P<BaseAsnDeliveryDetail>.RegisterView<ItemSourceType>(e => e.ItemSourceType, p=>p.Item.ItemSourceType);
        /// <summary>
        /// 来源类型
        /// </summary>
        public ItemSourceType ItemSourceType
        {
            // The value is taken from Item.ItemSourceType through the view path. The getter
            // returns the enum type declared by this Property.
            get { return GetProperty(ItemSourceTypeProperty); }
        }

        /// <summary>
        /// 物料类型
        /// </summary>
        [Label("物料类型")]
        public readonly static Property<ItemType> ItemTypeProperty= P<BaseAsnDeliveryDetail>.RegisterView<ItemType>(e => e.ItemType, p=>p.Item.Type);
        /// <summary>
        /// 物料类型
        /// </summary>
        public ItemType ItemType
        {
            // The value is read from Item.Type; the CLR name ItemType differs from the path member
            // Type.
            get { return GetProperty(ItemTypeProperty); }
        }

        /// <summary>
        /// 启用扩展属性
        /// </summary>
        [Label("启用扩展属性")]
        public readonly static Property<bool> ItemEnableExtendPropertyProperty = P<BaseAsnDeliveryDetail>.RegisterView<bool>(e => e.ItemEnableExtendProperty, p => p.Item.EnableExtendProperty);
        /// <summary>
        /// 启用扩展属性
        /// </summary>
        public bool ItemEnableExtendProperty
        {
            // ItemEnableExtendProperty reads the item's switch, whereas ItemExtProp and
            // ItemExtPropName are stored on the line. Turning the switch off does not clear those
            // stored values.
            get { return this.GetProperty(ItemEnableExtendPropertyProperty); }
        }

        /// <summary>
        /// 物料负责人
        /// </summary>
        [Label("物料负责人")]
        public readonly static Property<string> ItemManagerNameProperty= P<BaseAsnDeliveryDetail>.RegisterView<string>(e => e.ItemManagerName, p => p.Item.ItemManager.Name);
        /// <summary>
        /// 物料负责人
        /// </summary>
        public string ItemManagerName
        {
            // ItemManagerName goes two hops, through Item and then ItemManager.
            get { return GetProperty(ItemManagerNameProperty); }
        }

        /// <summary>
        /// 采购单号
        /// </summary>
        [Label("采购单号")]
        public readonly static Property<string> PoNoProperty= P<BaseAsnDeliveryDetail>.RegisterView<string>(e => e.PoNo, e => e.PurchaseOrderDetail.PurchaseOrder.No);
        /// <summary>
        /// 采购单号
        /// </summary>
        public string PoNo
        {
            // PoNo goes through two references, PurchaseOrderDetail and then PurchaseOrder. It can
            // differ from the stored OrderNo text.
            get { return GetProperty(PoNoProperty); }
        }

        /// <summary>
        /// 采购明细行号
        /// </summary>
        [Label("采购明细行号")]
        public readonly static Property<string> PoDtlLineNoProperty = P<BaseAsnDeliveryDetail>.RegisterView<string>(e => e.PoDtlLineNo, p=>p.PurchaseOrderDetail.LineNo);
        /// <summary>
        /// 采购明细行号
        /// </summary>
        public string PoDtlLineNo
        {
            // PoDtlLineNo is read from the linked order line, whereas OrderLineNo and LineNo are
            // stored on this line.
            get { return GetProperty(PoDtlLineNoProperty); }
        }

        /// <summary>
        /// 未建单未收数
        /// </summary>
        [Label("未建单未收数")]
        public readonly static Property<decimal> UnDeliveredQtyProperty = P<BaseAsnDeliveryDetail>.RegisterView<decimal>(e => e.UnDeliveredQty, e => e.PurchaseOrderDetail.UnDeliveredQty);
        /// <summary>
        /// 未建单未收数
        /// </summary>
        public decimal UnDeliveredQty
        {
            // UnDeliveredQty mirrors the order line's own field. No delivery quantity on this line
            // feeds into it here.
            get { return GetProperty(UnDeliveredQtyProperty); }
        }

        /// <summary>
        /// 未收数量
        /// </summary>
        [Label("未收数量")]
        public readonly static Property<decimal> NotReceiveQtyProperty= P<BaseAsnDeliveryDetail>.RegisterView<decimal>(e => e.NotReceiveQty, p=>p.PurchaseOrderDetail.NotReceiveQty);
        /// <summary>
        /// 未收数量
        /// </summary>
        public decimal NotReceiveQty
        {
            // NotReceiveQty is read straight from the order line; ReceiveQty on this line is not
            // subtracted from it in this class.
            get { return GetProperty(NotReceiveQtyProperty); }
        }

        /// <summary>
        /// 未收数量采
        /// </summary>
        [Label("未收数量采")]
        public readonly static Property<decimal> PurchaseNotReceiveQtyProperty= P<BaseAsnDeliveryDetail>.RegisterView<decimal>(e => e.PurchaseNotReceiveQty, p=>p.PurchaseOrderDetail.PurchaseNotReceiveQty);
        /// <summary>
        /// 未收数量采
        /// </summary>
        public decimal PurchaseNotReceiveQty
        {
            // PurchaseNotReceiveQty is a second figure from the order line, read through a
            // separate path from NotReceiveQty.
            get { return GetProperty(PurchaseNotReceiveQtyProperty); }
        }

        /// <summary>
        /// 采购数量
        /// </summary>
        [Label("采购数量")]
        public readonly static Property<decimal> PurchaseProperty= P<BaseAsnDeliveryDetail>.RegisterView<decimal>(e => e.Quantity, p=>p.PurchaseOrderDetail.Quantity);
        /// <summary>
        /// 采购数量
        /// </summary>
        public decimal Quantity
        {
            // The key for Quantity is named PurchaseProperty, not QuantityProperty. Any code that
            // looks up the key for this value must use that name.
            get { return GetProperty(PurchaseProperty); }
        }

        /// <summary>
        /// 采购数量采
        /// </summary>
        [Label("采购数量采")]
        public readonly static Property<decimal> PurchaseQtyProperty= P<BaseAsnDeliveryDetail>.RegisterView<decimal>(e => e.PurchaseQty, p=>p.PurchaseOrderDetail.PurchaseQty);
        /// <summary>
        /// 采购数量采
        /// </summary>
        public decimal PurchaseQty
        {
            // PurchaseQty is read from the order line under its own key, separate from Quantity.
            get { return GetProperty(PurchaseQtyProperty); }
        }

        /// <summary>
        /// 交货日期
        /// </summary>
        [Label("交货日期")]
        public readonly static Property<DateTime> DeliveryDateProperty= P<BaseAsnDeliveryDetail>.RegisterView<DateTime>(e => e.DeliveryDate, p=>p.PurchaseOrderDetail.DeliveryDate);
        /// <summary>
        /// 交货日期
        /// </summary>
        public DateTime DeliveryDate
        {
            // DeliveryDate is a non-nullable DateTime read through a reference whose id is
            // nullable. Code reading it on a line without an order line should check
            // PurchaseOrderDetailId first.
            get { return GetProperty(DeliveryDateProperty); }
        }

        /// <summary>
        /// 采购单价
        /// </summary>
        [Label("采购单价")]
        public readonly static Property<decimal> UnitPriceProperty= P<BaseAsnDeliveryDetail>.RegisterView<decimal>(e => e.UnitPrice, p=>p.PurchaseOrderDetail.UnitPrice);
        /// <summary>
        /// 采购单价
        /// </summary>
        public decimal UnitPrice
        {
            // UnitPrice is read from the linked order line. No amount is computed from it together
            // with any quantity in this class.
            get { return GetProperty(UnitPriceProperty); }
        }

        /// <summary>
        /// 属性名
        /// </summary>
        [Label("属性名")]
        public readonly static Property<double?> PoIdProperty= P<BaseAsnDeliveryDetail>.RegisterView<double?>(e => e.PoId, p=>p.PurchaseOrderDetail.PurchaseOrderId);
        /// <summary>
        /// 属性名
        /// </summary>
        public double? PoId
        {
            // PoId reads PurchaseOrderDetail.PurchaseOrderId as a double? and needs one hop fewer
            // than PoNo, which passes through the PurchaseOrder entity.
            get { return GetProperty(PoIdProperty); }
        }

        /// <summary>
        /// 采购单位
        /// </summary>
        [Label("采购单位")]
        public readonly static Property<string> PurchaseUnitProperty= P<BaseAsnDeliveryDetail>.RegisterView<string>(e => e.PurchaseUnit, p=>p.PurchaseOrderDetail.PurchaseUnit);
        /// <summary>
        /// 采购单位
        /// </summary>
        public string PurchaseUnit
        {
            // PurchaseUnit is read from the linked order line, separate from ItemUnitName, which
            // comes from the item.
            get { return GetProperty(PurchaseUnitProperty); }
        }


        /// <summary>
        /// 包装规则编码
        /// </summary>
        [Label("包装规则编码")]
        public readonly static Property<string> ItemPackageRuleCodeProperty= P<BaseAsnDeliveryDetail>.RegisterView<string>(e => e.ItemPackageRuleCode, p=>p.ItemPackageRule.Code);
        /// <summary>
        /// 包装规则编码
        /// </summary>
        public string ItemPackageRuleCode
        {
            // ItemPackageRuleCode follows the ItemPackageRule reference set through
            // ItemPackageRuleId.
            get { return GetProperty(ItemPackageRuleCodeProperty); }
        }

        /// <summary>
        /// 包装规则名称
        /// </summary>
        [Label("包装规则名称")]
        public readonly static Property<string> ItemPackRuleNameProperty= P<BaseAsnDeliveryDetail>.RegisterView<string>(e => e.ItemPackRuleName, p=>p.ItemPackageRule.Name);
        /// <summary>
        /// 包装规则名称
        /// </summary>
        public string ItemPackRuleName
        {
            // ItemPackRuleName uses a shorter CLR name than its code counterpart
            // ItemPackageRuleCode but reads the same reference.
            get { return GetProperty(ItemPackRuleNameProperty); }
        }

        /// <summary>
        /// 包装单位编码
        /// </summary>
        [Label("包装单位编码")]
        public readonly static Property<string> PackageUnitCodeProperty= P<BaseAsnDeliveryDetail>.RegisterView<string>(e => e.PackageUnitCode, p=>p.ItemPackageRuleDetail.PackageUnit.Code);
        /// <summary>
        /// 包装单位编码
        /// </summary>
        public string PackageUnitCode
        {
            // PackageUnitCode goes two hops, through ItemPackageRuleDetail and then PackageUnit,
            // and it does not depend on ItemPackageRule.
            get { return GetProperty(PackageUnitCodeProperty); }
        }

        /// <summary>
        /// 包装单位名称
        /// </summary>
        [Label("包装单位名称")]
        public readonly static Property<string> PackageUnitNameProperty= P<BaseAsnDeliveryDetail>.RegisterView<string>(e => e.PackageUnitName, p=>p.ItemPackageRuleDetail.PackageUnit.Name);
        /// <summary>
        /// 包装单位名称
        /// </summary>
        public string PackageUnitName
        {
            // PackageUnitName uses the same two-hop path as PackageUnitCode, so both always come
            // from the same package unit.
            get { return GetProperty(PackageUnitNameProperty); }
        }

        /// <summary>
        /// 寄售类型
        /// </summary>
        [Label("寄售类型")]
        public readonly static Property<PsType> PsTypeProperty= P<BaseAsnDeliveryDetail>.RegisterView<PsType>(e => e.PsType, p=>p.PurchaseOrderDetail.PsType);
        /// <summary>
        /// 寄售类型
        /// </summary>
        public PsType PsType
        {
            // PsType is taken from the order line, so a line without PurchaseOrderDetail has no
            // value to read along this path.
            get { return GetProperty(PsTypeProperty); }
        }

        /// <summary>
        /// 调入ERP子库编码
        /// </summary>
        [Label("调入ERP子库编码")]
        public readonly static Property<string> ToErpWarehouseCodeProperty = P<BaseAsnDeliveryDetail>.RegisterView<string>(e => e.ToErpWarehouseCode, p => p.ToErpWarehouse.Code);
        /// <summary>
        /// 调入ERP子库编码
        /// </summary>
        public string ToErpWarehouseCode
        {
            // ToErpWarehouseCode reads the code of the destination warehouse linked through
            // ToErpWarehouseId.
            get { return this.GetProperty(ToErpWarehouseCodeProperty); }
        }

        /// <summary>
        /// 调出ERP子库
        /// </summary>
        [Label("调出ERP子库")]
        public readonly static Property<string> SourceErpWarehouseCodeProperty = P<BaseAsnDeliveryDetail>.RegisterView<string>(e => e.SourceErpWarehouseCode, p => p.SourceErpWarehouse.Code);
        /// <summary>
        /// 调出ERP子库
        /// </summary>
        public string SourceErpWarehouseCode
        {
            // SourceErpWarehouseCode follows the source-warehouse link, which is independent of
            // the destination link read just above.
            get { return this.GetProperty(SourceErpWarehouseCodeProperty); }
        }


        /// <summary>
        /// 委外订单号
        /// </summary>
        [Label("委外订单号")]
        public readonly static Property<string> BillFullNoProperty = P<BaseAsnDeliveryDetail>.RegisterView<string>(e => e.BillFullNo, p => p.OutSourceReturnBill.BillFullNo);
        /// <summary>
        /// 委外订单号
        /// </summary>
        public string BillFullNo
        {
            // BillFullNo is one hop from OutSourceReturnBill.
            get { return this.GetProperty(BillFullNoProperty); }
        }

        /// <summary>
        /// 源采购订单
        /// </summary>
        [Label("源采购订单")]
        public readonly static Property<string> PoFullNoProperty = P<BaseAsnDeliveryDetail>.RegisterView<string>(e => e.PoFullNo, p => p.OutSourceReturnBill.OutSourceItemBill.PoFullNo);
        /// <summary>
        /// 源采购订单
        /// </summary>
        public string PoFullNo
        {
            // PoFullNo reaches OutSourceItemBill directly from the return bill. The Out* views
            // below reach it through OutSourceItemBillDtl instead, so the two routes can in
            // principle lead to different bills.
            get { return this.GetProperty(PoFullNoProperty); }
        }

        /// <summary>
        /// 委外产品编码
        /// </summary>
        [Label("委外产品编码")]
        public readonly static Property<string> OutItemCodeProperty = P<BaseAsnDeliveryDetail>.RegisterView<string>(e => e.OutItemCode, p => p.OutSourceReturnBill.OutSourceItemBillDtl.OutSourceItemBill.Item.Code);
        /// <summary>
        /// 委外产品编码
        /// </summary>
        public string OutItemCode
        {
            // OutItemCode walks four references: OutSourceReturnBill, OutSourceItemBillDtl,
            // OutSourceItemBill and Item. A missing link at any hop leaves nothing to read.
            get { return this.GetProperty(OutItemCodeProperty); }
        }

        /// <summary>
        /// 委外产品名称
        /// </summary>
        [Label("委外产品名称")]
        public readonly static Property<string> OutItemNameProperty = P<BaseAsnDeliveryDetail>.RegisterView<string>(e => e.OutItemName, p => p.OutSourceReturnBill.OutSourceItemBillDtl.OutSourceItemBill.Item.Name);
        /// <summary>
        /// 委外产品名称
        /// </summary>
        public string OutItemName
        {
            // OutItemName uses the same four-hop path as OutItemCode, so both always describe the
            // same product.
            get { return this.GetProperty(OutItemNameProperty); }
        }

        /// <summary>
        /// 委外产品规格型号
        /// </summary>
        [Label("委外产品规格型号")]
        public readonly static Property<string> OutSpecificationModelProperty = P<BaseAsnDeliveryDetail>.RegisterView<string>(e => e.OutSpecificationModel, p => p.OutSourceReturnBill.OutSourceItemBillDtl.OutSourceItemBill.Item.SpecificationModel);
        /// <summary>
        /// 委外产品规格型号
        /// </summary>
        public string OutSpecificationModel
        {
            // OutSpecificationModel follows the same path as the two views above, ending at
            // Item.SpecificationModel.
            get { return this.GetProperty(OutSpecificationModelProperty); }
        }

        /// <summary>
        /// 委外用料清单BOMId
        /// </summary>
        [Label("委外用料清单BOMId")]
        public readonly static Property<double> OutSourceItemBillDtlIdProperty = P<BaseAsnDeliveryDetail>.RegisterView<double>(e => e.OutSourceItemBillDtlId, p => p.OutSourceReturnBill.OutSourceItemBillDtlId);
        /// <summary>
        /// 委外用料清单BOMId
        /// </summary>
        public double OutSourceItemBillDtlId
        {
            // OutSourceItemBillDtlId reads the detail id stored on the return bill as a
            // non-nullable double. This gives the id without the extra hop through
            // OutSourceItemBillDtl that the views above take.
            get { return this.GetProperty(OutSourceItemBillDtlIdProperty); }
        }

    }
}
