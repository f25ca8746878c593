/*
 * Maps OnWorkRecord to the ON_WORK_RECORD table with all properties, enables phantoms and disables
 * InvOrg for it.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.OnWorkRecords
{
    class OnWorkRecordConfig : EntityConfig<OnWorkRecord>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ON_WORK_RECORD").MapAllProperties();
            Meta.EnablePhantoms();
            Meta.DisableInvOrg();
        }
    }
}
