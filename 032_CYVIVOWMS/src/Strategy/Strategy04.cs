/*
 * Putaway strategy for a source station and a single target location. ValidateStrategy checks the
 * target location's id and state, and its area's IsAutomatedArea flag. GetStrategyLocation returns
 * the location only when it is 生效, unfrozen, and its own IsAutomatedStorage flag matches the
 * scene.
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
    /// 来源站台、目标库位
    /// </summary>
    public class Strategy04 : OnShelvesStrategy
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

            if (dtl.ToLocationId == null)
            {
                return false;
            }
            if (dtl.ToLocation.State == State.禁用)
            {
                this.AddLog(param, lt);
                return false;
            }
            var isAutomatedStorage = dtl.SceneType == SceneType.立库上架;
            // This reads dtl.ToLocation.Area, so the location's Area reference must resolve. The
            // flag compared here belongs to the area, not to the location.
            if (dtl.ToLocation.Area.IsAutomatedArea != isAutomatedStorage)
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
            var retEntityList = new EntityList<StorageLocation>();
            var isAutomatedStorage = dtl.SceneType == SceneType.立库上架;
            // Here the location's own IsAutomatedStorage flag is compared. For a 立库上架 detail, both
            // the area flag checked in validation and this flag must be true to get a result.
            if (dtl.ToLocation.State == State.生效
                && dtl.ToLocation.IsFrozen == false
                && dtl.ToLocation.IsAutomatedStorage == isAutomatedStorage)
            {
                retEntityList.Add(dtl.ToLocation);
            }
            return retEntityList;
        }
    }
}
