/*
 * Looks up allocation, turnover and on-shelf rules. Single-rule lookups compare one string with
 * both Name and Code, and can fall back to the rule flagged IsDefault, or for on-shelf rules to
 * one with no warehouse. The two filter methods load every Enable rule, keep those whose
 * warehouse, customer and order-type scopes pass Matches, and order them by Specificity so the
 * narrowest rule comes first. The class holds no state of its own; each call runs new queries
 * through the inherited Query method.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;

namespace CYVIVO.Inventory.Strategy
{
    /// <summary>
    /// 分配规则、周转规则的查找：按名称取规则、取默认规则、按仓库/客户/单据类型筛选可用规则。
    /// </summary>
    public class RuleController : DomainController
    {
        /// <summary>
        /// 按名称（或编码）取分配规则；没有时为 null。
        /// </summary>
        public virtual AssignRule GetAssignRule(string name)
        {
            // A null or empty name returns null without a query, so GetAssignRuleData with
            // useDefault true goes straight to the default rule.
            if (string.IsNullOrEmpty(name)) return null;
            // The same text is compared with both Name and Code; if several rules match, the first
            // row the query returns wins.
            return this.Query<AssignRule>().Where(p => p.Name == name || p.Code == name).FirstOrDefault();
        }

        /// <summary>
        /// 按名称（或编码）取分配规则；名称为空或找不到且 useDefault 为真时，取默认规则（IsDefault）。
        /// </summary>
        public virtual AssignRule GetAssignRuleData(string name, bool useDefault)
        {
            var rule = this.GetAssignRule(name);
            if (rule == null && useDefault)
                rule = this.Query<AssignRule>().Where(p => p.IsDefault == true).FirstOrDefault();
            return rule;
        }

        /// <summary>
        /// 适用于该仓库、客户、单据类型的可用分配规则。规则上为空的范围字段适用于任意值；
        /// 指定的范围越多越靠前（最具体的规则排在第一个）。
        /// </summary>
        public virtual EntityList<AssignRule> GetFilterAssignRules(double? warehouseId, double? customerId, OrderType? orderType)
        {
            // All Enable rules are loaded into a list first; the scope test and the ordering below
            // run over that list in memory.
            var rules = this.Query<AssignRule>().Where(p => p.State == State.Enable).ToList();
            var result = new EntityList<AssignRule>();
            // Example: warehouse 7, customer null, order type set. A rule with only WarehouseId 7
            // scores 1 and a rule with no scope scores 0, so the first is listed before the
            // second. A rule with CustomerId 3 is dropped because the customer is null.
            // OrderByDescending is stable, so rules with equal scores keep query order.
            foreach (var rule in rules
                .Where(r => Matches(r.WarehouseId, warehouseId) && Matches(r.CustomerId, customerId) && Matches(r.OrderType, orderType))
                .OrderByDescending(r => Specificity(r.WarehouseId, r.CustomerId, r.OrderType)))
            {
                result.Add(rule);
            }
            return result;
        }

        /// <summary>
        /// 取该仓库可用（生效）的上架规则；仓库没有自己的规则且 useCommon 为真时，取不限仓库的可用规则。没有时为 null。
        /// </summary>
        public virtual OnShelvesRule GetEnableOnShelvesRuleData(double warehouseId, bool useCommon, EagerLoadOptions elo = null)
        {
            // Only a 生效 rule for exactly this warehouse is tried first; elo is passed to both
            // lookups.
            var rule = this.Query<OnShelvesRule>().Where(p => p.State == State.生效 && p.WarehouseId == warehouseId).FirstOrDefault(elo);
            if (rule == null && useCommon)
                rule = this.Query<OnShelvesRule>().Where(p => p.State == State.生效 && p.WarehouseId == null).FirstOrDefault(elo);
            return rule;
        }

        /// <summary>
        /// 按名称（或编码）取周转规则；没有时为 null。
        /// </summary>
        public virtual TurnOverRule GetTurnOverRule(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            return this.Query<TurnOverRule>().Where(p => p.Name == name || p.Code == name).FirstOrDefault();
        }

        /// <summary>
        /// 按名称（或编码）取周转规则；名称为空或找不到且 useDefault 为真时，取默认规则（IsDefault）。
        /// </summary>
        public virtual TurnOverRule GetTurnOverRuleData(string name, bool useDefault)
        {
            var rule = this.GetTurnOverRule(name);
            if (rule == null && useDefault)
                rule = this.Query<TurnOverRule>().Where(p => p.IsDefault == true).FirstOrDefault();
            return rule;
        }

        /// <summary>
        /// 按 Id 取周转规则。
        /// </summary>
        public virtual EntityList<TurnOverRule> GetTurnOverRules(List<double> idList)
        {
            // A null or empty id list returns an empty list without querying.
            if (idList == null || idList.Count == 0) return new EntityList<TurnOverRule>();
            return this.Query<TurnOverRule>().Where(p => idList.Contains(p.Id)).ToList();
        }

        /// <summary>
        /// 适用于该仓库、客户、单据类型的可用周转规则，排序同 GetFilterAssignRules。
        /// </summary>
        public virtual EntityList<TurnOverRule> GetFilterTurnOverRules(double? warehouseId, double? customerId, OrderType? orderType)
        {
            var rules = this.Query<TurnOverRule>().Where(p => p.State == State.Enable).ToList();
            var result = new EntityList<TurnOverRule>();
            foreach (var rule in rules
                .Where(r => Matches(r.WarehouseId, warehouseId) && Matches(r.CustomerId, customerId) && Matches(r.OrderType, orderType))
                .OrderByDescending(r => Specificity(r.WarehouseId, r.CustomerId, r.OrderType)))
            {
                result.Add(rule);
            }
            return result;
        }

        /// <summary>
        /// A null rule value is a wildcard; a set rule value matches only an equal, non-null input.
        /// Examples: (null, 5) true, (3, 3) true, (3, null) false, (3, 4) false.
        /// </summary>
        private static bool Matches<T>(T? ruleValue, T? value) where T : struct
        {
            return !ruleValue.HasValue || (value.HasValue && ruleValue.Value.Equals(value.Value));
        }

        /// <summary>
        /// Counts how many of the three scopes a rule sets, from 0 to 3; a higher count sorts
        /// earlier.
        /// </summary>
        private static int Specificity(double? warehouseId, double? customerId, OrderType? orderType)
        {
            return (warehouseId.HasValue ? 1 : 0) + (customerId.HasValue ? 1 : 0) + (orderType.HasValue ? 1 : 0);
        }
    }
}
