/*
 * Maps the cost-center return entity onto the COST_CENTER_RETURN table with all properties mapped
 * and phantoms enabled.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.Items;
using CYVIVO.Common.Configs;
using CYVIVO.Services;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Configs.CommonConfigs;


namespace CYVIVO.WMS.Receipt.CostCenterReturns
{
    class CostCenterReturnConfig : EntityConfig<CostCenterReturn>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("COST_CENTER_RETURN").MapAllProperties();
            Meta.EnablePhantoms();

        }
    }
}
