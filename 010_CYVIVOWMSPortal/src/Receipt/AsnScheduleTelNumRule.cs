/*
 * On add and update, checks the Phone of a PtAsnSchedule; a null or empty Phone passes without any
 * check.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;
using System.Text.RegularExpressions;
using CYVIVO.Resources;
using CYVIVO.WMS.Receipt;

namespace CYVIVO.WMS.Portal.Receipt
{
    [DisplayName("司机电话格式校验")]
    [Description("司机电话格式校验")]
    public class AsnScheduleTelNumRule : EntityRule<PtAsnSchedule>
    {
        public AsnScheduleTelNumRule()
        {
            this.Scope = EntityStatusScopes.Add | EntityStatusScopes.Update;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var asnSchedule = entity as PtAsnSchedule;
            if (!asnSchedule.Phone.IsNullOrEmpty())
            {
                // Accepts either a landline form (0, then 2–3 digits, a hyphen and 7–8 digits) or
                // an 11-digit number that starts with 1 followed by 3, 5, 8, 4 or 7. The anchors
                // make any extra text fail.
                Regex reg = new Regex(@"^((0\d{2,3}-\d{7,8})|(1[35847]\d{9}))$");
                if (!reg.IsMatch(asnSchedule.Phone))
                    e.BrokenDescription = "司机电话格式不正确".L10N();
            }
        }
    }
}
