/*
 * Chooses the warehouse rule that fits a document best. For each call, the rules of the order type
 * are loaded into memory. They are narrowed with Fits and ranked with Specificity, then by
 * Priority and Id, and the first one is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Items;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 分配仓库规则的匹配
    /// </summary>
    public class AssignWarehouseRuleController : DomainController
    {
        /// <summary>
        /// 单据类型下与物料、客户、供应商、组织、资源相符的可用规则：规则上为空的条件视为不限；
        /// 多条相符时取限定条件最多的，再取优先级数小的，再取先建的。没有相符的返回 null
        /// </summary>
        public virtual AssignWarehouseRule GetAssignWarehouseRuleData(OrderType orderType, Item item, double? customerId, double? supplierId, double? enterpriseId, double? resourceId = null)
        {
            var rules = Query<AssignWarehouseRule>().Where(p => p.OrderType == orderType && p.State == State.Enable).ToList();
            // A null item gives a null itemId, which only rules without an item condition can fit.
            double? itemId = item?.Id;
            return rules
                .Where(r => Fits(r.ItemId, itemId) && Fits(r.CustomerId, customerId) && Fits(r.SupplierId, supplierId)
                    && Fits(r.EnterpriseId, enterpriseId) && Fits(r.ResourceId, resourceId))
                .OrderByDescending(Specificity)
                .ThenBy(r => r.Priority)
                .ThenBy(r => r.Id)
                .FirstOrDefault();
        }

        /// <summary>
        /// A null rule value fits any input. A set rule value fits only an equal input, so a null
        /// input never matches a rule that sets that condition.
        /// </summary>
        private static bool Fits(double? ruleValue, double? value)
        {
            return !ruleValue.HasValue || ruleValue == value;
        }

        private static int Specificity(AssignWarehouseRule r)
        {
            return (r.ItemId.HasValue ? 1 : 0) + (r.CustomerId.HasValue ? 1 : 0) + (r.SupplierId.HasValue ? 1 : 0)
                + (r.EnterpriseId.HasValue ? 1 : 0) + (r.ResourceId.HasValue ? 1 : 0);
        }
    }
}
