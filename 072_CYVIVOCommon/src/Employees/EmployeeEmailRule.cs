/*
 * Checks the employee's email format without a database lookup. A blank or whitespace-only email
 * passes.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Resources;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace CYVIVO.Common.Employees;

/// <summary>
/// 员工邮箱属性规则
/// </summary>
[DisplayName("员工邮箱属性规则")]
[Description("员工邮箱正则表达式规则")]
class EmployeeEmailRule : EntityRule<Employee>
{
    /// <summary>
    /// 员工邮箱
    /// </summary>
    public EmployeeEmailRule()
    {
        this.Property = Employee.EmailProperty;
        this.ConnectToDataSource = false;
    }

    protected override void Validate(IEntity entity, RuleArgs e)
    {
        var me = entity as Employee;
        // The pattern needs a local part made of letters, digits or ._%+-, then an at sign, a
        // domain label and at least one dot segment. A domain with no dot fails.
        if (!me.Email.IsNullOrWhiteSpace()
            && !new Regex(@"^([a-zA-Z0-9._%+-])+@([a-zA-Z0-9_-])+((\.[a-zA-Z0-9_-]+)+)$").IsMatch(me.Email))
        {
            e.BrokenDescription = "员工邮箱格式不正确";
        }
    }
}
