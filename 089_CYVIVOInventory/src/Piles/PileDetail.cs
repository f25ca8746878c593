/*
 * Maps one line of pile content to INV_PILE_DETAIL. Each line records the owning pile, the item,
 * an optional lot and serial number, the quantity, location ids, and owner, project, task and
 * state values copied from the transaction that placed it. ItemCode, ItemName, ItemUnitName and
 * LotCode are read-only view properties filled from the referenced item and lot. Controller
 * queries load them through LoadWithViewProperty. Sn is indexed because the serial lookups in
 * PileController filter on it.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Piles
{
    /// <summary>
    /// 垛明细：垛上的物料、批次、序列号与数量
    /// </summary>
    [ChildEntity]
    [Serializable]
    [Label("垛明细")]
    public class PileDetail : DataEntity
    {
        #region Property

        /// <summary>
        /// PileId is not nullable, so every detail names a pile. DeletePileDetails and RecyclePile
        /// delete details by filtering on this column.
        /// </summary>
        [Label("垛")]
        public static readonly IRefIdProperty PileIdProperty = P<PileDetail>.RegisterRefId(e => e.PileId, ReferenceType.Tight);
        public double PileId
        {
            get { return (double)GetRefId(PileIdProperty); }
            set { SetRefId(PileIdProperty, value); }
        }
        /// <summary>
        /// Navigates to the owning pile through PileId.
        /// </summary>
        public static readonly RefEntityProperty<Pile> PileProperty = P<PileDetail>.RegisterRef(e => e.Pile, PileIdProperty);
        public Pile Pile
        {
            get { return GetRefEntity(PileProperty); }
            set { SetRefEntity(PileProperty, value); }
        }

        /// <summary>
        /// ItemId is not nullable, so every detail names an item. InsertPileDtlFromOutStorage
        /// copies it from the collected item.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<PileDetail>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<PileDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// LotId is nullable. A detail without a lot has no lot for LotCode to read from.
        /// </summary>
        [Label("批次")]
        public static readonly IRefIdProperty LotIdProperty = P<PileDetail>.RegisterRefId(e => e.LotId, ReferenceType.None);
        public double? LotId
        {
            get { return GetRefNullableId(LotIdProperty); }
            set { SetRefNullableId(LotIdProperty, value); }
        }
        public static readonly RefEntityProperty<Lot> LotProperty = P<PileDetail>.RegisterRef(e => e.Lot, LotIdProperty);
        public Lot Lot
        {
            get { return GetRefEntity(LotProperty); }
            set { SetRefEntity(LotProperty, value); }
        }

        /// <summary>
        /// LotCode has no setter and is read from Lot.Code, so it is filled only when the detail is
        /// loaded with view properties. CreatePileLog writes it into the log's Details text.
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<PileDetail>.RegisterView(e => e.LotCode, p => p.Lot.Code);
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
        }

        /// <summary>
        /// GetPileDetailsBySn, GetPileDtlCountBySn and GetPileDtlSnsBySn all filter on this column.
        /// ValidatePileDtlSns refuses any serial found here.
        /// </summary>
        [Label("序列号")]
        public static readonly Property<string> SnProperty = P<PileDetail>.Register(e => e.Sn);
        public string Sn
        {
            get { return GetProperty(SnProperty); }
            set { SetProperty(SnProperty, value); }
        }

        /// <summary>
        /// Out-storage copies the stock transaction's quantity into this decimal unchanged.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<PileDetail>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// WarehouseId is a plain id registered with Register rather than as a reference, so no
        /// warehouse entity is reached through it. StorageLocationId below is registered the same
        /// way.
        /// </summary>
        [Label("仓库")]
        public static readonly Property<double?> WarehouseIdProperty = P<PileDetail>.Register(e => e.WarehouseId);
        public double? WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }

        [Label("库位")]
        public static readonly Property<double?> StorageLocationIdProperty = P<PileDetail>.Register(e => e.StorageLocationId);
        public double? StorageLocationId
        {
            get { return GetProperty(StorageLocationIdProperty); }
            set { SetProperty(StorageLocationIdProperty, value); }
        }

        /// <summary>
        /// StorerCode, ProjectNo and TaskNo are copied from the base transaction data during
        /// out-storage and stay null when that data is absent.
        /// </summary>
        [Label("货主")]
        public static readonly Property<string> StorerCodeProperty = P<PileDetail>.Register(e => e.StorerCode);
        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }

        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<PileDetail>.Register(e => e.ProjectNo);
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<PileDetail>.Register(e => e.TaskNo);
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        /// <summary>
        /// OnhandState is not nullable. When neither the transaction nor its base data gives a
        /// state, out-storage stores the enum's default.
        /// </summary>
        [Label("库存状态")]
        public static readonly Property<OnhandState> OnhandStateProperty = P<PileDetail>.Register(e => e.OnhandState);
        public OnhandState OnhandState
        {
            get { return GetProperty(OnhandStateProperty); }
            set { SetProperty(OnhandStateProperty, value); }
        }

        /// <summary>
        /// The extended property value and its display name are copied together from the collected
        /// data.
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<PileDetail>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        [Label("物料扩展属性名称")]
        public static readonly Property<string> ItemExtPropNameProperty = P<PileDetail>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// ItemState is not nullable. Out-storage sets PickOut, and cancelling out-storage removes
        /// details in that state.
        /// </summary>
        [Label("货物状态")]
        public static readonly Property<ItemState> ItemStateProperty = P<PileDetail>.Register(e => e.ItemState);
        public ItemState ItemState
        {
            get { return GetProperty(ItemStateProperty); }
            set { SetProperty(ItemStateProperty, value); }
        }
        #endregion

        #region 视图属性

        /// <summary>
        /// These views read through Item, and through Item.Unit for the unit name. CreatePileLog
        /// uses ItemCode in its Details text.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PileDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PileDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<PileDetail>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        public string ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
        }

        #endregion
    }

    internal class PileDetailConfig : EntityConfig<PileDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("INV_PILE_DETAIL").MapAllProperties();
            Meta.Property(PileDetail.SnProperty).ColumnMeta.HasIndex();
        }
    }
}
