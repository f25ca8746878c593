using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Resources;
using System.ComponentModel;

namespace CYVIVO.Common.Employees;

/// <summary>
/// 员工工号为空规则
/// </summary>
[DisplayName("用户工号不能为空")]
[Description("用户工号不能为空")]
class EmployeeCodeIsNullRule : EntityRule<Employee>
{
    /// <summary>
    /// 用户工号为空规则
    /// </summary>
    public EmployeeCodeIsNullRule()
    {
        this.Scope = EntityStatusScopes.Save;
        this.ConnectToDataSource = true;
    }

    protected override void Validate(IEntity entity, RuleArgs e)
    {
        var me = entity as Employee;
        // Only an exact empty string breaks the rule; null or whitespace-only codes pass.
        if (me.Code == "")
        {
            e.BrokenDescription = "用户账号不能为空！".L10nFormat(me.Code);
        }
    }
}
