/*
 * Offers every location of the detail's target logic area as a shelving candidate, once validation
 * has shown that the area is set and not disabled.
 */
using CYVIVO.Domain;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Invertory.Strategy;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Strategy
{
    /// <summary>
    /// 目标逻辑分区
    /// </summary>
    public class Strategy07 : OnShelvesStrategy
    {
        public override bool ValidateStrategy(OnShelvesRuleDetail dtl, OnShelvesParam param)
        {
            string noEnableArea = "目标逻辑分区已禁用".L10N();
            if (!dtl.ToLogicAreaId.HasValue) return false;
            if (dtl.ToLogicArea.State == State.Disabled) { AddLog(param, noEnableArea); return false; }
            //判断任务限制配置【来源站台】任务是否生效
            if (dtl.SceneType == SceneType.StationStatus && !service.ValidateFromStation(dtl.FromStation, param)) return false;
            return true;
        }

        public override EntityList GetStrategyLocation(OnShelvesRuleDetail dtl, OnShelvesParam param)
        {
            var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
            var elo = new EagerLoadOptions();
            elo.LoadWith(StorageLocation.AreaProperty);
            elo.LoadWithViewProperty();
            // ToLogicAreaId.Value throws if the id is unset, so this relies on ValidateStrategy
            // having passed first. The builder lambda adds no filter, and the Area and view
            // properties are eager-loaded.
            var locs = warehouseController.GetLogicAreaLocs(dtl.ToLogicAreaId.Value, b =>
            {
            }, elo);
            return locs;
        }
	}
}
