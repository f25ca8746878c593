/*
 * Requires a measured value on each sample value whose parent input data uses a continuous chart
 * type. The chart type comes from the ManuallyInputData reached through the sample value's
 * ManuallyInputTime, and a null link ends the check silently.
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
    [DisplayName("样本值验证规则")]
    [Description("样本值不能为空")]
    public class SamplValRequiredRule : PropertyRule<SampleValue>
    {
        public SamplValRequiredRule()
        {
            this.Scope = EntityStatusScopes.Save | EntityStatusScopes.Submit;
            this.ConnectToDataSource = true;
        }

        protected override IManagedProperty Property
        {
            get { return SampleValue.SamplValProperty; }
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

            if (SpcChartType.IsAttributeCharType(data.ControlChartRule.Type))
                return;

            // Attribute types have already returned, so this flags only continuous types with a
            // null SamplVal. A type that is neither kind passes with any value, and 0 counts as
            // present.
            if (SpcChartType.IsContinuousCharType(data.ControlChartRule.Type) && sampleValue.SamplVal == null)
                e.BrokenDescription = "样本值不能为空".L10N();
        }
    }
}
