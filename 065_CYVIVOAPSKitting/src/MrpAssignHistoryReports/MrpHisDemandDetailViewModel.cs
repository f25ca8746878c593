/*
 * Holds one row of a kitting-analysis history report as a serializable root entity keyed by a
 * string. The row carries the demand's kitting state and quantities, the historical demand and
 * demand detail it belongs to, and the demand item and the supply item matched to it. It also
 * carries the supply order, dates, quantities and sources behind that match. Every value lives in
 * a static descriptor registered through P<MrpHisDemandDetailViewModel>, and each CLR property
 * only passes its descriptor to the base-class accessors. References come as an id descriptor
 * followed by an entity descriptor built from it, and four getter-only view properties read the
 * Name and Code of the two referenced items.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.APS.Kitting.KittingProjects;
using CYVIVO.APS.Kitting.MrpAssignReports;

namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports
{
    /// <summary>
    /// 齐套分析明细报表
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("需求明细")]
    public class MrpHisDemandDetailViewModel : Entity<string>
    {
        #region 1需求信息
        /// <summary>
        /// Every value follows one pattern: a static descriptor registered from a lambda that must
        /// name the CLR property it backs, then a property whose accessors pass that descriptor to
        /// the base class, so a rename has to touch the lambda and both accessors together.
        /// </summary>
        [Label("齐套状态")]
        public static readonly Property<KittingState> KittingStateProperty = P<MrpHisDemandDetailViewModel>.Register(e => e.KittingState);
        public KittingState KittingState
        {
            get { return base.GetProperty(KittingStateProperty); }
            set { SetProperty(KittingStateProperty, value); }
        }

        [Label("（去掉）齐套数量")]
        public static readonly Property<Decimal> NoKittingQtyProperty = P<MrpHisDemandDetailViewModel>.Register(e => e.NoKittingQty);
        public Decimal NoKittingQty
        {
            get { return base.GetProperty(NoKittingQtyProperty); }
            set { SetProperty(NoKittingQtyProperty, value); }
        }

        /// <summary>
        /// Nothing in this class derives this quantity from DemandQty, SupplyQty or AvailableQty;
        /// it holds whatever value is assigned, and any consistency between them is kept by the
        /// code that fills the row.
        /// </summary>
        [Label("齐套数量")]
        public static readonly Property<Decimal> KittingQtyProperty = P<MrpHisDemandDetailViewModel>.Register(e => e.KittingQty);
        public Decimal KittingQty
        {
            get { return base.GetProperty(KittingQtyProperty); }
            set { SetProperty(KittingQtyProperty, value); }
        }

        /// <summary>
        /// ReferenceType.Required marks the link to MrpAssignHistoryDemand as mandatory, and the id
        /// is exposed as a non-nullable Double, unlike ItemId and SupplyItemId below, which go
        /// through the nullable accessors and Double?.
        /// </summary>
        [Label("需求物料")]
        public static readonly IRefIdProperty HistoryDemandIdProperty = P<MrpHisDemandDetailViewModel>.RegisterRefId<Double>(e => e.HistoryDemandId, ReferenceType.Required);
        public Double HistoryDemandId
        {
            get { return (Double)GetRefId(HistoryDemandIdProperty); }
            set { SetRefId(HistoryDemandIdProperty, value); }
        }
        /// <summary>
        /// Built from HistoryDemandIdProperty, which links the entity reference to that id; it must
        /// stay below that field because static field initializers run in textual order, and the id
        /// descriptor would still be null here if the two were swapped.
        /// </summary>
        public static readonly RefEntityProperty<MrpAssignHistoryDemand> HistoryDemandProperty = P<MrpHisDemandDetailViewModel>.RegisterRef(e => e.HistoryDemand, HistoryDemandIdProperty);
        public MrpAssignHistoryDemand HistoryDemand
        {
            get { return GetRefEntity(HistoryDemandProperty); }
            set { SetRefEntity(HistoryDemandProperty, value); }
        }

        /// <summary>
        /// Registered without a ReferenceType argument, yet read and written like HistoryDemandId
        /// as a plain Double through GetRefId and SetRefId rather than through the nullable
        /// accessors.
        /// </summary>
        [Label("需求明细")]
        public static readonly IRefIdProperty HistoryDemandDetailIdProperty = P<MrpHisDemandDetailViewModel>.RegisterRefId<Double>(e => e.HistoryDemandDetailId);
        public Double HistoryDemandDetailId
        {
            get { return (Double)GetRefId(HistoryDemandDetailIdProperty); }
            set { SetRefId(HistoryDemandDetailIdProperty, value); }
        }
        /// <summary>
        /// Same ordering rule as HistoryDemandProperty: the id descriptor passed in has to be
        /// declared above this line so it is already initialized.
        /// </summary>
        public static readonly RefEntityProperty<MrpAssignHistoryDemandDetail> HistoryDemandDetailProperty = P<MrpHisDemandDetailViewModel>.RegisterRef(e => e.HistoryDemandDetail, HistoryDemandDetailIdProperty);
        public MrpAssignHistoryDemandDetail HistoryDemandDetail
        {
            get { return GetRefEntity(HistoryDemandDetailProperty); }
            set { SetRefEntity(HistoryDemandDetailProperty, value); }
        }

        [Label("需求物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<MrpHisDemandDetailViewModel>.RegisterRefId<Double>(e => e.ItemId);
        /// <summary>
        /// Optional link to the demand Item: GetRefNullableId and SetRefNullableId let the id be
        /// null, so a row can be stored with no demand item at all.
        /// </summary>
        public Double? ItemId
        {
            get { return (Double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        /// <summary>
        /// Declared after ItemIdProperty for the same initialization-order reason as the other
        /// entity descriptors.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<MrpHisDemandDetailViewModel>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// View property: RegisterView defines its value by the path Item.Name, and with no setter
        /// it cannot be assigned on this row; when ItemId is null there is no Item on that path to
        /// read from.
        /// </summary>
        [Label("需求物料名称")]
        public static readonly Property<string> ItemNameProperty = P<MrpHisDemandDetailViewModel>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return base.GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// A stored string set directly, not derived from Item the way ItemName is.
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<MrpHisDemandDetailViewModel>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return base.GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// Stored independently of DemandQty; no code here multiplies it by any parent quantity, so
        /// a row can hold a UnitQty and a DemandQty that do not match.
        /// </summary>
        [Label("单位用量")]
        public static readonly Property<Decimal> UnitQtyProperty = P<MrpHisDemandDetailViewModel>.Register(e => e.UnitQty);
        public Decimal UnitQty
        {
            get { return base.GetProperty(UnitQtyProperty); }
            set { SetProperty(UnitQtyProperty, value); }
        }

        [Label("需求数量")]
        public static readonly Property<Decimal> DemandQtyProperty = P<MrpHisDemandDetailViewModel>.Register(e => e.DemandQty);
        public Decimal DemandQty
        {
            get { return base.GetProperty(DemandQtyProperty); }
            set { SetProperty(DemandQtyProperty, value); }
        }

        /// <summary>
        /// Nullable, so a row with no expected kitting date holds null rather than
        /// DateTime.MinValue.
        /// </summary>
        [Label("预计齐套日期")]
        public static readonly Property<DateTime?> ExpectKittingDateProperty = P<MrpHisDemandDetailViewModel>.Register(e => e.ExpectKittingDate);
        public DateTime? ExpectKittingDate
        {
            get { return base.GetProperty(ExpectKittingDateProperty); }
            set { SetProperty(ExpectKittingDateProperty, value); }
        }

        /// <summary>
        /// Uses the YesNo enum instead of bool, so the stored value is an enum member and
        /// comparisons must use YesNo values.
        /// </summary>
        [Label("影响齐套")]
        public static readonly Property<YesNo> IsAffectKittingProperty = P<MrpHisDemandDetailViewModel>.Register(e => e.IsAffectKitting);
        public YesNo IsAffectKitting
        {
            get { return base.GetProperty(IsAffectKittingProperty); }
            set { SetProperty(IsAffectKittingProperty, value); }
        }

        [Label("供给编码")]
        public static readonly Property<string> SupplyOrderCodeProperty = P<MrpHisDemandDetailViewModel>.Register(e => e.SupplyOrderCode);
        public string SupplyOrderCode
        {
            get { return base.GetProperty(SupplyOrderCodeProperty); }
            set { SetProperty(SupplyOrderCodeProperty, value); }
        }

        /// <summary>
        /// Kept as a string, so sorting or comparing line numbers is textual: "10" orders before
        /// "9", unlike the numeric order of 9 and 10.
        /// </summary>
        [Label("供给行号")]
        public static readonly Property<String> SupplyLineNoProperty = P<MrpHisDemandDetailViewModel>.Register(e => e.SupplyLineNo);
        public String SupplyLineNo
        {
            get { return base.GetProperty(SupplyLineNoProperty); }
            set { SetProperty(SupplyLineNoProperty, value); }
        }

        [Label("专用号")]
        public static readonly Property<String> SpecialNoProperty = P<MrpHisDemandDetailViewModel>.Register(e => e.SpecialNo);
        public String SpecialNo
        {
            get { return base.GetProperty(SpecialNoProperty); }
            set { SetProperty(SpecialNoProperty, value); }
        }

        /// <summary>
        /// A second, independent link to Item: the supply item can differ from the demand item in
        /// ItemId, and it is also optional through the nullable accessors.
        /// </summary>
        [Label("供应物料编码")]
        public static readonly IRefIdProperty SupplyItemIdProperty = P<MrpHisDemandDetailViewModel>.RegisterRefId<Double>(e => e.SupplyItemId);
        public Double? SupplyItemId
        {
            get { return (Double?)GetRefNullableId(SupplyItemIdProperty); }
            set { SetRefNullableId(SupplyItemIdProperty, value); }
        }
        /// <summary>
        /// Must follow SupplyItemIdProperty for the same static initialization-order reason as
        /// ItemProperty.
        /// </summary>
        public static readonly RefEntityProperty<Item> SupplyItemProperty = P<MrpHisDemandDetailViewModel>.RegisterRef(e => e.SupplyItem, SupplyItemIdProperty);
        public Item SupplyItem
        {
            get { return GetRefEntity(SupplyItemProperty); }
            set { SetRefEntity(SupplyItemProperty, value); }
        }

        /// <summary>
        /// Getter-only view defined by the path SupplyItem.Name; it reads nothing when SupplyItemId
        /// is null.
        /// </summary>
        [Label("供应物料名称")]
        public static readonly Property<string> SupplyItemNameProperty = P<MrpHisDemandDetailViewModel>.RegisterView(e => e.SupplyItemName, p => p.SupplyItem.Name);
        public string SupplyItemName
        {
            get { return base.GetProperty(SupplyItemNameProperty); }
        }

        /// <summary>
        /// Stored directly and not taken from SupplyItem, mirroring ItemExtPropName on the demand
        /// side.
        /// </summary>
        [Label("供应物料扩展属性")]
        public static readonly Property<string> SupplyItemExtPropNameProperty = P<MrpHisDemandDetailViewModel>.Register(e => e.SupplyItemExtPropName);
        public string SupplyItemExtPropName
        {
            get { return base.GetProperty(SupplyItemExtPropNameProperty); }
            set { SetProperty(SupplyItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// A plain int with no range or uniqueness check in this class; duplicate or negative
        /// values are accepted as assigned.
        /// </summary>
        [Label("分配顺序号")]
        public static readonly Property<int> ExecuteNoProperty = P<MrpHisDemandDetailViewModel>.Register(e => e.ExecuteNo);
        public int ExecuteNo
        {
            get { return base.GetProperty(ExecuteNoProperty); }
            set { SetProperty(ExecuteNoProperty, value); }
        }

        /// <summary>
        /// Nullable like the other dates here, so an unknown supply date is null.
        /// </summary>
        [Label("供应日期")]
        public static readonly Property<DateTime?> SupplyDateProperty = P<MrpHisDemandDetailViewModel>.Register(e => e.SupplyDate);
        public DateTime? SupplyDate
        {
            get { return base.GetProperty(SupplyDateProperty); }
            set { SetProperty(SupplyDateProperty, value); }
        }

        [Label("供应数量")]
        public static readonly Property<Decimal> SupplyQtyProperty = P<MrpHisDemandDetailViewModel>.Register(e => e.SupplyQty);
        public Decimal SupplyQty
        {
            get { return base.GetProperty(SupplyQtyProperty); }
            set { SetProperty(SupplyQtyProperty, value); }
        }

        [Label("分配依据")]
        public static readonly Property<string> AssignBasisProperty = P<MrpHisDemandDetailViewModel>.Register(e => e.AssignBasis);
        public string AssignBasis
        {
            get { return base.GetProperty(AssignBasisProperty); }
            set { SetProperty(AssignBasisProperty, value); }
        }

        /// <summary>
        /// Kept separately from AvailableQty further down; nothing in this class relates the two
        /// quantities or computes one from the other.
        /// </summary>
        [Label("当前可用数量")]
        public static readonly Property<Decimal> CurAvailableQtyProperty = P<MrpHisDemandDetailViewModel>.Register(e => e.CurAvailableQty);
        public Decimal CurAvailableQty
        {
            get { return base.GetProperty(CurAvailableQtyProperty); }
            set { SetProperty(CurAvailableQtyProperty, value); }
        }

        [Label("供应商")]
        public static readonly Property<string> SupplierNameProperty = P<MrpHisDemandDetailViewModel>.Register(e => e.SupplierName);
        public string SupplierName
        {
            get { return base.GetProperty(SupplierNameProperty); }
            set { SetProperty(SupplierNameProperty, value); }
        }

        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<MrpHisDemandDetailViewModel>.Register(e => e.WarehouseName);
        public string WarehouseName
        {
            get { return base.GetProperty(WarehouseNameProperty); }
            set { SetProperty(WarehouseNameProperty, value); }
        }

        /// <summary>
        /// Nullable enum, so a row with no source type holds null instead of defaulting to the
        /// first SupplySourceType member.
        /// </summary>
        [Label("供应来源类型")]
        public static readonly Property<SupplySourceType?> SupplySourceTypeProperty = P<MrpHisDemandDetailViewModel>.Register(e => e.SupplySourceType);
        public SupplySourceType? SupplySourceType
        {
            get { return base.GetProperty(SupplySourceTypeProperty); }
            set { SetProperty(SupplySourceTypeProperty, value); }
        }

        [Label("预计到货日期")]
        public static readonly Property<DateTime?> ExpectedDeliveryDateProperty = P<MrpHisDemandDetailViewModel>.Register(e => e.ExpectedDeliveryDate);
        public DateTime? ExpectedDeliveryDate
        {
            get { return base.GetProperty(ExpectedDeliveryDateProperty); }
            set { SetProperty(ExpectedDeliveryDateProperty, value); }
        }

        /// <summary>
        /// A bare decimal with no unit attached here; PurchaseDate is not computed from ArrivalDate
        /// and this value in this class, so all three are set independently.
        /// </summary>
        [Label("采购提前期(采购建议)")]
        public static readonly Property<Decimal> PurchaseAdvanceProperty = P<MrpHisDemandDetailViewModel>.Register(e => e.PurchaseAdvance);
        public Decimal PurchaseAdvance
        {
            get { return base.GetProperty(PurchaseAdvanceProperty); }
            set { SetProperty(PurchaseAdvanceProperty, value); }
        }

        [Label("建议采购日期(采购建议)")]
        public static readonly Property<DateTime?> PurchaseDateProperty = P<MrpHisDemandDetailViewModel>.Register(e => e.PurchaseDate);
        public DateTime? PurchaseDate
        {
            get { return base.GetProperty(PurchaseDateProperty); }
            set { SetProperty(PurchaseDateProperty, value); }
        }

        [Label("建议到货日期(采购建议)")]
        public static readonly Property<DateTime?> ArrivalDateProperty = P<MrpHisDemandDetailViewModel>.Register(e => e.ArrivalDate);
        public DateTime? ArrivalDate
        {
            get { return base.GetProperty(ArrivalDateProperty); }
            set { SetProperty(ArrivalDateProperty, value); }
        }

        /// <summary>
        /// Another independently stored quantity; it is not checked against SupplyQty or
        /// CurAvailableQty anywhere in this class.
        /// </summary>
        [Label("供应可用量")]
        public static readonly Property<Decimal> AvailableQtyProperty = P<MrpHisDemandDetailViewModel>.Register(e => e.AvailableQty);
        public Decimal AvailableQty
        {
            get { return base.GetProperty(AvailableQtyProperty); }
            set { SetProperty(AvailableQtyProperty, value); }
        }

        /// <summary>
        /// Getter-only view over Item.Code; it shares the Item reference with ItemName, so both
        /// change only when ItemId points at a different item.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<MrpHisDemandDetailViewModel>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return base.GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// Getter-only view over SupplyItem.Code, the counterpart of ItemCode on the supply side.
        /// </summary>
        [Label("供应物料编码")]
        public static readonly Property<string> SupplyItemCodeProperty = P<MrpHisDemandDetailViewModel>.RegisterView(e => e.SupplyItemCode, p => p.SupplyItem.Code);
        public string SupplyItemCode
        {
            get { return base.GetProperty(SupplyItemCodeProperty); }
        }
        #endregion
    }
}
