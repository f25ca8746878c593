/*
 * Targets a station group. Validation mirrors the single-station strategy with ToStationGroup in
 * place of ToStation, and the candidates are station groups of the detail's warehouse.
 */
using CYVIVO.Domain;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Invertory.Strategy;
using CYVIVO.Services;
using CYVIVO.Warehouses.Stations;

namespace CYVIVO.WMS.Strategy
{
    /// <summary>
    /// 目标站台组
    /// </summary>
    public class Strategy10 : OnShelvesStrategy
    {
        public override bool ValidateStrategy(OnShelvesRuleDetail dtl, OnShelvesParam param)
        {
            string noEnable = "目标站台组已禁用".L10N();
            if (!dtl.ToStationGroupId.HasValue) return false;
            if (dtl.ToStationGroup.State == State.Disabled) { AddLog(param, noEnable); return false; }

            if (!service.ValidateFromLogicArea(dtl.FromLogicArea, param)) return false;
            //判断任务限制配置【来源站台】任务是否生效
            if (dtl.SceneType == SceneType.StationStatus && !service.ValidateFromStation(dtl.FromStation, param)) return false;
            return true;
        }

        public override EntityList GetStrategyLocation(OnShelvesRuleDetail dtl, OnShelvesParam param)
        {
            // Groups are fetched through StationController for dtl.WarehouseId and narrowed by a
            // filter on their StationGroupMembers matching ToStationGroupId. Reading .Value there
            // assumes validation already succeeded.
            var result = AppRuntime.Service.Resolve<StationController>().GetStationGroups(dtl.WarehouseId, b =>
            {
                b.Filter(a => a.StationGroupMembers.Include().Where(c => c.StationGroupId == dtl.ToStationGroupId.Value));
            });
            return result;
        }
    }
}
