/*
 * Validates that both a source and a target logic area are set and enabled, logging a localized
 * message when either is disabled, then offers the target area's locations as candidates.
 */
using CYVIVO.Domain;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Invertory.Strategy;
using CYVIVO.Services;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Strategy
{
    /// <summary>
    /// 来源逻辑分区,目标逻辑分区
    /// </summary>
    public class Strategy08 : OnShelvesStrategy
    {
        public override bool ValidateStrategy(OnShelvesRuleDetail dtl, OnShelvesParam param)
        {
            string noEnableFrom = "来源逻辑分区已禁用".L10N();
            string noEnableTo = "目标逻辑分区已禁用".L10N();

            // A missing id fails without a log, while a disabled area is logged. The source is
            // checked first, so when both areas are disabled only the source message is written.
            if (!dtl.FromLogicAreaId.HasValue) return false;
            if (dtl.FromLogicArea.State == State.Disabled) { AddLog(param, noEnableFrom); return false; }

            if (!dtl.ToLogicAreaId.HasValue) return false;
            if (dtl.ToLogicArea.State == State.Disabled) { AddLog(param, noEnableTo); return false; }

            return true;
        }

        public override EntityList GetStrategyLocation(OnShelvesRuleDetail dtl, OnShelvesParam param)
        {
            var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
            var elo = new EagerLoadOptions();
            elo.LoadWith(StorageLocation.AreaProperty);
            elo.LoadWithViewProperty();
            // The source area only gates validation. Candidates come only from ToLogicAreaId,
            // which ValidateStrategy must have confirmed before .Value is read.
            var locs = warehouseController.GetLogicAreaLocs(dtl.ToLogicAreaId.Value, b =>
            {
            }, elo);
            return locs;
        }
    }
}
