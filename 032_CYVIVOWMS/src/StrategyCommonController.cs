using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using CYVIVO.Domain;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS
{
    public class StrategyCommonController : DomainController
    {
        /// <summary>
        /// 获取可用的上架规则
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="warehouseId"></param>
        /// <param name="ordertype"></param>
        /// <param name="customerId"></param>
        /// <returns></returns>
        public virtual AssignRule GetEnabelAssignRuleData(double itemId, double? warehouseId, OrderType? ordertype, double? customerId = null)
        {
            // The rule is chosen in this order: the rule on the item's in/out limit if it is
            // enabled, then the first filtered rule, then the rule GetAssignRuleData returns for
            // an empty code and true, if it is enabled.
            AssignRule batch = null;
            RuleController ruleCont = AppRuntime.Service.Resolve<RuleController>();
            ItemExtController itemExtController = AppRuntime.Service.Resolve<ItemExtController>();
            ItemIOLimit limit = itemExtController.GetItemIOLimitData(itemId, warehouseId, null);
            // A limit that points to a disabled rule is passed over, and the search falls through
            // to the filtered rules.
            if (limit != null && limit.AssignRuleId != null && limit.AssignRule.State == State.Enable)
            {
                batch = limit.AssignRule;
                return batch;
            }
            // Only the first filtered rule is used, so the order set by GetFilterAssignRules
            // decides which one applies.
            EntityList<AssignRule> assignRules = ruleCont.GetFilterAssignRules(warehouseId, customerId, ordertype);
            if (assignRules.Any())
            {
                batch = assignRules.FirstOrDefault();
                return batch;
            }
            // This last step can yield null, so callers must handle a null result.
            batch = ruleCont.GetAssignRuleData(string.Empty, true);
            if (batch != null && batch.State == State.Enable)
                return batch;
            return null;
        }

        /// <summary>
        /// 获取可用的周转规则
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="warehouseId"></param>
        /// <param name="ordertype"></param>
        /// <param name="customerId"></param>
        /// <returns></returns>
        public virtual TurnOverRule GetEnabelTurnOverRuleData(double itemId, double? warehouseId, OrderType? ordertype, double? customerId = null)
        {
            // The order is the same as for the putaway rule: the enabled limit rule, then the
            // first filtered rule, then the rule looked up with an empty code, if it is enabled.
            TurnOverRule batch = null;
            RuleController ruleCont = AppRuntime.Service.Resolve<RuleController>();
            ItemExtController itemExtController = AppRuntime.Service.Resolve<ItemExtController>();
            ItemIOLimit limit = itemExtController.GetItemIOLimitData(itemId, warehouseId, null);
            if (limit != null && limit.TurnOverRuleId != null && limit.TurnOverRule.State == State.Enable)
            {
                batch = limit.TurnOverRule;
                return batch;
            }
            EntityList<TurnOverRule> turnOverRules = ruleCont.GetFilterTurnOverRules(warehouseId, customerId, ordertype);
            if (turnOverRules.Any())
            {
                batch = turnOverRules.FirstOrDefault();
                return batch;
            }
            batch = ruleCont.GetTurnOverRuleData(string.Empty, true);
            if (batch != null && batch.State == State.Enable)
                return batch;
            return null;
        }

        /// <summary>
        /// 动态排序
        /// </summary>
        /// <typeparam name="T">排序列表</typeparam>
        /// <param name="sortList">排序列表</param>
        /// <param name="sortType">排序类型</param>
        /// <param name="propertyName">排序属性</param>
        /// <returns></returns>
        public virtual List<T> GetDynamicSortList<T>(List<T> sortList, SortType sortType, string propertyName) where T : Entity
        {
            switch (sortType)
            {
                case SortType.Ascending:
                    // Reflection runs on each element's runtime type. propertyName must name a
                    // public property, or GetProperty returns null and the call throws. Values
                    // that the default comparer cannot compare also throw.
                    sortList = sortList.OrderBy(x => x.GetType().GetProperty(propertyName).GetValue(x, null)).ToList();
                    break;
                case SortType.Descending:
                    sortList = sortList.OrderByDescending(x => x.GetType().GetProperty(propertyName).GetValue(x, null)).ToList();
                    break;
                // None and any unlisted value return the same list instance unchanged.
                case SortType.None:
                    break;
                default:
                    break;
            }
            return sortList;
        }
    }
}
