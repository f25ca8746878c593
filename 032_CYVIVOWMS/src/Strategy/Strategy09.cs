/*
 * Targets a single station instead of storage locations. Validation requires an enabled target
 * station plus the service's source-area check and, for StationStatus scenes, its source-station
 * check.
 */
using CYVIVO.Domain;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Invertory.Strategy;
using CYVIVO.Warehouses.Stations;

namespace CYVIVO.WMS.Strategy
{
    /// <summary>
    /// 目标站台
    /// </summary>
    public class Strategy09 : OnShelvesStrategy
    {
        public override bool ValidateStrategy(OnShelvesRuleDetail dtl, OnShelvesParam param)
        {
            string noEnable = "目标站台已禁用".L10N();
            if (!dtl.ToStationId.HasValue) return false;
            if (dtl.ToStation.State == State.Disabled) { AddLog(param, noEnable); return false; }
            if (!service.ValidateFromLogicArea(dtl.FromLogicArea, param)) return false;
            //判断任务限制配置【来源站台】任务是否生效
            if (dtl.SceneType == SceneType.StationStatus && !service.ValidateFromStation(dtl.FromStation, param)) return false;
            return true;
        }

        public override EntityList GetStrategyLocation(OnShelvesRuleDetail dtl, OnShelvesParam param)
        {
            // The result list holds the target Station entity itself, typed as
            // EntityList<Station>, not StorageLocation rows.
            return new EntityList<Station>() { dtl.ToStation };
        }
    }
}
