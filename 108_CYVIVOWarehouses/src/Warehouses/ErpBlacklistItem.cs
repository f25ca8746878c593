/*
 * Maps a child entity that links an item to its parent Erp sub-warehouse, stored in the
 * ERP_WH_BC_ITEM table. Each reference is held as a numeric id property plus a ref-entity property
 * registered on that id, so both the id and the entity accessor go through the same registered id.
 * The item name and specification model are read-only view properties read through the Item
 * reference. The entity config maps every registered property and enables phantoms.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Items;

namespace CYVIVO.Warehouses.Warehouses
{
    /// <summary>
    /// Erp黑名单物料
    /// </summary>
    [ChildEntity]
    [Label("Erp黑名单物料")]
    [Serializable]
    public class ErpBlacklistItem : DataEntity
    {
        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public readonly static IRefIdProperty ItemIdProperty = P<ErpBlacklistItem>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public readonly static RefEntityProperty<Item> ItemProperty = P<ErpBlacklistItem>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Erp子库
        /// </summary>
        [Label("Erp子库")]
        public readonly static IRefIdProperty ErpWarehouseIdProperty = P<ErpBlacklistItem>.RegisterRefId(e => e.ErpWarehouseId, ReferenceType.Parent);
        /// <summary>
        /// This id is registered with ReferenceType.Parent, which ties the row to the ErpWarehouse
        /// that owns it, unlike the Normal reference to Item.
        /// </summary>
        public double ErpWarehouseId
        {
            get { return (double)GetRefId(ErpWarehouseIdProperty); }
            set { SetRefId(ErpWarehouseIdProperty, value); }
        }
        public readonly static RefEntityProperty<ErpWarehouse> ErpWarehouseProperty = P<ErpBlacklistItem>.RegisterRef(e => e.ErpWarehouse, ErpWarehouseIdProperty);
        public ErpWarehouse ErpWarehouse
        {
            get { return GetRefEntity(ErpWarehouseProperty); }
            set { SetRefEntity(ErpWarehouseProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public readonly static Property<string> ItemNameProperty = P<ErpBlacklistItem>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// There is no setter because the value comes from the view registration p =&gt;
        /// p.Item.Name, following the Item reference instead of being stored on this entity.
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public readonly static Property<string> ItemSpecificationModelProperty = P<ErpBlacklistItem>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }
    }

    internal class ErpBlacklistItemEntityConfig : EntityConfig<ErpBlacklistItem>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ERP_WH_BC_ITEM").MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
