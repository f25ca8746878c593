/*
 * Holds one selectable shipment (发运单) detail row when building lines for an ASN delivery, and
 * ConditionQueryType names AsnDeliverySelectSoViewModelCriteria as its query type. The class
 * derives from ViewModel and is made up solely of registered properties, each read and written
 * through GetProperty and SetProperty with no checks or derived values. Ids, numbers, quantities,
 * packaging and audit data are therefore exactly what the code filling the rows assigns. Any rules
 * between fields, such as quantity limits, live in that code, not here.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// ASN送货明细选择（发运单明细）视图
    /// </summary>
    [RootEntity]
    [ConditionQueryType(typeof(AsnDeliverySelectSoViewModelCriteria))]
    [Label("ASN送货明细选择发运单视图")]
    [Serializable]
    public class AsnDeliverySelectSoViewModel : ViewModel
    {
        /// <summary>
        /// The delivery line this row is offered for, held as a non-nullable double like the other
        /// ids in the class.
        /// </summary>
        [Label("送货明细Id")]
        public static readonly Property<double> DeliveryIdProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.DeliveryId);
        public double DeliveryId
        {
            get { return GetProperty(DeliveryIdProperty); }
            set { this.SetProperty(DeliveryIdProperty, value); }
        }

        /// <summary>
        /// A plain flag with nothing attached to it in this class; any effect on whether the row
        /// may be changed lies with the code that reads it.
        /// </summary>
        [Label("是否编辑状态")]
        public static readonly Property<bool> IsEditProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.IsEdit);
        public bool IsEdit
        {
            get { return GetProperty(IsEditProperty); }
            set { this.SetProperty(IsEditProperty, value); }
        }

        /// <summary>
        /// One shipment detail id per row. AsnDeliveryDetailViewModel.SoDetailIds instead keeps
        /// such ids together as one comma-separated string.
        /// </summary>
        [Label("发运单明细Id")]
        public static readonly Property<double> SoDetailIdProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.SoDetailId);
        public double SoDetailId
        {
            get { return GetProperty(SoDetailIdProperty); }
            set { this.SetProperty(SoDetailIdProperty, value); }
        }

        /// <summary>
        /// Despite the plural name this is a single string; the class neither splits nor joins it.
        /// </summary>
        [Label("发运单号")]
        public static readonly Property<string> SoNosProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.SoNos);
        public string SoNos
        {
            get { return GetProperty(SoNosProperty); }
            set { this.SetProperty(SoNosProperty, value); }
        }

        /// <summary>
        /// Line numbers are kept as text, so ordering by them is by character: "10" sorts before
        /// "9". LineNo below is stored the same way.
        /// </summary>
        [Label("发运单行号")]
        public static readonly Property<string> SoLineNoProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.SoLineNo);
        public string SoLineNo
        {
            get { return GetProperty(SoLineNoProperty); }
            set { this.SetProperty(SoLineNoProperty, value); }
        }

        /// <summary>
        /// OrderNo and LineNo sit beside SoNos and SoLineNo as separate values; nothing here
        /// derives one pair from the other.
        /// </summary>
        [Label("订单号")]
        public static readonly Property<string> OrderNoProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.OrderNo);
        public string OrderNo
        {
            get { return GetProperty(OrderNoProperty); }
            set { this.SetProperty(OrderNoProperty, value); }
        }

        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.LineNo);
        public string LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { this.SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// The item is carried both as a numeric id and as code, name, spec and unit text. The
        /// class does not check that these describe the same item.
        /// </summary>
        [Label("物料Id")]
        public static readonly Property<double> ItemIdProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.ItemId);
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { this.SetProperty(ItemIdProperty, value); }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        [Label("规格型号")]
        public static readonly Property<string> ItemSpecProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.ItemSpec);
        public string ItemSpec
        {
            get { return GetProperty(ItemSpecProperty); }
            set { this.SetProperty(ItemSpecProperty, value); }
        }

        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.UnitName);
        public string UnitName
        {
            get { return GetProperty(UnitNameProperty); }
            set { this.SetProperty(UnitNameProperty, value); }
        }

        /// <summary>
        /// ItemExtProp, ItemExtPropName, SourceItemExtPropName and EnableItemExtProp are set
        /// independently. Nothing here requires the names to be filled when EnableItemExtProp is
        /// true, or empty when it is false.
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { this.SetProperty(ItemExtPropProperty, value); }
        }

        [Label("物料扩展属性名称")]
        public static readonly Property<string> ItemExtPropNameProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { this.SetProperty(ItemExtPropNameProperty, value); }
        }

        [Label("来源物料扩展属性名称")]
        public static readonly Property<string> SourceItemExtPropNameProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.SourceItemExtPropName);
        public string SourceItemExtPropName
        {
            get { return GetProperty(SourceItemExtPropNameProperty); }
            set { this.SetProperty(SourceItemExtPropNameProperty, value); }
        }

        [Label("启用扩展属性")]
        public static readonly Property<bool> EnableItemExtPropProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.EnableItemExtProp);
        public bool EnableItemExtProp
        {
            get { return GetProperty(EnableItemExtPropProperty); }
            set { this.SetProperty(EnableItemExtPropProperty, value); }
        }

        /// <summary>
        /// ShippingQty and CanReturnQty are non-nullable decimals. ExpectQty, SourceQty, CancelQty
        /// and ReceiveQty are nullable, so only those four can show "no value" apart from zero.
        /// </summary>
        [Label("发运数量")]
        public static readonly Property<decimal> ShippingQtyProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.ShippingQty);
        public decimal ShippingQty
        {
            get { return GetProperty(ShippingQtyProperty); }
            set { this.SetProperty(ShippingQtyProperty, value); }
        }

        /// <summary>
        /// No bound is enforced here. A row with ShippingQty 10, CanReturnQty 12 and ExpectQty 15
        /// is stored as given; any limit between these figures belongs to the code that sets or
        /// reads them.
        /// </summary>
        [Label("可退数量")]
        public static readonly Property<decimal> CanReturnQtyProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.CanReturnQty);
        public decimal CanReturnQty
        {
            get { return GetProperty(CanReturnQtyProperty); }
            set { this.SetProperty(CanReturnQtyProperty, value); }
        }

        [Label("预期数量")]
        public static readonly Property<decimal?> ExpectQtyProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.ExpectQty);
        public decimal? ExpectQty
        {
            get { return GetProperty(ExpectQtyProperty); }
            set { this.SetProperty(ExpectQtyProperty, value); }
        }

        /// <summary>
        /// Holds the 原预期数量 next to ExpectQty. Neither is computed from the other, so a row with
        /// ExpectQty 8 and SourceQty 10 keeps both values.
        /// </summary>
        [Label("原预期数量")]
        public static readonly Property<decimal?> SourceQtyProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.SourceQty);
        public decimal? SourceQty
        {
            get { return GetProperty(SourceQtyProperty); }
            set { this.SetProperty(SourceQtyProperty, value); }
        }

        [Label("取消数量")]
        public static readonly Property<decimal?> CancelQtyProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.CancelQty);
        public decimal? CancelQty
        {
            get { return GetProperty(CancelQtyProperty); }
            set { this.SetProperty(CancelQtyProperty, value); }
        }

        [Label("收货数量")]
        public static readonly Property<decimal?> ReceiveQtyProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.ReceiveQty);
        public decimal? ReceiveQty
        {
            get { return GetProperty(ReceiveQtyProperty); }
            set { this.SetProperty(ReceiveQtyProperty, value); }
        }

        /// <summary>
        /// The packaging rule travels as an id, a display name and a separate detail id. The ids
        /// are non-nullable doubles, so a row without a rule still holds a number rather than null.
        /// </summary>
        [Label("包装规则Id")]
        public static readonly Property<double> ItemPackageRuleIdProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.ItemPackageRuleId);
        public double ItemPackageRuleId
        {
            get { return GetProperty(ItemPackageRuleIdProperty); }
            set { this.SetProperty(ItemPackageRuleIdProperty, value); }
        }

        [Label("包装规则")]
        public static readonly Property<string> ItemPackageRuleNameProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.ItemPackageRuleName);
        public string ItemPackageRuleName
        {
            get { return GetProperty(ItemPackageRuleNameProperty); }
            set { this.SetProperty(ItemPackageRuleNameProperty, value); }
        }

        [Label("包装规则明细Id")]
        public static readonly Property<double> ItemPackageRuleDetailIdProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.ItemPackageRuleDetailId);
        public double ItemPackageRuleDetailId
        {
            get { return GetProperty(ItemPackageRuleDetailIdProperty); }
            set { this.SetProperty(ItemPackageRuleDetailIdProperty, value); }
        }

        /// <summary>
        /// A decimal, so fractional pack quantities such as 2.5 fit. PackageUnitName gives the unit
        /// as plain text.
        /// </summary>
        [Label("包装数量")]
        public static readonly Property<decimal> ItemPackQtyProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.ItemPackQty);
        public decimal ItemPackQty
        {
            get { return GetProperty(ItemPackQtyProperty); }
            set { this.SetProperty(ItemPackQtyProperty, value); }
        }

        [Label("包装单位")]
        public static readonly Property<string> PackageUnitNameProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.PackageUnitName);
        public string PackageUnitName
        {
            get { return GetProperty(PackageUnitNameProperty); }
            set { this.SetProperty(PackageUnitNameProperty, value); }
        }

        /// <summary>
        /// DateTime? here, while AsnDeliverySelectViewModel declares DeliveryDate as non-nullable
        /// DateTime. Code shared by the two views must allow null for this one.
        /// </summary>
        [Label("发运日期")]
        public static readonly Property<DateTime?> DeliveryDateProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.DeliveryDate);
        public DateTime? DeliveryDate
        {
            get { return GetProperty(DeliveryDateProperty); }
            set { this.SetProperty(DeliveryDateProperty, value); }
        }

        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// Audit data keeps people as name strings rather than Employee references, while
        /// CreateDate and UpdateDate are non-nullable DateTime values.
        /// </summary>
        [Label("创建人")]
        public static readonly Property<string> CreateByNameProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.CreateByName);
        public string CreateByName
        {
            get { return GetProperty(CreateByNameProperty); }
            set { this.SetProperty(CreateByNameProperty, value); }
        }

        [Label("创建时间")]
        public static readonly Property<DateTime> CreateDateProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.CreateDate);
        public DateTime CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { this.SetProperty(CreateDateProperty, value); }
        }

        [Label("修改人")]
        public static readonly Property<string> UpdateByNameProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.UpdateByName);
        public string UpdateByName
        {
            get { return GetProperty(UpdateByNameProperty); }
            set { this.SetProperty(UpdateByNameProperty, value); }
        }

        [Label("修改时间")]
        public static readonly Property<DateTime> UpdateDateProperty = P<AsnDeliverySelectSoViewModel>.Register(e => e.UpdateDate);
        public DateTime UpdateDate
        {
            get { return GetProperty(UpdateDateProperty); }
            set { this.SetProperty(UpdateDateProperty, value); }
        }
    }
}
