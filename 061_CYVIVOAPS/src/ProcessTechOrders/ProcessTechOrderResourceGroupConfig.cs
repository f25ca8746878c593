/*
 * Maps ProcessTechOrderResourceGroup onto table APS_PROTECH_ORDER_RES_GROUP, with every registered
 * property as a column, and enables phantoms for the entity.
 */
using CYVIVO;
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.ProcessTechOrders
{
    internal class ProcessTechOrderResourceGroupConfig : EntityConfig<ProcessTechOrderResourceGroup>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_PROTECH_ORDER_RES_GROUP").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

}
