/*
 * Rejects a user whose card number is already counted for any user, asking UserController for the
 * number of matches.
 */
using System.ComponentModel;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.Rbac.Users
{
    [DisplayName("卡号不能重复验证规则")]
    class UserCardNumberNotDuplicate : EntityRule<User>
    {
        protected override void Validate(Domain.IEntity entity, RuleArgs e)
        {
            if (!(entity is User user))
                return;
            // Blank or whitespace card numbers skip the check, so any number of users may leave
            // the card number empty.
            if (!string.IsNullOrWhiteSpace(user.CardNumber))
            {            
                var count = AppRuntime.Service.Resolve<UserController>().UserCountByCardNumber(user.CardNumber);
                if (count > 0)
                {
                    e.BrokenDescription = "已经存在[卡号]是{0}的[用户]".L10nFormat(user.CardNumber);
                }
            }
        }
    }
}
