/*
 * Defines a serial-number record for an inventory freeze bill, extending BaseSn with two links. It
 * belongs to the InventoryFrozen bill through a parent-type reference and also points at one
 * InventoryFrozenDetail line through an ordinary reference, so a serial number sits directly under
 * the bill while naming the line it goes with. As in the detail class, each link is a registered
 * id property paired with an entity property, read and written through GetRefId/SetRefId and
 * GetRefEntity/SetRefEntity. InventoryFrozenSnConfig maps all properties to the INV_FROZEN_SN
 * table.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using System;

namespace CYVIVO.WMS.INV.Frozen
{
    /// <summary>
    ///   序列号
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("序列号")]
    public class InventoryFrozenSn : BaseSn
    {

        #region 字段


        /// <summary>
        ///   库存冻结
        /// </summary>
        [Label("库存冻结")]
        public static readonly IRefIdProperty InventoryFrozenIdProperty = P<InventoryFrozenSn>.RegisterRefId(e => e.InventoryFrozenId, ReferenceType.Parent);

        /// <summary>
        ///   库存冻结
        /// </summary>
        public static readonly RefEntityProperty<InventoryFrozen> InventoryFrozenProperty = P<InventoryFrozenSn>.RegisterRef(e => e.InventoryFrozen, InventoryFrozenIdProperty);


        /// <summary>
        ///   冻结明细
        /// </summary>
        [Label("冻结明细")]
        public static readonly IRefIdProperty InventoryFrozenDetailIdProperty = P<InventoryFrozenSn>.RegisterRefId(e => e.InventoryFrozenDetailId);

        /// <summary>
        ///   冻结明细
        /// </summary>
        public static readonly RefEntityProperty<InventoryFrozenDetail> InventoryFrozenDetailProperty = P<InventoryFrozenSn>.RegisterRef(e => e.InventoryFrozenDetail, InventoryFrozenDetailIdProperty);

        #endregion

        #region 属性

        /// <summary>
        /// 库存冻结
        /// </summary>
        public double InventoryFrozenId
        {
            // The parent bill's id, cast to double like every reference id in these entities.
            get { return (double)GetRefId(InventoryFrozenIdProperty); }
            set
            {
                SetRefId(InventoryFrozenIdProperty, value);
            }
        }

        /// <summary>
        /// 库存冻结
        /// </summary>
        public InventoryFrozen InventoryFrozen
        {
            // Resolves the owning bill through InventoryFrozenProperty, which is paired with the
            // parent id property.
            get { return GetRefEntity(InventoryFrozenProperty); }
            set
            {
                SetRefEntity(InventoryFrozenProperty, value);
            }
        }

        /// <summary>
        /// 冻结明细
        /// </summary>
        public double InventoryFrozenDetailId
        {
            // Not a parent reference: the owner is the bill, and this id only records which detail
            // line the serial number goes with; nothing in this class checks that the line belongs
            // to the same bill.
            get { return (double)GetRefId(InventoryFrozenDetailIdProperty); }
            set
            {
                SetRefId(InventoryFrozenDetailIdProperty, value);
            }
        }

        /// <summary>
        /// 冻结明细
        /// </summary>
        public InventoryFrozenDetail InventoryFrozenDetail
        {
            // Resolved from InventoryFrozenDetailId through the paired registration.
            get { return GetRefEntity(InventoryFrozenDetailProperty); }
            set
            {
                SetRefEntity(InventoryFrozenDetailProperty, value);
            }
        }

        #endregion
    }

    class InventoryFrozenSnConfig : EntityConfig<InventoryFrozenSn>
    {
        protected override void ConfigMeta()
        {
            // Maps every registered property, including both reference ids, to INV_FROZEN_SN;
            // unlike the detail configuration, no column lengths are overridden.
            Meta.MapTable("INV_FROZEN_SN").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
