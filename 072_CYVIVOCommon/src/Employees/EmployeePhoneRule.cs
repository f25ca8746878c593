/*
 * Checks the employee's phone format without a database lookup. A blank phone passes.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Resources;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace CYVIVO.Common.Employees;

/// <summary>
/// 员工电话号码验证规则
/// </summary>
[DisplayName("员工电话属性规则")]
[Description("员工电话号码正则表达式规则")]
class EmployeePhoneRule : EntityRule<Employee>
{
    /// <summary>
    /// 员工电话号码验证
    /// </summary>
    public EmployeePhoneRule()
    {
        this.Property = Employee.PhoneProperty;
        this.ConnectToDataSource = false;
    }

    protected override void Validate(IEntity entity, RuleArgs e)
    {
        var me = entity as Employee;
        // Accepts three digits, a dash and eight digits; four digits, a dash and seven or eight
        // digits; or an optional 0, then 13, 14, 15, 17, 18 or 19, then nine more digits.
        if (!me.Phone.IsNullOrWhiteSpace()
            && !new Regex(@"^((\d{3}-\d{8}|\d{4}-\d{7,8})|(0?(13|14|15|17|18|19)[0-9]{9}))$").IsMatch(me.Phone))
        {
            e.BrokenDescription = "员工电话号码格式不正确";
        }
    }
}
