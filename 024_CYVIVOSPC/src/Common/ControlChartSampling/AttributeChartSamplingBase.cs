/*
 * Turns count data into control-chart subgroups, each holding a defect or reject count and its
 * sample quantity. Validate and ValidateForManualMode add to the base checks by confirming that
 * the needed field names are set and exist as keys in the first data row. Subclasses supply the
 * count field through GetNgFieldNameForAuto and NgFieldNameForManual. Automatic-mode sampling
 * throws NotImplementedException, so only manual mode produces subgroups here.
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
    public abstract class AttributeChartSamplingBase : ControlChartSamplingBase
    {
        /// <summary>
        /// Returns the data key that holds the count for automatic mode; Validate requires it to be
        /// non-blank and present in the data.
        /// </summary>
        protected abstract string GetNgFieldNameForAuto(ControlChartDefinition definition);

        public abstract string NgFieldNameForManual { get; }

        protected override void Validate(ControlChartDefinition definition, List<Dictionary<object, object>> datas)
        {
            base.Validate(definition, datas);
            if (String.IsNullOrWhiteSpace(definition.SamplQty) || String.IsNullOrWhiteSpace(GetNgFieldNameForAuto(definition)))
                throw new ValidationException("控制图定义{0}分析维度字段不可空".L10nFormat(definition.Code));

            // Only the first row is checked for the keys, and an empty list skips the key check.
            if (datas.Count > 0)
            {
                var fieldNames = new List<string>
                {
                    definition.SamplQty,
                    GetNgFieldNameForAuto(definition)
                };
                foreach (var fieldname in fieldNames)
                {
                    if (!datas[0].ContainsKey(fieldname))
                        throw new ValidationException("控制图定义{0}分析维度指定的字段[{1}]在数据中不存在，无法抽样".L10nFormat(definition.Code, fieldname));
                }
            }
        }

        protected override List<SimpleGroup> SampleAndExtractForAutoMode(Dictionary<string, List<Dictionary<object, object>>> groupedDatas, ControlChartDefinition definition, bool isIgnoreUnUsedData = false)
        {
            throw new NotImplementedException("暂未实现计数型自动获取模式的抽样");
        }

        protected override void ValidateForManualMode(ControlChartRule rule, List<Dictionary<object, object>> datas)
        {
            base.ValidateForManualMode(rule, datas);
            var fieldNames = new List<string>
            {
                InputTimeField,
                NgFieldNameForManual,
                SampleQtyField
            };
            foreach (var fieldname in fieldNames)
            {
                if (!datas[0].ContainsKey(fieldname))
                    throw new ValidationException("手工录入字段[{0}]在数据中不存在，无法抽样".L10nFormat(fieldname));
            }
        }

        protected override List<SimpleGroup> SampleAndExtractForManualMode(Dictionary<string, List<Dictionary<object, object>>> groupedDatas, ControlChartRule rule)
        {
            var samples = new List<SimpleGroup>();
            var ngFieldName = NgFieldNameForManual;
            var sampleFieldName = SampleQtyField;

            // Each grouped entry becomes one subgroup. The dictionary key must convert to a date
            // because it becomes SamplingTime, and GroupName is the subgroup's 1-based position.
            foreach (var group in groupedDatas)
            {
                var simpleGroup = new SimpleGroup
                {
                    GroupName = (samples.Count + 1).ToString(),
                    Source = group.Value,
                    SamplingTime = Convert.ToDateTime(group.Key)
                };
                var sampleCount = group.Value.Sum(item => Convert.ToDouble(item[sampleFieldName]));
                var ngCount = group.Value.Sum(item =>Convert.ToDouble( item[ngFieldName]));
                // Datas holds the summed NG count first and the summed sample quantity second. For
                // two rows with quantities 50 and 50 and NG counts 2 and 3, Datas is [5, 100].
                // Field values must convert to double or Convert throws.
                simpleGroup.Datas = new List<double> { ngCount, sampleCount };
                samples.Add(simpleGroup);
            }
            return samples;
        }
    }
}
