/*
 * Maps StockPlanDetail to table APS_STOCK_PLAN_DETAIL with all properties mapped and phantom
 * records enabled.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Kitting.StockPlans
{
    internal class StockPlanDetailConfig : EntityConfig<StockPlanDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_STOCK_PLAN_DETAIL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
