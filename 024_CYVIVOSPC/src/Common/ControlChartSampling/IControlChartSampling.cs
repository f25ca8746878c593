using CYVIVO.SPC.ControlChartDefinitions;
using CYVIVO.ObjectModel;
using CYVIVO.SPC.ControlChartRules;
using System.Collections.Generic;

namespace CYVIVO.SPC.Common.ControlChartSampling
{
    /// <summary>
    /// Implementations may keep state between calls. UnusedSampleList holds leftovers from the
    /// latest AllData sampling, and ExceedStandardDatas holds out-of-spec points.
    /// </summary>
    public interface IControlChartSampling
    {
        /// <summary>
        /// 自动模式抽样
        /// </summary>
        /// <param name="datas">抽样数据</param>
        /// <param name="definition">控制图定义</param>
        /// <returns></returns>
        List<SimpleGroup> SampleForAutoMode(List<Dictionary<object, object>> datas, ControlChartDefinition definition);

        /// <summary>
        /// 手工模式抽样
        /// </summary>
        /// <param name="datas">抽样数据</param>
        /// <param name="rule">控制图规则</param>
        /// <param name="SpecLimitMax">规格上限</param>
        /// <param name="SpecLimitLow">规格下限</param>
        /// <param name="realTimeAnalyzer">是否实时分析[带分组时开启]</param>
        /// <returns></returns>
        List<SimpleGroup> SampleForManualMode(List<Dictionary<object, object>> datas, ControlChartRule rule, decimal? SpecLimitMax, decimal? SpecLimitLow, YesNo realTimeAnalyzer = YesNo.No);

        /// <summary>
        /// 分析时超过规格的数据
        /// </summary>
        List<SimpleGroup> ExceedStandardDatas { get; set; }
        /// <summary>
        /// 上次全量抽样未使用的数据
        /// </summary>
        List<Dictionary<object, object>> UnusedSampleList { get; set; }
    }
}
