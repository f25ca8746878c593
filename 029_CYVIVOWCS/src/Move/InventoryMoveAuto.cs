/*
 * Defines a warehouse move document entity, with a lazily loaded list of serial-number child rows,
 * and its configuration, which maps the entity onto the INV_MOVE table and adjusts one inherited
 * column.
 */
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac;
using CYVIVO.WMS.INV.Move;
using CYVIVO.WMS.INV.Move.Configs;
using System;

namespace CYVIVO.WCS.Move
{
    /// <summary>
    /// 立库移动
    /// </summary>
    [Label("立库移动")]
    [DisplayMember("No")]
    [ConditionQueryType(typeof(InventoryMoveAutoCriteria))]
    [RootEntity]
    [EntityWithConfig(typeof(InventoryMoveNoConfig))]
    [BillPrintable(typeof(InventoryMovePrintable))]
    [Serializable]
    public class InventoryMoveAuto : InventoryMoveBase
    {
        /// <summary>
        ///物资移动单序列号集合
        /// </summary>
        [Label("序列号")]
        public static readonly ListProperty<EntityList<InventoryMoveAutoSn>> InventoryMoveSnListProperty = P<InventoryMoveAuto>.RegisterList(e => e.InventoryMoveSnList);
        /// <summary>
        ///物资移动单序列号集合
        /// </summary>
        public EntityList<InventoryMoveAutoSn> InventoryMoveSnList { get { return GetLazyList(InventoryMoveSnListProperty); } }
    }

    /// <summary>
    /// Holds the storage mapping for InventoryMoveAuto.
    /// </summary>
    internal class InventoryMoveAutoConfig : EntityConfig<InventoryMoveAuto>
    {
        protected override void ConfigMeta()
        {
            // The table meta returned by MapTable is passed in, so the registered properties all
            // map to columns of INV_MOVE.
            this.Meta.MapAllProperties(this.Meta.MapTable("INV_MOVE"));

            // ReasonDescProperty comes from InventoryMoveBase; here its column length is set to
            // 4000 for this entity's mapping.
            this.Meta.Property(InventoryMoveBase.ReasonDescProperty).ColumnMeta.HasLength(4000);
            this.Meta.EnablePhantoms();
        }
    }
}
