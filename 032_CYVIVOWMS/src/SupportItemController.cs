/*
 * Serves SupportItem rows: lookup by code, new codes from a configured number rule, a duplicate
 * check for pairings, and a paged, sorted search. The lookup and the search eager-load view
 * properties, so item and manager names come back filled. The search joins items and employees
 * only when a name filter is given.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Common.Configs;
using CYVIVO.WMS.SupportItems.Configs;
using CYVIVO.Domain.Validation;
using CYVIVO.Common.NumberRules;
using CYVIVO.Services;
using System.Linq;
using CYVIVO.WMS.SupportItems;

namespace CYVIVO.WMS
{
    public class SupportItemController : DomainController
    {
        /// <summary>
        /// 根据编码查询
        /// </summary>
        public virtual SupportItem GetSupportItem(string code)
        {
            // Returns the first row whose Code equals code, or null if none matches.
            return this.Query<SupportItem>().Where(p => p.Code == code)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 配套物料清单code
        /// </summary>
        /// <returns></returns>
        public virtual string GetSupportItemCode()
        {
            var supportItemCodeConfigValue = ConfigService.GetConfig(new SupportItemCodeConfig(), typeof(SupportItem));
            // A missing config, or a config with no rule, raises a ValidationException with a
            // localized message, and no code is generated.
            if (supportItemCodeConfigValue == null || supportItemCodeConfigValue.SupportItemCodeRule == null)
                throw new ValidationException("未找到配套物料清单编码生成规则,请检查规则配置".L10N());
            // Passes the rule's Id to GenerateSegment and returns the first string, or null if the
            // sequence is empty.
            var result = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(supportItemCodeConfigValue.SupportItemCodeRule.Id, 1, null).FirstOrDefault();
            return result;
        }
        /// <summary>
        /// 新增的时候,验证重复性
        /// </summary>
        /// <returns></returns>
        public virtual bool ValidateDuplicateSupportItem(SupportItem supportItem)
        {
            // Because && binds tighter than ||, the filter keeps rows whose item side or linked
            // side equals the new item and batch. The row with the same Id is excluded so that an
            // edited row does not match itself.
            var list = this.Query<SupportItem>()
                  .Where(s => s.ItemId == supportItem.ItemId && s.BatchCode == supportItem.BatchCode || s.LinkItemId == supportItem.ItemId && s.LinkBatchCode == supportItem.BatchCode)
                  .Where(s => s.Id != supportItem.Id).ToList();
            foreach (var item in list)
            {
                // A duplicate holds the same pair in the same order or swapped. For example, new
                // A/b1 linked to B/b2 clashes with A/b1→B/b2 and with B/b2→A/b1, but not with
                // A/b1→C/b3.
                if (item.ItemId == supportItem.ItemId && item.BatchCode == supportItem.BatchCode && item.LinkItemId == supportItem.LinkItemId && item.LinkBatchCode == supportItem.LinkBatchCode)
                    return true;
                else if (item.ItemId == supportItem.LinkItemId && item.BatchCode == supportItem.LinkBatchCode && item.LinkItemId == supportItem.ItemId && item.LinkBatchCode == supportItem.BatchCode)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 根据条件查询
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<SupportItem> GetSupportItem(SupportItemCriteria criteria)
        {
            var query = this.Query<SupportItem>();
            // A null or non-positive ItemId means no item filter; otherwise the item may be on
            // either side.
            if (criteria.ItemId != null && criteria.ItemId > 0)
            {
                query.Where(s => s.ItemId == criteria.ItemId || s.LinkItemId == criteria.ItemId);
            }
            // With only a manager name set, the item join has no name condition of its own.
            if (!string.IsNullOrEmpty(criteria.ItemName) || !string.IsNullOrEmpty(criteria.ItemManagerName))
            {
                if (!string.IsNullOrEmpty(criteria.ItemName))
                {
                    query.Join<CYVIVO.Items.Item>((a, i) => (a.ItemId == i.Id || a.LinkItemId == i.Id) && i.Name.Contains("%" + criteria.ItemName + "%"));
                    if(!string.IsNullOrEmpty(criteria.ItemManagerName))
                    {
                        query.Join<CYVIVO.Items.Item, CYVIVO.Resources.Employees.Employee>((c, d) => c.ItemManagerId == d.Id && d.Name.Contains("%" + criteria.ItemManagerName + "%"));
                    }
                }
                else
                {
                    query.Join<CYVIVO.Items.Item>((a, i) => (a.ItemId == i.Id || a.LinkItemId == i.Id))
                        .Join<CYVIVO.Items.Item, CYVIVO.Resources.Employees.Employee>((c, d) => c.ItemManagerId == d.Id && d.Name.Contains("%" + criteria.ItemManagerName + "%"));
                }
                // A pairing whose item and linked item both match is returned once.
                query.Distinct();
            }
            // Sorting and then paging both come from the criteria.
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
