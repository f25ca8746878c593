/*
 * Rejects a sampling time when any of its sample values has more failures than samples; the C and
 * U chart types skip the check.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.SPC.InputDatas
{
    [DisplayName("不合格数不能大于样本数")]
    [Description("不合格数不能大于样本数")]
    public class FailQtyRule : EntityRule<ManuallyInputTime>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ManuallyInputTime time = entity as ManuallyInputTime;

            if (time.ManuallyInputData.ControlChartRule.Type == "C" || time.ManuallyInputData.ControlChartRule.Type == "U")
                return;

            // A lifted int? comparison is false when either side is null, so FailQty 6 with
            // SamplQty 5 is flagged, but a null on either side is not.
            bool isExist = time.SampleValueList.Any(p => p.FailQty > p.SamplQty);

            if (isExist)
                e.BrokenDescription = "不合格数不能大于样本数".L10N();
        }
    }
}
