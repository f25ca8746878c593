/*
 * Turns measured data into control-chart subgroups whose Datas are the values converted to double.
 * Validate and ValidateForManualMode check the measured field, the manual input fields and the
 * rule's subgroup size before sampling. In automatic mode, AllData rules split each group into
 * consecutive full subgroups and collect the leftover rows in UnusedSampleList. Other sampling
 * modes call SampleSubGroup once per group, and manual mode uses SampleSubGroup for every group.
 * GetSimpleGroup builds each automatic-mode subgroup from the sampled rows.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.SPC.ControlChartDefinitions;
using CYVIVO.SPC.ControlChartRules;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;

namespace CYVIVO.SPC.Common.ControlChartSampling
{
    public class ContinuousChartSamplingBase : ControlChartSamplingBase
    {
        protected override void Validate(ControlChartDefinition definition, List<Dictionary<object, object>> datas)
        {
            base.Validate(definition, datas);
            if (String.IsNullOrWhiteSpace(definition.CheckValue))
                throw new ValidationException("控制图定义{0}分析维度不可空".L10nFormat(definition.Code));
            if (datas.Count > 0)
            {
                var fieldName = definition.CheckValue;
                if (!datas[0].ContainsKey(fieldName))
                    throw new ValidationException("控制图定义{0}分析维度指定的字段[{1}]在数据中不存在，无法抽样".L10nFormat(definition.Code, fieldName));
            }
            // The size is required even for I-MR rules, which later ignore it and use a size of 1.
            if (!definition.Rule.SubGroupSize.HasValue)
            {
                throw new ValidationException("需为控制图规则{0}设置子组容量".L10nFormat(definition.Rule.Code));
            }
        }

        protected override List<SimpleGroup> SampleAndExtractForAutoMode(Dictionary<string, List<Dictionary<object, object>>> groupedDatas, ControlChartDefinition definition, bool isIgnoreUnUsedData = false)
        {
            var samples = new List<SimpleGroup>();
            var rule = definition.Rule;
            // I-MR charts plot individual values, so the subgroup size is forced to 1. Any other
            // type reads SubGroupSize.Value, which Validate requires to be set.
            var subGroupSize = rule.Type == "I-MR" ? 1 : rule.SubGroupSize.Value;

            var unusedDatas = new List<Dictionary<object, object>>();
            foreach (var group in groupedDatas)
            {
                if (rule.SamplMode == SamplingMode.AllData)
                {///如果是全部数量的话，就按照按规则的子组确定，以确定有多少子组数据
                    // Example: 11 rows with subgroup size 5 give subgroups from rows 0-4 and 5-9.
                    // At i = 10, 10 + 5 > 11, so row 10 goes to the unused list and the loop
                    // stops.
                    for (int i = 0; i < group.Value.Count; i += subGroupSize)
                    {
                        if (i + subGroupSize > group.Value.Count)
                        {///不足够一个子组，算做没有使用的数据
                            // When isIgnoreUnUsedData is set, the partial tail is dropped without
                            // being recorded.
                            if (!isIgnoreUnUsedData)
                            {
                                unusedDatas.AddRange(group.Value.Skip(i));
                            }
                            break;
                        }
                        var sampleData = group.Value.Skip(i).Take(subGroupSize).ToList();
                        var simpleGroup = GetSimpleGroup(sampleData, definition, samples.Count);
                        if (simpleGroup != null)
                            samples.Add(simpleGroup);
                    }
                }
                else//先抽取数据，再根据子组容量确定子组数目
                {
                    // Each group contributes at most one subgroup in this branch, and a null or
                    // empty sample skips the group.
                    var sampleData = SampleSubGroup(group.Value, subGroupSize, rule.SamplMode);
                    if (sampleData.IsNullOrEmpty())
                    {
                        continue;
                    }
                    var simpleGroup = GetSimpleGroup(sampleData, definition, samples.Count);
                    if (simpleGroup != null)
                        samples.Add(simpleGroup);
                }

            }
            // The list is replaced on every call, so it holds only this run's leftovers. It is
            // empty when leftovers are ignored or when none exist.
            UnusedSampleList = unusedDatas;
            return samples;
        }
        /// <summary>
        /// count is the number of subgroups already built, so the name gets a 1-based position. The
        /// sampling time is read from the SPC_RTA_SAMP_TIME key of the first row, and each value
        /// comes from definition.CheckValue.
        /// </summary>
        protected SimpleGroup GetSimpleGroup(List<Dictionary<object, object>> sampleData, ControlChartDefinition definition, int count)
        {
            return new SimpleGroup
            {
                GroupName = GetDefaultGroupName(definition, sampleData, count + 1),
                Source = sampleData,
                SamplingTime = Convert.ToDateTime(sampleData.FirstOrDefault()?.TryGetValue("SPC_RTA_SAMP_TIME")),
                Datas = sampleData.Select(item => ConvertToDouble(item, definition.CheckValue)).ToList(),
            };
        }

        protected override void ValidateForManualMode(ControlChartRule rule, List<Dictionary<object, object>> datas)
        {
            base.ValidateForManualMode(rule, datas);
            if (!rule.SubGroupSize.HasValue)
            {
                throw new ValidationException("需为控制图规则{0}设置子组容量".L10nFormat(rule.Code));
            }
            if (datas.Count > 0)
            {
                var fieldNames = new List<string>
                {
                    InputTimeField,
                    SampleValField
                };
                foreach (var fieldname in fieldNames)
                {
                    if (!datas[0].ContainsKey(fieldname))
                        throw new ValidationException("手工录入字段[{0}]在数据中不存在，无法抽样".L10nFormat(fieldname));
                }
            }
        }

        protected override List<SimpleGroup> SampleAndExtractForManualMode(Dictionary<string, List<Dictionary<object, object>>> groupedDatas, ControlChartRule rule)
        {
            var samples = new List<SimpleGroup>();
            var rule1 = rule;
            // This uses the same size rule as automatic mode. Manual mode has no AllData chunking,
            // so each group yields at most one subgroup.
            var subGroupSize = rule1.Type == "I-MR" ? 1 : rule1.SubGroupSize.Value;

            foreach (var group in groupedDatas)
            {
                var sampleData = SampleSubGroup(group.Value, subGroupSize, rule1.SamplMode);
                // Only null is skipped here, whereas the automatic path also skips an empty
                // sample.
                if (sampleData == null)
                {
                    continue;
                }
                // The group key is converted into the sampling time, and the values come from
                // SampleValField rather than from the definition's field.
                var simpleGroup = new SimpleGroup
                {
                    GroupName = (samples.Count + 1).ToString(),
                    Source = sampleData,
                    SamplingTime = Convert.ToDateTime(group.Key)
                };
                simpleGroup.Datas = sampleData.Select(item => ConvertToDouble(item, SampleValField)).ToList();
                samples.Add(simpleGroup);
            }
            return samples;
        }
    }
}
