/*
 * Putaway strategy for a rule detail with a source station and a target area. Validation checks
 * the target area's id, state and automation flag. For 立库上架 details it also requires
 * service.ValidateFromStation to accept dtl.FromStation. Locations come from the target area,
 * keeping those that are 生效 and unfrozen.
 */
using CYVIVO.Inventory.Strategy;
using CYVIVO.Invertory.Strategy;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.Domain;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Strategy
{
    /// <summary>
    /// 来源站台、目标库区
    /// </summary>
    public class Strategy03 : OnShelvesStrategy
    {
        /// <summary>
        /// 策略验证
        /// </summary>
        /// <param name="dtl"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public override bool ValidateStrategy(OnShelvesRuleDetail dtl, OnShelvesParam param)
        {
            var lt = "目标库位已禁用".L10N();
            var la = "目标库位不是立库库位".L10N();

            // No source location is checked in this strategy. For scenes other than 立库上架, the
            // station is not checked either.
            if (dtl.ToAreaId == null)
            {
                return false;
            }
            if (dtl.ToArea.State == State.禁用)
            {
                this.AddLog(param, lt);
                return false;
            }
            var isAutomatedStorage = dtl.SceneType == SceneType.立库上架;
            if (dtl.ToArea.IsAutomatedArea != isAutomatedStorage)
            {
                this.AddLog(param, la);
                return false;
            }
            // The station check runs only after the area checks pass, and only for automated
            // scenes. When it returns false, this method returns false without its own AddLog
            // call.
            if (isAutomatedStorage)
            {
                if (!service.ValidateFromStation(dtl.FromStation, param))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// 获取库位
        /// </summary>
        /// <param name="dtl"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public override EntityList GetStrategyLocation(OnShelvesRuleDetail dtl, OnShelvesParam param)
        {
            var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
            var elo = new EagerLoadOptions();
            elo.LoadWith(StorageLocation.AreaProperty);
            elo.LoadWithViewProperty();
            var entityList = warehouseController.GetStorageLocations(query =>
            {
                // This is the same area query as Strategy02. ToAreaId must be non-null, or .Value
                // throws.
                query.Where(p => p.AreaId == dtl.ToAreaId.Value);
                query.Where(p => p.State == State.生效 && p.IsFrozen == false);
            }, elo);
            return entityList;
        }
    }
}
