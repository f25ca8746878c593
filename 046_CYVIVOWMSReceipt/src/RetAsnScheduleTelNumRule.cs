/*
 * Checks the driver phone on a return ASN schedule for local and existing entities; an empty or
 * null phone is allowed.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;
using System.Text.RegularExpressions;
namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 司机电话格式校验
    /// </summary>
    [DisplayName("司机电话格式校验")]
    [Description("司机电话格式校验")]
    public class RetAsnScheduleTelNumRule : EntityRule<RetAsnSchedule>
    {
        public RetAsnScheduleTelNumRule()
        {
            this.Scope = EntityStatusScopes.Local | EntityStatusScopes.Existed;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var asnSchedule = entity as RetAsnSchedule;
            if (!asnSchedule.Phone.IsNullOrEmpty())
            {
                // Accepts a landline such as "0755-1234567" (0, two or three digits, a hyphen,
                // then seven or eight digits), or an 11-digit number starting 13, 15, 18, 14 or
                // 17.
                Regex regex = new Regex(@"^((0\d{2,3}-\d{7,8})|(1[35847]\d{9}))$");
                if (!regex.IsMatch(asnSchedule.Phone)) e.BrokenDescription = "司机电话格式不正确".L10N();
            }
        }
    }

}
