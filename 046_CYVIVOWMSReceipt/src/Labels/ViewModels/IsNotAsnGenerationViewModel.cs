/*
 * Holds the state of a label-printing view model as a serializable root entity built on
 * PrintLabelViewModelBase. No value is kept in a field of its own. Each public static field
 * registers one property through P<IsNotAsnGenerationViewModel>, and the matching instance
 * accessor reads or writes it through the base class with GetProperty/SetProperty,
 * GetRefId/SetRefId or GetRefEntity/SetRefEntity. References come in pairs: a key registered with
 * RegisterRefId, and an entity property registered with RegisterRef against that key. EnableExtPro
 * and OutPrintTemplateName are read-only views computed from a referenced entity. The constructor
 * is the only code with logic, and it gives all twelve InputType? flags the same starting value.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Common.Prints;
using CYVIVO.Common.NumberRules;
using CYVIVO.Packages;
using CYVIVO.Core.Enums;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Receipt.Labels.ViewModels
{
    /// <summary>
    /// The class attributes apply to the whole view model, and its caption comes from
    /// LabelAttribute like every labelled member below.
    /// </summary>
    [Serializable]
    [RootEntity]
    [LabelAttribute("无ASN生成")]
    public class IsNotAsnGenerationViewModel : PrintLabelViewModelBase
    {
        /// <summary>
        /// Sets all twelve InputType? flags to InputType.双输入, so a fresh instance holds a value in
        /// each of them even though their type allows null. Later assignments override this per
        /// flag. A flag property added without a line here starts at whatever default its
        /// registration gives.
        /// </summary>
        public IsNotAsnGenerationViewModel() {
            this.IsProductDate = InputType.双输入;
            this.IsInvalidDate = InputType.双输入;
            this.IsCollectTime = InputType.双输入;

            // IsProductBatch and IsBatchArr05 to IsBatchArr12 get the same value as the three date
            // flags. Nothing in this class ties any flag to a LotAtt value.
            this.IsProductBatch = InputType.双输入;
            this.IsBatchArr05 = InputType.双输入;
            this.IsBatchArr06 = InputType.双输入;
            this.IsBatchArr07 = InputType.双输入;
            this.IsBatchArr08 = InputType.双输入;
            this.IsBatchArr09 = InputType.双输入;
            this.IsBatchArr10 = InputType.双输入;
            this.IsBatchArr11 = InputType.双输入;
            this.IsBatchArr12 = InputType.双输入;

        }

        #region 物料

        /// <summary>
        /// The caption is attached to the static registration field, as on every labelled member
        /// here, and not to the ItemId accessor.
        /// </summary>
        [LabelAttribute("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<IsNotAsnGenerationViewModel>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>
        /// Key side of the Item reference. It is a non-nullable double, unlike SupplierId or
        /// CustomerId, so it goes through GetRefId rather than GetRefNullableId.
        /// </summary>
        public double ItemId
        {
            get
            {
                // The explicit cast turns the value returned by GetRefId into the double this
                // property exposes, matching the double given to RegisterRefId.
                return (double)GetRefId(ItemIdProperty);
            }
            set
            {
                SetRefId(ItemIdProperty, value);
            }

        }

        /// <summary>
        /// Registered against ItemIdProperty, which makes Item the entity side of the same
        /// reference whose key is ItemId. GetRefEntity and SetRefEntity work through this pairing.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<IsNotAsnGenerationViewModel>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get
            {
                return GetRefEntity<Item>(ItemProperty);
            }
            set
            {
                SetRefEntity(ItemProperty, value);
            }
        }

        /// <summary>
        /// A plain stored flag. Nothing in this class reads it, and nothing here stops ItemId or
        /// Item from being set when it is true.
        /// </summary>
        [LabelAttribute("物料是否只读")]
        public static readonly Property<bool> ItemIsReadOnlyProperty = P<IsNotAsnGenerationViewModel>.Register(e => e.ItemIsReadOnly);
        public bool ItemIsReadOnly
        {
            get
            {
                return GetProperty(ItemIsReadOnlyProperty);
            }
            set
            {
                SetProperty(ItemIsReadOnlyProperty, value);
            }
        }




        #endregion



        #region 条码
        /// <summary>
        /// Stored as free text. This class neither checks nor generates the number, and nothing
        /// here relates it to the Item or Out-prefixed values.
        /// </summary>
        [LabelAttribute("ASN单号")]
        public static readonly Property<string> AsnNoProperty = P<IsNotAsnGenerationViewModel>.Register(e => e.AsnNo);
        public string AsnNo
        {
            get
            {
                return GetProperty(AsnNoProperty);
            }
            set
            {
                SetProperty(AsnNoProperty, value);
            }
        }

        #endregion

        #region 物料

        /// <summary>
        /// RegisterView derives this value from p.Item.EnableExtendProperty instead of storing it,
        /// so it follows whatever Item the reference holds. It tracks Item, not OutItem.
        /// </summary>
        [LabelAttribute("启用扩展属性")]
        public static readonly Property<bool> EnableExtProProperty = P<IsNotAsnGenerationViewModel>.RegisterView<bool>(e => e.EnableExtPro, p => p.Item.EnableExtendProperty);
        /// <summary>
        /// Only a getter exists because the value comes from the view registration. To change it,
        /// change the referenced Item.
        /// </summary>
        public bool EnableExtPro
        {
            get
            {
                return GetProperty(EnableExtProProperty);
            }
        }

        /// <summary>
        /// A non-nullable decimal, so an unentered quantity cannot be told apart from zero.
        /// ShelfLife and LotAtt05, by contrast, are decimal? and can hold no value.
        /// </summary>
        [LabelAttribute("物料数量")]
        public static readonly Property<decimal> ItemQtyProperty = P<IsNotAsnGenerationViewModel>.Register(e => e.ItemQty);
        public decimal ItemQty
        {
            get { return GetProperty(ItemQtyProperty); }
            set { SetProperty(ItemQtyProperty, value); }
        }

        #endregion


        #region 其他

        /// <summary>
        /// TipMessage and OutTipMsg carry the same caption, so the label text alone does not tell
        /// the two message slots apart. Code has to pick the property by name.
        /// </summary>
        [LabelAttribute("提示信息")]
        public static readonly Property<string> TipMessageProperty = P<IsNotAsnGenerationViewModel>.Register(e => e.TipMessage);
        public string TipMessage
        {
            get { return GetProperty(TipMessageProperty); }
            set { SetProperty(TipMessageProperty, value); }
        }

        /// <summary>
        /// ItemExtPropName has a caption while ItemExtProp below has none. Both are plain strings
        /// with no link to EnableExtPro or Item in this class.
        /// </summary>
        [LabelAttribute("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<IsNotAsnGenerationViewModel>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }
        public static readonly Property<string> ItemExtPropProperty = P<IsNotAsnGenerationViewModel>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }




        // 供应商
        [LabelAttribute("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<IsNotAsnGenerationViewModel>.RegisterRefId<double>(e => e.SupplierId);
        /// <summary>
        /// Nullable, so the view model can hold no supplier at all. The registration still uses
        /// RegisterRefId&lt;double&gt;; the nullability comes only from reading and writing through
        /// GetRefNullableId and SetRefNullableId.
        /// </summary>
        public double? SupplierId
        {
            get
            {
                // The cast to double? keeps null when no supplier key is held, which ItemId's
                // non-nullable cast has no way to return.
                return (double?)GetRefNullableId(SupplierIdProperty);
            }
            set
            {
                SetRefNullableId(SupplierIdProperty, value);
            }

        }

        /// <summary>
        /// Entity side of the supplier reference, paired with SupplierIdProperty the same way Item
        /// is paired with ItemIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<IsNotAsnGenerationViewModel>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        public Supplier Supplier
        {
            get
            {
                return GetRefEntity<Supplier>(SupplierProperty);
            }
            set
            {
                SetRefEntity(SupplierProperty, value);
            }
        }

        #endregion


        //客户
        [LabelAttribute("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<IsNotAsnGenerationViewModel>.RegisterRefId<double>(e => e.CustomerId);
        /// <summary>
        /// Follows the supplier pattern: a nullable key read through GetRefNullableId, with
        /// Customer registered against it below.
        /// </summary>
        public double? CustomerId
        {
            get
            {
                return (double?)GetRefNullableId(CustomerIdProperty);
            }
            set
            {
                SetRefNullableId(CustomerIdProperty, value);
            }

        }

        public static readonly RefEntityProperty<Customer> CustomerProperty = P<IsNotAsnGenerationViewModel>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public Customer Customer
        {
            get
            {
                return GetRefEntity<Customer>(CustomerProperty);
            }
            set
            {
                SetRefEntity(CustomerProperty, value);
            }
        }

        /// <summary>
        /// A plain stored bool with no effect on any other property in this class.
        /// </summary>
        [LabelAttribute("是否赠品")]
        public static readonly Property<bool> IsGiftProperty = P<IsNotAsnGenerationViewModel>.Register(e => e.IsGift);
        public bool IsGift
        {
            get { return GetProperty(IsGiftProperty); }
            set { SetProperty(IsGiftProperty, value); }
        }

        /// <summary>
        /// Unlike SupplierId, this is an ordinary Property&lt;double?&gt; and not a RegisterRefId
        /// key. It only stores the number, and no entity property resolves it.
        /// </summary>
        [LabelAttribute("采购订单Id")]
        public static readonly Property<double?> PurchaseOrderIdProperty = P<IsNotAsnGenerationViewModel>.Register(e => e.PurchaseOrderId);
        public double? PurchaseOrderId
        {
            get { return GetProperty(PurchaseOrderIdProperty); }
            set { SetProperty(PurchaseOrderIdProperty, value); }
        }

        /// <summary>
        /// Like PurchaseOrderId, a stored nullable number with no entity behind it. Nothing here
        /// checks that it belongs to that order id.
        /// </summary>
        [LabelAttribute("采购订单明细Id")]
        public static readonly Property<double?> PurchaseOrderDetailIdProperty = P<IsNotAsnGenerationViewModel>.Register(e => e.PurchaseOrderDetailId);
        public double? PurchaseOrderDetailId
        {
            get { return GetProperty(PurchaseOrderDetailIdProperty); }
            set { SetProperty(PurchaseOrderDetailIdProperty, value); }
        }

        /// <summary>
        /// decimal?, so an unset shelf life stays null rather than zero. This class does not use it
        /// to compute LotAtt02 from LotAtt01 or any other date.
        /// </summary>
        [LabelAttribute("保质期")]
        public static readonly Property<decimal?> ShelfLifeProperty = P<IsNotAsnGenerationViewModel>.Register(e => e.ShelfLife);
        public decimal? ShelfLife
        {
            get { return GetProperty(ShelfLifeProperty); }
            set { SetProperty(ShelfLifeProperty, value); }
        }

        /// <summary>
        /// LotAtt01 to LotAtt12 each have their own type: DateTime? for 01, 02, 03 and 12, decimal?
        /// for 05, and string for 04, 06 to 11.
        /// </summary>
        [LabelAttribute("生产日期")]
        public static readonly Property<DateTime?> LotAtt01Property = P<IsNotAsnGenerationViewModel>.Register(e => e.LotAtt01);
        public DateTime? LotAtt01
        {
            get { return GetProperty(LotAtt01Property); }
            set { SetProperty(LotAtt01Property, value); }
        }

        [LabelAttribute("失效日期")]
        public static readonly Property<DateTime?> LotAtt02Property = P<IsNotAsnGenerationViewModel>.Register(e => e.LotAtt02);
        public DateTime? LotAtt02
        {
            get { return GetProperty(LotAtt02Property); }
            set { SetProperty(LotAtt02Property, value); }
        }

        [LabelAttribute("收货日期")]
        public static readonly Property<DateTime?> LotAtt03Property = P<IsNotAsnGenerationViewModel>.Register(e => e.LotAtt03);
        public DateTime? LotAtt03
        {
            get { return GetProperty(LotAtt03Property); }
            set { SetProperty(LotAtt03Property, value); }
        }
        [LabelAttribute("生产批次")]
        public static readonly Property<string> LotAtt04Property = P<IsNotAsnGenerationViewModel>.Register(e => e.LotAtt04);
        public string LotAtt04
        {
            get { return GetProperty(LotAtt04Property); }
            set { SetProperty(LotAtt04Property, value); }
        }

        /// <summary>
        /// The only numeric batch attribute. Being decimal?, it can stay unset, which ItemQty
        /// cannot.
        /// </summary>
        [LabelAttribute("批次属性05")]
        public static readonly Property<decimal?> LotAtt05Property = P<IsNotAsnGenerationViewModel>.Register(e => e.LotAtt05);
        public decimal? LotAtt05
        {
            get { return GetProperty(LotAtt05Property); }
            set { SetProperty(LotAtt05Property, value); }
        }

        [LabelAttribute("批次属性06")]
        public static readonly Property<string> LotAtt06Property = P<IsNotAsnGenerationViewModel>.Register(e => e.LotAtt06);
        public string LotAtt06
        {
            get { return GetProperty(LotAtt06Property); }
            set { SetProperty(LotAtt06Property, value); }
        }

        /// <summary>
        /// MaxLength(80) appears on LotAtt07 through LotAtt10 only. The other string attributes,
        /// LotAtt04, LotAtt06 and LotAtt11, carry no such attribute here.
        /// </summary>
        [LabelAttribute("批次属性07")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt07Property = P<IsNotAsnGenerationViewModel>.Register(e => e.LotAtt07);
        public string LotAtt07
        {
            get { return GetProperty(LotAtt07Property); }
            set { SetProperty(LotAtt07Property, value); }
        }

        [LabelAttribute("批次属性08")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt08Property = P<IsNotAsnGenerationViewModel>.Register(e => e.LotAtt08);
        public string LotAtt08
        {
            get { return GetProperty(LotAtt08Property); }
            set { SetProperty(LotAtt08Property, value); }
        }

        [LabelAttribute("批次属性09")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt09Property = P<IsNotAsnGenerationViewModel>.Register(e => e.LotAtt09);
        public string LotAtt09
        {
            get { return GetProperty(LotAtt09Property); }
            set { SetProperty(LotAtt09Property, value); }
        }

        [LabelAttribute("批次属性10")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt10Property = P<IsNotAsnGenerationViewModel>.Register(e => e.LotAtt10);
        public string LotAtt10
        {
            get { return GetProperty(LotAtt10Property); }
            set { SetProperty(LotAtt10Property, value); }
        }

        [LabelAttribute("批次属性11")]
        public static readonly Property<string> LotAtt11Property = P<IsNotAsnGenerationViewModel>.Register(e => e.LotAtt11);
        public string LotAtt11
        {
            get { return GetProperty(LotAtt11Property); }
            set { SetProperty(LotAtt11Property, value); }
        }

        /// <summary>
        /// The last batch attribute is a date again, so code that walks LotAtt04 onward as strings
        /// has to treat 05 and 12 separately.
        /// </summary>
        [LabelAttribute("批次属性12")]
        public static readonly Property<DateTime?> LotAtt12Property = P<IsNotAsnGenerationViewModel>.Register(e => e.LotAtt12);
        public DateTime? LotAtt12
        {
            get { return GetProperty(LotAtt12Property); }
            set { SetProperty(LotAtt12Property, value); }
        }



        /// <summary>
        /// IsProductDate and IsInvalidDate carry no caption. Both start at InputType.双输入 from the
        /// constructor and can later be set to null.
        /// </summary>
        public static readonly Property<InputType?> IsProductDateProperty = P<IsNotAsnGenerationViewModel>.Register(e => e.IsProductDate);
        public InputType? IsProductDate
        {
            get
            {
                return GetProperty(IsProductDateProperty);
            }
            set
            {
                SetProperty(IsProductDateProperty, value);
            }
        }

        public static readonly Property<InputType?> IsInvalidDateProperty = P<IsNotAsnGenerationViewModel>.Register(e => e.IsInvalidDate);
        public InputType? IsInvalidDate
        {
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
        /// The only InputType? flag with a LabelAttribute. Like the others, it holds an InputType?
        /// rather than a bool.
        /// </summary>
        [LabelAttribute("是否显示收货日期")]
        public static readonly Property<InputType?> IsCollectTimeProperty = P<IsNotAsnGenerationViewModel>.Register(e => e.IsCollectTime);
        public InputType? IsCollectTime
        {
            get
            {
                return GetProperty(IsCollectTimeProperty);
            }
            set
            {
                SetProperty(IsCollectTimeProperty, value);
            }
        }

        // 批次属性

        public static readonly Property<InputType?> IsProductBatchProperty = P<IsNotAsnGenerationViewModel>.Register(e => e.IsProductBatch);
        /// <summary>
        /// IsProductBatch and the eight IsBatchArr flags after it are nullable, uncaptioned and
        /// identical in shape. They differ only in the key each registers under.
        /// </summary>
        public InputType? IsProductBatch
        {
            get
            {
                return GetProperty(IsProductBatchProperty);
            }
            set
            {
                SetProperty(IsProductBatchProperty, value);
            }
        }

        public static readonly Property<InputType?> IsBatchArr05Property = P<IsNotAsnGenerationViewModel>.Register(e => e.IsBatchArr05);
        public InputType? IsBatchArr05
        {
            get
            {
                return GetProperty(IsBatchArr05Property);
            }
            set
            {
                SetProperty(IsBatchArr05Property, value);
            }
        }

        public static readonly Property<InputType?> IsBatchArr06Property = P<IsNotAsnGenerationViewModel>.Register(e => e.IsBatchArr06);
        public InputType? IsBatchArr06
        {
            get
            {
                return GetProperty(IsBatchArr06Property);
            }
            set
            {
                SetProperty(IsBatchArr06Property, value);
            }
        }

        public static readonly Property<InputType?> IsBatchArr07Property = P<IsNotAsnGenerationViewModel>.Register(e => e.IsBatchArr07);
        public InputType? IsBatchArr07
        {
            get
            {
                return GetProperty(IsBatchArr07Property);
            }
            set
            {
                SetProperty(IsBatchArr07Property, value);
            }
        }

        public static readonly Property<InputType?> IsBatchArr08Property = P<IsNotAsnGenerationViewModel>.Register(e => e.IsBatchArr08);
        public InputType? IsBatchArr08
        {
            get
            {
                return GetProperty(IsBatchArr08Property);
            }
            set
            {
                SetProperty(IsBatchArr08Property, value);
            }
        }

        public static readonly Property<InputType?> IsBatchArr09Property = P<IsNotAsnGenerationViewModel>.Register(e => e.IsBatchArr09);
        public InputType? IsBatchArr09
        {
            get
            {
                return GetProperty(IsBatchArr09Property);
            }
            set
            {
                SetProperty(IsBatchArr09Property, value);
            }
        }

        public static readonly Property<InputType?> IsBatchArr10Property = P<IsNotAsnGenerationViewModel>.Register(e => e.IsBatchArr10);
        public InputType? IsBatchArr10
        {
            get
            {
                return GetProperty(IsBatchArr10Property);
            }
            set
            {
                SetProperty(IsBatchArr10Property, value);
            }
        }

        public static readonly Property<InputType?> IsBatchArr11Property = P<IsNotAsnGenerationViewModel>.Register(e => e.IsBatchArr11);
        public InputType? IsBatchArr11
        {
            get
            {
                return GetProperty(IsBatchArr11Property);
            }
            set
            {
                SetProperty(IsBatchArr11Property, value);
            }
        }

        public static readonly Property<InputType?> IsBatchArr12Property = P<IsNotAsnGenerationViewModel>.Register(e => e.IsBatchArr12);
        public InputType? IsBatchArr12
        {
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
        /// Stored as a string, so any ordering on it is by text: "10" sorts before "9" unless the
        /// values are padded to the same width.
        /// </summary>
        [LabelAttribute("行号")]
        public static readonly Property<string> LineNoProperty = P<IsNotAsnGenerationViewModel>.Register(e => e.LineNo);
        public string LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// Kept separately from TipMessage despite the shared caption. Writing one never changes
        /// the other in this class.
        /// </summary>
        [LabelAttribute("提示信息")]
        public static readonly Property<string> OutTipMsgProperty = P<IsNotAsnGenerationViewModel>.Register(e => e.OutTipMsg);
        public string OutTipMsg
        {
            get { return GetProperty(OutTipMsgProperty); }
            set { SetProperty(OutTipMsgProperty, value); }
        }


        #region 物料

        /// <summary>
        /// Starts a second item reference, OutItemId and OutItem, independent of ItemId and Item.
        /// Both keys share the same caption, and nothing here copies one into the other.
        /// </summary>
        [LabelAttribute("物料编码")]
        public static readonly IRefIdProperty OutItemIdProperty = P<IsNotAsnGenerationViewModel>.RegisterRefId<double>(e => e.OutItemId);
        /// <summary>
        /// Non-nullable like ItemId, so it is read through GetRefId with a cast to double.
        /// </summary>
        public double OutItemId
        {
            get
            {
                return (double)GetRefId(OutItemIdProperty);
            }
            set
            {
                SetRefId(OutItemIdProperty, value);
            }
        }

        public static readonly RefEntityProperty<Item> OutItemProperty = P<IsNotAsnGenerationViewModel>.RegisterRef(e => e.OutItem, OutItemIdProperty);
        public Item OutItem
        {
            get
            {
                return GetRefEntity<Item>(OutItemProperty);
            }
            set
            {
                SetRefEntity(OutItemProperty, value);
            }
        }

        /// <summary>
        /// A loose string beside the OutItem reference that reuses the key field's caption. This
        /// class does not keep it equal to anything on OutItem.
        /// </summary>
        [LabelAttribute("物料编码")]
        public static readonly Property<string> OutItemCodeProperty = P<IsNotAsnGenerationViewModel>.Register(e => e.OutItemCode);
        public string OutItemCode
        {
            get { return GetProperty(OutItemCodeProperty); }
            set { SetProperty(OutItemCodeProperty, value); }
        }

        /// <summary>
        /// Non-nullable decimal like ItemQty. The two quantities are separate slots and nothing
        /// here keeps them equal.
        /// </summary>
        [LabelAttribute("物料数量")]
        public static readonly Property<decimal> OutItemQtyProperty = P<IsNotAsnGenerationViewModel>.Register(e => e.OutItemQty);
        public decimal OutItemQty
        {
            get { return GetProperty(OutItemQtyProperty); }
            set { SetProperty(OutItemQtyProperty, value); }
        }

        #endregion

        #region 包装规则
        /// <summary>
        /// Non-nullable key of the package-rule detail reference, read with GetRefId and a cast to
        /// double like ItemId and OutItemId.
        /// </summary>
        [LabelAttribute("包装规则明细Id")]
        public static readonly IRefIdProperty OutItemPackageRuleDetailIdProperty = P<IsNotAsnGenerationViewModel>.RegisterRefId<double>(e => e.OutItemPackageRuleDetailId);
        public double OutItemPackageRuleDetailId
        {
            get
            {
                return (double)GetRefId(OutItemPackageRuleDetailIdProperty);
            }
            set
            {
                SetRefId(OutItemPackageRuleDetailIdProperty, value);
            }
        }

        /// <summary>
        /// Entity side of that reference, registered against OutItemPackageRuleDetailIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<ItemPackageRuleDetail> OutItemPackageRuleDetailProperty = P<IsNotAsnGenerationViewModel>.RegisterRef(e => e.OutItemPackageRuleDetail, OutItemPackageRuleDetailIdProperty);
        public ItemPackageRuleDetail OutItemPackageRuleDetail
        {
            get
            {
                return GetRefEntity<ItemPackageRuleDetail>(OutItemPackageRuleDetailProperty);
            }
            set
            {
                SetRefEntity(OutItemPackageRuleDetailProperty, value);
            }
        }

        /// <summary>
        /// A plain stored flag. No member of this class branches on it.
        /// </summary>
        [LabelAttribute("手工生成")]
        public static readonly Property<bool> OutIsManualProperty = P<IsNotAsnGenerationViewModel>.Register(e => e.OutIsManual);
        public bool OutIsManual
        {
            get { return GetProperty(OutIsManualProperty); }
            set { SetProperty(OutIsManualProperty, value); }
        }

        /// <summary>
        /// A decimal per-box quantity. This class does not compute it or GenerationBox from
        /// InitQty, OutItemQty or the package rule detail.
        /// </summary>
        [LabelAttribute("装箱数量")]
        public static readonly Property<decimal> BoxQtyProperty = P<IsNotAsnGenerationViewModel>.Register(e => e.BoxQty);
        public decimal BoxQty
        {
            get { return GetProperty(BoxQtyProperty); }
            set { SetProperty(BoxQtyProperty, value); }
        }

        /// <summary>
        /// Kept as int, so it holds whole box counts only. A ratio such as 25 / 10 = 2.5 must
        /// become a whole number before it can be stored here.
        /// </summary>
        [LabelAttribute("生成箱数")]
        public static readonly Property<int> GenerationBoxProperty = P<IsNotAsnGenerationViewModel>.Register(e => e.GenerationBox);
        public int GenerationBox
        {
            get { return GetProperty(GenerationBoxProperty); }
            set { SetProperty(GenerationBoxProperty, value); }
        }

        /// <summary>
        /// A stored copy only. Nothing here reads it from OutItemPackageRuleDetail, so the two can
        /// differ until some code sets this value.
        /// </summary>
        [LabelAttribute("包装规则明细是否序列")]
        public static readonly Property<bool> OutRuleDetailIsSequenceProperty = P<IsNotAsnGenerationViewModel>.Register(e => e.OutRuleDetailIsSequence);
        public bool OutRuleDetailIsSequence
        {
            get { return GetProperty(OutRuleDetailIsSequenceProperty); }
            set { SetProperty(OutRuleDetailIsSequenceProperty, value); }
        }

        #endregion

        #region 编码规则
        /// <summary>
        /// Nullable key of the number-rule reference, read through GetRefNullableId like
        /// SupplierId, so no rule may be selected.
        /// </summary>
        [LabelAttribute("编码规则")]
        public static readonly IRefIdProperty OutNumberRuleIdProperty = P<IsNotAsnGenerationViewModel>.RegisterRefId<double>(e => e.OutNumberRuleId);
        public double? OutNumberRuleId
        {
            get
            {
                return (double?)GetRefNullableId(OutNumberRuleIdProperty);
            }
            set
            {
                SetRefNullableId(OutNumberRuleIdProperty, value);
            }
        }

        /// <summary>
        /// Entity side of the number-rule reference, registered against OutNumberRuleIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> OutNumberRuleProperty = P<IsNotAsnGenerationViewModel>.RegisterRef(e => e.OutNumberRule, OutNumberRuleIdProperty);
        public NumberRule OutNumberRule
        {
            get
            {
                return GetRefEntity<NumberRule>(OutNumberRuleProperty);
            }
            set
            {
                SetRefEntity(OutNumberRuleProperty, value);
            }
        }
        #endregion

        #region 打印模板
        /// <summary>
        /// Nullable key of the print-template reference. OutPrintTemplateName below is computed
        /// from the entity it resolves to.
        /// </summary>
        [LabelAttribute("打印模板")]
        public static readonly IRefIdProperty OutPrintTemplateIdProperty = P<IsNotAsnGenerationViewModel>.RegisterRefId<double>(e => e.OutPrintTemplateId);
        public double? OutPrintTemplateId
        {
            get
            {
                return (double?)GetRefNullableId(OutPrintTemplateIdProperty);
            }
            set
            {
                SetRefNullableId(OutPrintTemplateIdProperty, value);
            }
        }

        public static readonly RefEntityProperty<PrintTemplate> OutPrintTemplateProperty = P<IsNotAsnGenerationViewModel>.RegisterRef(e => e.OutPrintTemplate, OutPrintTemplateIdProperty);
        public PrintTemplate OutPrintTemplate
        {
            get
            {
                return GetRefEntity<PrintTemplate>(OutPrintTemplateProperty);
            }
            set
            {
                SetRefEntity(OutPrintTemplateProperty, value);
            }
        }

        /// <summary>
        /// A view over p.OutPrintTemplate.FileName with no setter, so the name follows the
        /// referenced template. To change it, change OutPrintTemplate or OutPrintTemplateId.
        /// </summary>
        [LabelAttribute("打印模板名称")]
        public static readonly Property<string> OutPrintTemplateNameProperty=P<IsNotAsnGenerationViewModel>.RegisterView(e=>e.OutPrintTemplateName,p=>p.OutPrintTemplate.FileName);
        public string OutPrintTemplateName
        {
            get { return GetProperty(OutPrintTemplateNameProperty); }
        }
        #endregion
        #region 数量
        /// <summary>
        /// A non-nullable decimal stored independently of ItemQty, OutItemQty and BoxQty.
        /// </summary>
        [LabelAttribute("初始数量")]
        public static readonly Property<decimal> InitQtyProperty = P<IsNotAsnGenerationViewModel>.Register(e => e.InitQty);
        public decimal InitQty
        {
            get { return GetProperty(InitQtyProperty); }
            set { SetProperty(InitQtyProperty, value); }
        }

        #endregion

        /// <summary>
        /// Nullable, so the view model can hold no order type. No other member here depends on it.
        /// </summary>
        [LabelAttribute("订单类型")]
        public static readonly Property<OrderType?> OrderTypeProperty = P<IsNotAsnGenerationViewModel>.Register(e => e.OrderType);
        public OrderType? OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// Shares the caption of CustomerIdProperty but is a free string rather than a reference.
        /// Nothing here keeps it in step with Customer.
        /// </summary>
        [LabelAttribute("客户")]
        public static readonly Property<string> FKHProperty = P<IsNotAsnGenerationViewModel>.Register(e => e.FKH);
        public string FKH
        {
            get { return GetProperty(FKHProperty); }
            set { SetProperty(FKHProperty, value); }
        }
    }
}
