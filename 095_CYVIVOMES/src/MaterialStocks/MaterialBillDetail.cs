/*
 * Describes one line of a material bill as a child entity whose MaterialBillId points to its
 * parent bill. A line names the item to prepare and optionally a lot, plus several quantities, a
 * shipping warehouse, a target warehouse with a storage location, and text fields for the transfer
 * order, replacement group and production lot. The quantities are stored independently: nothing in
 * this class derives one from another, so whoever updates one must keep the related ones in step.
 * View properties are read-only and take display values along reference paths, some running up
 * through the parent bill to its production note and process. The two DontMap properties hold
 * stock figures with setters, like ordinary properties.
 */
using CYVIVO.Domain;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Tech.Processs;
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Commom;
using CYVIVO.Items;

namespace CYVIVO.MES.MaterialStocks
{
    [Serializable]
    [ChildEntity]
    [Label("备料单明细")]
    public class MaterialBillDetail : CYVIVO.Domain.DataEntity
    {
        /// <summary>
        /// ReferenceType.Parent ties this line to its owning MaterialBill. The id is a non-nullable
        /// double, so a line always carries a parent id, and the getter casts the stored id to
        /// double.
        /// </summary>
        [Label("备料单")]
        public static readonly IRefIdProperty MaterialBillIdProperty = P<MaterialBillDetail>.RegisterRefId(e => e.MaterialBillId, ReferenceType.Parent);
        public double MaterialBillId
        {
            get { return (double)GetRefId(MaterialBillIdProperty); }
            set { SetRefId(MaterialBillIdProperty, value); }
        }

        /// <summary>
        /// Registered against MaterialBillIdProperty, so the parent entity and its id describe one
        /// reference. The view paths below start from here.
        /// </summary>
        public static readonly RefEntityProperty<MaterialBill> MaterialBillProperty = P<MaterialBillDetail>.RegisterRef(e => e.MaterialBill, MaterialBillIdProperty);
        public MaterialBill MaterialBill
        {
            get { return GetRefEntity(MaterialBillProperty); }
            set { SetRefEntity(MaterialBillProperty, value); }
        }

        /// <summary>
        /// Non-nullable, unlike LotId: every line must name an item.
        /// </summary>
        [Label("组件编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<MaterialBillDetail>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> ItemProperty = P<MaterialBillDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// The only optional reference on the line. It uses GetRefNullableId and SetRefNullableId,
        /// so "no specific lot" is stored as null.
        /// </summary>
        [Label("指定批次")]
        public static readonly IRefIdProperty LotIdProperty = P<MaterialBillDetail>.RegisterRefId(e => e.LotId, ReferenceType.Normal);
        public double? LotId
        {
            get { return (double?)GetRefNullableId(LotIdProperty); }
            set {  SetRefNullableId(LotIdProperty, value); }
        }

        public static readonly RefEntityProperty<Lot> LotProperty = P<MaterialBillDetail>.RegisterRef(e => e.Lot, LotIdProperty);
        public Lot Lot
        {
            get { return GetRefEntity(LotProperty); }
            set { SetRefEntity(LotProperty, value); }
        }

        /// <summary>
        /// Stored directly and not computed from the other quantities here.
        /// </summary>
        [Label("已发料数")]
        public static readonly Property<decimal> IssuedQtyProperty = P<MaterialBillDetail>.Register(e => e.IssuedQty);
        public decimal IssuedQty
        {
            get { return GetProperty(IssuedQtyProperty); }
            set {  SetProperty(IssuedQtyProperty, value); }
        }

        /// <summary>
        /// The actual requirement, kept apart from TheoryReqQty below so the two figures can
        /// differ.
        /// </summary>
        [Label("实际需求数量")]
        public static readonly Property<decimal> ReqQtyProperty = P<MaterialBillDetail>.Register(e => e.ReqQty);
        public decimal ReqQty
        {
            get { return GetProperty(ReqQtyProperty); }
            set { SetProperty(ReqQtyProperty, value); }
        }

        /// <summary>
        /// The total theoretical requirement, with no link in this class to ReqQty.
        /// </summary>
        [Label("总理论需求数量")]
        public static readonly Property<decimal> TheoryReqQtyProperty = P<MaterialBillDetail>.Register(e => e.TheoryReqQty);
        public decimal TheoryReqQty
        {
            get { return GetProperty(TheoryReqQtyProperty); }
            set { SetProperty(TheoryReqQtyProperty, value); }
        }

        /// <summary>
        /// The only int? quantity; the others are decimal, and all but the stock group count are
        /// non-nullable. Null means no group count was given, as distinct from 0.
        /// </summary>
        [Label("需求团数")]
        public static readonly Property<int?> ReqGroupQtyProperty = P<MaterialBillDetail>.Register(e => e.ReqGroupQty);
        public int? ReqGroupQty
        {
            get { return GetProperty(ReqGroupQtyProperty); }
            set { SetProperty(ReqGroupQtyProperty, value); }
        }

        /// <summary>
        /// The planned preparation quantity. StockedQty and UnStockQty are not recomputed from it:
        /// with Qty 100 and StockedQty 30, UnStockQty stays at whatever was last set rather than
        /// becoming 70.
        /// </summary>
        [Label("备料量")]
        public static readonly Property<decimal> QtyProperty = P<MaterialBillDetail>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// Must be updated alongside UnStockQty, because neither setter touches the other.
        /// </summary>
        [Label("已备料数量")]
        public static readonly Property<decimal> StockedQtyProperty = P<MaterialBillDetail>.Register(e => e.StockedQty);
        public decimal StockedQty
        {
            get { return GetProperty(StockedQtyProperty); }
            set { SetProperty(StockedQtyProperty, value); }
        }

        /// <summary>
        /// A stored value, not Qty minus StockedQty, so it can drift if only one of them is
        /// changed.
        /// </summary>
        [Label("未备料数量")]
        public static readonly Property<decimal> UnStockQtyProperty = P<MaterialBillDetail>.Register(e => e.UnStockQty);
        public decimal UnStockQty
        {
            get { return GetProperty(UnStockQtyProperty); }
            set { SetProperty(UnStockQtyProperty, value); }
        }


        /// <summary>
        /// Non-nullable, so every line names a source warehouse. The getter casts the stored id to
        /// double.
        /// </summary>
        [Label("发货仓库")]
        public static readonly IRefIdProperty ShippingWarehouseIdProperty = P<MaterialBillDetail>.RegisterRefId(e => e.ShippingWarehouseId, ReferenceType.Normal);
        public double ShippingWarehouseId
        {
            get { return (double)GetRefId(ShippingWarehouseIdProperty); }
            set { SetRefId(ShippingWarehouseIdProperty, value); }
        }

        public static readonly RefEntityProperty<Warehouse> ShippingWarehouseProperty = P<MaterialBillDetail>.RegisterRef(e => e.ShippingWarehouse, ShippingWarehouseIdProperty);
        public Warehouse ShippingWarehouse
        {
            get { return GetRefEntity(ShippingWarehouseProperty); }
            set { SetRefEntity(ShippingWarehouseProperty, value); }
        }

        /// <summary>
        /// Also required. Together with TargetStorageLocation, it gives the destination of the
        /// prepared material.
        /// </summary>
        [Label("目标仓库")]
        public static readonly IRefIdProperty TargetWHIdProperty = P<MaterialBillDetail>.RegisterRefId(e => e.TargetWHId, ReferenceType.Normal);
        public double TargetWHId
        {
            get { return (double)GetRefId(TargetWHIdProperty); }
            set { SetRefId(TargetWHIdProperty, value); }
        }

        public static readonly RefEntityProperty<Warehouse> TargetWHProperty = P<MaterialBillDetail>.RegisterRef(e => e.TargetWH, TargetWHIdProperty);
        public Warehouse TargetWH
        {
            get { return GetRefEntity(TargetWHProperty); }
            set { SetRefEntity(TargetWHProperty, value); }
        }

        /// <summary>
        /// A required reference to the storage location. This class does not check that it belongs
        /// to TargetWH.
        /// </summary>
        [Label("目标库位")]
        public static readonly IRefIdProperty TargetStorageLocationIdProperty = P<MaterialBillDetail>.RegisterRefId(e => e.TargetStorageLocationId, ReferenceType.Normal);
        public double TargetStorageLocationId
        {
            get { return (double)GetRefId(TargetStorageLocationIdProperty); }
            set { SetRefId(TargetStorageLocationIdProperty, value); }
        }

        public static readonly RefEntityProperty<StorageLocation> TargetStorageLocationProperty = P<MaterialBillDetail>.RegisterRef(e => e.TargetStorageLocation, TargetStorageLocationIdProperty);
        public StorageLocation TargetStorageLocation
        {
            get { return GetRefEntity(TargetStorageLocationProperty); }
            set { SetRefEntity(TargetStorageLocationProperty, value); }
        }

        /// <summary>
        /// Plain text rather than a reference, so no entity lookup is tied to it.
        /// </summary>
        [Label("转移单号")]
        public static readonly Property<string> TransferOrderNoProperty = P<MaterialBillDetail>.Register(e => e.TransferOrderNo);
        public string TransferOrderNo
        {
            get { return GetProperty(TransferOrderNoProperty); }
            set { SetProperty(TransferOrderNoProperty, value); }
        }

        /// <summary>
        /// Kept as a string, not a reference, so lines sharing a group are related only by an equal
        /// value.
        /// </summary>
        [Label("替代组")]
        public static readonly Property<string> ReplacementItemGroupProperty = P<MaterialBillDetail>.Register(e => e.ReplacementItemGroup);
        public string ReplacementItemGroup
        {
            get { return GetProperty(ReplacementItemGroupProperty); }
            set {  SetProperty(ReplacementItemGroupProperty, value); }
        }

        /// <summary>
        /// Text that names a production lot, separate from the Lot reference above.
        /// </summary>
        [Label("指定生产批次")]
        public static readonly Property<string> ProductLotProperty = P<MaterialBillDetail>.Register(e => e.ProductLot);
        public string ProductLot
        {
            get { return GetProperty(ProductLotProperty); }
            set { SetProperty(ProductLotProperty, value); }
        }

        /// <summary>
        /// RegisterView takes the value from Item.Code and exposes only a getter, so the code
        /// changes only through ItemId. It shares its label with ItemIdProperty.
        /// </summary>
        [Label("组件编码")]
        public static readonly Property<string> ItemCodeProperty = P<MaterialBillDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        [Label("组件名称")]
        public static readonly Property<string> ItemNameProperty = P<MaterialBillDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// Follows two references, Item then its Unit, to reach the unit name.
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<MaterialBillDetail>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        public string ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
        }

        /// <summary>
        /// Unlike most view properties here, it has no Label attribute.
        /// </summary>
        public static readonly Property<string> ShippingWHNameProperty = P<MaterialBillDetail>.RegisterView(e => e.ShippingWHName, p => p.ShippingWarehouse.Name);
        public string ShippingWHName
        {
            get { return GetProperty(ShippingWHNameProperty); }
        }

        public static readonly Property<string> TargetWHNameProperty = P<MaterialBillDetail>.RegisterView(e => e.TargetWHName, p => p.TargetWH.Name);
        public string TargetWHName
        {
            get { return GetProperty(TargetWHNameProperty); }
        }

        public static readonly Property<string> TargetStorageLocationNameProperty = P<MaterialBillDetail>.RegisterView(e => e.TargetStorageLocationName, p => p.TargetStorageLocation.Name);
        public string TargetStorageLocationName
        {
            get { return GetProperty(TargetStorageLocationNameProperty); }
        }

        /// <summary>
        /// Reads through the optional Lot reference.
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> LotCodeViewProperty = P<MaterialBillDetail>.RegisterView(e => e.LotCodeView, p => p.Lot.Code);
        public string LotCodeView
        {
            get { return GetProperty(LotCodeViewProperty); }
        }

        /// <summary>
        /// decimal? while ReqGroupQty is int?, so a stock group count can be fractional where the
        /// requirement cannot.
        /// </summary>
        [Label("库存团数")]
        public static readonly Property<decimal?> StockGroupQtyDontMapProperty = P<MaterialBillDetail>.Register(e => e.StockGroupQtyDontMap);
        public decimal? StockGroupQtyDontMap
        {
            get { return GetProperty(StockGroupQtyDontMapProperty); }
            set { SetProperty(StockGroupQtyDontMapProperty, value); }
        }

        /// <summary>
        /// Non-nullable, so an unset value reads as 0 rather than null.
        /// </summary>
        [Label("库存可用量")]
        public static readonly Property<decimal> StockQtyDontMapProperty = P<MaterialBillDetail>.Register(e => e.StockQtyDontMap);
        public decimal StockQtyDontMap
        {
            get { return GetProperty(StockQtyDontMapProperty); }
            set { SetProperty(StockQtyDontMapProperty, value); }
        }

        /// <summary>
        /// Climbs from this line to the parent MaterialBill, then to its ProductionNote, to show
        /// the note number on each line.
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> ProdNoteNoViewProperty = P<MaterialBillDetail>.RegisterView(e =>e.ProdNoteNoView,p=>p.MaterialBill.ProductionNote.No);
        public string ProdNoteNoView
        {
            get { return GetProperty(ProdNoteNoViewProperty); }
        }

        /// <summary>
        /// The process comes from the production note of the parent bill, not from a reference held
        /// by this line. It is exposed as the ProcessNameEnum value PrimaryName.
        /// </summary>
        [Label("工序名字标识")]
        public static readonly Property<ProcessNameEnum> PrimaryNameViewProperty = P<MaterialBillDetail>.RegisterView(e =>e.PrimaryNameView,p=>p.MaterialBill.ProductionNote.Process.PrimaryName);
        public ProcessNameEnum PrimaryNameView
        {
            get { return GetProperty(PrimaryNameViewProperty); }
        }

        /// <summary>
        /// Repeats the parent bill's number on every line by reading MaterialBill.No.
        /// </summary>
        [Label("备料单号")]
        public static readonly Property<string> NoViewProperty = P<MaterialBillDetail>.RegisterView(e =>e.NoView,p=>p.MaterialBill.No);
        public string NoView
        {
            get { return GetProperty(NoViewProperty); }
        }
    }
}
