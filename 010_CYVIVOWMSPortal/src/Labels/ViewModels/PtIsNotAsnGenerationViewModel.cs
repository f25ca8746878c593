/*
 * Holds the state of a label-printing screen that generates labels without an ASN, as registered
 * managed properties. The input side covers the chosen item, quantity, supplier, customer, gift
 * flag, purchase order ids and twelve lot attributes. A second group, prefixed "Out", carries an
 * item, package rule detail, number rule, print template and box counts. Each getter and setter
 * goes through the base accessors (GetProperty/SetProperty, GetRefId/SetRefEntity) instead of a
 * field, and reference properties come in id/entity pairs bound at registration. The constructor
 * is the only code that runs, and it fixes the lot-attribute input modes before anything reads
 * them.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Packages;
using CYVIVO.WMS.Common;
using CYVIVO.Items;
using CYVIVO.WMS.Shipment.Interfaces;
using CYVIVO.CSM.Suppliers;
using CYVIVO.CSM.Customers;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Prints;
using CYVIVO.Core.Enums;

namespace CYVIVO.WMS.Portal.Labels.ViewModels
{
    ///<summary>标签打印(门户)无ASN生成</summary>
    [Serializable, RootEntity, Label("标签打印(门户)无ASN生成")]
    public class PtIsNotAsnGenerationViewModel : PrintLabelViewModelBase
    {

        ///<summary>构造函数</summary>
        public PtIsNotAsnGenerationViewModel()
        {
            // The twelve input-mode properties are nullable, so without these assignments each
            // would start as null. Setting them all to InputType.None gives every lot attribute a
            // defined mode from construction. Going by matching labels, the first four pair with
            // LotAtt01 to LotAtt04 (production date, expiry date, receipt date, production batch),
            // and IsBatchArr05 to IsBatchArr12 follow the LotAtt05 to LotAtt12 numbering.
            IsProductDate = InputType.None;
            IsInvalidDate = InputType.None;
            IsCollectTime = InputType.None;
            IsProductBatch = InputType.None;
            IsBatchArr05 = InputType.None;
            IsBatchArr06 = InputType.None;
            IsBatchArr07 = InputType.None;
            IsBatchArr08 = InputType.None;
            IsBatchArr09 = InputType.None;
            IsBatchArr10 = InputType.None;
            IsBatchArr11 = InputType.None;
            IsBatchArr12 = InputType.None;
        }


        ///<summary>物料编码</summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<PtIsNotAsnGenerationViewModel>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>
        /// ItemId and Item are two faces of one reference, because ItemProperty is registered
        /// against ItemIdProperty: the id is the stored key and Item is the entity it points at.
        /// The getter casts the stored id straight to a non-nullable double. CustomerId below uses
        /// the nullable accessors instead.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        ///<summary>物料编码</summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<PtIsNotAsnGenerationViewModel>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// Reads and writes go through ItemProperty, which is tied to ItemIdProperty at
        /// registration, so setting the entity here and setting ItemId above act on the same
        /// reference.
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity<Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        ///<summary>启用扩展属性</summary>
        [Label("启用扩展属性")]
        public static readonly Property<bool> EnableExtProProperty = P<PtIsNotAsnGenerationViewModel>.RegisterView(e => e.EnableExtPro, p => p.Item.EnableExtendProperty);
        /// <summary>
        /// Registered with RegisterView on the path Item.EnableExtendProperty, so the value is
        /// derived from the referenced item and there is no setter. The way to change it is to
        /// change Item or ItemId.
        /// </summary>
        public bool EnableExtPro
        {
            get { return GetProperty(EnableExtProProperty); }
        }

        ///<summary>物料数量(主)</summary>
        [Label("物料数量(主)")]
        public static readonly Property<decimal> ItemQtyProperty = P<PtIsNotAsnGenerationViewModel>.Register(e => e.ItemQty);
        /// <summary>
        /// Main-unit quantity on the input side. OutItemQty further down is a separate property
        /// with its own value, and this class never copies one into the other.
        /// </summary>
        public decimal ItemQty
        {
            get { return GetProperty(ItemQtyProperty); }
            set { SetProperty(ItemQtyProperty, value); }
        }

        ///<summary>提示信息</summary>
        [Label("提示信息")]
        public static readonly Property<string> TipMessageProperty = P<PtIsNotAsnGenerationViewModel>.Register(e => e.TipMessage);
        /// <summary>
        /// Shares the label 提示信息 with OutTipMsg, but the two are registered separately and hold
        /// independent strings.
        /// </summary>
        public string TipMessage
        {
            get { return GetProperty(TipMessageProperty); }
            set { SetProperty(TipMessageProperty, value); }
        }


        ///<summary>ASN单号</summary>
        [Label("ASN单号")]
        public static readonly Property<string> AsnNoProperty = P<PtIsNotAsnGenerationViewModel>.Register(e => e.AsnNo);
        public string AsnNo
        {
            get { return GetProperty(AsnNoProperty); }
            set { SetProperty(AsnNoProperty, value); }
        }


        ///<summary>物料是否只读</summary>
        [Label("物料是否只读")]
        public static readonly Property<bool> ItemIsReadOnlyProperty = P<PtIsNotAsnGenerationViewModel>.Register(e => e.ItemIsReadOnly);
        /// <summary>
        /// Plain stored flag that changes only when assigned; this class never derives it from
        /// Item.
        /// </summary>
        public bool ItemIsReadOnly
        {
            get { return GetProperty(ItemIsReadOnlyProperty); }
            set { SetProperty(ItemIsReadOnlyProperty, value); }
        }

        ///<summary>物料扩展属性</summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<PtIsNotAsnGenerationViewModel>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// Carries its own label, while ItemExtProp below has none. Both are independent strings,
        /// and this class ties neither of them to EnableExtPro.
        /// </summary>
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// Registered without a Label attribute, unlike its neighbours.
        /// </summary>
        public static readonly Property<string> ItemExtPropProperty = P<PtIsNotAsnGenerationViewModel>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        ///<summary>供应商</summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<PtIsNotAsnGenerationViewModel>.RegisterRefId<double>(e => e.SupplierId);
        /// <summary>
        /// Follows the same id/entity pattern as ItemId: SupplierProperty is bound to
        /// SupplierIdProperty, and the getter casts to a non-nullable double.
        /// </summary>
        public double SupplierId
        {
            get { return (double)GetRefId(SupplierIdProperty); }
            set { SetRefId(SupplierIdProperty, value); }
        }

        ///<summary>供应商</summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<PtIsNotAsnGenerationViewModel>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        public Supplier Supplier
        {
            get { return GetRefEntity<Supplier>(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }

        ///<summary>客户</summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<PtIsNotAsnGenerationViewModel>.RegisterRefId<double>(e => e.CustomerId);
        /// <summary>
        /// The id property is registered with RegisterRefId&lt;double&gt; like the others, but this
        /// accessor uses GetRefNullableId and SetRefNullableId. A customer can therefore be absent,
        /// and the value then reads as null instead of a number.
        /// </summary>
        public double? CustomerId
        {
            get { return (double?)GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }

        ///<summary>客户</summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<PtIsNotAsnGenerationViewModel>.RegisterRef(e => e.Customer, CustomerIdProperty);
        /// <summary>
        /// Bound to CustomerIdProperty, so it reflects whatever the nullable CustomerId holds.
        /// </summary>
        public Customer Customer
        {
            get { return GetRefEntity<Customer>(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        ///<summary>是否赠品</summary>
        [Label("是否赠品")]
        public static readonly Property<bool> IsGiftProperty = P<PtIsNotAsnGenerationViewModel>.Register(e => e.IsGift);
        public bool IsGift
        {
            get { return GetProperty(IsGiftProperty); }
            set { SetProperty(IsGiftProperty, value); }
        }

        ///<summary>采购订单Id</summary>
        [Label("采购订单Id")]
        public static readonly Property<double?> PurchaseOrderIdProperty = P<PtIsNotAsnGenerationViewModel>.Register(e => e.PurchaseOrderId);
        /// <summary>
        /// Stored as a plain nullable double, not as an id/entity pair, so no purchase order entity
        /// is reached through this view model. PurchaseOrderDetailId below is stored the same way.
        /// </summary>
        public double? PurchaseOrderId
        {
            get { return GetProperty(PurchaseOrderIdProperty); }
            set { SetProperty(PurchaseOrderIdProperty, value); }
        }

        ///<summary>采购订单明细Id</summary>
        [Label("采购订单明细Id")]
        public static readonly Property<double?> PurchaseOrderDetailIdProperty = P<PtIsNotAsnGenerationViewModel>.Register(e => e.PurchaseOrderDetailId);
        public double? PurchaseOrderDetailId
        {
            get { return GetProperty(PurchaseOrderDetailIdProperty); }
            set { SetProperty(PurchaseOrderDetailIdProperty, value); }
        }

        ///<summary>保质期</summary>
        [Label("保质期")]
        public static readonly Property<decimal?> ShelfLifeProperty = P<PtIsNotAsnGenerationViewModel>.Register(e => e.ShelfLife);
        /// <summary>
        /// Nullable decimal, so an unknown shelf life reads as null rather than zero.
        /// </summary>
        public decimal? ShelfLife
        {
            get { return GetProperty(ShelfLifeProperty); }
            set { SetProperty(ShelfLifeProperty, value); }
        }

        ///<summary>生产日期</summary>
        [Label("生产日期")]
        public static readonly Property<DateTime?> LotAtt01Property = P<PtIsNotAsnGenerationViewModel>.Register(e => e.LotAtt01);
        /// <summary>
        /// Each of the twelve lot attributes has a fixed type. LotAtt01 to LotAtt03 and LotAtt12
        /// are nullable dates, LotAtt05 is a nullable decimal, and LotAtt04 plus LotAtt06 to
        /// LotAtt11 are strings. A value of another type must be converted before it is assigned.
        /// </summary>
        public DateTime? LotAtt01
        {
            get { return GetProperty(LotAtt01Property); }
            set { SetProperty(LotAtt01Property, value); }
        }

        ///<summary>失效日期</summary>
        [Label("失效日期")]
        public static readonly Property<DateTime?> LotAtt02Property = P<PtIsNotAsnGenerationViewModel>.Register(e => e.LotAtt02);
        public DateTime? LotAtt02
        {
            get { return GetProperty(LotAtt02Property); }
            set { SetProperty(LotAtt02Property, value); }
        }

        ///<summary>收货日期</summary>
        [Label("收货日期")]
        public static readonly Property<DateTime?> LotAtt03Property = P<PtIsNotAsnGenerationViewModel>.Register(e => e.LotAtt03);
        public DateTime? LotAtt03
        {
            get { return GetProperty(LotAtt03Property); }
            set { SetProperty(LotAtt03Property, value); }
        }

        ///<summary>生产批次</summary>
        [Label("生产批次")]
        public static readonly Property<string> LotAtt04Property = P<PtIsNotAsnGenerationViewModel>.Register(e => e.LotAtt04);
        /// <summary>
        /// The only lot attribute among the first four held as text rather than a date.
        /// </summary>
        public string LotAtt04
        {
            get { return GetProperty(LotAtt04Property); }
            set { SetProperty(LotAtt04Property, value); }
        }

        ///<summary>批次属性05</summary>
        [Label("批次属性05")]
        public static readonly Property<decimal?> LotAtt05Property = P<PtIsNotAsnGenerationViewModel>.Register(e => e.LotAtt05);
        /// <summary>
        /// The only numeric lot attribute; null here means no value, which is distinct from zero.
        /// </summary>
        public decimal? LotAtt05
        {
            get { return GetProperty(LotAtt05Property); }
            set { SetProperty(LotAtt05Property, value); }
        }

        ///<summary>批次属性06</summary>
        [Label("批次属性06")]
        public static readonly Property<string> LotAtt06Property = P<PtIsNotAsnGenerationViewModel>.Register(e => e.LotAtt06);
        public string LotAtt06
        {
            get { return GetProperty(LotAtt06Property); }
            set { SetProperty(LotAtt06Property, value); }
        }

        ///<summary>批次属性07</summary>
        [Label("批次属性07"), MaxLength(80)]
        public static readonly Property<string> LotAtt07Property = P<PtIsNotAsnGenerationViewModel>.Register(e => e.LotAtt07);
        /// <summary>
        /// LotAtt07 to LotAtt10 carry MaxLength(80), while LotAtt06 and LotAtt11 have no length
        /// attribute.
        /// </summary>
        public string LotAtt07
        {
            get { return GetProperty(LotAtt07Property); }
            set { SetProperty(LotAtt07Property, value); }
        }

        ///<summary>批次属性08</summary>
        [Label("批次属性08"), MaxLength(80)]
        public static readonly Property<string> LotAtt08Property = P<PtIsNotAsnGenerationViewModel>.Register(e => e.LotAtt08);
        public string LotAtt08
        {
            get { return GetProperty(LotAtt08Property); }
            set { SetProperty(LotAtt08Property, value); }
        }

        ///<summary>批次属性09</summary>
        [Label("批次属性09"), MaxLength(80)]
        public static readonly Property<string> LotAtt09Property = P<PtIsNotAsnGenerationViewModel>.Register(e => e.LotAtt09);
        public string LotAtt09
        {
            get { return GetProperty(LotAtt09Property); }
            set { SetProperty(LotAtt09Property, value); }
        }

        ///<summary>批次属性10</summary>
        [Label("批次属性10"), MaxLength(80)]
        public static readonly Property<string> LotAtt10Property = P<PtIsNotAsnGenerationViewModel>.Register(e => e.LotAtt10);
        public string LotAtt10
        {
            get { return GetProperty(LotAtt10Property); }
            set { SetProperty(LotAtt10Property, value); }
        }

        ///<summary>批次属性11</summary>
        [Label("批次属性11")]
        public static readonly Property<string> LotAtt11Property = P<PtIsNotAsnGenerationViewModel>.Register(e => e.LotAtt11);
        public string LotAtt11
        {
            get { return GetProperty(LotAtt11Property); }
            set { SetProperty(LotAtt11Property, value); }
        }

        ///<summary>批次属性12</summary>
        [Label("批次属性12")]
        public static readonly Property<DateTime?> LotAtt12Property = P<PtIsNotAsnGenerationViewModel>.Register(e => e.LotAtt12);
        /// <summary>
        /// Last lot attribute, a nullable date like LotAtt01 to LotAtt03.
        /// </summary>
        public DateTime? LotAtt12
        {
            get { return GetProperty(LotAtt12Property); }
            set { SetProperty(LotAtt12Property, value); }
        }

        ///<summary>生产日期</summary>
        public static readonly Property<InputType?> IsProductDateProperty = P<PtIsNotAsnGenerationViewModel>.Register(e => e.IsProductDate);
        /// <summary>
        /// Input mode for LotAtt01. It starts as InputType.None from the constructor, though the
        /// nullable type still lets a caller set null afterwards.
        /// </summary>
        public InputType? IsProductDate
        {
            get { return GetProperty(IsProductDateProperty); }
            set { SetProperty(IsProductDateProperty, value); }
        }

        ///<summary>失效日期</summary>
        public static readonly Property<InputType?> IsInvalidDateProperty = P<PtIsNotAsnGenerationViewModel>.Register(e => e.IsInvalidDate);
        public InputType? IsInvalidDate
        {
            get { return GetProperty(IsInvalidDateProperty); }
            set { SetProperty(IsInvalidDateProperty, value); }
        }

        ///<summary>是否显示收货日期</summary>
        [Label("是否显示收货日期")]
        public static readonly Property<InputType?> IsCollectTimeProperty = P<PtIsNotAsnGenerationViewModel>.Register(e => e.IsCollectTime);
        /// <summary>
        /// Although the label speaks of showing the receipt date, this holds an InputType rather
        /// than a bool, so it expresses a mode rather than only visible or hidden.
        /// </summary>
        public InputType? IsCollectTime
        {
            get { return GetProperty(IsCollectTimeProperty); }
            set { SetProperty(IsCollectTimeProperty, value); }
        }

        /// <summary>
        /// Input mode for LotAtt04, registered without a label.
        /// </summary>
        public static readonly Property<InputType?> IsProductBatchProperty = P<PtIsNotAsnGenerationViewModel>.Register(e => e.IsProductBatch);
        public InputType? IsProductBatch
        {
            get { return GetProperty(IsProductBatchProperty); }
            set { SetProperty(IsProductBatchProperty, value); }
        }

        /// <summary>
        /// IsBatchArr05 through IsBatchArr12 have no Label attributes, and each starts as
        /// InputType.None from the constructor.
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr05Property = P<PtIsNotAsnGenerationViewModel>.Register(e => e.IsBatchArr05);
        public InputType? IsBatchArr05
        {
            get { return GetProperty(IsBatchArr05Property); }
            set { SetProperty(IsBatchArr05Property, value); }
        }

        public static readonly Property<InputType?> IsBatchArr06Property = P<PtIsNotAsnGenerationViewModel>.Register(e => e.IsBatchArr06);
        public InputType? IsBatchArr06
        {
            get { return GetProperty(IsBatchArr06Property); }
            set { SetProperty(IsBatchArr06Property, value); }
        }

        public static readonly Property<InputType?> IsBatchArr07Property = P<PtIsNotAsnGenerationViewModel>.Register(e => e.IsBatchArr07);
        public InputType? IsBatchArr07
        {
            get { return GetProperty(IsBatchArr07Property); }
            set { SetProperty(IsBatchArr07Property, value); }
        }

        public static readonly Property<InputType?> IsBatchArr08Property = P<PtIsNotAsnGenerationViewModel>.Register(e => e.IsBatchArr08);
        public InputType? IsBatchArr08
        {
            get { return GetProperty(IsBatchArr08Property); }
            set { SetProperty(IsBatchArr08Property, value); }
        }

        public static readonly Property<InputType?> IsBatchArr09Property = P<PtIsNotAsnGenerationViewModel>.Register(e => e.IsBatchArr09);
        public InputType? IsBatchArr09
        {
            get { return GetProperty(IsBatchArr09Property); }
            set { SetProperty(IsBatchArr09Property, value); }
        }

        public static readonly Property<InputType?> IsBatchArr10Property = P<PtIsNotAsnGenerationViewModel>.Register(e => e.IsBatchArr10);
        public InputType? IsBatchArr10
        {
            get { return GetProperty(IsBatchArr10Property); }
            set { SetProperty(IsBatchArr10Property, value); }
        }

        public static readonly Property<InputType?> IsBatchArr11Property = P<PtIsNotAsnGenerationViewModel>.Register(e => e.IsBatchArr11);
        public InputType? IsBatchArr11
        {
            get { return GetProperty(IsBatchArr11Property); }
            set { SetProperty(IsBatchArr11Property, value); }
        }

        public static readonly Property<InputType?> IsBatchArr12Property = P<PtIsNotAsnGenerationViewModel>.Register(e => e.IsBatchArr12);
        public InputType? IsBatchArr12
        {
            get { return GetProperty(IsBatchArr12Property); }
            set { SetProperty(IsBatchArr12Property, value); }
        }

        ///<summary>行号</summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<PtIsNotAsnGenerationViewModel>.Register(e => e.LineNo);
        /// <summary>
        /// Kept as a string rather than a number.
        /// </summary>
        public string LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        ///<summary>提示信息</summary>
        [Label("提示信息")]
        public static readonly Property<string> OutTipMsgProperty = P<PtIsNotAsnGenerationViewModel>.Register(e => e.OutTipMsg);
        /// <summary>
        /// Output-side message, held separately from TipMessage.
        /// </summary>
        public string OutTipMsg
        {
            get { return GetProperty(OutTipMsgProperty); }
            set { SetProperty(OutTipMsgProperty, value); }
        }

        ///<summary>物料编码</summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty OutItemIdProperty = P<PtIsNotAsnGenerationViewModel>.RegisterRefId<double>(e => e.OutItemId);
        /// <summary>
        /// Output-side item reference, kept apart from ItemId so the two can hold different items.
        /// OutItemProperty below is bound to this id and uses the same non-nullable cast.
        /// </summary>
        public double OutItemId
        {
            get { return (double)GetRefId(OutItemIdProperty); }
            set { SetRefId(OutItemIdProperty, value); }
        }

        ///<summary>物料编码</summary>
        public static readonly RefEntityProperty<Item> OutItemProperty = P<PtIsNotAsnGenerationViewModel>.RegisterRef(e => e.OutItem, OutItemIdProperty);
        public Item OutItem
        {
            get { return GetRefEntity<Item>(OutItemProperty); }
            set { SetRefEntity(OutItemProperty, value); }
        }

        ///<summary>物料编码</summary>
        [Label("物料编码")]
        public static readonly Property<string> OutItemCodeProperty = P<PtIsNotAsnGenerationViewModel>.Register(e => e.OutItemCode);
        /// <summary>
        /// Plain string stored independently of OutItem; this class does nothing to keep it in step
        /// with OutItem's code.
        /// </summary>
        public string OutItemCode
        {
            get { return GetProperty(OutItemCodeProperty); }
            set { SetProperty(OutItemCodeProperty, value); }
        }

        ///<summary>物料数量</summary>
        [Label("物料数量")]
        public static readonly Property<decimal> OutItemQtyProperty = P<PtIsNotAsnGenerationViewModel>.Register(e => e.OutItemQty);
        /// <summary>
        /// Output-side quantity, independent of ItemQty and of BoxQty.
        /// </summary>
        public decimal OutItemQty
        {
            get { return GetProperty(OutItemQtyProperty); }
            set { SetProperty(OutItemQtyProperty, value); }
        }

        ///<summary>包装规则明细Id</summary>
        [Label("包装规则明细Id")]
        public static readonly IRefIdProperty OutItemPackageRuleDetailIdProperty = P<PtIsNotAsnGenerationViewModel>.RegisterRefId<double>(e => e.OutItemPackageRuleDetailId);
        /// <summary>
        /// Package rule detail reference with the same non-nullable id pattern.
        /// OutItemPackageRuleDetailProperty below is bound to it.
        /// </summary>
        public double OutItemPackageRuleDetailId
        {
            get { return (double)GetRefId(OutItemPackageRuleDetailIdProperty); }
            set { SetRefId(OutItemPackageRuleDetailIdProperty, value); }
        }

        ///<summary>包装规则明细Id</summary>
        public static readonly RefEntityProperty<ItemPackageRuleDetail> OutItemPackageRuleDetailProperty = P<PtIsNotAsnGenerationViewModel>.RegisterRef(e => e.OutItemPackageRuleDetail, OutItemPackageRuleDetailIdProperty);
        /// <summary>
        /// Bound to OutItemPackageRuleDetailIdProperty, so it resolves whatever id is stored there.
        /// </summary>
        public ItemPackageRuleDetail OutItemPackageRuleDetail
        {
            get { return GetRefEntity<ItemPackageRuleDetail>(OutItemPackageRuleDetailProperty); }
            set { SetRefEntity(OutItemPackageRuleDetailProperty, value); }
        }

        ///<summary>手工生成</summary>
        [Label("手工生成")]
        public static readonly Property<bool> OutIsManualProperty = P<PtIsNotAsnGenerationViewModel>.Register(e => e.OutIsManual);
        /// <summary>
        /// Plain stored flag set only by assignment.
        /// </summary>
        public bool OutIsManual
        {
            get { return GetProperty(OutIsManualProperty); }
            set { SetProperty(OutIsManualProperty, value); }
        }

        ///<summary>装箱数量</summary>
        [Label("装箱数量")]
        public static readonly Property<decimal> BoxQtyProperty = P<PtIsNotAsnGenerationViewModel>.Register(e => e.BoxQty);
        /// <summary>
        /// A decimal, while GenerationBox below is an int. This class derives neither of them from
        /// the other or from OutItemQty.
        /// </summary>
        public decimal BoxQty
        {
            get { return GetProperty(BoxQtyProperty); }
            set { SetProperty(BoxQtyProperty, value); }
        }

        ///<summary>生成箱数</summary>
        [Label("生成箱数")]
        public static readonly Property<int> GenerationBoxProperty = P<PtIsNotAsnGenerationViewModel>.Register(e => e.GenerationBox);
        /// <summary>
        /// Whole-number count, so it cannot hold a fractional number of boxes.
        /// </summary>
        public int GenerationBox
        {
            get { return GetProperty(GenerationBoxProperty); }
            set { SetProperty(GenerationBoxProperty, value); }
        }

        ///<summary>包装规则明细是否序列</summary>
        [Label("包装规则明细是否序列")]
        public static readonly Property<bool> OutRuleDetailIsSequenceProperty = P<PtIsNotAsnGenerationViewModel>.Register(e => e.OutRuleDetailIsSequence);
        /// <summary>
        /// Stored separately from OutItemPackageRuleDetail; this class never reads it from that
        /// entity, so it changes only when assigned.
        /// </summary>
        public bool OutRuleDetailIsSequence
        {
            get { return GetProperty(OutRuleDetailIsSequenceProperty); }
            set { SetProperty(OutRuleDetailIsSequenceProperty, value); }
        }

        ///<summary>编码规则</summary>
        [Label("编码规则")]
        public static readonly IRefIdProperty OutNumberRuleIdProperty = P<PtIsNotAsnGenerationViewModel>.RegisterRefId<double>(e => e.OutNumberRuleId);
        /// <summary>
        /// Nullable like CustomerId, so the number rule may be left unset and read as null.
        /// </summary>
        public double? OutNumberRuleId
        {
            get { return (double?)GetRefNullableId(OutNumberRuleIdProperty); }
            set { SetRefNullableId(OutNumberRuleIdProperty, value); }
        }

        ///<summary>编码规则</summary>
        public static readonly RefEntityProperty<NumberRule> OutNumberRuleProperty = P<PtIsNotAsnGenerationViewModel>.RegisterRef(e => e.OutNumberRule, OutNumberRuleIdProperty);
        /// <summary>
        /// Bound to OutNumberRuleIdProperty.
        /// </summary>
        public NumberRule OutNumberRule
        {
            get { return GetRefEntity<NumberRule>(OutNumberRuleProperty); }
            set { SetRefEntity(OutNumberRuleProperty, value); }
        }

        ///<summary>打印模板</summary>
        [Label("打印模板")]
        public static readonly IRefIdProperty OutPrintTemplateIdProperty = P<PtIsNotAsnGenerationViewModel>.RegisterRefId<double>(e => e.OutPrintTemplateId);
        /// <summary>
        /// Nullable id, so a template may be left unset.
        /// </summary>
        public double? OutPrintTemplateId
        {
            get { return (double?)GetRefNullableId(OutPrintTemplateIdProperty); }
            set { SetRefNullableId(OutPrintTemplateIdProperty, value); }
        }

        ///<summary>打印模板</summary>
        public static readonly RefEntityProperty<PrintTemplate> OutPrintTemplateProperty = P<PtIsNotAsnGenerationViewModel>.RegisterRef(e => e.OutPrintTemplate, OutPrintTemplateIdProperty);
        /// <summary>
        /// Bound to OutPrintTemplateIdProperty; OutPrintTemplateName reads through this reference.
        /// </summary>
        public PrintTemplate OutPrintTemplate
        {
            get { return GetRefEntity<PrintTemplate>(OutPrintTemplateProperty); }
            set { SetRefEntity(OutPrintTemplateProperty, value); }
        }

        ///<summary>打印模板名称</summary>
        [Label("打印模板名称")]
        public static readonly Property<string> OutPrintTemplateNameProperty = P<PtIsNotAsnGenerationViewModel>.RegisterView(e => e.OutPrintTemplateName, p => p.OutPrintTemplate.FileName);
        /// <summary>
        /// View on OutPrintTemplate.FileName with no setter, so it follows the template reference
        /// and changes only when the template does.
        /// </summary>
        public string OutPrintTemplateName
        {
            get { return GetProperty(OutPrintTemplateNameProperty); }
        }

        ///<summary>初始数量</summary>
        [Label("初始数量")]
        public static readonly Property<decimal> InitQtyProperty = P<PtIsNotAsnGenerationViewModel>.Register(e => e.InitQty);
        /// <summary>
        /// Stored independently of ItemQty and OutItemQty; nothing here derives it from them.
        /// </summary>
        public decimal InitQty
        {
            get { return GetProperty(InitQtyProperty); }
            set { SetProperty(InitQtyProperty, value); }
        }

        ///<summary>订单类型</summary>
        [Label("订单类型")]
        public static readonly Property<OrderType?> OrderTypeProperty = P<PtIsNotAsnGenerationViewModel>.Register(e => e.OrderType);
        /// <summary>
        /// Nullable enum, so an unset order type reads as null. The property shares its name with
        /// its enum type.
        /// </summary>
        public OrderType? OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

    }
}
