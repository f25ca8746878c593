/*
 * Defines a root entity that records one stock quantity for a storer, lot, warehouse and item on a
 * snapshot date, mapped to the INV_SNAPSHOT table. Every value is held in a statically registered
 * managed property, and the CLR properties only forward to the framework accessors. Each of the
 * three references (Lot, Warehouse, Item) is a pair: a double Id property plus an entity property
 * registered against that Id, so both members of a pair describe the same link. The nested
 * configuration maps all registered properties to columns and enables phantoms.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Inventory.Commom;
using CYVIVO.MetaModel;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 库存快照
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(InventorySnapshot.Id))]
    [Label("库存快照")]
    public class InventorySnapshot : DataEntity
    {
        /// <summary>
        /// 货主编码
        /// </summary>
        [Label("货主编码")]
        public static readonly Property<string> StorerCodeProperty = P<InventorySnapshot>.Register(e => e.StorerCode);
        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { this.SetProperty(StorerCodeProperty, value); }
        }

        /// <summary>
        /// 批次Id标识
        /// </summary>
        [Label("批次")]
        public static readonly IRefIdProperty LotIdProperty = P<InventorySnapshot>.RegisterRefId(e => e.LotId, ReferenceType.Association);
        /// <summary>
        /// Key half of the Lot reference, registered as an Association; LotProperty below is bound
        /// to this Id, so changing either member changes the same link.
        /// </summary>
        public double LotId { get { return (double)this.GetRefId(LotIdProperty); } set { this.SetRefId(LotIdProperty, value); } }

        /// <summary>
        /// Passing LotIdProperty here is what ties the Lot entity to the LotId value above.
        /// </summary>
        public static readonly RefEntityProperty<Lot> LotProperty =
             P<InventorySnapshot>.RegisterRef(e => e.Lot, LotIdProperty);
        /// <summary>
        /// Reads and writes the lot through LotProperty, so it goes through the same reference as
        /// LotId and not through a separate field.
        /// </summary>
        public Lot Lot
        {
            get { return this.GetRefEntity(LotProperty); }
            set { this.SetRefEntity(LotProperty, value); }
        }

        /// <summary>
        /// WMS批次号
        /// </summary>
        [Label("WMS批次号")]
        public static readonly Property<string> LotCodeProperty = P<InventorySnapshot>.Register(e => e.LotCode);
        /// <summary>
        /// Stored in its own column alongside the Lot reference; nothing in this class keeps it
        /// equal to the referenced lot's code.
        /// </summary>
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { this.SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// 项目号
        /// </summary>
        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<InventorySnapshot>.Register(e => e.ProjectNo);
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { this.SetProperty(ProjectNoProperty, value); }
        }

        /// <summary>
        /// 任务号
        /// </summary>
        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<InventorySnapshot>.Register(e => e.TaskNo);
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { this.SetProperty(TaskNoProperty, value); }
        }

        /// <summary>
        /// 现有量
        /// </summary>
        [Label("现有量")]
        public static readonly Property<decimal> QtyProperty = P<InventorySnapshot>.Register(e => e.Qty);
        /// <summary>
        /// Decimal with no range check here, so zero or negative quantities are stored as given.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 仓库Id
        /// </summary>
        public static readonly IRefIdProperty WarehouseIdProperty = P<InventorySnapshot>.RegisterRefId(e => e.WarehouseId, ReferenceType.Association);
        /// <summary>
        /// Warehouse link key, registered as an Association in the same way as LotId.
        /// </summary>
        public double WarehouseId { get { return (double)this.GetRefId(WarehouseIdProperty); } set { this.SetRefId(WarehouseIdProperty, value); } }

        /// <summary>
        /// Bound to WarehouseIdProperty, so Warehouse and WarehouseId are two views of the same
        /// link.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty =
            P<InventorySnapshot>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);

        public Warehouse Warehouse
        {
            get { return this.GetRefEntity(WarehouseProperty); }
            set { this.SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 商品标识
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<InventorySnapshot>.RegisterRefId(e => e.ItemId, ReferenceType.Association);
        /// <summary>
        /// Item link key, following the same Id-plus-entity pattern as the lot and warehouse
        /// references.
        /// </summary>
        public double ItemId { get { return (double)this.GetRefId(ItemIdProperty); } set { this.SetRefId(ItemIdProperty, value); } }

        /// <summary>
        /// Registered against ItemIdProperty, so the Item property below resolves through this Id.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty =
            P<InventorySnapshot>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        

        /// <summary>
        /// 快照日期
        /// </summary>
        [Label("快照日期")]
        public static readonly Property<DateTime> SnapshotDateProperty = P<InventorySnapshot>.Register(e => e.SnapshotDate);
        public DateTime SnapshotDate
        {
            get { return GetProperty(SnapshotDateProperty); }
            set { this.SetProperty(SnapshotDateProperty, value); }
        }

        /// <summary>
        /// Nested entity configuration that supplies the persistence metadata for
        /// InventorySnapshot.
        /// </summary>
        internal class InventorySnapshotConfig : EntityConfig<InventorySnapshot>
        {
            protected override void ConfigMeta()
            {
                // MapAllProperties maps every registered property, so a property added to this
                // class gets an INV_SNAPSHOT column without any further change here.
                this.Meta.MapTable("INV_SNAPSHOT").MapAllProperties();
                // Enabled after the table mapping, the same order used by the LotLpnOnhandLotCode
                // configuration.
                this.Meta.EnablePhantoms();
            }
        }
    }
}
