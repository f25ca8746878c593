/*
 * Defines an entity type that inherits all of LotLpnOnhand's properties unchanged and is shown by
 * its lot code, together with a configuration that maps it to the INV_LOT_LPN_ONHAND table. The
 * configuration leaves several inherited properties without a column, declares three composite
 * indexes and a single-column index on the LPN, and sets column lengths for the item extension
 * fields.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Inventory.Commom;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 批次和LPN库存
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(LotLpnOnhandLotCode.LotCode))]
    [Label("批次和LPN库存")]
    public class LotLpnOnhandLotCode : LotLpnOnhand
    {

    }

    /// <summary>
    /// Holds all table, column and index metadata for the subclass; the subclass itself adds no
    /// members.
    /// </summary>
    internal class LotLpnOnhandLotCodeConfig : EntityConfig<LotLpnOnhandLotCode>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("INV_LOT_LPN_ONHAND").MapAllProperties();

            // 序列号改为普通的字段
            this.Meta.Property(LotLpnOnhand.SeqNoProperty).DontMapColumn();
            // Like the sequence number above, these inherited properties get no column in this
            // mapping.
            this.Meta.Property(LotLpnOnhand.QtySetProperty).DontMapColumn();
            this.Meta.Property(LotLpnOnhand.PcsQtyProperty).DontMapColumn();
            this.Meta.Property(LotLpnOnhand.IsFirstUseProperty).DontMapColumn();
            this.Meta.Property(LotLpnOnhand.DeliveryPartyNameProperty).DontMapColumn();
            this.Meta.Property(LotLpnOnhand.ColorMasterBatchProperty).DontMapColumn();
            this.Meta.Property(LotLpnOnhand.SumVolumeQtyProperty).DontMapColumn();

            // 添加索引
            this.Meta.IndexGroupOnProperties(new IManagedProperty[]
            {
                LotLpnOnhand.LotProperty,
                LotLpnOnhand.StorageLocationIdProperty,
                LotLpnOnhand.ItemIdProperty,
                LotLpnOnhand.LpnProperty,
                LotLpnOnhand.StorerCodeProperty,
            });

            // Leads with storage location and ends with lot code, so it covers lookups by
            // location, item and lot code. The first group leads with the lot instead, and the
            // third leads with the warehouse.
            this.Meta.IndexGroupOnProperties(new IManagedProperty[]
            {
                LotLpnOnhand.StorageLocationIdProperty,
                LotLpnOnhand.ItemIdProperty,
                LotLpnOnhand.LotCodeProperty,
            }
       );

            ///仓库单多查询引起的,需要在INV_LOT_LPN上创建仓库+储位+C_ITEM_ID 索引
            this.Meta.IndexGroupOnProperties(new IManagedProperty[]
            {
                LotLpnOnhand.WarehouseIdProperty,
                LotLpnOnhand.StorageLocationIdProperty,
                LotLpnOnhand.ItemIdProperty,
       }
       );

            // The LPN gets its own index because in the first composite group it is not the
            // leading column.
            this.Meta.Property(LotLpnOnhand.LpnProperty).ColumnMeta.HasIndex();
            // 设置长度
            this.Meta.Property(LotLpnOnhand.ItemExtPropProperty).ColumnMeta.HasLength(480);
            // Allows 2000 characters, against 480 for ItemExtProp on the line above.
            this.Meta.Property(LotLpnOnhand.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);
            // Turned on after the columns and indexes are configured, matching the
            // InventorySnapshot configuration.
            this.Meta.EnablePhantoms();
        }
    }

}
