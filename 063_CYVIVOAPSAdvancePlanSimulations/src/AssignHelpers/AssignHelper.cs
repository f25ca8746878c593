/*
 * Gathers the pools, settings and collection that a plan-assignment simulation uses, and fills
 * AssignData with per-factory offsets, process-step averages and resource-group hours. The
 * constructor creates empty AssignPool, AssignProperty and AssignCollection objects. Callers load
 * the pool and the settings on those objects, and only after that may Initialize run, which caches
 * the usable factory and resource-group maps and sets up assign times from the loading pool.
 * CalculatedProcessSteps has to come before CalculatedDataHours, because the non-bottleneck count
 * and average step it stores feed GetDuration. ScalerList adds up the elapsed ticks for each
 * ScalerType between ComputeStartTime and ComputeEndTime calls.
 */
using System;
using System.Runtime.CompilerServices;
using System.Linq;
using CYVIVO.APS.AdvancePlan.Simulations.AssignHelpers.infos;
using System.Collections.Generic;

using enums = CYVIVO.APS.AdvancePlan.Simulations.AssignHelpers.enums;
using CYVIVO.Domain.Validation;
using CYVIVO.APS.AdvancePlan.Simulations.Assign.PeakEliminate;
using CYVIVO.APS.AdvancePlan.Simulations.Assign.Data;
using System.Text;
using CYVIVO.APS.AdvancePlan.AssignProjects;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Calendars;
using CYVIVO.APS.AdvancePlan.Simulations.Pool;
using CYVIVO.APS.Common.AdvancePlans.Enums;
using CYVIVO.APS.Kitting.LoadingAssignRules;
using infos = CYVIVO.APS.AdvancePlan.Simulations.AssignHelpers.infos;
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.APS.AdvancePlan.Models;

namespace CYVIVO.APS.AdvancePlan.Simulations.AssignHelpers
{
    public class AssignHelper
    {
        /// <summary>
        /// Every timing counter starts at zero here, so ScalerList is ready before any pool or
        /// setting is loaded.
        /// </summary>
        public AssignHelper()
        {
            this.Pool = new AssignPool();
            Property = new AssignProperty();
            Collection = new AssignCollection();
            LoadScalerCompute();
        }
        /// <summary>
        /// Rebuilds ScalerList from scratch with one zeroed entry per ScalerType value, so calling
        /// it again discards every count and time gathered so far.
        /// </summary>
        public void LoadScalerCompute()
        {
            ScalerList = new Dictionary<enums.ScalerType, infos.ScalerInfo>();
            foreach (enums.ScalerType scaletype in Enum.GetValues(typeof(enums.ScalerType)))
            {
                infos.ScalerInfo info = new infos.ScalerInfo
                {
                    Count = 0,
                    Time = 0
                };
                ScalerList.Add(scaletype, info);
            }
        }
        public Dictionary<enums.ScalerType, infos.ScalerInfo> ScalerList { get; set; } 
        public AssignProperty Property { get; set; }
        public AssignPool Pool { get; set; }
        public AssignCollection Collection { get; set; }
        /// <summary>
        /// Keyed by id and filled by Initialize from FaPool; it stays null until then, so any
        /// method that falls back to it needs Initialize first.
        /// </summary>
        public Dictionary<double, string> UsableFactory { get; set; }
        /// <summary>
        /// Also filled by Initialize; CalculatedDataHours skips any resource group whose id is not
        /// a key here.
        /// </summary>
        public Dictionary<double, string> UsableResourceGroup { get; set; }
        /// <summary>
        /// Defaults to false; it is read through IsLinkage and changed only through SetIsLinkage.
        /// </summary>
        private bool _isLinkage { get; set; } = false;
        public bool GetIsLoadPool()
        {
            return Pool.IsLoadPool;
        }
        public bool GetIsLoadSetting()
        {
            return Property.IsLoadSetting;
        }
        public bool IsLinkage()
        {
            return _isLinkage;
        }
        public void SetIsLinkage(bool isLinkage)
        {
            _isLinkage = isLinkage;
        }
        /// <summary>
        /// A ValidationException is thrown unless both Pool.LoadPool and Property.LoadSetting have
        /// completed, because the maps built next read pool data.
        /// </summary>
        public void Initialize()
        {
            if (!GetIsLoadPool()) throw new ValidationException("没加载关键数据池".L10N());
            if (!GetIsLoadSetting()) throw new ValidationException("没加载关键设置".L10N());
            UsableFactory = Pool.FaPool.GetFactoryNameDic(true);
            UsableResourceGroup = Pool.FaPool.GetResourceGroupNameDic(true);
            Collection.InitializeAssignTimes(Pool?.LoadingPool?.DicPlanData.Values.ToList(), Pool?.LoadingPool?.DicPoData.Values.ToList());
        }
        /// <summary>
        /// Paired with ComputeEndTime; it stores the current Environment.TickCount, in
        /// milliseconds, for this type. LoadScalerCompute adds every enum value, so the key check
        /// only skips a type when ScalerList has been replaced.
        /// </summary>
        public void ComputeStartTime(enums.ScalerType scalerType)
        {
            if (ScalerList.ContainsKey(scalerType))
            {
                ScalerList[scalerType].ConsumingStartTime = Environment.TickCount;
            }
        }
        /// <summary>
        /// Counts one finished measurement and adds the ticks elapsed since the matching start: a
        /// start of 1000 and an end of 1250 add 250 to Time and 1 to Count.
        /// </summary>
        public void ComputeEndTime(enums.ScalerType scalerType)
        {
            if (ScalerList.ContainsKey(scalerType))
            {
                ScalerList[scalerType].Count++;
                ScalerList[scalerType].Time += Environment.TickCount - ScalerList[scalerType].ConsumingStartTime;
            }
        }
        /// <summary>
        /// Runs only when PeakInfos has entries; otherwise MonthLoadingTotals keeps its previous
        /// value. Each peak key maps to the loading total of its whole calendar month for the given
        /// process tech type, factory and group.
        /// </summary>
        public void BuildMonthLoadingTotal(double processTechTypeId, double factoryId, double groupId)
        {
            if (Collection.PeakInfos.IsNotEmpty())
            {
                Dictionary<double, double> keyValuePairs = new Dictionary<double, double>();
                foreach (var peakInfo in Collection.PeakInfos.Keys)
                {
                    // A key holds year.month with the month scaled by 100, so 2024.03 gives year
                    // 2024 and round(3.0…) = 3. Rounding absorbs a fraction stored slightly low
                    // or high, such as 2.9999 or 3.0001.
                    int year = (int)Math.Truncate(peakInfo);
                    int month = (int)Math.Round((peakInfo - year) * 100);
                    double time = this.Pool.GetMonthLoadingTotal(year, month, processTechTypeId, factoryId, groupId);
                    // The keys come from a dictionary and are therefore distinct, so Add never
                    // meets a duplicate here.
                    keyValuePairs.Add(peakInfo, time);
                }
                Collection.MonthLoadingTotals = keyValuePairs;
            }
        }
        /// <summary>
        /// Replaces data.OffsetDays on each call. Without an explicit list it uses every usable
        /// factory, which requires Initialize to have run.
        /// </summary>
        public AssignData CalculatedOffset(AssignData data, List<double> factoryids = null)
        {
            List<double> factoryIds = factoryids;
            if (factoryids == null)
                factoryIds = UsableFactory.Keys.ToList();
            data.OffsetDays = new Dictionary<double, int>();
            foreach (var factoryid in factoryIds)
            {
                int offset = Pool.OffsetRulePool.GetOffsetDay(factoryid, data.CustomerId, data.OrderArea);

                // Only positive offsets are stored. A factory whose rule yields 0 or less gets no
                // entry, so a lookup for it misses instead of returning 0.
                if (offset > 0)
                {
                    data.OffsetDays.Add(factoryid, offset);
                }
            }
            return data;
        }
        /// <summary>
        /// Adds a message for each assign item when none of its resource-group entries matches the
        /// item's own process tech type id. Messages are appended back to back, and an empty string
        /// means every item passed.
        /// </summary>
        public string CheckResGroupData(AssignData data) 
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (var assingitem in data.AssignItemDatas)
            {
                double ptid = assingitem.ProcessTechTypeId;
                ResGroupData resGroupData = assingitem.ResGroupDatas.FirstOrDefault(x => x.ProcessTechTypeId == ptid);
                if (resGroupData == null)
                {
                    stringBuilder.Append("制程[" + assingitem.ProcessTechName + "]的可用资源组不存在或缺少产能定额");

                }
            }
            return stringBuilder.ToString();
        }
        /// <summary>
        /// 获取投产到产品的工时 ，是所有制成的工时
        /// 1#优先匹配LoadingAssignRule ，读取Cycle
        /// 2#或者制程的工时WorkingHours
        /// </summary>
        public double GetDuration(double? factoryid, double processTechTotal, decimal? averageStep, decimal? capacityAverage,double processTechId, double? productModelId, decimal amount)
        {
            // The first usable source wins. With capacityAverage 120 and averageStep 4 the result
            // is 30. A missing or non-positive capacity, or a missing or zero step, falls through
            // to the loading rule's Cycle, then to the process tech's WorkingHours, and finally to
            // 0 when neither exists.
            if (capacityAverage.HasValue && capacityAverage.Value > 0 && averageStep.HasValue && averageStep.Value != 0)
                return (double)capacityAverage.Value / (double)averageStep.Value;
            var loadingAssignRule = Pool.LoadingRulePool.GetLoadingAssignRule
                (factoryid, processTechId, productModelId, amount);
            if (loadingAssignRule != null)
                return (double)loadingAssignRule.Cycle;
            if (Pool.LoadingPool.DicProcessTech.TryGetValue(processTechId, out var processTech))
                return (double)processTech.WorkingHours;
            return 0;
        }
        public AssignData CalculatedProcessSteps(AssignData data)
        {
            // Items not flagged as bottleneck are counted, and that count selects the average step
            // for the ordinary plan type.
            data.NonBottleneckCount = data.AssignItemDatas.Count(x => !x.IsBottleneck);

            data.AverageProcessStep = Pool.ProcessStepPool.GetAverageProcessStep(OrderPlanTypeEnum.Ordinary.ToString(), data.NonBottleneckCount);
            return data;
        }
        /// <summary>
        /// Adds a ResGroupData to an item for each factory and resource group pair that qualifies:
        /// the group must be listed for the item's process tech type, belong to the factory, appear
        /// in UsableResourceGroup and have a positive PoSam. CheckResGroupData then inspects what
        /// was added.
        /// </summary>
        public AssignData CalculatedDataHours(AssignData data, List<double> factoryids = null)
        {
            List<double> factoryIds = factoryids;
            if (factoryids == null)
                factoryIds = UsableFactory.Keys.ToList();
            foreach (var factoryid in factoryIds)
            {
                foreach (var item in data.AssignItemDatas)
                {
                    if (Pool.LoadingPool.PoSamPool.ResourceGroupList.ContainsKey(item.ProcessTechTypeId))
                    {
                        var resourceGroups = Pool.LoadingPool.PoSamPool.ResourceGroupList[item.ProcessTechTypeId];
                        // Narrows the groups for this process tech type to the current factory by
                        // matching on EnterpriseId.
                        resourceGroups = resourceGroups.Where(x => x.EnterpriseId == factoryid).ToList();
                        foreach (var resourceGroup in resourceGroups)
                        {
                            if (!UsableResourceGroup.ContainsKey(resourceGroup.Id))
                                continue;
                            var poSam = Pool.LoadingPool.GetPoSam(factoryid, resourceGroup.Id, item.ProcessTechId, data.ModelId, data.ItemId);
                            if (poSam.HasValue && poSam.Value > 0)
                            {
                                var duration = GetDuration(factoryid, data.NonBottleneckCount, data.AverageProcessStep, resourceGroup.CapacityAverage, item.ProcessTechId, data.ModelId, item.Amount);
                                // The per-unit PoSam is scaled by the item amount, so 0.5 × 200
                                // gives 100 total hours.
                                var totalHours = poSam.Value * item.Amount;

                                var rgdata = new ResGroupData();
                                rgdata.Duration = duration;
                                rgdata.FactoryId = factoryid;
                                rgdata.ProcessTechTypeId = resourceGroup.ProcessTechTypeId;
                                rgdata.ResourceGroupId = resourceGroup.Id;
                                rgdata.ResourceGroup = resourceGroup;
                                rgdata.ResourceGroupName = resourceGroup.Name;
                                rgdata.TotalHours = (double)totalHours;
                                // A group without CapacityAverage is stored as 0, whereas
                                // GetDuration above received the raw nullable value and skipped
                                // its capacity branch.
                                rgdata.CapacityAverage = resourceGroup.CapacityAverage??0;

                                item.AddResGroupData(rgdata);
                            }
                        }
                    }
                }
            }
            return data;
        }
    }

}
