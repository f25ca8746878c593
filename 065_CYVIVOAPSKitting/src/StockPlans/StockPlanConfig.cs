/*
 * Maps StockPlan to table APS_STOCK_PLAN with all properties mapped and phantom records enabled.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Kitting.StockPlans
{
    internal class StockPlanConfig : EntityConfig<StockPlan>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_STOCK_PLAN").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
