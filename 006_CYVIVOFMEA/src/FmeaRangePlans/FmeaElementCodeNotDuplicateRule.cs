/*
 * Reports duplicate focus element codes with a fixed localized message.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.FMEA.FmeaRangePlans
{
    /// <summary>
    /// 编码不可重复的验证规则--
    /// </summary>
    [DisplayName("Fmea范围及计划聚焦元素编码不可重复验证规则")]
    [Description("Fmea范围及计划聚焦元素编码不可重复")]
    public class FmeaElementCodeNotDuplicateRule : NotDuplicateRule<FmeaElement>
    {
        public FmeaElementCodeNotDuplicateRule()
        {
            // Registers the range plan id and then the code as the properties the inherited
            // duplicate check works on. The message built below ignores its argument and names
            // neither value.
            Properties.Add(FmeaElement.FmeaRangePlanIdProperty);
            Properties.Add(FmeaElement.CodeProperty);

            MessageBuilder = e =>
            {
                return "Fmea范围及计划聚焦元素的编码不可重复。".L10N();
            };
        }
    }
}
