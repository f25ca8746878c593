/*
 * Samples data for the P chart through NGPerChartSamplingBase, so each group becomes one point
 * without splitting. In auto mode it reads NG counts from the definition's FailQty column, and in
 * manual mode from FailQtyField.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.SPC.ControlChartDefinitions;
using CYVIVO.SPC.ControlChartRules;
using CYVIVO.ObjectModel;
using System.Collections.Generic;

namespace CYVIVO.SPC.Common.ControlChartSampling
{
    /// <summary>
    /// P控制图
    /// </summary>
    public class PChartSampling : NGPerChartSamplingBase
    {
        protected override void Validate(ControlChartDefinition definition, List<Dictionary<object, object>> datas)
        {
            // Base checks run first; then any row with more failures than samples, such as 6 out
            // of 5, rejects the whole set.
            base.Validate(definition, datas);

            var failQtyKeyName = GetNgFieldNameForAuto(definition);
            var sampleQtyKeyName = definition.SamplQty;
            foreach (var datum in datas)
            {
                var failQty = ConvertToDouble(datum, failQtyKeyName);
                var sampleQty = ConvertToDouble(datum, sampleQtyKeyName);
                // Equal counts pass, so a fully failed row is accepted.
                if (failQty > sampleQty)
                    throw new ValidationException("计数型控制图{0}分析维度的不合格品数存在大于样本数的错误数据，无法抽样".L10nFormat(definition.Code));
            }
        }

        protected override string GetNgFieldNameForAuto(ControlChartDefinition definition)
        {
            return definition.FailQty;
        }

        public override string NgFieldNameForManual
        {
            get { return FailQtyField; }
        }

        /// <summary>
        /// Manual rows are checked under the fixed FailQtyField and SampleQtyField keys rather than
        /// the definition's column names, with the same failure limit.
        /// </summary>
        protected override void ValidateForManualMode(ControlChartRule rule, List<Dictionary<object, object>> datas)
        {
            base.ValidateForManualMode(rule, datas);

            foreach (var item in datas)
            {
                var ngQty = ConvertToDouble(item, NgFieldNameForManual);
                var sampleQty = ConvertToDouble(item, SampleQtyField);
                if (ngQty > sampleQty)
                    throw new ValidationException("存在不合格品数大于样本数的错误数据，无法抽样".L10N());
            }
        }
    }
}
