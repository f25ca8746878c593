/*
 * Putaway strategy for a rule detail that names a fixed source location and target location.
 * ValidateStrategy rejects the detail when either id is missing or either location is 禁用. It also
 * rejects it when the target's IsAutomatedStorage flag differs from whether SceneType is 立库上架.
 * GetStrategyLocation yields the target location alone, or an empty list.
 */
using CYVIVO.Inventory.Strategy;
using CYVIVO.Invertory.Strategy;
using CYVIVO.Warehouses;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Strategy
{
    /// <summary>
    /// 来源库位、目标库位
    /// </summary>
    public class Strategy01 : OnShelvesStrategy
    {
        /// <summary>
        /// 策略验证
        /// </summary>
        /// <param name="dtl"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public override bool ValidateStrategy(OnShelvesRuleDetail dtl, OnShelvesParam param)
        {
            // A missing id rejects the detail silently, without an AddLog call.
            if (dtl.FromLocationId == null)
            {
                return false;
            }
            if(dtl.FromLocation.State == State.禁用)
            {
                this.AddLog(param, "来源库位已禁用");
                return false;
            }
            if (dtl.ToLocationId == null)
            {
                return false;
            }
            if (dtl.ToLocation.State == State.禁用)
            {
                this.AddLog(param, "目标库位已禁用");
                return false;
            }

            // The check works in both directions: a 立库上架 detail needs an automated target, and any
            // other scene type needs a non-automated one.
            var isAutomatedStorage = dtl.SceneType == SceneType.立库上架;
            if (dtl.ToLocation.IsAutomatedStorage != isAutomatedStorage)
            {
                this.AddLog(param, "目标库位不是立库库位");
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
            // This is stricter than validation: the target must be 生效, not merely not 禁用, and it
            // must be unfrozen. Otherwise the list is empty.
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
