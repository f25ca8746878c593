/*
 * Child entity that records one serial number within an inventory move and is stored in the
 * INV_MOVE_SN table. Each row points to its parent InventoryMoveAuto and to one
 * InventoryMoveDetail line, and it exposes that line's source LPN as a read-only view property.
 * The nested config maps every property to the table and indexes the parent id together with the
 * serial number.
 */
using Newtonsoft.Json;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Move;
using System;

namespace CYVIVO.WCS.Move
{
    [ChildEntity]
    [Label("立库移动序列号")]
    [Serializable]
    [DisplayMember("Id")]
    public class InventoryMoveAutoSn : BaseSn
    {
        /// <summary>
        /// ReferenceType.Parent ties each serial to the InventoryMoveAuto that owns it; although
        /// the field is named InventoryMoveAutoIdProperty, it backs the InventoryMoveId property.
        /// </summary>
        public static readonly Domain.IRefIdProperty InventoryMoveAutoIdProperty = P<InventoryMoveAutoSn>.RegisterRefId<double>(e => e.InventoryMoveId, ReferenceType.Parent);
        public double InventoryMoveId
        {
            get
            {
                return (double)GetRefId(InventoryMoveAutoIdProperty);
            }
            set
            {
                SetRefId(InventoryMoveAutoIdProperty, value);
            }
        }
        /// <summary>
        /// Entity form of the parent link, registered on InventoryMoveAutoIdProperty, so the id and
        /// the entity describe the same reference.
        /// </summary>
        public static readonly RefEntityProperty<InventoryMoveAuto> InventoryMoveAutoProperty = P<InventoryMoveAutoSn>.RegisterRef(e => e.InventoryMove, InventoryMoveAutoIdProperty);
        public InventoryMoveAuto InventoryMove
        {
            get
            {
                return GetRefEntity(InventoryMoveAutoProperty);
            }
            set
            {
                SetRefEntity(InventoryMoveAutoProperty, value);
            }
        }
        /// <summary>
        /// An ordinary (non-parent) reference to the move detail line this serial belongs to.
        /// </summary>
        public static readonly Domain.IRefIdProperty InventoryMoveDetailIdProperty = P<InventoryMoveAutoSn>.RegisterRefId<double>(e => e.InventoryMoveDetailId, ReferenceType.Normal);
        public double InventoryMoveDetailId
        {
            get
            {
                return (double)GetRefId(InventoryMoveDetailIdProperty);
            }
            set
            {
                SetRefId(InventoryMoveDetailIdProperty, value);
            }
        }
        public static readonly RefEntityProperty<InventoryMoveDetail> InventoryMoveDetailProperty = P<InventoryMoveAutoSn>.RegisterRef(e => e.InventoryMoveDetail, InventoryMoveDetailIdProperty);
        public InventoryMoveDetail InventoryMoveDetail
        {
            get
            {
                return GetRefEntity(InventoryMoveDetailProperty);
            }
            set
            {
                SetRefEntity(InventoryMoveDetailProperty, value);
            }
        }
        /// <summary>
        /// A view property read through the InventoryMoveDetail reference, so it has a getter only
        /// and shows the detail line's SourceLpn.
        /// </summary>
        [Label("来源LPN")]
        public static readonly Property<string> SourceLpnProperty = P<InventoryMoveAutoSn>.RegisterView(e => e.SourceLpn, p => p.InventoryMoveDetail.SourceLpn);
        public string SourceLpn
        {
            get
            {
                return GetProperty(SourceLpnProperty);
            }
        }
    }
    
    internal class InventoryMoveSnConfig : EntityConfig<InventoryMoveAutoSn>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("INV_MOVE_SN").MapAllProperties();
            // Indexes the parent id together with SN, which is inherited from BaseSn, so a serial
            // can be found within one move.
            this.Meta.IndexGroupOnProperties(InventoryMoveAutoSn.InventoryMoveAutoIdProperty, BaseSn.SNProperty);
            this.Meta.EnablePhantoms();
        }
    }
    
}
