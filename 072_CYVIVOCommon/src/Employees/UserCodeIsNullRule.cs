/*
 * Blocks saving an employee that has no linked user account.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Resources;
using System.ComponentModel;

namespace CYVIVO.Common.Employees;

/// <summary>
/// 用户账户为空规则
/// </summary>
[DisplayName("用户账号不能为空")]
[Description("用户账号不能为空")]
class UserCodeIsNullRule : EntityRule<Employee>
{
    /// <summary>
    /// 用户账户为空规则
    /// </summary>
    public UserCodeIsNullRule()
    {
        // Runs only on save and is allowed to reach the data source.
        this.Scope = EntityStatusScopes.Save;
        this.ConnectToDataSource = true;
    }

    protected override void Validate(IEntity entity, RuleArgs e)
    {
        var me = entity as Employee;
        // A UserId of 0 or below counts as no account.
        if (me.UserId <= 0)
        {
            // The format argument is the user's code when the User reference is set, and null
            // otherwise.
            e.BrokenDescription = "用户账号不能为空！".L10nFormat(me.User?.Code);
        }
    }
}
