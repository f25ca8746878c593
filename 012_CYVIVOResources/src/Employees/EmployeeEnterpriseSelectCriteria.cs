/*
 * Query entity whose fetch returns the logged-in employee's authorized factories.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Resources.Employees
{
    /// <summary>
    /// 员工有权限的企业模型（工厂）选择查询实体
    /// </summary>
    [QueryEntity]
    [Serializable]
    [Label("工厂选择查询实体")]
    public class EmployeeEnterpriseSelectCriteria : Criteria
    {
        /// <summary>
        /// 当前登录员工有权限的工厂，按本条件的分页与排序
        /// </summary>
        protected override EntityList Fetch()
        {
            // Passes itself to the controller, so its PagingInfo and OrderInfoList shape the
            // result.
            return AppRuntime.Service.Resolve<EmployeeEnterpriseSelectController>().GetEmployeeEnterprises(this);
        }
    }
}
