/*
 * Loads sub-resource regulation rules, strategies, sub-resources and their occupancy bars once in
 * Load, then answers scheduling queries about which strategy and which bars apply to an item,
 * process tech and facility. Load sorts the rule rows into six lookup tables by which of item,
 * facility and resource type each row names. GetSubResStrategyId probes those tables from most to
 * least specific, and the strategy, strategy-list and bar queries are all built on it. Queries
 * that filter facilities also read DicProcessTech, which Load does not fill, and the facility
 * table of Sim. Bar lists per item, process tech and facility are cached in DicDataCache, and
 * ClearMemoryData nulls every table, so it has to come after the last query.
 */
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.SubResources.ViewModel;
using CYVIVO.APS.SubResStrategys;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Resources;
using CYVIVO.APS.SubResources;

namespace CYVIVO.APS.Simulations
{
    /// <summary>
    /// Every table is an instance member, so a pool answers only from what its own Load read; Sim
    /// supplies the facility dictionary that every facility-based query walks.
    /// </summary>
    public class SubResurecePool : DataPool
    {


        #region 局部变量


        /// <summary>
        /// 工艺路径调控字典，键：工艺路径ID，值：物料调控
        /// </summary>
        private Dictionary<double, SubResRegulationModel> Dic_P { get; set; } = new Dictionary<double, SubResRegulationModel>();

        /// <summary>
        /// 物料调控字典，键：工艺路径ID+物料ID，值：物料调控
        /// </summary>
        private Dictionary<string, SubResRegulationModel> Dic_PM { get; set; } = new Dictionary<string, SubResRegulationModel>();

        /// <summary>
        /// 机台调控字典，键：工艺路径ID+机台ID，值：物料调控
        /// </summary>
        private Dictionary<string, SubResRegulationModel> Dic_PW { get; set; } = new Dictionary<string, SubResRegulationModel>();

        /// <summary>
        /// 机台类型调控字典，键：工艺路径ID+机台类型，值：物料调控
        /// </summary>
        private Dictionary<string, SubResRegulationModel> Dic_PWT { get; set; } = new Dictionary<string, SubResRegulationModel>();

        /// <summary>
        /// 物料机台调控字典，键：工艺路径ID，值：物料ID+机台ID调控字典
        /// </summary>
        private Dictionary<double, Dictionary<string, SubResRegulationModel>> Dic_PMW { get; set; } = new Dictionary<double, Dictionary<string, SubResRegulationModel>>();

        /// <summary>
        /// 物料机台类型调控字典，键：工艺路径ID，值：物料ID+机台类型调控字典
        /// </summary>
        private Dictionary<double, Dictionary<string, SubResRegulationModel>> Dic_PMWT { get; set; } = new Dictionary<double, Dictionary<string, SubResRegulationModel>>();

        /// <summary>
        /// 调控策略字典，键：调控策略id，值：调控策略
        /// </summary>
        public Dictionary<double, SubResStrategy> DicStrategy { get; set; } = new Dictionary<double, SubResStrategy>();

        /// <summary>
        /// 辅助资源字典，键：辅助资源id，值：辅助资源
        /// </summary>
        private Dictionary<double, SubResourceInfo> DicSubRes { get; set; } = new Dictionary<double, SubResourceInfo>();

        /// <summary>
        /// 辅助资源占用批次字典，键：辅助资源id，值：辅助资源占用批次
        /// </summary>
        private Dictionary<double, List<SubResourceBarInfo>> DicSubResBars { get; set; } = new Dictionary<double, List<SubResourceBarInfo>>();

        /// <summary>
        /// 辅助资源缓存，键：物料ID＋工艺路径ID＋机台ID，值：辅助资源占用批次
        /// </summary>
        private Dictionary<string, List<SubResourceBarInfo>> DicDataCache { get; set; } = new Dictionary<string, List<SubResourceBarInfo>>();

        /// <summary>
        /// 辅助资源占用批次字典，键：辅助资源占用批次id，值：辅助资源占用批次
        /// </summary>
        private Dictionary<double, SubResourceBarInfo> DicSubResourceBar { get; set; } = new Dictionary<double, SubResourceBarInfo>();

        /// <summary>
        /// 工艺路径字典，键：工艺路径id，值：工艺路径
        /// </summary>
        public Dictionary<double, CYVIVO.Resources.ProcessTechs.ProcessTechInfo> DicProcessTech { get; set; } = new Dictionary<double, CYVIVO.Resources.ProcessTechs.ProcessTechInfo>();

        #endregion
        /// <summary>
        /// Only forwards the time window and simulation to DataPool; all tables stay empty until
        /// Load runs.
        /// </summary>
        public SubResurecePool(DateTime from, DateTime to, Simulation sim) : base(from, to, sim)
        {
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        public override void Load()
        {
            // All regulation rows are read once. The filters below split them by which of ItemId,
            // WipResourceId and ResourceType are set. Rows naming both a facility and a resource
            // type, or with ProcessTechId of 0 or less, match no filter and are ignored.
            var dtResult = AppRuntime.Service.Resolve<SubResRegulationController>().GetSubResRegulationInfos();

            #region 工艺路径级别调控规则

            // 工艺路径调控规则，物料、机台、机台类型都为空，按工艺路径分组取第一条数据
            var dic1 = dtResult.Where(x => !x.ItemId.HasValue && !x.WipResourceId.HasValue && string.IsNullOrEmpty(x.ResourceType) && x.ProcessTechId > 0).GroupBy(x => x.ProcessTechId);
            // When several rows share a key, First keeps the earliest in the order the controller
            // returned them; the indexer assignment overwrites rather than throws if Load runs
            // again.
            dic1.ForEach(x => Dic_P[x.Key] = x.First());

            // 物料调控规则，物料非空，机台和机台类型为空，按“物料ID+工艺路径ID”分组取第一条数据
            var dic2 = dtResult.Where(x => x.ItemId.HasValue && !x.WipResourceId.HasValue && string.IsNullOrEmpty(x.ResourceType) && x.ProcessTechId > 0).GroupBy(x => new { x.ItemId, x.ProcessTechId });
            // Key is ProcessTechId, KeyDivision, ItemId in that order; step 3 of
            // GetSubResStrategyId rebuilds exactly this string, so both sides must change
            // together.
            dic2.ForEach(x => Dic_PM[x.Key.ProcessTechId.ToString() + DataPool.KeyDivision + x.Key.ItemId.ToString()] = x.First());

            #endregion

            #region 机台级别调控规则

            // 机台调控规则，机台非空，物料和机台类型为空，按“工艺路径ID+机台ID”分组取第一条数据
            var dic3 = dtResult.Where(x => !x.ItemId.HasValue && x.WipResourceId.HasValue && string.IsNullOrEmpty(x.ResourceType) && x.ProcessTechId > 0).GroupBy(x => new { x.ProcessTechId, x.WipResourceId });
            // WipResourceId.Value cannot throw here because the filter requires HasValue; the
            // process tech then facility key order is matched by step 4 of GetSubResStrategyId.
            dic3.ForEach(x => Dic_PW[x.Key.ProcessTechId.ToString() + DataPool.KeyDivision + x.Key.WipResourceId.Value.ToString()] = x.First());

            // 机台类型调控规则，机台类型非空，物料和机台为空，按“工艺路径ID+机台类型”分组取第一条数据
            var dic4 = dtResult.Where(x => !x.ItemId.HasValue && !x.WipResourceId.HasValue && !string.IsNullOrEmpty(x.ResourceType) && x.ProcessTechId > 0).GroupBy(x => new { x.ProcessTechId, x.ResourceType });
            // ResourceType goes into the key as is, so step 5 of GetSubResStrategyId matches the
            // facility's ResourceType exactly and case-sensitively.
            dic4.ForEach(x => Dic_PWT[x.Key.ProcessTechId.ToString() + DataPool.KeyDivision + x.Key.ResourceType] = x.First());

            #endregion
            #region 物料机台级别调控规则


            // 物料机台调控规则，物料和机台非空，按工艺路径分组后再按“物料ID+机台ID”分组取第一条数据
            var dic1WithRes = dtResult.Where(x => x.ItemId.HasValue && x.WipResourceId.HasValue && string.IsNullOrEmpty(x.ResourceType) && x.ProcessTechId > 0).GroupBy(x => x.ProcessTechId);
            // Item plus facility rules go into a nested table: the outer key is the process tech,
            // the inner key is ItemId then WipResourceId without the process tech part, which is
            // why step 1 of GetSubResStrategyId builds its key without it.
            foreach (var item in dic1WithRes)
            {
                var dic3WithRes = item.GroupBy(x => new { x.ItemId, x.WipResourceId });
                var itemDic = new Dictionary<string, SubResRegulationModel>();
                foreach (var item2 in dic3WithRes)
                {
                    // Nullable values with a value format like the plain doubles, e.g. item 12 and
                    // facility 7 give "12" + KeyDivision + "7", the same string the StringBuilder
                    // in GetSubResStrategyId produces from the double arguments.
                    itemDic[item2.Key.ItemId.ToString() + DataPool.KeyDivision + item2.Key.WipResourceId.ToString()] = item2.First();
                }

                // Each process tech that has such rules gets a fresh inner dictionary, replacing
                // any earlier one.
                Dic_PMW[item.Key] = itemDic;
            }

            // 物料机台类型调控规则，物料和机台类型非空，机台为空，按工艺路径分组后再按“物料ID+机台类型”分组取第一条数据
            var dic1Ritem = dtResult.Where(x => x.ItemId.HasValue && !x.WipResourceId.HasValue && !string.IsNullOrEmpty(x.ResourceType) && x.ProcessTechId > 0).GroupBy(x => x.ProcessTechId);
            foreach (var item in dic1Ritem)
            {
                // Same two-level layout as above, with the inner key ItemId then ResourceType.
                var dic3WithRes = item.GroupBy(x => new { x.ItemId, x.ResourceType });
                var itemDic = new Dictionary<string, SubResRegulationModel>();
                foreach (var item2 in dic3WithRes)
                {
                    itemDic[item2.Key.ItemId.ToString() + DataPool.KeyDivision + item2.Key.ResourceType] = item2.First();
                }

                Dic_PMWT[item.Key] = itemDic;
            }
            #endregion

            #region 辅助资源策略

            // Strategies, bars and sub-resources all come from this controller; the ToDictionary
            // calls below throw ArgumentException if two returned records share an Id.
            var strategyController = AppRuntime.Service.Resolve<SubResourceController>();

            // 获得调控策略
            var result = strategyController.GetSubResStrategys(null);

            // 调控策略字典
            DicStrategy = result.ToDictionary(x => x.Id);

            // 获得辅助资源占用批次条数

            var resultBar = strategyController.GetSubResourceBarInfos();

            // 按辅助资源ID分组

            var dicPG = resultBar.GroupBy(x => x.SubResourceId);

            // Bars are grouped per sub-resource in controller order; the private GetSubResBars
            // later concatenates these lists in strategy-detail priority order.
            foreach (var k in dicPG)
            {
                DicSubResBars[k.Key] = k.ToList();
            }


            // 辅助资源占用批次字典

            DicSubResourceBar = resultBar.ToDictionary(p => p.Id);

            // 获得辅助资源条数

            var resultSubRes = strategyController.GetSubResourceInfos();

            // 获得辅助资源字典

            DicSubRes = resultSubRes.ToDictionary(p => p.Id);
            #endregion

        }

        #region 新辅助资源按工艺流程取得
        /// <summary>
        /// 按工艺路径取得各机台可用的辅助资源占用批次
        /// </summary>
        /// <param name="itemId">料号ID</param>
        /// <param name="processTechId">工艺路径ID</param>
        /// <returns>Key:机台Id，值：辅助资源类型Id - 辅助资源占用批次</returns>
        public Dictionary<double, Dictionary<double, List<SubResourceBarInfo>>> GetSubResBars(double itemId, double processTechId)
        {
            // A process tech missing from DicProcessTech yields -1, so only facilities whose
            // ProcessTechTypeId is also -1 pass the filter below; DicProcessTech has to be filled
            // before this is called.
            double ProcessTechTypeId = DicProcessTech.ContainsKey(processTechId) ? DicProcessTech[processTechId].ProcessTechTypeId : -1;
            Dictionary<double, Dictionary<double, List<SubResourceBarInfo>>> result = new Dictionary<double, Dictionary<double, List<SubResourceBarInfo>>>();
            foreach (var fa in Sim.DicAllFacility.Values)
            {
                // Inactive facilities and facilities of another process type are skipped before
                // any strategy lookup.
                if (fa.IsActivity == false || ProcessTechTypeId != fa.ProcessTechTypeId)
                    continue;
                var dic = GetSubResBarDic(itemId, processTechId, fa.ID);
                // Facilities with no strategy, or none of whose bars have a known sub-resource,
                // give an empty dictionary and get no key, so a missing facility means nothing
                // usable.
                if (dic.Count == 0)
                    continue;
                result[fa.ID] = dic;
            }
            return result;
        }

        /// <summary>
        /// Groups the bars chosen for one facility by the SubResourceTypeId of their sub-resource,
        /// e.g. bars 1 and 2 of a type-5 resource and bar 3 of a type-8 resource give {5: [1, 2],
        /// 8: [3]}; order inside each list follows the strategy-detail priority order.
        /// </summary>
        public Dictionary<double, List<SubResourceBarInfo>> GetSubResBarDic(double itemId, double processTechId, double wipResourceId)
        {
            List<SubResourceBarInfo> listResult = GetSubResBars(itemId, processTechId, wipResourceId);
            Dictionary<double, List<SubResourceBarInfo>> dicResult = new Dictionary<double, List<SubResourceBarInfo>>();
            foreach (var ele in listResult)
            {
                // Bars whose sub-resource is not in DicSubRes have no type to group by and are
                // dropped.
                SubResourceInfo subRes = DicSubRes.ContainsKey(ele.SubResourceId) ? DicSubRes[ele.SubResourceId] : null;
                if (subRes == null)
                    continue;
                if (!dicResult.ContainsKey(subRes.SubResourceTypeId))
                    dicResult[subRes.SubResourceTypeId] = new List<SubResourceBarInfo>();
                dicResult[subRes.SubResourceTypeId].Add(ele);
            }
            return dicResult;
        }

        /// <summary>
        /// 得到可用辅助资源批次
        /// </summary>
        /// <param name="itemId">料号ID</param>
        /// <param name="processTechId">工艺路径ID</param>
        /// <param name="wipResourceId">设备ID</param>
        /// <returns>辅助资源占用批次</returns>
        private List<SubResourceBarInfo> GetSubResBars(double itemId, double processTechId, double wipResourceId)
        {
            
            StringBuilder sbKey = new StringBuilder();
            // The key joins itemId, processTechId and wipResourceId with KeyDivision, the layout
            // DicDataCache is documented with.
            string cacheKey = sbKey.Append(itemId).Append(DataPool.KeyDivision).Append(processTechId).Append(DataPool.KeyDivision).Append(wipResourceId).ToString();
            // A cache hit returns the very list stored earlier, not a copy, so a caller that
            // changes it also changes every later result for the same key.
            if (DicDataCache.ContainsKey(cacheKey))
                return DicDataCache[cacheKey];
            var subResStrategy = GetSubResStrategy(itemId, processTechId, wipResourceId);
            // The empty list for a missing strategy is not cached, so this case repeats the
            // strategy lookup on every call.
            if (subResStrategy == null)
                return new List<SubResourceBarInfo>();

            // Details are ordered by sub-resource type, then by Priority ascending, which fixes
            // the bar order; e.g. (type 1, priority 2), (type 1, priority 1), (type 2, priority 1)
            // are visited as (1,1), (1,2), (2,1).
            var subResStrategyDtlList = subResStrategy.SubResStrategyDtlList.OrderBy(x => x.SubResourceTypeId).ThenBy(x => x.Priority).ToList();
            
            var listResult = new List<SubResourceBarInfo>();
            // 按明细的辅助资源ID取得对应的辅助资源占用批次数据放入到childList中
            foreach (var subResStrategyDtl in subResStrategyDtlList)
            {
                // A detail whose sub-resource has no bars adds nothing; if two details name the
                // same sub-resource, its bars appear twice.
                var childList = DicSubResBars.ContainsKey(subResStrategyDtl.SubResourceId) ? DicSubResBars[subResStrategyDtl.SubResourceId] : new List<SubResourceBarInfo>();

                listResult.AddRange(childList.ToArray());
            }
            // Entries are never removed here, so later calls return what the tables held on first
            // use.
            DicDataCache[cacheKey] = listResult;
            return listResult;
        }

        /// <summary>
        /// <para>设备里找不到辅助资源，提前确认才准确</para>
        /// </summary>
        /// <param name="vp"></param>
        /// <returns></returns>
        public List<ValueAndPriority> GetSubResStrategyValue<D, R, M>(BaseTask<D, R, M> vp)
            where D : BaseTaskDetail
            where R : BaseTaskSubRes
            where M : BaseTask<D, R, M>
        {
            // Tasks marked LocalMapping skip sub-resource strategies and get an empty list.
            var operationMode = vp.AlgorithmMarking;
            if (operationMode == Resources.ProcessTechTypes.AlgorithmMarking.LocalMapping)
                return new List<ValueAndPriority>();
            var caculateDetails = vp.CaculateDetails;
            var listResult = new List<ValueAndPriority>();
            // 找出辅助资源
            foreach (var caculateDetail in caculateDetails)
            {
                // Each calculation detail is matched against all facilities; a single detail with
                // no strategy on any facility makes the whole result empty.
                var listItem = GetSubResStrategyValue(caculateDetail.CaculateItemID, caculateDetail.ProcessTechID);
                if (listItem.Count == 0)
                    return new List<ValueAndPriority>();
                listResult.AddRange(listItem.ToArray());
            }

            #region 得到设备
            // 只保留所有明细都有调控策略的设备
            var listResult2 = new List<ValueAndPriority>();
            // Each detail adds one entry per facility it matches, so a facility whose group size
            // equals the detail count has a strategy for every detail; e.g. with 3 details, a
            // facility seen 3 times is kept with all 3 entries and one seen twice is dropped.
            var dicResource = listResult.GroupBy(x => x.FacilityID);
            foreach (var item in dicResource)
            {
                if (item.Count() == caculateDetails.Count())
                    listResult2.AddRange(item.ToArray());

            }
            #endregion
            return listResult2;
        }


        /// <summary>
        /// 根据物料Id和工序Id得到辅助资源的调控策略列表， 需要考虑的情况，料号+主设备 > 工序PR + 主设备> 料号 > 工序Pr
        /// 工序需要是工序PR
        /// </summary>
        /// <param name="itemId">料号ID</param>
        /// <param name="processTechId">工艺ID</param>
        /// <param name="faIds">设备ID列表，为空时取全部设备</param>
        /// <returns>调控策略列表</returns>
        public List<ValueAndPriority> GetSubResStrategyValue(double itemId, double processTechId, List<double> faIds = null)
        {
            List<Facility> facilitys = null;
            // Null or empty faIds means every facility; ids absent from DicAllFacility are ignored
            // without error.
            if (faIds == null || faIds.Count == 0)
            {
                facilitys = Sim.DicAllFacility.Values.ToList();
            }
            else
            {
                facilitys = Sim.DicAllFacility.Where(p => faIds.Contains(p.Key)).Select(p => p.Value).ToList();
            }

            List<ValueAndPriority> listResult = new List<ValueAndPriority>();
            // Same -1 fallback as in GetSubResBars, so unless the process tech is in
            // DicProcessTech only facilities carrying type -1 can match.
            double ProcessTechTypeId = DicProcessTech.ContainsKey(processTechId) ? DicProcessTech[processTechId].ProcessTechTypeId : -1;
            foreach (var fa in facilitys)
            {
                if (fa.IsActivity == false || ProcessTechTypeId != fa.ProcessTechTypeId)
                    continue;
                // Facilities without a resolved strategy are left out, so the list can be shorter
                // than the facility set, or empty.
                var subResStrategy = GetSubResStrategy(itemId, processTechId, fa.ID);
                if (subResStrategy == null)
                    continue;
                ValueAndPriority vp = new ValueAndPriority() { FacilityID = fa.ID, SubResStrategy = subResStrategy };

                listResult.Add(vp);
            }
            return listResult;
        }

        /// <summary>
        /// 根据工艺路径、物料Id、工作站ID得到辅助资源的调控策略，调控策略不为空
        /// </summary>
        /// <param name="itemId">料号ID</param>
        /// <param name="processTechId">工艺路径ID</param>
        /// <param name="wipResourceId">机台ID</param>
        /// <returns>调控策略</returns>
        public SubResStrategy GetSubResStrategy(double itemId, double processTechId, double wipResourceId)
        {
            // Returns null both when no rule applies and when the matched rule names a strategy id
            // that is not in DicStrategy.
            SubResStrategy subResStrategy = null;
            double subResStrategyId = GetSubResStrategyId(itemId, processTechId, wipResourceId);
            // Zero is the no-rule result of GetSubResStrategyId; negative ids are treated the same
            // way.
            if (subResStrategyId > 0)
            {
                subResStrategy = GetSubResStrategyById(subResStrategyId);
            }

            return subResStrategy;
        }

        /// <summary>
        /// 根据物料Id和工序Id得到辅助资源的调控策略id
        /// </summary>
        /// <param name="itemId">料号ID</param>
        /// <param name="wipResourceId">工作站ID</param>
        /// <param name="processTechId">工艺路径ID</param>
        /// <returns>调控策略</returns>
        public double GetSubResStrategyId(double itemId, double processTechId, double wipResourceId)
        {
            // Rules are probed from most to least specific and the first hit wins: item+facility,
            // item+resource type, item, facility, resource type, process tech alone, else 0. One
            // builder is reused for the first two keys.
            StringBuilder sbKey = new StringBuilder();
            SubResRegulationModel subResRegulationInfo = null;

            #region 1. 物料和机台
            // <para> 物料机台调控规则，find(M+W) whr PR </para>
            string keyPRMW = sbKey.Append(itemId).Append(DataPool.KeyDivision).Append(wipResourceId).ToString();
            // The inner key has no process tech part because the outer dictionary already selects
            // it.
            if (Dic_PMW.ContainsKey(processTechId) && Dic_PMW[processTechId].ContainsKey(keyPRMW))
                return Dic_PMW[processTechId][keyPRMW].SubResStrategyId;
            #endregion

            #region 2. 物料和机台类型 whr PR
            // <para> 物料机台类型调控规则，机台类型为非空，find(M+RT) </para>
            Facility fa = null;
            // TryGetValue leaves fa null for an unknown facility, which also skips step 5; an
            // empty ResourceType skips both type-based steps.
            if (Sim.DicAllFacility.TryGetValue(wipResourceId, out fa) && !string.IsNullOrEmpty(fa.ResourceType))
            {
                // The builder still holds the step-1 key and must be cleared before the next key
                // is appended.
                sbKey.Clear();
                keyPRMW = sbKey.Append(itemId).Append(DataPool.KeyDivision).Append(fa.ResourceType).ToString();
                if (Dic_PMWT.ContainsKey(processTechId) && Dic_PMWT[processTechId].ContainsKey(keyPRMW))
                    return Dic_PMWT[processTechId][keyPRMW].SubResStrategyId;
            }
            #endregion

            #region 3. 物料
            // Process tech comes first in these flat keys, matching how Load built Dic_PM, Dic_PW
            // and Dic_PWT.
            keyPRMW = processTechId.ToString() + DataPool.KeyDivision + itemId.ToString();
            if (Dic_PM.TryGetValue(keyPRMW, out subResRegulationInfo))
                return subResRegulationInfo.SubResStrategyId;
            #endregion

            #region 4. 机台
            keyPRMW = processTechId.ToString() + DataPool.KeyDivision + wipResourceId.ToString();
            if (Dic_PW.TryGetValue(keyPRMW, out subResRegulationInfo))
                return subResRegulationInfo.SubResStrategyId;
            #endregion
            #region 5. 机台类型
            if (fa != null && !string.IsNullOrEmpty(fa.ResourceType))
            {
                keyPRMW = processTechId.ToString() + DataPool.KeyDivision + fa.ResourceType;
                if (Dic_PWT.TryGetValue(keyPRMW, out subResRegulationInfo))
                    return subResRegulationInfo.SubResStrategyId;
            }
            #endregion

            #region 6. 工艺路径，调控优先级最低
            // 工艺路径调控规则，物料、机台和机台类型都为空，find(P)
            if (Dic_P.TryGetValue(processTechId, out subResRegulationInfo))
                return subResRegulationInfo.SubResStrategyId;
            #endregion

            #region 默认情况
            // 0 tells GetSubResStrategy that no rule matched.
            return 0;
            #endregion
        }

        /// <summary>
        /// 通过策略ID找到调控策略，调控策略
        /// </summary>
        /// <param name="subResStrategyId"></param>
        /// <returns></returns>
        public SubResStrategy GetSubResStrategyById(double subResStrategyId)
        {
            SubResStrategy subResStrategy = null;
            // An unknown id leaves the result null.
            DicStrategy.TryGetValue(subResStrategyId, out subResStrategy);
            return subResStrategy;
        }

        /// <summary>
        /// 通过设备ID找到工艺路径的辅助资源调控策略
        /// </summary>
        /// <typeparam name="D"></typeparam>
        /// <typeparam name="R"></typeparam>
        /// <typeparam name="M"></typeparam>
        /// <param name="task"></param>
        /// <param name="faIds"></param>
        /// <returns></returns>
        public Dictionary<double, SubResStrategy> GetSubResStrategyByResId<D, R, M>(BaseTask<D, R, M> task, List<double> faIds = null)
            where D : BaseTaskDetail
            where R : BaseTaskSubRes
            where M : BaseTask<D, R, M>
        {
            Dictionary<double, SubResStrategy> dicResult = new Dictionary<double, SubResStrategy>();
            // Without an explicit list only active facilities are examined; a given list is used
            // as is, inactive facilities included.
            if(faIds == null)
            {
                faIds = Sim.DicAllFacility.Values.Where(p => p.IsActivity).Select(p => p.ID).ToList();
            }
            List<SubResStrategy> tempList = new List<SubResStrategy>();
            // Details are materialised once so the count comparison below uses the same set the
            // loop walked.
            var caculateDetails = task.CaculateDetails.ToList();
            foreach (var wipResourceId in faIds)
            {
                tempList.Clear();
                foreach (var caculateDetail in caculateDetails)
                {
                    // The lookup goes through Sim.SubResPool rather than this instance, so the
                    // answer comes from that pool's tables.
                    var item = Sim.SubResPool.GetSubResStrategy(caculateDetail.CaculateItemID, caculateDetail.ProcessTechID, wipResourceId);
                    if (item != null)
                    {
                        tempList.Add(item);
                    }
                }
                if (tempList.Count > 0)
                {
                    // 去重
                    if (tempList.Distinct().Count() == 1 && tempList.Count == caculateDetails.Count)
                    {
                        dicResult[wipResourceId] = tempList.First();
                    }
                    else
                    {
                        dicResult[wipResourceId] = null;
                    }
                }
            }
            return dicResult;
        }

        /// <summary>
        /// 去找辅助资源和辅助资源属性（Resource表）
        /// </summary>
        /// <param name="subResIds">辅助资源id</param>
        /// <returns>辅助资源和辅助资源属性</returns>
        public List<SubResourceInfo> GetSubResources(List<double> subResIds)
        {
            // Unknown ids are skipped, so the result can be shorter than the input and is then no
            // longer index-aligned with it.
            return subResIds.Where(p => DicSubRes.ContainsKey(p)).Select(p => DicSubRes[p]).ToList();
        }
        /// <summary>
        /// 去的辅助资源和辅助资源属性（resouce表）
        /// </summary>
        /// <param name="subResId">辅助资源id</param>
        /// <returns>辅助资源</returns>
        public SubResourceInfo GetSubResource(double subResId)
        {
            SubResourceInfo subRes = null;
            DicSubRes.TryGetValue(subResId, out subRes);
            return subRes;
        }

        /// <summary>
        /// 通过辅助资源id找到辅助资源代码
        /// </summary>
        /// <param name="subResId">辅助资源id</param>
        /// <returns>辅助资源代码</returns>
        public string GetSubResCode(double subResId)
        {
            // An unknown id gives an empty string rather than null.
            if (!DicSubRes.ContainsKey(subResId))
                return string.Empty;
            return DicSubRes[subResId].Code;
        }

        public string GetSubResName(double subResId)
        {
            if (!DicSubRes.ContainsKey(subResId))
                return string.Empty;
            return DicSubRes[subResId].Name;
        }
        public List<string> GetSubResName(List<double> subResIds)
        {
            var re = new List<string>();
            // One name per input id, empty for unknown ones, so positions line up with subResIds.
            subResIds.ForEach(x => re.Add(GetSubResName(x)));
            return re;
        }
        /// <summary>
        /// 通过辅助资源id找到辅助资源占用批次
        /// </summary>
        /// <param name="subResIds">辅助资源id</param>
        /// <returns>辅助资源占用批次</returns>
        public List<SubResourceBarInfo> GetSubResBarBySubResID(List<double> subResIds)
        {
            // The bars of all known ids are flattened into one list in input order; unknown ids
            // add nothing.
            return subResIds.Where(p => DicSubResBars.ContainsKey(p)).SelectMany(p => DicSubResBars[p]).ToList();
        }

        /// <summary>
        /// 通过辅助资源占用批次id找到辅助资源占用批次
        /// </summary>
        /// <param name="subResBarIds">辅助资源占用批次id</param>
        /// <returns>辅助资源占用批次</returns>
        public List<SubResourceBarInfo> GetSubResourceBars(List<double> subResBarIds)
        {
            // Unknown bar ids are dropped; known ones keep the input order.
            return subResBarIds.Where(p => DicSubResourceBar.ContainsKey(p)).Select(p => DicSubResourceBar[p]).ToList();
        }

        /// <summary>
        /// 通过辅助资源占用批次id找到辅助资源占用批次
        /// </summary>
        /// <param name="subResBarId">辅助资源占用批次id</param>
        /// <returns>辅助资源占用批次</returns>
        public SubResourceBarInfo GetSubResourceBar(double subResBarId)
        {
            SubResourceBarInfo subResBar = null;
            DicSubResourceBar.TryGetValue(subResBarId, out subResBar);
            return subResBar;
        }

        /// <summary>
        /// 通过辅助资源列表id，找到辅助资源和该辅助资源下的可用辅助资源占用批次
        /// </summary>
        /// <param name="subResIdList">辅助资源id列表</param>
        /// <returns>辅助资源 - 辅助资源占用批次 字典</returns>
        public Dictionary<double, List<double>> GetSubResourceBarRelation(List<double> subResIdList)
        {
            Dictionary<double, List<double>> retDic = new Dictionary<double, List<double>>();
            List<SubResourceBarInfo> listSubResBar = null;
            foreach (var subResId in subResIdList)
            {
                List<double> value = new List<double>();
                // Ids with no bar list get no entry; ids with bars get an entry even if none is
                // Active, so an empty list means bars exist but none are active.
                if (DicSubResBars.TryGetValue(subResId, out listSubResBar))
                {
                    foreach (var subResBar in listSubResBar)
                    {
                        if (subResBar.State == Domain.State.Active)
                        {
                            value.Add(subResBar.Id);
                        }
                    }
                    // Add throws ArgumentException if subResIdList repeats an id that has bars.
                    retDic.Add(subResId, value);
                }
            }
            return retDic;
        }

        public virtual void ClearMemoryData()
        {
            // Each table, including the caller-filled DicProcessTech, is cleared and set to null;
            // after this, any query above that reads these tables throws NullReferenceException,
            // so this call has to follow all use of the pool.
            if (Dic_P != null)
            {
                Dic_P.Clear();
                Dic_P = null;
            }
            if (Dic_PM != null)
            {
                Dic_PM.Clear();
                Dic_PM = null;
            }
            if (Dic_PW != null)
            {
                Dic_PW.Clear();
                Dic_PW = null;
            }
            if (Dic_PWT != null)
            {
                Dic_PWT.Clear();
                Dic_PWT = null;
            }
            if (Dic_PMW != null)
            {
                Dic_PMW.Clear();
                Dic_PMW = null;
            }
            if (Dic_PMWT != null)
            {
                Dic_PMWT.Clear();
                Dic_PMWT = null;
            }
            if (DicStrategy != null)
            {
                DicStrategy.Clear();
                DicStrategy = null;
            }
            if (DicSubRes != null)
            {
                DicSubRes.Clear();
                DicSubRes = null;
            }
            if (DicSubResBars != null)
            {
                DicSubResBars.Clear();
                DicSubResBars = null;
            }
            if (DicDataCache != null)
            {
                DicDataCache.Clear();
                DicDataCache = null;
            }
            if (DicSubResourceBar != null)
            {
                DicSubResourceBar.Clear();
                DicSubResourceBar = null;
            }
            if (DicProcessTech != null)
            {
                DicProcessTech.Clear();
                DicProcessTech = null;
            }
        }
        #endregion
    }
}
