/*
 * Declares the serial-number child rows of an inventory return, stored in table INV_RETURN_SN.
 * Each row carries two references, both registered through the same property system: a parent
 * reference to the return bill and a normal reference to one return detail line. Each reference is
 * exposed as a double id property paired with an entity property built on that id, so setting
 * either side goes through GetRefId/SetRefId or GetRefEntity/SetRefEntity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.INV.BorrowLend
{
    /// <summary>
    /// 返还序列号
    /// </summary>
    [Label("序列号")]
    [ChildEntity]
    [Serializable]
    public class InventoryReturnSn : BaseSn
    {
        /// <summary>
        /// The Parent reference type makes the return bill the owner of this row, unlike the detail
        /// reference below.
        /// </summary>
        [Label("返还单")]
        public static readonly IRefIdProperty InventoryReturnIdProperty = P<InventoryReturnSn>.RegisterRefId<double>(e => e.InventoryReturnId, ReferenceType.Parent);
        public double InventoryReturnId
        {
            // The stored id is cast to double, matching the RegisterRefId<double> registration
            // above.
            get { return (double)GetRefId(InventoryReturnIdProperty); }
            set { SetRefId(InventoryReturnIdProperty, value); }
        }
        public static readonly RefEntityProperty<InventoryReturn> InventoryReturnProperty = P<InventoryReturnSn>.RegisterRef(e => e.InventoryReturn, InventoryReturnIdProperty);
        public InventoryReturn InventoryReturn
        {
            get { return GetRefEntity(InventoryReturnProperty); }
            set { SetRefEntity(InventoryReturnProperty, value); }
        }

        [Label("返还明细")]
        public static readonly IRefIdProperty DetailIdProperty = P<InventoryReturnSn>.RegisterRefId<double>(e => e.DetailId, ReferenceType.Normal);
        public double DetailId
        {
            get { return (double)GetRefId(DetailIdProperty); }
            set { SetRefId(DetailIdProperty, value); }
        }
        public static readonly RefEntityProperty<InventoryReturnDetail> DetailProperty = P<InventoryReturnSn>.RegisterRef(e => e.Detail, DetailIdProperty);
        public InventoryReturnDetail Detail
        {
            get { return GetRefEntity(DetailProperty); }
            set { SetRefEntity(DetailProperty, value); }
        }
    }

    internal class InventoryReturnSnConfig : EntityConfig<InventoryReturnSn>
    {
        protected override void ConfigMeta()
        {
            // Binds the entity to table INV_RETURN_SN and maps its registered properties.
            Meta.MapTable("INV_RETURN_SN").MapAllProperties();
        }
    }
}
