/*
 * Samples data for the NP chart through NGNumChartSamplingBase, so rows can be split into unit
 * rows. In auto mode it reads NG counts from the definition's FailQty column, and in manual mode
 * from FailQtyField.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.SPC.ControlChartDefinitions;
using CYVIVO.SPC.ControlChartRules;
using CYVIVO.ObjectModel;
using System.Collections.Generic;

namespace CYVIVO.SPC.Common.ControlChartSampling
{
    /// <summary>
    /// NP控制图
    /// </summary>
    public class NpChartSampling : NGNumChartSamplingBase
    {
        /// <summary>
        /// Runs the base checks first, then rejects the whole set if any row has more failures than
        /// samples, such as 6 out of 5.
        /// </summary>
        protected override void Validate(ControlChartDefinition definition, List<Dictionary<object, object>> datas)
        {
            base.Validate(definition, datas);

            var failQtyKeyName = GetNgFieldNameForAuto(definition);
            var sampleQtyKeyName = definition.SamplQty;
            foreach (var datum in datas)
            {
                var failQty = ConvertToDouble(datum, failQtyKeyName);
                var sampleQty = ConvertToDouble(datum, sampleQtyKeyName);
                // Equal counts pass, so a row where every sample failed is accepted.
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
        /// Manual data uses the fixed FailQtyField and SampleQtyField keys instead of the
        /// definition's column names, with the same rule that failures may not exceed samples.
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
