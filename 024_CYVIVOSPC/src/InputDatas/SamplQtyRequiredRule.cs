/*
 * Requires a sample count of at least 1 on each sample value whose parent input data uses an
 * attribute chart type. Validate climbs from the sample value through its ManuallyInputTime to the
 * ManuallyInputData and reads the ControlChartRule type. A null link or a continuous type returns
 * without a message.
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
    [DisplayName("样本数验证规则")]
    [Description("样本数不能为空")]
    public class SamplQtyRequiredRule : PropertyRule<SampleValue>
    {
        public SamplQtyRequiredRule()
        {
            this.Scope = EntityStatusScopes.Save | EntityStatusScopes.Submit;
            this.ConnectToDataSource = true;
        }

        protected override IManagedProperty Property
        {
            get { return SampleValue.SamplQtyProperty; }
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

            // SamplQty 0 gets the greater-than-zero message, null gets the required message, and 1
            // or more passes. Types that are neither attribute nor continuous are not checked.
            if (SpcChartType.IsAttributeCharType(data.ControlChartRule.Type))
            {
                if (sampleValue.SamplQty == null)
                    e.BrokenDescription = "样本数不能为空".L10N();
                else if (sampleValue.SamplQty < 1)
                    e.BrokenDescription = "样本数必须大于0".L10N();
            }

        }
    }
}
