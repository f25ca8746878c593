/*
 * Caches capacity quotas for a set of factories and answers lookups using a fixed fallback order.
 * Load fetches the quota list once from CapacityQuotaController and nests it by process tech id,
 * then a location key built from the factory or resource group, then a customer and item key.
 * GetCapacityQuota builds candidate keys from its arguments and returns the first stored quota it
 * finds. Load must run before any lookup, because the dictionary is only created there, and each
 * Load discards the previous data.
 */
using CYVIVO;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Resources;
using CYVIVO.APS.AdvancePlan.CapacityQuotas;
using CYVIVO.APS.Common.Calendars;
using System.Linq;
using CYVIVO.APS.AdvancePlan.Simulations;
using CYVIVO.APS.Scheduling;
using System.Collections.Generic;
using CYVIVO.DataPortal;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
//文件功能描述： 计划产能配额 数据访问池
namespace CYVIVO.APS.AdvancePlan.Simulations.Pool
{
    public class CapacityQuotaPool
    {
        /// <summary>
        /// Maps process tech id to a "factory|resourceGroup" key, then to a "customer|item" key,
        /// then to the quota; an absent id is written as -1 in both keys.
        /// </summary>
        Dictionary<double,
            Dictionary<string,
            Dictionary<string, CapacityQuota>>> DicQuotaData { get; set; }


        public void Load(List<double> factoryIds)
        {
            // Rebuilt from scratch each time, so quotas loaded earlier for other factories are not
            // kept.
            DicQuotaData = new Dictionary<double, Dictionary<string, Dictionary<string, CapacityQuota>>>();
            var quotaList = AppRuntime.Service.Resolve<CapacityQuotaController>().GetCapacityQuotaList(factoryIds);
            foreach (var processTechGroup in quotaList.GroupBy(p => p.ProcessTechId))
            {
                Dictionary<string, Dictionary<string, CapacityQuota>> quotas =
                    new Dictionary<string, Dictionary<string, CapacityQuota>>();
                // Null factory or resource group ids become -1, so rows missing them still group
                // together.
                foreach (var factoryResGroup in processTechGroup.GroupBy(p => new { foId = p.FactoryId == null ? -1 : p.FactoryId, resGroupId = p.ResourceGroupId == null ? -1 : p.ResourceGroupId }))
                {
                    Dictionary<string, CapacityQuota> complexQuotas = new Dictionary<string, CapacityQuota>();
                    // When a resource group is set, the factory is dropped from the key. Quotas
                    // for factory 2 and factory 3 on resource group 5 both land on "-1|5", and the
                    // group assigned later replaces the earlier one whole.
                    double? duplicateFacId = factoryResGroup.Key.foId;

                    //重复资源组下 同一工艺只存在一条产能配额
                    if (factoryResGroup.Key.resGroupId != null && factoryResGroup.Key.resGroupId != -1)
                        duplicateFacId = null;
                    var key1 = CreateKey1(duplicateFacId, factoryResGroup.Key.resGroupId);
                    quotas[key1] = complexQuotas;

                    // Within one location, rows that share a customer and item keep only the
                    // first. For example, two rows for customer 7 with no item both map to "7|-1".
                    foreach (var quota in factoryResGroup.GroupBy(p => new { customerId = p.CustomerId == null ? -1 : p.CustomerId, itemId = p.ItemId == null ? -1 : p.ItemId }))
                    {
                        var customerId = quota.Key.customerId;
                        var itemId = quota.Key.itemId;
                        var key2 = CreateKey2(customerId, itemId);
                        complexQuotas[key2] = quota.First();
                    }
                }
                DicQuotaData[processTechGroup.Key] = quotas;
            }
        }

        private readonly string KeySeparate = "|";
        private string CreateKey1(double? foId, double? resGroupId)
        {
            string fName = foId == null ? "-1" : foId.ToString();
            string reName = resGroupId == null ? "-1" : resGroupId.ToString();
            return fName + KeySeparate + reName;
        }
        private string CreateKey2(double? customerId, double? itemId)
        {
            string fName = customerId == null ? "-1" : customerId.ToString();
            string reName = itemId == null ? "-1" : itemId.ToString();
            return fName + KeySeparate + reName;
        }


        /// <summary>
        /// 可以找到产能配额的顺序：
        /// 先按制程+资源组，再按制程+工厂，再按制程（不限资源组、工厂）；
        /// 每一级内依次匹配：客户+物料、客户、物料、不限
        ///
        /// 特殊情况：如工厂+资源组+制程数据存在重复，则只计算用于最后遇到的值
        /// </summary>
        public CapacityQuota GetCapacityQuota(double? foId, double? resGroupId, double processTechId, double? customerId, double? itemId)
        {
            Dictionary<string, Dictionary<string, CapacityQuota>> quotaByProcessTech = null;
            Dictionary<string, CapacityQuota> quotaByFacRes = null;
            CapacityQuota targetQuota = null;

            // Keys are tried most specific first: resource group, then factory, then neither.
            List<string> foRes = new List<string>();
            // Only positive ids count as given. Resource group 5 with factory 3 yields the keys
            // "-1|5", "3|-1", "-1|-1" in that order.
            if (resGroupId != null && resGroupId > 0)
                foRes.Add(CreateKey1(null, resGroupId));
            if (foId != null && foId > 0)
                foRes.Add(CreateKey1(foId, null));
            foRes.Add(CreateKey1(null, null));

            List<string> customerItems = new List<string>();      
            // For customer 7 and item 0 the list is "7|-1", "-1|-1"; with item 9 it starts with
            // "7|9".
            if (customerId != null && customerId > 0)
            {
                if(itemId!=null && itemId>0)
                    customerItems.Add(CreateKey2(customerId, itemId));
                customerItems.Add(CreateKey2(customerId, null));
            }
            if (itemId != null && itemId > 0)
                customerItems.Add(CreateKey2(null, itemId));
            customerItems.Add(CreateKey2(null, null));


            if (DicQuotaData.TryGetValue(processTechId, out quotaByProcessTech))
            {
                // Every customer/item key is tried at one location before moving to the next. So a
                // resource-group quota with no customer wins over a factory quota for the exact
                // customer and item.
                foreach(var fr in foRes)
                {
                    if (quotaByProcessTech.TryGetValue(fr, out quotaByFacRes))
                    {
                        foreach(var citem in customerItems)
                        {
                            if(quotaByFacRes.TryGetValue(citem,out targetQuota))
                            {
                                return targetQuota;
                            }
                        }
                    }
                }
            }
            // Null when the process tech has no quotas or no candidate key matches.
            return null;
        }

    }
}
