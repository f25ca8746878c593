/*
 * Builds monthly load-versus-capacity figures for one resource group and moves orders linked to
 * the orders it covers. PeakEliminateResourceGroup is the entry point. It picks the balanced or
 * push-forward calculation by distribution type, stores the unlocked order IDs that calculation
 * covered in PeakApids, and returns one PeakInfo per month. Both calculations read AssignHelper's
 * loading and capacity pools, sum values per month under a key of year plus month/100, and fill
 * missing months with zero through MakeUpGroupLoads. PeakEliminateLinkage later reads PeakApids to
 * leave those orders out while it re-assigns their unlocked predecessors with the project from
 * GetT002Project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.AdvancePlan.AssignProjects;
using CYVIVO.APS.AdvancePlan.Simulations.AssignHelpers;
using CYVIVO.APS.AdvancePlan.Simulations.Assign.PeakEliminate;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.AdvancePlans.Enums;
using CYVIVO.APS.Common.ResourceGroups;

namespace CYVIVO.APS.AdvancePlan.Simulations.Assign.Worker
{
    public class PeakEliminateWork
    {
        /// <summary>
        /// Source of the loading pool, capacity pool and property set read and written below; it
        /// must be set before any calculation runs.
        /// </summary>
        public AssignHelper AssignHelper { get; set; }
        /// <summary>
        /// Emptied at the start of each PeakEliminateResourceGroup call and refilled with that
        /// call's order IDs.
        /// </summary>
        public List<double> PeakApids { get; set; }

        /// <summary>
        /// Treats two loading records as equal when their ProcessTechOrderId matches, even if their
        /// IDs differ; the hash uses the same field, so the two methods stay consistent.
        /// </summary>
        public class APLoadingDataCompare : IEqualityComparer<APLoadingData>
        {
            public bool Equals(APLoadingData x, APLoadingData y)
            {
                return x.ProcessTechOrderId == y.ProcessTechOrderId;
            }
            public int GetHashCode(APLoadingData obj)
            {
                return obj.ProcessTechOrderId.GetHashCode();
            }
        }

        /// <summary>
        /// T-1上移主流程
        /// </summary>
        public AssignProjectModel GetT001Project()
        {
            AssignProjectModel t001Project = new AssignProjectModel();

            // One item with direction 1, the single rule priorRGOrder_perOrder and all four
            // execution modes set to reverse.
            AssignProjectItemModel assignProjectItemModel = new AssignProjectItemModel();
            assignProjectItemModel.iAssignDirection = 1;
            assignProjectItemModel.AddAssignRuleModel(new AssignRuleModel() { AssignMethod = AssignMethod.priorRGOrder_perOrder });
            assignProjectItemModel.ExecuteOrder = 1;
            assignProjectItemModel.ExecutionOptionModel.AssignEndMode = AssignMode.AssignModeByReverse;
            assignProjectItemModel.ExecutionOptionModel.AssignStartMode = AssignMode.AssignModeByReverse;
            assignProjectItemModel.ExecutionOptionModel.EarliestMode = AssignMode.AssignModeByReverse;
            assignProjectItemModel.ExecutionOptionModel.LatestMode = AssignMode.AssignModeByReverse;
            t001Project.AssignProjectItemList.Add(assignProjectItemModel);

            return t001Project;
        }
        
        /// <summary>
        /// T-2下移主流程
        /// </summary>
        public AssignProjectModel GetT002Project()
        {
            AssignProjectModel t002Project = new AssignProjectModel();

            // Same as GetT001Project except for direction 2 and ExecuteOrder 2.
            AssignProjectItemModel assignProjectItemModel = new AssignProjectItemModel();
            assignProjectItemModel.iAssignDirection = 2;
            assignProjectItemModel.AddAssignRuleModel(new AssignRuleModel() { AssignMethod = AssignMethod.priorRGOrder_perOrder });
            assignProjectItemModel.ExecuteOrder = 2;
            assignProjectItemModel.ExecutionOptionModel.AssignEndMode = AssignMode.AssignModeByReverse;
            assignProjectItemModel.ExecutionOptionModel.AssignStartMode = AssignMode.AssignModeByReverse;
            assignProjectItemModel.ExecutionOptionModel.EarliestMode = AssignMode.AssignModeByReverse;
            assignProjectItemModel.ExecutionOptionModel.LatestMode = AssignMode.AssignModeByReverse;
            t002Project.AssignProjectItemList.Add(assignProjectItemModel);

            return t002Project;
        }

        /// <summary>
        /// Returns the monthly PeakInfo list, and through apids the unlocked order IDs the chosen
        /// calculation covered; any distribution type other than the two handled yields an empty
        /// list.
        /// </summary>
        public List<PeakInfo> PeakEliminateResourceGroup(ResourceGroup resourceGroup, DistributionType distributionType, DateTime beginDate, DateTime endDate, out List<double> apids)
        {
            PeakApids = new List<double>();
            apids = new List<double>();
            List<PeakInfo> peakInfos = new List<PeakInfo>();
            try
            {
                if (distributionType == DistributionType.Equally)
                {
                    peakInfos = PeakCutBalanceOrderList(beginDate, endDate, resourceGroup.ProcessTechTypeId, resourceGroup.EnterpriseId,resourceGroup.Id, out apids);
                }


                if (distributionType == DistributionType.PushForward)
                {
                    decimal upperLimit = resourceGroup.CapacityUpperLimit;
                    // A ceiling of 0 is treated as 100 percent. The value is then turned into a
                    // ratio, so 120 becomes 1.2 and 0 becomes 1.
                    if (upperLimit == 0) upperLimit = 100;
                    upperLimit = upperLimit / 100;
                    peakInfos = PeakCutPushForwardOrderList(beginDate, endDate, resourceGroup.ProcessTechTypeId, resourceGroup.EnterpriseId, resourceGroup.Id, upperLimit, out apids);
                }

                // Reached only when no exception was thrown, so a failed calculation leaves both
                // the distribution type and PeakApids untouched.
                AssignHelper.Property.AssignDistributionType = distributionType;
                PeakApids.AddRange(apids);

                return peakInfos;
            }
            catch
            {

                return peakInfos;
            }
        }

        public void PeakEliminateLinkage(AssignManager assignManager, List<double> peakApids, AssignHelper assignHelper)
        {
            // Keeps each peak ID once, and only if DicPoData holds it.
            Dictionary<double, APLoadingData> test = new Dictionary<double, APLoadingData>();
            foreach (var apid in peakApids)
            {
                if (assignHelper.Pool.LoadingPool.DicPoData.ContainsKey(apid) && !test.ContainsKey(apid) )
                {
                    test.Add(apid, assignHelper.Pool.LoadingPool.DicPoData[apid]);
                }
            }

            // Called after the records are collected and before GetPreAPLoadingData reads
            // predecessors.
            assignHelper.Pool.LoadingPool.UpdateApLoadingRelation();

            List<double> orignpeak = new List<double>(peakApids);

            Dictionary<double, APLoadingData> linkdic = new Dictionary<double, APLoadingData>();

            // Predecessors of every peak record are merged by ID, so a record shared by several
            // peaks appears once.
            foreach (var item in test.Values)
            {
                var linklist = assignHelper.Pool.LoadingPool.GetPreAPLoadingData(item);
                foreach (var aPLoadingData in linklist)
                {
                    if (!linkdic.ContainsKey(aPLoadingData.ID)) linkdic.Add(aPLoadingData.ID, aPLoadingData);
                }

            }
            // Orders in the current batch, and those stored in PeakApids by the last
            // PeakEliminateResourceGroup call, are not moved again.
            foreach (var otherids in orignpeak)
            {
                if (linkdic.ContainsKey(otherids)) linkdic.Remove(otherids);
            }

            foreach (var otherids in PeakApids)
            {
                if (linkdic.ContainsKey(otherids)) linkdic.Remove(otherids);
            }

            // Locked predecessors are never moved.
            var lockpo = linkdic.Where(x => x.Value.IsLocked == true).Select(y => y.Key).ToList();
            foreach (var po in lockpo)
            {
                if (linkdic.ContainsKey(po)) linkdic.Remove(po);
            }

            var linkagelist = linkdic.Keys.ToList();

            // Recurses on the orders just moved. Example: A is a peak, B precedes A and C precedes
            // B. The first call moves B, the recursive call moves C, and the call for C finds
            // nothing and stops.
            if (linkagelist.Count > 0)
            {
                assignManager.AutoAssignOrder(GetT002Project(), linkagelist);
                // 嵌套
                PeakEliminateLinkage(assignManager, linkagelist, assignHelper);
            }
        }

        /// <summary>
        /// Balanced case: computes a load/capacity ratio per month, levels it through
        /// PeakCalculate, and turns the result back into new loadings.
        /// </summary>
        public List<PeakInfo> PeakCutBalanceOrderList(DateTime beginDate, DateTime endDate, double processTechTypeId,
            double enterpriseId, double groupid, out List<double> apids)
        {
            #region 拆分计算数据
            // The window runs from the first day of beginDate's month to the first day of the
            // month after endDate, exclusive; for an endDate of 2023-12-15 that is 2024-01-01.
            DateTime beginMonth = new DateTime(beginDate.Year, beginDate.Month, 1);
            DateTime endMonth = DateTime.Now;
            if (endDate.Month == 12)
            {
                endMonth = new DateTime(endDate.Year + 1, 1, 1);
            }
            else
            {
                endMonth = new DateTime(endDate.Year, endDate.Month + 1, 1);
            }
            apids = new List<double>();
            // Only bottleneck orders of this tech type and group that lie wholly inside the window
            // are counted.
            var pollist = AssignHelper.Pool.LoadingPool.DicPoData
                .Where(x => x.Value.ProcessSuggestStart >= beginMonth && x.Value.ProcessSuggestEnd < endMonth && x.Value.ProcessTechTypeId == processTechTypeId && x.Value.IsBottleneck && x.Value.ResourceGroupId == groupid).ToList();

            // 附加po的计划数据的完成时间小于 预测结束时间
            var plandatalist = AssignHelper.Pool.LoadingPool.DicPlanData
                .Where(x => x.Value.Start >= beginMonth && x.Value.End < endMonth && x.Value.ProcessTechTypeId == processTechTypeId && x.Value.IsBottleneck && x.Value.ResourceGroupId == groupid).ToList();

            var poitemlist = pollist.Where(x => x.Value.InitLoadingDetail != null).SelectMany(x => x.Value.InitLoadingDetail).ToList();
            var plandataitemlist = plandatalist.Where(x => x.Value.InitLoadingDetail != null).SelectMany(x => x.Value.InitLoadingDetail).ToList();
            // The month key is year + month/100, so March 2024 becomes 2024.03 and keys sort in
            // month order.
            var poitemdic = poitemlist.GroupBy(x => x.Date.Year + x.Date.Month * 0.01).OrderBy(x => x.Key)
                .ToDictionary(x => x.Key, y => y.Sum(p => p.Value));
            var plandataitemdic = plandataitemlist.GroupBy(x => x.Date.Year + x.Date.Month * 0.01).OrderBy(x => x.Key)
                .ToDictionary(x => x.Key, y => y.Sum(p => p.Value));
            
            // Unlocked orders from pollist only; plan data adds load but no IDs.
            apids = pollist.Where(x => x.Value.IsLocked == false).Select(y => y.Value.ID).ToList();
            #endregion

            #region 获取该资源组下的瓶颈力量
            // The end date passed is the last day of endDate's month.
            List<CapacityDetail> capacitys =  AssignHelper.Pool.CapacityPool.GetData(beginMonth, endMonth.AddDays(-1), processTechTypeId, enterpriseId, groupid);
            #endregion


            #region 分组数据
            var groupcapacitys = capacitys.GroupBy(x => x.Date.Year + x.Date.Month * 0.01).OrderBy(x => x.Key).ToDictionary(x => x.Key, y => y.Sum(p=>p.Value));
                var groupdatas = poitemdic;
            var groupplandata = plandataitemdic;

            groupdatas = MakeUpGroupLoads(beginDate, endDate, groupdatas);

            // Plan loads are added only for months inside the filled range; other months are
            // dropped.
            foreach (var item in groupplandata.Keys)
            {
                if (groupdatas.ContainsKey(item)) groupdatas[item] += groupplandata[item];
            }

            groupcapacitys = MakeUpGroupLoads(beginDate, endDate, groupcapacitys);
            #endregion
            List<PeakInfo> infos = new List<PeakInfo>();

            int index = 0;
            // Months are numbered in capacity key order. Every capacity key must also be in
            // groupdatas, which holds for months between beginDate and endDate.
            foreach (var key in groupcapacitys.Keys)
            {
                PeakInfo peakInfo = new PeakInfo();
                if(groupcapacitys.ContainsKey(key)) peakInfo.CapacityValue = Math.Round((decimal)groupcapacitys[key],2);
                peakInfo.LoadingValue = (decimal)groupdatas[key];

                // The index advances before a zero-capacity month is skipped, so skipped months
                // leave gaps.
                peakInfo.Index = index;
                index++;
                if (groupcapacitys[key] == 0)
                {
                    continue;
                }

                // A load of 150 on a capacity of 100 gives 1.5.
                peakInfo.InitValue = (decimal)groupdatas[key] / (decimal)groupcapacitys[key];
                peakInfo.InitValue = Math.Round(peakInfo.InitValue, 5);
                peakInfo.AgvValue = peakInfo.InitValue;
                peakInfo.MonthKey = key;

                infos.Add(peakInfo);
            }

            infos = infos.OrderBy(x => x.Index).ToList();
            PeakCalculate caculate = new PeakCalculate();
            // EntiretyCaculation runs once per month, each time with the whole list and that one
            // month.
            foreach (var info in infos)
            {
                caculate.EntiretyCaculation(infos, new List<PeakInfo>() { info });
            }

            // The levelled ratio is kept in RatioValue. A ratio of 0 is treated as 1 before it is
            // turned back into a loading.
            infos.ForEach(x => {
                x.RatioValue = x.AgvValue;
                if (x.AgvValue == 0) x.AgvValue = 1;
                x.NewLoadingValue = x.AgvValue * x.CapacityValue;
            });

            decimal NewlodindSum =
                infos.Sum(x => x.NewLoadingValue);

            decimal LoadingSum =
                infos.Sum(x => x.LoadingValue);

            // Any loading lost in levelling is spread evenly. An original total of 300 against a
            // new total of 270 over 3 months adds 10 to each month.
            decimal gap = LoadingSum - NewlodindSum;

            if (gap > 0)
            {
                decimal bucavg = gap / infos.Count;

                infos.ForEach(x =>
                {
                    x.NewLoadingValue += bucavg;
                });
            }

            return infos;
        }

        /// <summary>
        /// Push-forward case: the raw monthly loads and the capacity ceiling ratio are handed to
        /// PushForwardCaculation, and its PveValue becomes the new loading.
        /// </summary>
        public List<PeakInfo> PeakCutPushForwardOrderList(DateTime beginDate, DateTime endDate, double processTechTypeId,
            double enterpriseId, double groupid,decimal upperLimit,out List<double> apids)
        {
            #region 拆分计算数据
            DateTime beginMonth = new DateTime(beginDate.Year, beginDate.Month, 1);
            DateTime endMonth = DateTime.Now;
            
            if (endDate.Month == 12)
            {
                endMonth = new DateTime(endDate.Year + 1, 1, 1);
            }
            else
            {
                endMonth = new DateTime(endDate.Year, endDate.Month + 1, 1);
            }
            apids = new List<double>();
            // po的初始 开始计算时间 大于 选择开始时间// po的前置计算完成时间 小于 选择结束时间  
            var pollist = AssignHelper.Pool.LoadingPool.DicPoData.Where(x => x.Value.InitDetailCalStartDate != null)
                .Where(x => x.Value.InitDetailCalStartDate.Value >= beginMonth && x.Value.InitDetailCalEndDate.Value <= endMonth && x.Value.ProcessTechTypeId == processTechTypeId && x.Value.ResourceGroupId == groupid).ToList();
            
            var poitemlist = pollist.SelectMany(x => x.Value.InitLoadingDetail).ToList();

            var poitemdic = poitemlist.GroupBy(x => x.Date.Year + x.Date.Month * 0.01).OrderBy(x => x.Key)
                .ToDictionary(x => x.Key, y => y.Sum(p => p.Value));

            apids = pollist.Where(x => x.Value.IsLocked == false).Select(y=>y.Value.ID).ToList();

            #endregion
            
            #region 获取该资源组下的瓶颈力量

            // Capacity is read through endMonth itself, not through the day before it.
            List<CapacityDetail> capacitys = AssignHelper.Pool.CapacityPool.GetData(beginMonth, endMonth, processTechTypeId, enterpriseId, groupid);

            #endregion
             

            #region 分组数据
            var groupcapacitys = capacitys.GroupBy(x => x.Date.Year + x.Date.Month * 0.01).OrderBy(x => x.Key).ToDictionary(x => x.Key, y => y.Sum(p => p.Value));
            var groupdatas = poitemdic;

            groupdatas = MakeUpGroupLoads(beginDate, endDate, groupdatas);
            groupcapacitys = MakeUpGroupLoads(beginDate, endDate, groupcapacitys);

            #endregion
            List<PeakInfo> infos = new List<PeakInfo>();

            int index = 0;
            // Months follow load keys here. Capacity is looked up without a check, so a month
            // missing from groupcapacitys throws and is caught by PeakEliminateResourceGroup.
            foreach (var key in groupdatas.Keys)
            {
                PeakInfo peakInfo = new PeakInfo();
                if (groupcapacitys.ContainsKey(key)) peakInfo.CapacityValue = Math.Round((decimal)groupcapacitys[key], 2);
                peakInfo.LoadingValue = (decimal)groupdatas[key];

                peakInfo.Index = index;
                index++;

                peakInfo.MonthKey = key;

                if (groupcapacitys[key] == 0)
                {
                    continue;
                }

                // Unlike the balanced case, this is the raw load rounded to 3 places, not a ratio.
                peakInfo.InitValue = (decimal)groupdatas[key];
                peakInfo.InitValue = Math.Round(peakInfo.InitValue, 3);

                infos.Add(peakInfo);
            }

            infos = infos.OrderBy(x => x.Index).ToList();
            PeakCalculate caculate = new PeakCalculate();

            caculate.PushForwardCaculation(infos, upperLimit);

            // Every month gets the same ratio, the ceiling; 1.2 for a ceiling of 120.
            infos.ForEach(x =>
            {
                x.RatioValue = upperLimit;
                x.NewLoadingValue = x.PveValue;
            });

            return infos;
        }

 
        /// <summary>
        /// Adds a zero entry to the passed dictionary for each month from beginDate to endDate that
        /// it lacks, then returns a copy rebuilt in key order, which callers enumerate to number
        /// the months.
        /// </summary>
        private Dictionary<double, double> MakeUpGroupLoads(DateTime beginDate, DateTime endDate, Dictionary<double, double> grouploads)
        {
            double begin = beginDate.Year + beginDate.Month * 0.01;
            double end = endDate.Year + endDate.Month * 0.01;

            // The step rebuilds the key as year + month*0.01, the same formula used for grouping,
            // so added keys match grouped ones exactly. Rounding the fraction times 100 absorbs
            // float error, so 2024.03 steps to 2024.04.
            for (var i = begin; i <= end; i = Math.Truncate(i) + (Math.Round((i - Math.Truncate(i)) * 100) + 1) * 0.01)
            {
                if (!grouploads.ContainsKey(i)) grouploads.Add(i, 0.0);

                // After a December key the year rolls over. 2024.12 becomes 2025, and the step
                // then gives 2025.01.
                if (Math.Round(i - Math.Truncate(i), 2) == 0.12)
                {
                    i = Math.Ceiling(i);
                }
            }

            grouploads = grouploads.OrderBy(x => x.Key).ToDictionary(x => x.Key, y => y.Value);

            return grouploads;

        }

    }
}
