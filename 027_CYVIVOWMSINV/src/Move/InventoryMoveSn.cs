/*
 * Defines the serial-number child of an inventory move and maps it to the INV_MOVE_SN table. Each
 * row points to its owning move as parent and to one move detail as an ordinary reference. Both
 * are stored as double ids, and each has an entity property resolved through its id.
 */
namespace CYVIVO.WMS.INV.Move
{
    using CYVIVO.Domain;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using CYVIVO.WMS.Common;
    using System;
    using System.Linq.Expressions;

    [Serializable]
    [ChildEntity, Label("库存移动序列号"), DisplayMember("Id")]
    public class InventoryMoveSn : BaseSn
    {
        /// <summary>
        /// Parent reference to the move document that owns this serial; InventoryMoveProperty
        /// resolves the entity from this id.
        /// </summary>
        public static readonly IRefIdProperty InventoryMoveIdProperty = P<InventoryMoveSn>.RegisterRefId<double>(e => e.InventoryMoveId, ReferenceType.Parent);
        public double InventoryMoveId
        {
            // The id is read back as an object and cast to double, which matches the type
            // registered above.
            get { return (double)GetRefId(InventoryMoveIdProperty); }
            set { SetRefId(InventoryMoveIdProperty, value); }
        }
        public static readonly RefEntityProperty<InventoryMove> InventoryMoveProperty = P<InventoryMoveSn>.RegisterRef(e => e.InventoryMove, InventoryMoveIdProperty);
        public InventoryMove InventoryMove
        {
            get { return GetRefEntity(InventoryMoveProperty); }
            set { SetRefEntity(InventoryMoveProperty, value); }
        }
        /// <summary>
        /// Ordinary, non-parent reference to the detail line the serial belongs to.
        /// </summary>
        public static readonly IRefIdProperty InventoryMoveDetailIdProperty = P<InventoryMoveSn>.RegisterRefId<double>(e => e.InventoryMoveDetailId, ReferenceType.Normal);
        public double InventoryMoveDetailId
        {
            get { return (double)GetRefId(InventoryMoveDetailIdProperty); }
            set { SetRefId(InventoryMoveDetailIdProperty, value); }
        }
        public static readonly RefEntityProperty<InventoryMoveDetail> InventoryMoveDetailProperty = P<InventoryMoveSn>.RegisterRef(e => e.InventoryMoveDetail, InventoryMoveDetailIdProperty);
        public InventoryMoveDetail InventoryMoveDetail
        {
            get { return GetRefEntity(InventoryMoveDetailProperty); }
            set { SetRefEntity(InventoryMoveDetailProperty, value); }
        }
    }

    internal class InventoryMoveSnConfig : EntityConfig<InventoryMoveSn>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("INV_MOVE_SN").MapAllProperties();
            // Indexes the document id together with the serial number, the same pair that
            // InvMoveSnNotDuplicateRule checks.
            Meta.IndexGroupOnProperties(InventoryMoveSn.InventoryMoveIdProperty,BaseSn.SNProperty);
            Meta.EnablePhantoms();
        }
    }
}
