/*
 * Configures the WorkOrderInf entity's metadata: maps all its properties to the INF_WO table and
 * enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    class WorkOrderInfConfig : EntityConfig<WorkOrderInf>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("INF_WO").MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
