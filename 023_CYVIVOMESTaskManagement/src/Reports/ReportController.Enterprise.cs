/*
 * Tells whether the current identity is linked to the given enterprise node, and so may choose
 * report equipment parameters on its own.
 */
using System.Linq;
using CYVIVO.Resources.Employees;

namespace CYVIVO.MES.TaskManagement.Reports
{
    public partial class ReportController
    {
        /// <summary>
        /// 当前员工有该企业模型节点（生产单位）的权限时，报工的设备参数由员工自行勾选
        /// </summary>
        public virtual bool GetEnterpriseCanEditSelect(double enterpriseId)
        {
            var employeeId = AppRuntime.IdentityId;
            return Query<EmployeeEnterprise>().Where(p => p.EmployeeId == employeeId && p.EnterpriseId == enterpriseId).Count() > 0;
        }
    }
}
