/*
 * Validates the driver phone on a semi-finished ASN schedule. A null or empty phone passes, and
 * any other value must match the pattern below.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    ///司机电话格式校验
    /// </summary>
    [DisplayName("司机电话格式校验")]
    [Description("司机电话格式校验")]
    public class PartAsnScheduleTelNumRule : EntityRule<PartAsnSchedule>
    {
        public PartAsnScheduleTelNumRule()
        {
            Scope = EntityStatusScopes.Active | EntityStatusScopes.Inactive;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            //司机电话格式校验
            PartAsnSchedule asnSchedule = entity as PartAsnSchedule;
            if (!asnSchedule.Phone.IsNullOrEmpty())
            {
                // Accepts 0, then 2–3 digits, a hyphen and 7–8 digits, as in 010-12345678. It also
                // accepts 11 digits starting with 1 and then 3, 5, 8, 4 or 7, as in 13812345678.
                System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"^((0\d{2,3}-\d{7,8})|(1[35847]\d{9}))$");
                if (!reg.IsMatch(asnSchedule.Phone))
                    e.BrokenDescription = "司机电话格式不正确".L10N();
            }
        }
    }
}
