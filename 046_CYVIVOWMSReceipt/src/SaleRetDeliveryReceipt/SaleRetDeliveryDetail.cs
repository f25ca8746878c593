/*
 * Declares one line of a sales-return delivery document, a child entity whose parent is
 * SaleRetDelivery, linked through a parent-kind reference id. Each field is a static descriptor
 * registered once through P<SaleRetDeliveryDetail>. The matching instance property reads and
 * writes only through GetProperty/SetProperty or the GetRefId/SetRefId/GetRefEntity/SetRefEntity
 * pairs, so the framework holds the state rather than a backing field. References to the item,
 * warehouse, ASN detail and package rule each pair an id descriptor with an entity descriptor
 * built from it. The last five properties are read-only views that read the code, name, volume,
 * weight and unit name through the Item reference.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.EMS;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.ShipPlan;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Shipment;

namespace CYVIVO.WMS.Receipt.SaleRetDeliveryReceipt
{
    /// <summary>
    /// DisplayMember names LineNo as the value shown for a line. ChildEntity goes with the Parent
    /// reference kind used for SaleRetDeliveryId below.
    /// </summary>
    [Serializable, ChildEntity, DisplayMember(nameof(LineNo))]
    [Label("收货明细（销售退货交货单）")]
    public class SaleRetDeliveryDetail : DataEntity
    {
        /// <summary>
        /// LineNo is the only property marked Required, and it is capped at 80 characters. Because
        /// it is also the display member, it is what identifies a line on screen, yet nothing in
        /// this class checks that line numbers are unique within one delivery.
        /// </summary>
        [Required, Label("行号"), MaxLength(80)]
        public static readonly Property<string> LineNoProperty = P<SaleRetDeliveryDetail>.Register(e => e.LineNo);
        public string LineNo { get => GetProperty(LineNoProperty); set => this.SetProperty(LineNoProperty, value); }

        /// <summary>
        /// The id descriptor must stay above the entity descriptor on the next line. C# runs static
        /// field initializers in textual order, and RegisterRef reads SaleRetDeliveryIdProperty, so
        /// swapping the two lines would pass it null. ReferenceType.Parent is what sets this
        /// reference apart from the Normal references below.
        /// </summary>
        public static readonly IRefIdProperty SaleRetDeliveryIdProperty = P<SaleRetDeliveryDetail>.RegisterRefId<double>(e => e.SaleRetDeliveryId, ReferenceType.Parent);
        public static readonly RefEntityProperty<SaleRetDelivery> SaleRetDeliveryProperty = P<SaleRetDeliveryDetail>.RegisterRef<SaleRetDelivery>(e => e.SaleRetDelivery, SaleRetDeliveryIdProperty);
        public double SaleRetDeliveryId { get => GetRefId(SaleRetDeliveryIdProperty); set => SetRefId(SaleRetDeliveryIdProperty, value); }
        public SaleRetDelivery SaleRetDelivery { get => GetRefEntity(SaleRetDeliveryProperty); set => SetRefEntity(SaleRetDeliveryProperty, value); }

        /// <summary>
        /// AsnState is typed as RetDeliveryState, the same enum type the return delivery uses, and
        /// no code in this class changes it.
        /// </summary>
        [Label("行状态")]
        public static readonly Property<RetDeliveryState> AsnStateProperty = P<SaleRetDeliveryDetail>.Register(e => e.AsnState);
        public RetDeliveryState AsnState { get => GetProperty(AsnStateProperty); set => this.SetProperty(AsnStateProperty, value); }

        [Label("相关订单号"), MaxLength(80)]
        public static readonly Property<string> OrderNoProperty = P<SaleRetDeliveryDetail>.Register(e => e.OrderNo);
        public string OrderNo { get => GetProperty(OrderNoProperty); set => this.SetProperty(OrderNoProperty, value); }

        /// <summary>
        /// MoveType is a free string with no MaxLength, unlike the order number fields around it.
        /// </summary>
        [Label("移动类型")]
        public static readonly Property<string> MoveTypeProperty = P<SaleRetDeliveryDetail>.Register(e => e.MoveType);
        public string MoveType { get => GetProperty(MoveTypeProperty); set => this.SetProperty(MoveTypeProperty, value); }

        [Label("相关订单行号"), MaxLength(80)]
        public static readonly Property<string> OrderLineNoProperty = P<SaleRetDeliveryDetail>.Register(e => e.OrderLineNo);
        public string OrderLineNo { get => GetProperty(OrderLineNoProperty); set => this.SetProperty(OrderLineNoProperty, value); }

        /// <summary>
        /// Item is a Normal reference, and ItemId is a non-nullable double, so the line always
        /// carries some item id value. The view properties at the end of the class all read through
        /// this reference.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<SaleRetDeliveryDetail>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
        public static readonly RefEntityProperty<Item> ItemProperty = P<SaleRetDeliveryDetail>.RegisterRef<Item>(e => e.Item, ItemIdProperty);
        public double ItemId { get => GetRefId(ItemIdProperty); set => SetRefId(ItemIdProperty, value); }
        public Item Item { get => GetRefEntity(ItemProperty); set => SetRefEntity(ItemProperty, value); }

        /// <summary>
        /// WarehouseId is declared as double?, so a line can be held with no receiving warehouse
        /// set.
        /// </summary>
        [Label("收货仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<SaleRetDeliveryDetail>.RegisterRefId<double>(e => e.WarehouseId, ReferenceType.Normal);
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<SaleRetDeliveryDetail>.RegisterRef<Warehouse>(e => e.Warehouse, WarehouseIdProperty);
        public double? WarehouseId { get => GetRefId(WarehouseIdProperty); set => SetRefId(WarehouseIdProperty, value); }
        public Warehouse Warehouse { get => GetRefEntity(WarehouseProperty); set => SetRefEntity(WarehouseProperty, value); }

        /// <summary>
        /// ExpectQty is the only quantity that is non-nullable with a lower bound of 0.
        /// EstablishedQty also has MinValue(0) but may be null, while ReceiveQty and RemainQty
        /// carry no lower bound. None of these values is derived from the others here: if 3 of an
        /// expected 10 are received, ReceiveQty and RemainQty are each written separately, and this
        /// class will not turn 10 and 3 into 7.
        /// </summary>
        [Label("需求数量"), MinValue(0)]
        public static readonly Property<decimal> ExpectQtyProperty = P<SaleRetDeliveryDetail>.Register(e => e.ExpectQty);
        public decimal ExpectQty { get => GetProperty(ExpectQtyProperty); set => this.SetProperty(ExpectQtyProperty, value); }

        [Label("已建单数量"), MinValue(0)]
        public static readonly Property<decimal?> EstablishedQtyProperty = P<SaleRetDeliveryDetail>.Register(e => e.EstablishedQty);
        public decimal? EstablishedQty { get => GetProperty(EstablishedQtyProperty); set => this.SetProperty(EstablishedQtyProperty, value); }

        [Label("已收数量(主)")]
        public static readonly Property<decimal?> ReceiveQtyProperty = P<SaleRetDeliveryDetail>.Register(e => e.ReceiveQty);
        public decimal? ReceiveQty { get => GetProperty(ReceiveQtyProperty); set => this.SetProperty(ReceiveQtyProperty, value); }

        [Label("剩余数量")]
        public static readonly Property<decimal?> RemainQtyProperty = P<SaleRetDeliveryDetail>.Register(e => e.RemainQty);
        public decimal? RemainQty { get => GetProperty(RemainQtyProperty); set => this.SetProperty(RemainQtyProperty, value); }

        /// <summary>
        /// AsnDetailId is nullable, so a line can exist before it is tied to an ASN detail.
        /// </summary>
        [Label("ASN明细")]
        public static readonly IRefIdProperty AsnDetailIdProperty = P<SaleRetDeliveryDetail>.RegisterRefId<double>(e => e.AsnDetailId, ReferenceType.Normal);
        public static readonly RefEntityProperty<AsnDetail> AsnDetailProperty = P<SaleRetDeliveryDetail>.RegisterRef<AsnDetail>(e => e.AsnDetail, AsnDetailIdProperty);
        public double? AsnDetailId { get => GetRefId(AsnDetailIdProperty); set => SetRefId(AsnDetailIdProperty, value); }
        public AsnDetail AsnDetail { get => GetRefEntity(AsnDetailProperty); set => SetRefEntity(AsnDetailProperty, value); }

        /// <summary>
        /// The package rule and the package unit below are two separate Normal references with
        /// non-nullable ids. This class does not link ItemPackageRuleDetail to ItemPackageRule or
        /// to Item.
        /// </summary>
        [Label("包装规则")]
        public static readonly IRefIdProperty ItemPackageRuleIdProperty = P<SaleRetDeliveryDetail>.RegisterRefId<double>(e => e.ItemPackageRuleId, ReferenceType.Normal);
        public static readonly RefEntityProperty<ItemPackageRule> ItemPackageRuleProperty = P<SaleRetDeliveryDetail>.RegisterRef<ItemPackageRule>(e => e.ItemPackageRule, ItemPackageRuleIdProperty);
        public double ItemPackageRuleId { get => GetRefId(ItemPackageRuleIdProperty); set => SetRefId(ItemPackageRuleIdProperty, value); }
        public ItemPackageRule ItemPackageRule { get => GetRefEntity(ItemPackageRuleProperty); set => SetRefEntity(ItemPackageRuleProperty, value); }

        [Label("包装单位")]
        public static readonly IRefIdProperty ItemPackageRuleDetailIdProperty = P<SaleRetDeliveryDetail>.RegisterRefId<double>(e => e.ItemPackageRuleDetailId, ReferenceType.Normal);
        public static readonly RefEntityProperty<ItemPackageRuleDetail> ItemPackageRuleDetailProperty = P<SaleRetDeliveryDetail>.RegisterRef<ItemPackageRuleDetail>(e => e.ItemPackageRuleDetail, ItemPackageRuleDetailIdProperty);
        public double ItemPackageRuleDetailId { get => GetRefId(ItemPackageRuleDetailIdProperty); set => SetRefId(ItemPackageRuleDetailIdProperty, value); }
        public ItemPackageRuleDetail ItemPackageRuleDetail { get => GetRefEntity(ItemPackageRuleDetailProperty); set => SetRefEntity(ItemPackageRuleDetailProperty, value); }

        [Label("是否需要检验")]
        public static readonly Property<bool> IsNeedIqcProperty = P<SaleRetDeliveryDetail>.Register(t => t.IsNeedIqc);
        public bool IsNeedIqc { get => GetProperty(IsNeedIqcProperty); set => SetProperty(IsNeedIqcProperty, value); }

        /// <summary>
        /// ItemPackQty is a non-nullable decimal with no MinValue, unlike ExpectQty and
        /// EstablishedQty.
        /// </summary>
        [Label("包装产品数")]
        public static readonly Property<decimal> ItemPackQtyProperty = P<SaleRetDeliveryDetail>.Register(e => e.ItemPackQty);
        public decimal ItemPackQty { get => GetProperty(ItemPackQtyProperty); set => this.SetProperty(ItemPackQtyProperty, value); }

        /// <summary>
        /// IsSpecial holds a string rather than a bool, so its values are text, not true or false.
        /// </summary>
        [Label("特殊库存")]
        public static readonly Property<string> IsSpecialProperty = P<SaleRetDeliveryDetail>.Register(e => e.IsSpecial);
        public string IsSpecial { get => GetProperty(IsSpecialProperty); set => this.SetProperty(IsSpecialProperty, value); }

        /// <summary>
        /// Volume and Weight are the line's own values: at least 0 when set and null when unknown.
        /// Their labels give cubic centimetres and grams. They are stored apart from ItemVolume and
        /// ItemWeight, which are read from the item.
        /// </summary>
        [Label("体积(CM³)"), MinValue(0)]
        public static readonly Property<decimal?> VolumeProperty = P<SaleRetDeliveryDetail>.Register(e => e.Volume);
        public decimal? Volume { get => GetProperty(VolumeProperty); set => this.SetProperty(VolumeProperty, value); }

        [Label("净重(G)"), MinValue(0)]
        public static readonly Property<decimal?> WeightProperty = P<SaleRetDeliveryDetail>.Register(e => e.Weight);
        public decimal? Weight { get => GetProperty(WeightProperty); set => this.SetProperty(WeightProperty, value); }

        /// <summary>
        /// Lot and the numbered LotAtt fields are stored exactly as set. Their types differ: 01,
        /// 02, 11 and 12 are nullable dates, 05 and 06 are nullable decimals, and the rest are
        /// strings capped at 80 characters.
        /// </summary>
        [Label("库存批次号"), MaxLength(80)]
        public static readonly Property<string> LotProperty = P<SaleRetDeliveryDetail>.Register(e => e.Lot);
        public string Lot { get => GetProperty(LotProperty); set => this.SetProperty(LotProperty, value); }

        /// <summary>
        /// LotAtt01 and LotAtt02 are labelled production date and expiry date. This class does not
        /// compare the two.
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<DateTime?> LotAtt01Property = P<SaleRetDeliveryDetail>.Register(e => e.LotAtt01);
        public DateTime? LotAtt01 { get => GetProperty(LotAtt01Property); set => this.SetProperty(LotAtt01Property, value); }

        [Label("失效日期")]
        public static readonly Property<DateTime?> LotAtt02Property = P<SaleRetDeliveryDetail>.Register(e => e.LotAtt02);
        public DateTime? LotAtt02 { get => GetProperty(LotAtt02Property); set => this.SetProperty(LotAtt02Property, value); }

        [Label("生产批次"), MaxLength(80)]
        public static readonly Property<string> LotAtt04Property = P<SaleRetDeliveryDetail>.Register(e => e.LotAtt04);
        public string LotAtt04 { get => GetProperty(LotAtt04Property); set => this.SetProperty(LotAtt04Property, value); }

        [Label("批次属性05")]
        public static readonly Property<decimal?> LotAtt05Property = P<SaleRetDeliveryDetail>.Register(e => e.LotAtt05);
        public decimal? LotAtt05 { get => GetProperty(LotAtt05Property); set => this.SetProperty(LotAtt05Property, value); }

        [Label("批次属性06")]
        public static readonly Property<decimal?> LotAtt06Property = P<SaleRetDeliveryDetail>.Register(e => e.LotAtt06);
        public decimal? LotAtt06 { get => GetProperty(LotAtt06Property); set => this.SetProperty(LotAtt06Property, value); }

        [Label("SAP批次号"), MaxLength(80)]
        public static readonly Property<string> LotAtt07Property = P<SaleRetDeliveryDetail>.Register(e => e.LotAtt07);
        public string LotAtt07 { get => GetProperty(LotAtt07Property); set => this.SetProperty(LotAtt07Property, value); }

        [Label("批次属性08"), MaxLength(80)]
        public static readonly Property<string> LotAtt08Property = P<SaleRetDeliveryDetail>.Register(e => e.LotAtt08);
        public string LotAtt08 { get => GetProperty(LotAtt08Property); set => this.SetProperty(LotAtt08Property, value); }

        [Label("批次属性09"), MaxLength(80)]
        public static readonly Property<string> LotAtt09Property = P<SaleRetDeliveryDetail>.Register(e => e.LotAtt09);
        public string LotAtt09 { get => GetProperty(LotAtt09Property); set => this.SetProperty(LotAtt09Property, value); }

        [Label("批次属性10"), MaxLength(80)]
        public static readonly Property<string> LotAtt10Property = P<SaleRetDeliveryDetail>.Register(e => e.LotAtt10);
        public string LotAtt10 { get => GetProperty(LotAtt10Property); set => this.SetProperty(LotAtt10Property, value); }

        [Label("批次属性11")]
        public static readonly Property<DateTime?> LotAtt11Property = P<SaleRetDeliveryDetail>.Register(e => e.LotAtt11);
        public DateTime? LotAtt11 { get => GetProperty(LotAtt11Property); set => this.SetProperty(LotAtt11Property, value); }

        [Label("批次属性12")]
        public static readonly Property<DateTime?> LotAtt12Property = P<SaleRetDeliveryDetail>.Register(e => e.LotAtt12);
        public DateTime? LotAtt12 { get => GetProperty(LotAtt12Property); set => this.SetProperty(LotAtt12Property, value); }

        /// <summary>
        /// Remark allows up to 2000 characters, the largest length limit on this entity.
        /// </summary>
        [Label("备注"), MaxLength(2000)]
        public static readonly Property<string> RemarkProperty = P<SaleRetDeliveryDetail>.Register(e => e.Remark);
        public string Remark { get => GetProperty(RemarkProperty); set => this.SetProperty(RemarkProperty, value); }

        /// <summary>
        /// SourceKey has no MaxLength attribute, so this declaration places no cap on its length.
        /// </summary>
        [Label("来源主键")]
        public static readonly Property<string> SourceKeyProperty = P<SaleRetDeliveryDetail>.Register(e => e.SourceKey);
        public string SourceKey { get => GetProperty(SourceKeyProperty); set => this.SetProperty(SourceKeyProperty, value); }

        /// <summary>
        /// ShipperCode is capped at 80 characters and ShipperName at 240.
        /// </summary>
        [Label("货主编码"), MaxLength(80)]
        public static readonly Property<string> ShipperCodeProperty = P<SaleRetDeliveryDetail>.Register(e => e.ShipperCode);
        public string ShipperCode { get => GetProperty(ShipperCodeProperty); set => this.SetProperty(ShipperCodeProperty, value); }

        [Label("货主名称"), MaxLength(240)]
        public static readonly Property<string> ShipperNameProperty = P<SaleRetDeliveryDetail>.Register(e => e.ShipperName);
        public string ShipperName { get => GetProperty(ShipperNameProperty); set => this.SetProperty(ShipperNameProperty, value); }

        /// <summary>
        /// IsReturnSourceLot is bool?, so null is a third state distinct from false. A reader that
        /// folds null into false loses that difference.
        /// </summary>
        [Label("原批次退")]
        public static readonly Property<bool?> IsReturnSourceLotProperty = P<SaleRetDeliveryDetail>.Register(e => e.IsReturnSourceLot);
        public bool? IsReturnSourceLot { get => GetProperty(IsReturnSourceLotProperty); set => this.SetProperty(IsReturnSourceLotProperty, value); }

        /// <summary>
        /// SapVoucher and UnPostingSapVoucher hold voucher numbers as plain strings. Together with
        /// the three-state IsUnPosting flag and the UnPostingErrorInfo text, they record posting
        /// and reversal. No code here sets any of them, so their values reflect only what callers
        /// write.
        /// </summary>
        [Label("SAP凭证")]
        public static readonly Property<string> SapVoucherProperty = P<SaleRetDeliveryDetail>.Register(e => e.SapVoucher);
        public string SapVoucher { get => GetProperty(SapVoucherProperty); set => this.SetProperty(SapVoucherProperty, value); }

        [Label("冲销凭证")]
        public static readonly Property<string> UnPostingSapVoucherProperty = P<SaleRetDeliveryDetail>.Register(e => e.UnPostingSapVoucher);
        public string UnPostingSapVoucher { get => GetProperty(UnPostingSapVoucherProperty); set => this.SetProperty(UnPostingSapVoucherProperty, value); }

        [Label("是否冲销")]
        public static readonly Property<bool?> IsUnPostingProperty = P<SaleRetDeliveryDetail>.Register(e => e.IsUnPosting);
        public bool? IsUnPosting { get => GetProperty(IsUnPostingProperty); set => this.SetProperty(IsUnPostingProperty, value); }

        [Label("冲销失败信息")]
        public static readonly Property<string> UnPostingErrorInfoProperty = P<SaleRetDeliveryDetail>.Register(e => e.UnPostingErrorInfo);
        public string UnPostingErrorInfo { get => GetProperty(UnPostingErrorInfoProperty); set => this.SetProperty(UnPostingErrorInfoProperty, value); }

        /// <summary>
        /// The view properties are registered with RegisterView and a path through Item, and they
        /// expose only a getter, so they cannot be assigned on the line. Changing what they return
        /// means changing the referenced Item or the ItemId.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SaleRetDeliveryDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// 物料编码(View.Item_Code)
        /// </summary>
        public string ItemCode => GetProperty(ItemCodeProperty);

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<SaleRetDeliveryDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 物料名称(View.Item_Name)
        /// </summary>
        public string ItemName => GetProperty(ItemNameProperty);

        /// <summary>
        /// ItemVolume and ItemWeight are nullable values read through Item. They are separate from
        /// the line's own Volume and Weight, which are set directly.
        /// </summary>
        [Label("物料体积")]
        public static readonly Property<decimal?> ItemVolumeProperty = P<SaleRetDeliveryDetail>.RegisterView(e => e.ItemVolume, p => p.Item.Volume);
        /// <summary>
        /// 物料体积(View.Item_Volume)
        /// </summary>
        public decimal? ItemVolume => GetProperty(ItemVolumeProperty);

        [Label("物料净重")]
        public static readonly Property<decimal?> ItemWeightProperty = P<SaleRetDeliveryDetail>.RegisterView(e => e.ItemWeight, p => p.Item.Weight);
        /// <summary>
        /// 物料净重(View.Item_Weight)
        /// </summary>
        public decimal? ItemWeight => GetProperty(ItemWeightProperty);

        /// <summary>
        /// This view follows two references, from Item to its Unit, before reading Name.
        /// </summary>
        [Label("主单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<SaleRetDeliveryDetail>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// 单位名称(View.Item_Unit_Name)
        /// </summary>
        public string ItemUnitName => GetProperty(ItemUnitNameProperty);
    }
}
