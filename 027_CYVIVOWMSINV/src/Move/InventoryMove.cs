/*
 * Root entity for a material move order. It owns lists of detail lines and serial numbers obtained
 * through GetLazyList. Its config maps it onto the move table and sets the length of the reason
 * column inherited from InventoryMoveBase.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.INV.Move
{
    /// <summary>
    /// 物资移动单：把库存从一个库位移到另一个库位的单据，明细与序列号挂在单据下。
    /// </summary>
    [Label("物资移动")]
    [DisplayMember("No")]
    [RootEntity]
    [Serializable]
    public class InventoryMove : InventoryMoveBase
    {
        /// <summary>
        /// 物资移动单明细集合
        /// </summary>
        [Label("明细")]
        public static readonly ListProperty<EntityList<InventoryMoveDetail>> InventoryMoveDetailListProperty = P<InventoryMove>.RegisterList(e => e.InventoryMoveDetailList);
        /// <summary>
        /// 物资移动单明细集合
        /// </summary>
        public EntityList<InventoryMoveDetail> InventoryMoveDetailList { get { return GetLazyList(InventoryMoveDetailListProperty); } }

        /// <summary>
        /// 物资移动单序列号集合
        /// </summary>
        [Label("序列号")]
        public static readonly ListProperty<EntityList<InventoryMoveSn>> InventoryMoveSnListProperty = P<InventoryMove>.RegisterList(e => e.InventoryMoveSnList);
        /// <summary>
        /// 物资移动单序列号集合
        /// </summary>
        public EntityList<InventoryMoveSn> InventoryMoveSnList { get { return GetLazyList(InventoryMoveSnListProperty); } }
    }

    internal class InventoryMoveConfig : EntityConfig<InventoryMove>
    {
        protected override void ConfigMeta()
        {
            // Move orders share the INV_MOVE table with the automated-storage move orders.
            this.Meta.MapAllProperties(this.Meta.MapTable("INV_MOVE"));
            // The reason description comes from InventoryMoveBase; its column is sized here to
            // 4000 characters, after all properties are mapped.
            this.Meta.Property(InventoryMoveBase.ReasonDescProperty).ColumnMeta.HasLength(4000);
            this.Meta.EnablePhantoms();
        }
    }
}
