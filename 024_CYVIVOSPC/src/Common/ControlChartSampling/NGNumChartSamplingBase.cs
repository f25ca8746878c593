/*
 * Turns attribute count rows into chart points for auto mode. Validate restricts the rule's
 * sampling mode and its required settings, and Group puts rows into keyed buckets.
 * SampleAndExtractForAutoMode then splits multi-unit rows into single-unit rows, cuts them into
 * subgroups and builds one SimpleGroup per subgroup, holding the summed NG count and then the
 * summed sample count. Rows that cannot fill a last AllData subgroup go into UnusedSampleList,
 * which each run overwrites.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.SPC.ControlChartDefinitions;
using CYVIVO.SPC.ControlChartRules;
using CYVIVO.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.SPC.Common.ControlChartSampling
{
    public abstract class NGNumChartSamplingBase : AttributeChartSamplingBase
    {
        protected override void Validate(ControlChartDefinition definition, List<Dictionary<object, object>> datas)
        {
            base.Validate(definition, datas);

            var rule = definition.Rule;
            // Only OneData, OneDataOneGroup and AllData pass; any other mode stops sampling with
            // the rule code in the message.
            if (rule.SamplMode != SamplingMode.OneData
                && rule.SamplMode != SamplingMode.OneDataOneGroup
                && rule.SamplMode != SamplingMode.AllData)
                throw new ValidationException("此控制图仅支持{0}、{1}、{2}抽样方式，请重新设定控制图规则{3}".L10nFormat(EnumViewModel.EnumToLabel(SamplingMode.OneData), EnumViewModel.EnumToLabel(SamplingMode.OneDataOneGroup), EnumViewModel.EnumToLabel(SamplingMode.AllData), rule.Code));

            // OneData later reads GetGroupMode.Value to pick a subgroup, so a null value is
            // rejected here.
            if (rule.SamplMode == SamplingMode.OneData && rule.GetGroupMode == null)
                throw new ValidationException("需为控制图规则{0}设置取组方式".L10nFormat(rule.Code));

            // Both modes read SubGroupSize.Value when real-time analysis is on.
            if ((rule.SamplMode == SamplingMode.OneData || rule.SamplMode == SamplingMode.AllData) && rule.SubGroupSize == null)
                throw new ValidationException("需为控制图规则{0}设置子组容量".L10nFormat(rule.Code));
        }

        protected override Dictionary<string, List<Dictionary<object, object>>> Group(List<Dictionary<object, object>> datas, ControlChartDefinition definition)
        {
            var groupedDatas = new Dictionary<string, List<Dictionary<object, object>>>();

            foreach (var e in datas.AsEnumerable())
            {
                var key = string.Empty;

                // Without real-time analysis the key is the running count plus one, so every row
                // gets its own group: three rows give keys 1, 2 and 3.
                if (definition.RealTimeAnalyzer == YesNo.No)
                {
                    key = (groupedDatas.Count + 1).ToString();
                }
                else
                {
                    switch (definition.Rule.SamplMode)
                    {
                        case SamplingMode.OneData:
                        case SamplingMode.AllData:
                            // Rows with the same RealTimeField text share one group.
                            key = e[RealTimeField].ToString();
                            break;
                        case SamplingMode.OneDataOneGroup:
                            key = (groupedDatas.Count + 1).ToString();
                            break;
                    }
                }

                if (!groupedDatas.ContainsKey(key))
                {
                    groupedDatas.Add(key, new List<Dictionary<object, object>>());
                }

                groupedDatas[key].Add(e);
            }

            return groupedDatas;
        }

        protected override List<SimpleGroup> SampleAndExtractForAutoMode(Dictionary<string, List<Dictionary<object, object>>> groupedDatas, ControlChartDefinition definition,bool isIgnoreUnUsedData = false)
        {
            var result = new List<SimpleGroup>();

            var ngFieldName = GetNgFieldNameForAuto(definition);
            var sampleFieldName = definition.SamplQty;
            var rule = definition.Rule;
            // Subgroups hold SubGroupSize rows only for real-time OneData or AllData, so real-time
            // AllData with size 5 gives 5, and every other case gives 1.
            var subgroupSize = (definition.RealTimeAnalyzer == YesNo.Yes && (rule.SamplMode == SamplingMode.OneData || rule.SamplMode == SamplingMode.AllData)) ? rule.SubGroupSize.Value : 1;

            //全量抽样时的剩余数据
            var unUsedDatas = new List<Dictionary<object, object>>();

            foreach (var item in groupedDatas)
            {
                List<Dictionary<object, object>> datasAfterSplit = null;

                // For OneData and AllData a row with sample quantity n first becomes n unit rows;
                // OneDataOneGroup rows stay whole.
                if (rule.SamplMode == SamplingMode.OneData || rule.SamplMode == SamplingMode.AllData)
                    datasAfterSplit = SplitGroupData(item.Value, sampleFieldName, ngFieldName);
                else
                    datasAfterSplit = item.Value;

                // A group with fewer rows than the subgroup size yields no point and, unlike an
                // AllData tail, is not recorded as unused.
                if (datasAfterSplit.Count < subgroupSize) continue;

                if(rule.SamplMode == SamplingMode.AllData)
                {
                    // Walks the group in subgroup-sized chunks: 7 rows with size 3 give chunks
                    // starting at rows 0 and 3, and at i = 6 the one remaining row fails the fit
                    // check.
                    for (int i = 0; i < datasAfterSplit.Count; i+= subgroupSize)
                    {
                        if(i+ subgroupSize > datasAfterSplit.Count)
                        {
                            // The short tail is recorded as unused unless isIgnoreUnUsedData is
                            // set, in which case it is dropped.
                            if (!isIgnoreUnUsedData) unUsedDatas.AddRange(datasAfterSplit.Skip(i));
                            continue;
                        }
                        var sampleData = datasAfterSplit.Skip(i).Take(subgroupSize).ToList();
                        // result.Count numbers points across all groups, so names continue rather
                        // than restart per group.
                        var group = GetSimpleGroup(sampleData, definition, result.Count, sampleFieldName, ngFieldName);
                        if (group != null)
                        {
                            result.Add(group);
                        }
                    }
                    continue;
                }

                // OneData and OneDataOneGroup take a single subgroup per group, chosen by
                // GetSampleSubGroup according to the rule's GetGroupMode.
                var sampleResult = GetSampleSubGroup(datasAfterSplit, subgroupSize, rule.GetGroupMode.Value);
                
                var pps = GetSimpleGroup(sampleResult, definition, result.Count, sampleFieldName, ngFieldName);

                if (pps != null)
                {
                    result.Add(pps);
                }
            }

            // Replaced on every call, so it holds only this run's leftovers, or an empty list.
            UnusedSampleList = unUsedDatas;

            return result;
        }

        /// <summary>
        /// 分析值{0 NG数,1总个数}(1个点对应的值, 1个点可应对多笔数据,如C,U控制图)
        /// </summary>
        protected SimpleGroup GetSimpleGroup(List<Dictionary<object, object>> sampleData, ControlChartDefinition definition, int count, string sampleFieldName, string ngFieldName)
        {
            // Datas[0] is the NG total and Datas[1] the sample total; the name number is count +
            // 1. With no rows, the null-conditional gives null and Convert.ToDateTime returns
            // DateTime.MinValue.
            return
                new SimpleGroup
                {
                    GroupName = GetDefaultGroupName(definition, sampleData, count + 1),
                    Source = sampleData,
                    SamplingTime = Convert.ToDateTime(sampleData.FirstOrDefault()?.TryGetValue("SPC_RTA_SAMP_TIME")),
                    Datas = new List<double>
                    {
                        sampleData.Sum(item => ConvertToDouble(item, ngFieldName)),
                        sampleData.Sum(item => ConvertToDouble(item, sampleFieldName))
                    }
                };
        }

        /// <summary>
        /// 按照分析值进行拆分, 如果分析值为N, 则可拆分为N个子组
        /// </summary>
        private List<Dictionary<object, object>> SplitGroupData(List<Dictionary<object, object>> srcGroupedData, string sampleFieldName, string ngFieldName)
        {
            var result = new List<Dictionary<object, object>>();
            var rand = new Random();
            srcGroupedData?.ForEach(groupData =>
            {
                var sampleQty = ConvertToInt(groupData, sampleFieldName);
                if (sampleQty == 1)
                {
                    result.Add(groupData);
                }
                else
                {
                    var ngQty = ConvertToInt(groupData, ngFieldName);
                    var items = new List<Dictionary<object, object>>();
                    // A sample quantity of 0 or less adds nothing, so that row disappears from the
                    // split result.
                    for (var i = 0; i < sampleQty; i++)
                    {
                        // Each unit row is a shallow copy, so setting its two quantity fields
                        // leaves the source row unchanged.
                        var item = groupData.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
                        //分析值置为1
                        item[sampleFieldName] = 1;
                        // The first ngQty copies are marked NG: quantity 4 with 1 NG gives NG
                        // values 1, 0, 0, 0 before shuffling.
                        item[ngFieldName] = i < ngQty ? 1 : 0;
                        // Inserting at a random index up to the current count shuffles the copies,
                        // so the NG units land at random positions among that row's units.
                        items.Insert(rand.Next(items.Count + 1), item);
                    }
                    result.AddRange(items);
                }
            });
            return result;
        }
    }
}
