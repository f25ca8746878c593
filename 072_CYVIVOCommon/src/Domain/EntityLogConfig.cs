/*
 * Maps change records to SYS_ENTITY_LOG, with every property as a column, and turns off phantoms,
 * data sync and inventory-organization handling for them.
 */
using CYVIVO.Common.DataSync;
using CYVIVO.Common.InvOrg;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.Common.Domain;
/// <summary>
/// 修改记录配置
/// </summary>
class EntityLogConfig : EntityConfig<EntityLog>
{
    protected override void ConfigMeta()
    {
        Meta.MapTable("SYS_ENTITY_LOG")
            .MapAllProperties();
        Meta.DisablePhantoms();
        Meta.DisableDataSync();
        Meta.DisableInvOrg();
    }
}
