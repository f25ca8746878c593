/*
 * Picks production factories for an order from area assignment rules, working from customer,
 * product model and delivery area. Load reads every rule once, splits it into designated and
 * senior levels, and indexes each level by product model id and by customer id. GetAssignRule then
 * searches the designated index first. It returns one factory for the best match there. Only when
 * that finds nothing does it fall back to the senior index, which can return several factories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.AdvancePlan.OrderAreaAssignRules;

namespace CYVIVO.APS.AdvancePlan.Simulations
{
    /// <summary>
    /// 地区指定等级规则
    /// </summary>
    public class AreaRulePool
    {
        // 指定工厂规则字典(机种)<机种Id,指派等级规则>
        private Dictionary<double, List<OrderAreaAssignRule>> AppointPmPairs = new Dictionary<double, List<OrderAreaAssignRule>>();

        // 指定工厂规则字典(客户)<客户Id,指派等级规则>
        private Dictionary<double, List<OrderAreaAssignRule>> AppointCuPairs = new Dictionary<double, List<OrderAreaAssignRule>>();

        // 特别指派规则字典(机种)<机种Id,指派等级规则>
        private Dictionary<double, List<OrderAreaAssignRule>> SeniorPmPairs = new Dictionary<double, List<OrderAreaAssignRule>>();

        // 特别指派规则字典(客户)<客户Id,指派等级规则>
        private Dictionary<double, List<OrderAreaAssignRule>> SeniorCuPairs = new Dictionary<double, List<OrderAreaAssignRule>>();

        /// <summary>
        /// 载入数据
        /// </summary>
        public void Load()
        {
            // Each call replaces all four dictionaries, so lookups reflect only the latest rule
            // list. Rules with a null product model or customer id are keyed under 0, which
            // GetAssignRule treats as a wildcard bucket.
            Domain.EntityList<OrderAreaAssignRule> data = AppRuntime.Service.Resolve<OrderAreaAssignRuleController>().GetOrderAreaAssignRuleList();
            // Designated rules feed the Appoint dictionaries and Senior rules feed the Senior
            // dictionaries; rules of any other level are dropped.
            List<OrderAreaAssignRule> areaAssignPmData = data.Where(x => x.AssignLevel == AssignLevel.Designated).ToList();//指定工厂
            List<OrderAreaAssignRule> areaAssignCuData = data.Where(x => x.AssignLevel == AssignLevel.Senior).ToList();//特别指派

            //机种指派工厂规则
            AppointPmPairs = areaAssignPmData.GroupBy(g => g.ProductModelId.GetValueOrDefault()).ToDictionary(k => k.Key, v => v.ToList());
            //客户指派工厂规则
            AppointCuPairs = areaAssignPmData.GroupBy(g => g.CustomerId.GetValueOrDefault()).ToDictionary(k => k.Key, v => v.ToList());


            //机种指派工厂特别规则
            SeniorPmPairs = areaAssignCuData.GroupBy(g => g.ProductModelId.GetValueOrDefault()).ToDictionary(k => k.Key, v => v.ToList());
            //客户指派工厂特别规则
            SeniorCuPairs = areaAssignCuData.GroupBy(g => g.CustomerId.GetValueOrDefault()).ToDictionary(k => k.Key, v => v.ToList());
        }

        /// <summary>
        /// 获得地区指派规则
        /// </summary>
        /// <param name="customerId">客户Id</param>
        /// <param name="productModelId">机种Id</param>
        /// <param name="deliverArea">客户地区</param>
        /// <param name="isAppoint">是否指派等级规则 1 指定工厂 2 特别指派 </param>
        /// <returns></returns>
        public List<double> GetAssignRule(double? customerId, double? productModelId, string deliverArea, out int isAppoint)
        {
            int minPriority;
            double cuId = customerId.GetValueOrDefault();
            double pmId = productModelId.GetValueOrDefault();
            // An empty area becomes "*", so the Contains filters below keep only rules whose
            // DeliverArea is "" or a substring of "*".
            string area = deliverArea.IsNullOrEmpty() ? "*" : deliverArea;


            //返回产地
            List<double> factoryIds = new List<double>();


            //机种对应的指定工厂规则
            List<OrderAreaAssignRule> pmAppoints = new List<OrderAreaAssignRule>();
            //客户对应的指定工厂规则
            List<OrderAreaAssignRule> cuAppoints = new List<OrderAreaAssignRule>();

            //匹配相同客户相应的分派等级规则
            if (AppointCuPairs.ContainsKey(cuId)) cuAppoints.AddRange(AppointCuPairs[cuId]);
            // The cuId != 0 check stops bucket 0 from being added a second time when the customer
            // id is itself 0.
            if (cuId != 0 && AppointCuPairs.ContainsKey(0) && AppointCuPairs[0].Count > 0) cuAppoints.AddRange(AppointCuPairs[0]);

            //匹配相同机种对应的分派等级规则
            if (AppointPmPairs.ContainsKey(pmId)) pmAppoints.AddRange(AppointPmPairs[pmId]);
            if (pmId != 0 && AppointPmPairs.ContainsKey(0) && AppointPmPairs[0].Count > 0) pmAppoints.AddRange(AppointPmPairs[0]);

            // A candidate rule must appear under both the customer and the model.
            // area.Contains(x.DeliverArea) is a substring test, so area "AB" keeps rules with
            // DeliverArea "A", "AB" or "".
            IEnumerable<OrderAreaAssignRule> intersect = cuAppoints.Intersect(pmAppoints).Where(x => area.Contains(x.DeliverArea));

            if (deliverArea.IsNotEmpty())
            {
                // With a real delivery area, blank-area rules are dropped, so in that example only
                // "A" and "AB" remain.
                intersect = intersect.Where(x => x.DeliverArea != "");
            }
            // Only the single lowest-Priority rule is taken here; among ties, the one first in
            // list order wins.
            var OrderAreaAssignRule = intersect.OrderBy(x => x.Priority).FirstOrDefault();
            if (OrderAreaAssignRule != null)
            {
                factoryIds.Add(OrderAreaAssignRule.FactoryId);
                // A designated match is reported as 2 and returns one factory, and the senior tier
                // is never searched.
                isAppoint = 2;
                return factoryIds;
            }

            //*************************转折线*******************************

            List<OrderAreaAssignRule> pmSeniors = new List<OrderAreaAssignRule>();

            List<OrderAreaAssignRule> cuSeniors = new List<OrderAreaAssignRule>();

            if (SeniorCuPairs.ContainsKey(cuId)) cuSeniors.AddRange(SeniorCuPairs[cuId]);
            // Unlike the designated tier, bucket 0 is added without checking the id, so with id 0
            // it is added twice. Intersect returns distinct elements, so this causes no duplicate
            // candidates.
            if (SeniorCuPairs.ContainsKey(0) && SeniorCuPairs[0].Count > 0) cuSeniors.AddRange(SeniorCuPairs[0]);

            if (SeniorPmPairs.ContainsKey(pmId)) pmSeniors.AddRange(SeniorPmPairs[pmId]);
            if (SeniorPmPairs.ContainsKey(0) && SeniorPmPairs[0].Count > 0) pmSeniors.AddRange(SeniorPmPairs[0]);

            var intersect2 = cuSeniors.Intersect(pmSeniors).Where(x => area.Contains(x.DeliverArea));
            if (deliverArea.IsNotEmpty())
            {
                intersect2 = intersect2.Where(x => x.DeliverArea != "");
            }
            if (!intersect2.Any())
            {
                // When neither tier matches, the caller gets -1 and an empty list.
                isAppoint = -1;
                return new List<double>();
            }

            minPriority = intersect2.Min(x => x.Priority);
            // Every rule tied at the minimum priority contributes a factory. For example,
            // priorities 1, 1 and 3 yield two factory ids and isAppoint 1.
            var orderAreaAssignRules = intersect2.Where(x => x.Priority == minPriority);
            factoryIds = orderAreaAssignRules.Select(x => x.FactoryId).ToList();
            isAppoint = 1;
            return factoryIds;
        }
    }
}
