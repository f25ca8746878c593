/*
 * Maps the management-department entity to table EMS_DEV_MAN_DEPA with all its properties and
 * enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.EMS.DevicePurs
{
    internal class DeviceManageDepartmentConfig : EntityConfig<DeviceManageDepartment>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("EMS_DEV_MAN_DEPA").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
