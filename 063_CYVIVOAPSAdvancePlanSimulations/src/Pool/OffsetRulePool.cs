/*
 * Loads offset rules per factory and looks up offset days by customer and area, falling back from
 * the most specific key to the least specific. Load must run before GetOffsetDay, which reads
 * DicOffsetRule.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.AdvancePlan.OffsetRules;
using CYVIVO.Services;
namespace CYVIVO.APS.AdvancePlan.Simulations.Pool
{
    public class OffsetRulePool
    {
        #region 属性

        private Dictionary<double, Dictionary<string, OffsetRule>> DicOffsetRule { get; set; }

        private readonly string KeySeparate = "|";

        #endregion

        #region 事件
        public void Load(List<double> factoryIds)
        {
            DicOffsetRule = new Dictionary<double, Dictionary<string, OffsetRule>>();
            var list = AppRuntime.Service.Resolve<OffsetRuleController>().GetOffsetRuleList(factoryIds);

            var groupFoList = list.GroupBy(p => p.FactoryId);
            foreach (var g in groupFoList)
            {
                var dicSub = new Dictionary<string, OffsetRule>();
                // A missing CustomerId is grouped as -1, which gives the same key text as the null
                // case in CreateKey1. Only the first rule of each customer and area pair is kept.
                var groupSubList = g.GroupBy(p => new { CustomerId = (p.CustomerId.HasValue ? p.CustomerId : -1), Area = p.Area });
                foreach (var sub in groupSubList)
                {
                    var key = CreateKey1(sub.Key.CustomerId, sub.Key.Area);
                    // Null and empty areas both give a key ending in the separator, so when both
                    // occur the later group overwrites the earlier one.
                    dicSub[key] = sub.First();
                }

                DicOffsetRule[g.Key] = dicSub;
            }
        }

        public int GetOffsetDay(double foId, double? customerId, string area)
        {
            Dictionary<string, OffsetRule> dicSub = null;
            OffsetRule rule = null;

            // Builds candidate keys in priority order: customer 5 with area N tries 5|N, 5|, -1|N,
            // then -1|.
            var lstKey = new List<string>();
            if (customerId != null)
            {
                if (!string.IsNullOrEmpty(area))
                {
                    lstKey.Add(CreateKey1(customerId, area));
                }
                lstKey.Add(CreateKey1(customerId, null));
            }
            if (!string.IsNullOrEmpty(area))
            {
                lstKey.Add(CreateKey1(null, area));
            }
            lstKey.Add(CreateKey1(null, null));

            if (DicOffsetRule.TryGetValue(foId, out dicSub))
            {
                foreach (var key in lstKey)
                {
                    if (dicSub.TryGetValue(key, out rule))
                    {
                        return rule.OffsetDays;
                    }
                }
            }

            // Returns 0 when the factory has no rules or when no candidate key matches.
            return 0;
        }

        private string CreateKey1(double? customerId, string area)
        {
            var key = (customerId != null ? customerId.ToString() : "-1");
            return key + KeySeparate + area;
        }
        #endregion
    }
}
