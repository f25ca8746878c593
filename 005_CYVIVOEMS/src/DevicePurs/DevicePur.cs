/*
 * Defines an equipment purchase as a root entity whose only content is a lazily loaded list of
 * DeviceManageDepartment children. It maps to EMS_DEVICE_PUR with phantoms enabled.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.DevicePurs
{
    /// <summary>
    /// [EMS自建]
    /// 设备采购：明细为设备管理部门
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("设备采购")]
    public class DevicePur : DataEntity
    {
        /// <summary>
        /// 设备管理部门
        /// </summary>
        public static readonly ListProperty<EntityList<DeviceManageDepartment>> DeviceManageDepartmentListProperty = P<DevicePur>.RegisterList(e => e.DeviceManageDepartmentList);
        /// <summary>
        /// This expression-bodied getter goes through GetLazyList on each read and has no setter,
        /// so departments are added to the returned list.
        /// </summary>
        public EntityList<DeviceManageDepartment> DeviceManageDepartmentList => GetLazyList(DeviceManageDepartmentListProperty);
    }

    /// <summary>
    /// 设备采购配置
    /// </summary>
    internal class DevicePurConfig : EntityConfig<DevicePur>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("EMS_DEVICE_PUR").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
