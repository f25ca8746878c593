/*
 * Samples data through NGPerChartSamplingBase, taking defect counts from the definition's
 * DefectQty column in auto mode and from DefectQtyField in manual mode.
 */
using CYVIVO.SPC.ControlChartDefinitions;
using CYVIVO.ObjectModel;

namespace CYVIVO.SPC.Common.ControlChartSampling
{
    /// <summary>
    /// U控制图
    /// </summary>
    public class UChartSampling : NGPerChartSamplingBase
    {
        protected override string GetNgFieldNameForAuto(ControlChartDefinition definition)
        {
            return definition.DefectQty;
        }

        public override string NgFieldNameForManual
        {
            get { return DefectQtyField; }
        }
    }
}
