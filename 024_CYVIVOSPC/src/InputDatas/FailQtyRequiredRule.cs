/*
 * Requires a nonconforming count (FailQty) on each sample value whose parent input data uses a P
 * or np chart, and rejects negative counts. Validate follows the sample value to its
 * ManuallyInputTime and then to the ManuallyInputData, whose ControlChartRule type picks the case.
 * A null link or a continuous type returns without setting BrokenDescription.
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
    [DisplayName("不合格数验证规则")]
    [Description("不合格数不能为空")]
    public class FailQtyRequiredRule : PropertyRule<SampleValue>
    {
        public FailQtyRequiredRule()
        {
            this.Scope = EntityStatusScopes.Save | EntityStatusScopes.Submit;
            this.ConnectToDataSource = true;
        }

        protected override IManagedProperty Property
        {
            get { return SampleValue.FailQtyProperty; }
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

            // The match is case-sensitive, so only "P" and lower-case "np" are checked: FailQty 0
            // passes, -2 gets the non-negative message, and null gets the required message.
            if (data.ControlChartRule.Type == "P" || data.ControlChartRule.Type == "np")
            {
                if (sampleValue.FailQty == null)
                    e.BrokenDescription = "不合格数不能为空".L10N();
                else if (sampleValue.FailQty < 0)
                    e.BrokenDescription = "不合格数必须大于或等于0".L10N();
            }
        }
    }
}
