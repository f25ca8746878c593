/*
 * Builds c-chart subgroups from count data, reading the defect quantity field in both automatic
 * and manual modes.
 */
using CYVIVO.SPC.ControlChartDefinitions;

namespace CYVIVO.SPC.Common.ControlChartSampling
{
    public class CChartSampling : NGNumChartSamplingBase
    {
        protected override string GetNgFieldNameForAuto(ControlChartDefinition definition)
        {
            return definition.DefectQty;
        }

        public override string NgFieldNameForManual => DefectQtyField;
    }
}
