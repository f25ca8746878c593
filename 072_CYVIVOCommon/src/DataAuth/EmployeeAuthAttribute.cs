/*
 * Class attribute that names two properties of the marked type: one holding an employee id and one
 * holding an auth id.
 */
using System;

namespace CYVIVO.DataAuth
{
    /// <summary>
    /// 指示实体类型是部门、个人这样的基类型
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class EmployeeAuthAttribute : Attribute
    {
        public string EmployeeIdProperty { get; set; }
        public string AuthIdProperty { get; set; }

        public EmployeeAuthAttribute(string employeeIdProperty, string authIdProperty)
        {
            // employeeIdProperty is only checked for null, so an empty string passes.
            // authIdProperty must be non-empty.
            Check.NotNull(employeeIdProperty, "employeeIdProperty");
            Check.NotNullOrEmpty(authIdProperty, "authIdProperty");

            this.EmployeeIdProperty = employeeIdProperty;
            this.AuthIdProperty = authIdProperty;
        }
    }
}
