/*
 * Holds one selectable purchase-order detail row when building lines for an ASN delivery, and
 * ConditionQueryType names AsnDeliverySelectViewModelCriteria as its query type. Like the shipment
 * selection view, it is made up solely of registered properties read and written through
 * GetProperty and SetProperty. It adds purchase-order data: PsType, order and open quantities in
 * two unit sets, conversion figures, inspection results and flags. Nothing is computed, converted
 * or validated in the class, so every figure, and any agreement between figures, depends on the
 * code that builds the rows.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.PO.PurchaseOrders;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// ASN送货明细选择（采购订单明细）视图
    /// </summary>
    [RootEntity]
    [ConditionQueryType(typeof(AsnDeliverySelectViewModelCriteria))]
    [Label("ASN送货明细选择视图")]
    [Serializable]
    public class AsnDeliverySelectViewModel : ViewModel
    {
        /// <summary>
        /// The delivery line this row is offered for, a non-nullable double; the class does not
        /// relate it to PoDetailId.
        /// </summary>
        [Label("送货明细Id")]
        public static readonly Property<double> DeliveryIdProperty = P<AsnDeliverySelectViewModel>.Register(e => e.DeliveryId);
        public double DeliveryId
        {
            get { return GetProperty(DeliveryIdProperty); }
            set { this.SetProperty(DeliveryIdProperty, value); }
        }

        /// <summary>
        /// One purchase-order detail id per row. AsnDeliveryDetailViewModel.PoDetailIds instead
        /// joins such ids into one comma-separated string.
        /// </summary>
        [Label("采购订单明细Id")]
        public static readonly Property<double> PoDetailIdProperty = P<AsnDeliverySelectViewModel>.Register(e => e.PoDetailId);
        public double PoDetailId
        {
            get { return GetProperty(PoDetailIdProperty); }
            set { this.SetProperty(PoDetailIdProperty, value); }
        }

        /// <summary>
        /// A single string despite the plural name, with PoLineNo stored separately as text, so
        /// line "10" sorts before "9" by character.
        /// </summary>
        [Label("采购订单号")]
        public static readonly Property<string> PoNosProperty = P<AsnDeliverySelectViewModel>.Register(e => e.PoNos);
        public string PoNos
        {
            get { return GetProperty(PoNosProperty); }
            set { this.SetProperty(PoNosProperty, value); }
        }

        [Label("采购订单行号")]
        public static readonly Property<string> PoLineNoProperty = P<AsnDeliverySelectViewModel>.Register(e => e.PoLineNo);
        public string PoLineNo
        {
            get { return GetProperty(PoLineNoProperty); }
            set { this.SetProperty(PoLineNoProperty, value); }
        }

        /// <summary>
        /// This purchase-order view also has a SoNos string, stored independently of the
        /// purchase-order fields with no link checked between them.
        /// </summary>
        [Label("发货单号")]
        public static readonly Property<string> SoNosProperty = P<AsnDeliverySelectViewModel>.Register(e => e.SoNos);
        public string SoNos
        {
            get { return GetProperty(SoNosProperty); }
            set { this.SetProperty(SoNosProperty, value); }
        }

        /// <summary>
        /// LineNo is text, kept apart from PoLineNo and OrderLineNo; the class does not say which
        /// of them a caller should sort or match on.
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<AsnDeliverySelectViewModel>.Register(e => e.LineNo);
        public string LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { this.SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// The item appears as a numeric id and as code, name, spec and unit text. The class does
        /// not check that they agree.
        /// </summary>
        [Label("物料Id")]
        public static readonly Property<double> ItemIdProperty = P<AsnDeliverySelectViewModel>.Register(e => e.ItemId);
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { this.SetProperty(ItemIdProperty, value); }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<AsnDeliverySelectViewModel>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<AsnDeliverySelectViewModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        [Label("规格型号")]
        public static readonly Property<string> ItemSpecProperty = P<AsnDeliverySelectViewModel>.Register(e => e.ItemSpec);
        public string ItemSpec
        {
            get { return GetProperty(ItemSpecProperty); }
            set { this.SetProperty(ItemSpecProperty, value); }
        }

        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<AsnDeliverySelectViewModel>.Register(e => e.UnitName);
        public string UnitName
        {
            get { return GetProperty(UnitNameProperty); }
            set { this.SetProperty(UnitNameProperty, value); }
        }

        /// <summary>
        /// ItemExtProp, ItemExtPropName, SourceItemExtPropName and EnableItemExtProp are
        /// independent values. EnableItemExtProp being false does not clear the others, and being
        /// true does not require them.
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<AsnDeliverySelectViewModel>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { this.SetProperty(ItemExtPropProperty, value); }
        }

        [Label("物料扩展属性名称")]
        public static readonly Property<string> ItemExtPropNameProperty = P<AsnDeliverySelectViewModel>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { this.SetProperty(ItemExtPropNameProperty, value); }
        }

        [Label("来源物料扩展属性名称")]
        public static readonly Property<string> SourceItemExtPropNameProperty = P<AsnDeliverySelectViewModel>.Register(e => e.SourceItemExtPropName);
        public string SourceItemExtPropName
        {
            get { return GetProperty(SourceItemExtPropNameProperty); }
            set { this.SetProperty(SourceItemExtPropNameProperty, value); }
        }

        [Label("启用扩展属性")]
        public static readonly Property<bool> EnableItemExtPropProperty = P<AsnDeliverySelectViewModel>.Register(e => e.EnableItemExtProp);
        public bool EnableItemExtProp
        {
            get { return GetProperty(EnableItemExtPropProperty); }
            set { this.SetProperty(EnableItemExtPropProperty, value); }
        }

        /// <summary>
        /// PsType comes from the imported CYVIVO.PO.PurchaseOrders namespace. As a non-nullable
        /// enum it always holds some member value and cannot be left null.
        /// </summary>
        [Label("采购类型")]
        public static readonly Property<PsType> PsTypeProperty = P<AsnDeliverySelectViewModel>.Register(e => e.PsType);
        public PsType PsType
        {
            get { return GetProperty(PsTypeProperty); }
            set { this.SetProperty(PsTypeProperty, value); }
        }

        /// <summary>
        /// Quantity is in the row's own unit and PurchaseQty in the purchase unit. Both are plain
        /// decimals, and neither is derived from the other in this class.
        /// </summary>
        [Label("订单数量")]
        public static readonly Property<decimal> QuantityProperty = P<AsnDeliverySelectViewModel>.Register(e => e.Quantity);
        public decimal Quantity
        {
            get { return GetProperty(QuantityProperty); }
            set { this.SetProperty(QuantityProperty, value); }
        }

        /// <summary>
        /// UnDeliveredQty, NotReceiveQty and OtherDeliveredQty are non-nullable. Nothing here ties
        /// them to Quantity: a row with Quantity 100, UnDeliveredQty 30 and OtherDeliveredQty 80 is
        /// stored as given, without any sum check.
        /// </summary>
        [Label("未发货数量")]
        public static readonly Property<decimal> UnDeliveredQtyProperty = P<AsnDeliverySelectViewModel>.Register(e => e.UnDeliveredQty);
        public decimal UnDeliveredQty
        {
            get { return GetProperty(UnDeliveredQtyProperty); }
            set { this.SetProperty(UnDeliveredQtyProperty, value); }
        }

        [Label("未收货数量")]
        public static readonly Property<decimal> NotReceiveQtyProperty = P<AsnDeliverySelectViewModel>.Register(e => e.NotReceiveQty);
        public decimal NotReceiveQty
        {
            get { return GetProperty(NotReceiveQtyProperty); }
            set { this.SetProperty(NotReceiveQtyProperty, value); }
        }

        [Label("其他发货数量")]
        public static readonly Property<decimal> OtherDeliveredQtyProperty = P<AsnDeliverySelectViewModel>.Register(e => e.OtherDeliveredQty);
        public decimal OtherDeliveredQty
        {
            get { return GetProperty(OtherDeliveredQtyProperty); }
            set { this.SetProperty(OtherDeliveredQtyProperty, value); }
        }

        /// <summary>
        /// ExpectQty and PurchaseExpectQty are nullable, while the purchase-unit undelivered and
        /// not-received figures below are not. An expected quantity can be absent, but those open
        /// quantities always hold a number.
        /// </summary>
        [Label("预期数量")]
        public static readonly Property<decimal?> ExpectQtyProperty = P<AsnDeliverySelectViewModel>.Register(e => e.ExpectQty);
        public decimal? ExpectQty
        {
            get { return GetProperty(ExpectQtyProperty); }
            set { this.SetProperty(ExpectQtyProperty, value); }
        }

        [Label("预期数量（采购单位）")]
        public static readonly Property<decimal?> PurchaseExpectQtyProperty = P<AsnDeliverySelectViewModel>.Register(e => e.PurchaseExpectQty);
        public decimal? PurchaseExpectQty
        {
            get { return GetProperty(PurchaseExpectQtyProperty); }
            set { this.SetProperty(PurchaseExpectQtyProperty, value); }
        }

        /// <summary>
        /// Purchase-unit counterpart of UnDeliveredQty. The class performs no unit conversion, so
        /// the two stay consistent only if whoever fills them converts both.
        /// </summary>
        [Label("未发货数量（采购单位）")]
        public static readonly Property<decimal> PurchaseUnDeliveredQtyProperty = P<AsnDeliverySelectViewModel>.Register(e => e.PurchaseUnDeliveredQty);
        public decimal PurchaseUnDeliveredQty
        {
            get { return GetProperty(PurchaseUnDeliveredQtyProperty); }
            set { this.SetProperty(PurchaseUnDeliveredQtyProperty, value); }
        }

        [Label("未收货数量（采购单位）")]
        public static readonly Property<decimal> PurchaseNotReceiveQtyProperty = P<AsnDeliverySelectViewModel>.Register(e => e.PurchaseNotReceiveQty);
        public decimal PurchaseNotReceiveQty
        {
            get { return GetProperty(PurchaseNotReceiveQtyProperty); }
            set { this.SetProperty(PurchaseNotReceiveQtyProperty, value); }
        }

        [Label("采购数量")]
        public static readonly Property<decimal> PurchaseQtyProperty = P<AsnDeliverySelectViewModel>.Register(e => e.PurchaseQty);
        public decimal PurchaseQty
        {
            get { return GetProperty(PurchaseQtyProperty); }
            set { this.SetProperty(PurchaseQtyProperty, value); }
        }

        /// <summary>
        /// The purchase unit is free text, not a reference, so comparing it with UnitName is a
        /// string comparison.
        /// </summary>
        [Label("采购单位")]
        public static readonly Property<string> PurchaseUnitProperty = P<AsnDeliverySelectViewModel>.Register(e => e.PurchaseUnit);
        public string PurchaseUnit
        {
            get { return GetProperty(PurchaseUnitProperty); }
            set { this.SetProperty(PurchaseUnitProperty, value); }
        }

        /// <summary>
        /// ConvertFigre, Numerator and Denominator are three separate decimals. The class neither
        /// derives ConvertFigre from Numerator / Denominator nor checks that they match.
        /// </summary>
        [Label("换算率")]
        public static readonly Property<decimal> ConvertFigreProperty = P<AsnDeliverySelectViewModel>.Register(e => e.ConvertFigre);
        public decimal ConvertFigre
        {
            get { return GetProperty(ConvertFigreProperty); }
            set { this.SetProperty(ConvertFigreProperty, value); }
        }

        [Label("分子")]
        public static readonly Property<decimal> NumeratorProperty = P<AsnDeliverySelectViewModel>.Register(e => e.Numerator);
        public decimal Numerator
        {
            get { return GetProperty(NumeratorProperty); }
            set { this.SetProperty(NumeratorProperty, value); }
        }

        /// <summary>
        /// A Denominator of 0 is stored like any other value; code that divides by it has to guard
        /// that case itself.
        /// </summary>
        [Label("分母")]
        public static readonly Property<decimal> DenominatorProperty = P<AsnDeliverySelectViewModel>.Register(e => e.Denominator);
        public decimal Denominator
        {
            get { return GetProperty(DenominatorProperty); }
            set { this.SetProperty(DenominatorProperty, value); }
        }

        /// <summary>
        /// CancelQty, ReceiveQty, PassQty, FailQty and ReturnQty are nullable, so "not yet
        /// recorded" can be told apart from zero.
        /// </summary>
        [Label("取消数量")]
        public static readonly Property<decimal?> CancelQtyProperty = P<AsnDeliverySelectViewModel>.Register(e => e.CancelQty);
        public decimal? CancelQty
        {
            get { return GetProperty(CancelQtyProperty); }
            set { this.SetProperty(CancelQtyProperty, value); }
        }

        [Label("收货数量")]
        public static readonly Property<decimal?> ReceiveQtyProperty = P<AsnDeliverySelectViewModel>.Register(e => e.ReceiveQty);
        public decimal? ReceiveQty
        {
            get { return GetProperty(ReceiveQtyProperty); }
            set { this.SetProperty(ReceiveQtyProperty, value); }
        }

        /// <summary>
        /// Nothing requires PassQty + FailQty to equal ReceiveQty: PassQty 7, FailQty 2 and
        /// ReceiveQty 10 is stored as given.
        /// </summary>
        [Label("合格数量")]
        public static readonly Property<decimal?> PassQtyProperty = P<AsnDeliverySelectViewModel>.Register(e => e.PassQty);
        public decimal? PassQty
        {
            get { return GetProperty(PassQtyProperty); }
            set { this.SetProperty(PassQtyProperty, value); }
        }

        [Label("不合格数量")]
        public static readonly Property<decimal?> FailQtyProperty = P<AsnDeliverySelectViewModel>.Register(e => e.FailQty);
        public decimal? FailQty
        {
            get { return GetProperty(FailQtyProperty); }
            set { this.SetProperty(FailQtyProperty, value); }
        }

        [Label("退货数量")]
        public static readonly Property<decimal?> ReturnQtyProperty = P<AsnDeliverySelectViewModel>.Register(e => e.ReturnQty);
        public decimal? ReturnQty
        {
            get { return GetProperty(ReturnQtyProperty); }
            set { this.SetProperty(ReturnQtyProperty, value); }
        }

        /// <summary>
        /// A nullable decimal, so a group count may be absent or fractional; the class gives it no
        /// link to the package quantities.
        /// </summary>
        [Label("组数")]
        public static readonly Property<decimal?> GroupQtyProperty = P<AsnDeliverySelectViewModel>.Register(e => e.GroupQty);
        public decimal? GroupQty
        {
            get { return GetProperty(GroupQtyProperty); }
            set { this.SetProperty(GroupQtyProperty, value); }
        }

        /// <summary>
        /// As in the shipment view, the packaging rule is an id, name and detail id. The ids are
        /// non-nullable doubles, so a row with no rule still holds a number.
        /// </summary>
        [Label("包装规则Id")]
        public static readonly Property<double> ItemPackageRuleIdProperty = P<AsnDeliverySelectViewModel>.Register(e => e.ItemPackageRuleId);
        public double ItemPackageRuleId
        {
            get { return GetProperty(ItemPackageRuleIdProperty); }
            set { this.SetProperty(ItemPackageRuleIdProperty, value); }
        }

        [Label("包装规则")]
        public static readonly Property<string> ItemPackageRuleNameProperty = P<AsnDeliverySelectViewModel>.Register(e => e.ItemPackageRuleName);
        public string ItemPackageRuleName
        {
            get { return GetProperty(ItemPackageRuleNameProperty); }
            set { this.SetProperty(ItemPackageRuleNameProperty, value); }
        }

        [Label("包装规则明细Id")]
        public static readonly Property<double> ItemPackageRuleDetailIdProperty = P<AsnDeliverySelectViewModel>.Register(e => e.ItemPackageRuleDetailId);
        public double ItemPackageRuleDetailId
        {
            get { return GetProperty(ItemPackageRuleDetailIdProperty); }
            set { this.SetProperty(ItemPackageRuleDetailIdProperty, value); }
        }

        [Label("包装数量")]
        public static readonly Property<decimal> ItemPackQtyProperty = P<AsnDeliverySelectViewModel>.Register(e => e.ItemPackQty);
        public decimal ItemPackQty
        {
            get { return GetProperty(ItemPackQtyProperty); }
            set { this.SetProperty(ItemPackQtyProperty, value); }
        }

        [Label("包装单位")]
        public static readonly Property<string> PackageUnitNameProperty = P<AsnDeliverySelectViewModel>.Register(e => e.PackageUnitName);
        public string PackageUnitName
        {
            get { return GetProperty(PackageUnitNameProperty); }
            set { this.SetProperty(PackageUnitNameProperty, value); }
        }

        /// <summary>
        /// OrderNo and OrderLineNo are kept beside PoNos and PoLineNo with no link between the two
        /// pairs.
        /// </summary>
        [Label("订单号")]
        public static readonly Property<string> OrderNoProperty = P<AsnDeliverySelectViewModel>.Register(e => e.OrderNo);
        public string OrderNo
        {
            get { return GetProperty(OrderNoProperty); }
            set { this.SetProperty(OrderNoProperty, value); }
        }

        [Label("订单行号")]
        public static readonly Property<string> OrderLineNoProperty = P<AsnDeliverySelectViewModel>.Register(e => e.OrderLineNo);
        public string OrderLineNo
        {
            get { return GetProperty(OrderLineNoProperty); }
            set { this.SetProperty(OrderLineNoProperty, value); }
        }

        /// <summary>
        /// IsIqc and IsGift are plain bools with no unset state; no rule here depends on either.
        /// </summary>
        [Label("是否检验")]
        public static readonly Property<bool> IsIqcProperty = P<AsnDeliverySelectViewModel>.Register(e => e.IsIqc);
        public bool IsIqc
        {
            get { return GetProperty(IsIqcProperty); }
            set { this.SetProperty(IsIqcProperty, value); }
        }

        [Label("是否赠品")]
        public static readonly Property<bool> IsGiftProperty = P<AsnDeliverySelectViewModel>.Register(e => e.IsGift);
        public bool IsGift
        {
            get { return GetProperty(IsGiftProperty); }
            set { this.SetProperty(IsGiftProperty, value); }
        }

        /// <summary>
        /// Non-nullable here but DateTime? in AsnDeliverySelectSoViewModel, so every row of this
        /// view carries some date value.
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<DateTime> DeliveryDateProperty = P<AsnDeliverySelectViewModel>.Register(e => e.DeliveryDate);
        public DateTime DeliveryDate
        {
            get { return GetProperty(DeliveryDateProperty); }
            set { this.SetProperty(DeliveryDateProperty, value); }
        }

        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<AsnDeliverySelectViewModel>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// AsnDeliveryDetailConfig widens AsnDeliveryDetail's FEntryNote column to 2000 characters.
        /// This view property has no length setting of its own.
        /// </summary>
        [Label("分录备注")]
        public static readonly Property<string> FEntryNoteProperty = P<AsnDeliverySelectViewModel>.Register(e => e.FEntryNote);
        public string FEntryNote
        {
            get { return GetProperty(FEntryNoteProperty); }
            set { this.SetProperty(FEntryNoteProperty, value); }
        }

        /// <summary>
        /// People are stored as name strings, not Employee references, and both audit timestamps
        /// are non-nullable DateTime values.
        /// </summary>
        [Label("创建人")]
        public static readonly Property<string> CreateByNameProperty = P<AsnDeliverySelectViewModel>.Register(e => e.CreateByName);
        public string CreateByName
        {
            get { return GetProperty(CreateByNameProperty); }
            set { this.SetProperty(CreateByNameProperty, value); }
        }

        [Label("创建时间")]
        public static readonly Property<DateTime> CreateDateProperty = P<AsnDeliverySelectViewModel>.Register(e => e.CreateDate);
        public DateTime CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { this.SetProperty(CreateDateProperty, value); }
        }

        [Label("修改人")]
        public static readonly Property<string> UpdateByNameProperty = P<AsnDeliverySelectViewModel>.Register(e => e.UpdateByName);
        public string UpdateByName
        {
            get { return GetProperty(UpdateByNameProperty); }
            set { this.SetProperty(UpdateByNameProperty, value); }
        }

        [Label("修改时间")]
        public static readonly Property<DateTime> UpdateDateProperty = P<AsnDeliverySelectViewModel>.Register(e => e.UpdateDate);
        public DateTime UpdateDate
        {
            get { return GetProperty(UpdateDateProperty); }
            set { this.SetProperty(UpdateDateProperty, value); }
        }
    }
}
