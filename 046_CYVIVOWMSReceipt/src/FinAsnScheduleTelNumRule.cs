/*
 * Entity rule, checked on save or submit, that validates a schedule's driver phone only when one
 * is given. A null or empty phone passes.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 司机电话格式校验
    /// </summary>
    [DisplayName("司机电话格式校验")]
    [Description("司机电话格式校验")]
    public class FinAsnScheduleTelNumRule : EntityRule<FinAsnSchedule>
    {
        public FinAsnScheduleTelNumRule()
        {
            Scope = EntityStatusScopes.TobeSaved | EntityStatusScopes.Submitted;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            FinAsnSchedule obj = entity as FinAsnSchedule;
            if (!obj.Phone.IsNullOrEmpty())
            {
                // Accepts a landline written as 0 plus 2-3 digits, a hyphen and 7-8 digits. It
                // also accepts an 11-digit mobile starting 13, 15, 18, 14 or 17, so "13000000000"
                // passes.
                Regex reg = new Regex(@"^((0\d{2,3}-\d{7,8})|(1[35847]\d{9}))$");
                if (!reg.IsMatch(obj.Phone))
                    e.BrokenDescription = "司机电话格式不正确".L10N();
            }
        }
    }
}
