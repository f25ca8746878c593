/*
 * Builds percentage-type attribute chart points. Group puts rows into keyed buckets, and
 * SampleAndExtractForAutoMode turns each bucket into one SimpleGroup holding the summed NG count
 * and then the summed sample count. Rows are not split or cut into subgroups, no leftovers are
 * tracked, and SamplingTime keeps its default.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.SPC.ControlChartDefinitions;
using CYVIVO.SPC.ControlChartRules;
using CYVIVO.Utils;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.SPC.Common.ControlChartSampling
{
    public abstract class NGPerChartSamplingBase : AttributeChartSamplingBase
    {
        protected override Dictionary<string, List<Dictionary<object, object>>> Group(List<Dictionary<object, object>> datas, ControlChartDefinition definition)
        {
            var groupedDatas = new Dictionary<string, List<Dictionary<object, object>>>();

            foreach (var e in datas.AsEnumerable())
            {
                var key = string.Empty;

                if (definition.RealTimeAnalyzer == YesNo.No)
                {
                    // Without real-time analysis every row becomes its own group, keyed by the
                    // running count plus one.
                    key = (groupedDatas.Count + 1).ToString();
                }
                else
                {
                    switch (definition.Rule.SamplMode)
                    {
                        case SamplingMode.Custom:
                            // Custom puts rows that share the same RealTimeField text into one
                            // point.
                            key = e[RealTimeField].ToString();
                            break;
                        case SamplingMode.OneDataOneGroup:
                            key = (groupedDatas.Count + 1).ToString();
                            break;
                        default:
                            // Real-time analysis accepts only Custom and OneDataOneGroup; any
                            // other mode throws while grouping.
                            throw new ValidationException("百分比类型控制图不支持[{0}]的抽样模式".L10nFormat(EnumViewModel.EnumToLabel(definition.Rule.SamplMode)));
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

        /// <summary>
        /// isIgnoreUnUsedData has no effect here, because every row ends up in a point.
        /// </summary>
        protected override List<SimpleGroup> SampleAndExtractForAutoMode(Dictionary<string, List<Dictionary<object, object>>> groupedDatas, ControlChartDefinition definition, bool isIgnoreUnUsedData = false)
        {
            var result = new List<SimpleGroup>();

            //计数型
            var ngFieldName = GetNgFieldNameForAuto(definition);
            var sampleFieldName = definition.SamplQty;

            foreach (var item in groupedDatas)
            {
                // For example, rows with NG counts 2 and 3 and samples 50 and 50 become Datas 5
                // and 100.
                var pps = new SimpleGroup()
                {
                    GroupName = GetDefaultGroupName(definition, item.Value, result.Count + 1),
                    Source = item.Value,
                    Datas = new List<double>
                    {
                        item.Value.Sum(datum => ConvertToDouble(datum, ngFieldName)),
                        item.Value.Sum(datum => ConvertToDouble(datum, sampleFieldName)),
                    }
                };

                result.Add(pps);
            }

            return result;
        }
    }
}
