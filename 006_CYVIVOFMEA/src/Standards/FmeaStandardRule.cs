/*
 * Delete rule that refuses to remove an FmeaStandard while any FmeaRangePlan refers to it through
 * FmeaStandardIdProperty. The message builder casts the entity back to FmeaStandard and inserts
 * its Name into a localized message.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.FMEA.FmeaRangePlans;
using System.ComponentModel;

namespace CYVIVO.FMEA.Standards
{
    [DisplayName("FMEA风险评估标准删除验证")]
    [Description("FMEA风险评估标准关联[FMEA范围及计划]不允许删除")]
    public class FmeaStandardRule : NoReferencedRule<FmeaStandard>
    {
        public FmeaStandardRule()
        {
            this.Properties.Add(FmeaRangePlan.FmeaStandardIdProperty);
            this.MessageBuilder = delegate(IEntity o, int e)
            {
                FmeaStandard curStandard = o as FmeaStandard;
                return "风险评估标准[{0}]已关联[FMEA范围及计划]，不允许删除".L10nFormat(curStandard.Name);
            }
            ;
        }
    }
}
