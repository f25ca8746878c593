/*
 * Stores per-warehouse WMS switches for virtual locations, separation call-out and wall-slot
 * assignment, each a plain boolean. The entity is keyed by a warehouse id and mapped to a named
 * table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// WMS仓库配置：虚拟库位、分拣呼出、播种墙槽位
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("WMS仓库配置")]
    public class WarehouseConfig : DataEntity
    {
        /// <summary>
        /// A plain double, not a reference id, so no Warehouse entity is linked, and nothing here
        /// limits a warehouse to one row.
        /// </summary>
        [Label("仓库")]
        public static readonly Property<double> WarehouseIdProperty = P<WarehouseConfig>.Register(e => e.WarehouseId);
        public double WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }

        [Label("使用虚拟库位")]
        public static readonly Property<bool> UseVirtualLocationProperty = P<WarehouseConfig>.Register(e => e.UseVirtualLocation);
        public bool UseVirtualLocation
        {
            get { return GetProperty(UseVirtualLocationProperty); }
            set { SetProperty(UseVirtualLocationProperty, value); }
        }

        [Label("分拣呼出")]
        public static readonly Property<bool> SeparationCallOutProperty = P<WarehouseConfig>.Register(e => e.SeparationCallOut);
        public bool SeparationCallOut
        {
            get { return GetProperty(SeparationCallOutProperty); }
            set { SetProperty(SeparationCallOutProperty, value); }
        }

        [Label("按墙槽位分配")]
        public static readonly Property<bool> UseWallSlotProperty = P<WarehouseConfig>.Register(e => e.UseWallSlot);
        public bool UseWallSlot
        {
            get { return GetProperty(UseWallSlotProperty); }
            set { SetProperty(UseWallSlotProperty, value); }
        }
    }

    internal class WarehouseConfigConfig : EntityConfig<WarehouseConfig>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property to a column of WMS_WAREHOUSE_CONFIG,
            // so adding a property needs a matching column.
            Meta.MapTable("WMS_WAREHOUSE_CONFIG").MapAllProperties();
        }
    }
}
