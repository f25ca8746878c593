/*
 * Requires a defect count on each sample value whose parent input data uses a C or U chart, and
 * rejects negative counts. Validate walks up from the sample value through its ManuallyInputTime
 * to the ManuallyInputData and reads the chart type from its ControlChartRule. A missing link or a
 * continuous chart type ends the check without setting BrokenDescription, so no message is
 * reported.
 */
using CYVIVO.ControlChart.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.SPC.InputDatas
{
    [DisplayName("缺陷数验证规则")]
    [Description("缺陷数不能为空")]
    public class DefectQtyRequiredRule : PropertyRule<SampleValue>
    {
        public DefectQtyRequiredRule()
        {
            this.Scope = EntityStatusScopes.Save | EntityStatusScopes.Submit;
            this.ConnectToDataSource = true;
        }

        protected override IManagedProperty Property
        {
            get { return SampleValue.DefectQtyProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            SampleValue sampleValue = entity as SampleValue;
            if (sampleValue == null)
                return;

            ManuallyInputTime time = sampleValue.ManuallyInputTime;
            if (time == null)
                return;

            ManuallyInputData data = time.ManuallyInputData;
            if (data == null)
                return;

            if (SpcChartType.IsContinuousCharType(data.ControlChartRule.Type))
                return;

            // Only the C and U types reach this check, and the comparison is ordinal and
            // case-sensitive: DefectQty 0 passes, -1 gets the non-negative message, and null gets
            // the required message.
            if (data.ControlChartRule.Type == "C" || data.ControlChartRule.Type == "U")
            {
                if (sampleValue.DefectQty == null)
                    e.BrokenDescription = "缺陷数不能为空".L10N();
                else if (sampleValue.DefectQty < 0)
                    e.BrokenDescription = "缺陷数必须大于或等于0".L10N();
            }
        }
    }
}
