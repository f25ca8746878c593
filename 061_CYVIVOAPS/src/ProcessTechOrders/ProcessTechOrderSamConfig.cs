/*
 * Maps ProcessTechOrderSam onto table APS_PROTECH_ORDER_SAM, with all registered properties as
 * columns, and enables phantoms, as the resource group config does.
 */
using CYVIVO;
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.ProcessTechOrders
{
    internal class ProcessTechOrderSamConfig : EntityConfig<ProcessTechOrderSam>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_PROTECH_ORDER_SAM").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
