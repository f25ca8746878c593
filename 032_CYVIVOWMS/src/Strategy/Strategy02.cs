/*
 * Putaway strategy for a rule detail with a source location and a target area. ValidateStrategy
 * checks the source location's id and state. It then checks the target area's id, its state, and
 * its IsAutomatedArea flag against whether SceneType is 立库上架. GetStrategyLocation returns every
 * 生效, unfrozen location in that area, which may be none.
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
    /// 来源库位、目标库区
    /// </summary>
    public class Strategy02 : OnShelvesStrategy
    {
        /// <summary>
        /// 策略验证
        /// </summary>
        /// <param name="dtl"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public override bool ValidateStrategy(OnShelvesRuleDetail dtl, OnShelvesParam param)
        {
            // All three messages are localized through L10N before any check runs, even when the
            // first check returns false.
            var ll = "来源库位已禁用".L10N();
            var lt = "目标库位已禁用".L10N();
            var la = "目标库位不是立库库位".L10N();
            if (dtl.FromLocationId == null)
            {
                return false;
            }
            if (dtl.FromLocation.State == State.禁用)
            {
                this.AddLog(param, ll);
                return false;
            }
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
            // A 立库上架 detail requires an automated area, and any other scene type requires a
            // non-automated one.
            if (dtl.ToArea.IsAutomatedArea != isAutomatedStorage)
            {
                this.AddLog(param, la);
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
            // Each returned location is loaded together with its Area.
            elo.LoadWith(StorageLocation.AreaProperty);
            elo.LoadWithViewProperty();
            var entityList = warehouseController.GetStorageLocations(query =>
            {
                // ToAreaId.Value throws when ToAreaId is null, so this needs a detail that passes
                // the ToAreaId check in ValidateStrategy.
                query.Where(p => p.AreaId == dtl.ToAreaId.Value);
                query.Where(p => p.State == State.生效 && p.IsFrozen == false);
            }, elo);
            return entityList;
        }
    }
}
