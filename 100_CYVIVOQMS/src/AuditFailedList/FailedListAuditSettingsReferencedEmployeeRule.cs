/*
 * Reference rule for employees; its constructor registers the auditor id property of
 * FailedListAuditEmployee as the property to check for references to an employee.
 */
namespace CYVIVO.QMS.AuditFailedList
{
	using System.ComponentModel;
	using CYVIVO.Domain;
	using CYVIVO.Domain.Validation;
	using CYVIVO.Resources.Employees;

    /// <summary>
    /// 被引用的员工规则。
    /// 员工被不合格审核设置引用
    /// </summary>
    [DisplayName("被引用的员工规则")]
    [Description("员工被不合格审核设置引用")]
    public class FailedListAuditSettingsReferencedEmployeeRule : NoReferencedRule<Employee>
	{
        /// <summary>
        /// 验证时，检查指定实体的指定属性集合
        /// </summary>
        public FailedListAuditSettingsReferencedEmployeeRule()
        {
            this.Properties.Add(FailedListAuditEmployee.AuditorIdProperty);
        }
    }
}
