/*
 * Reads department data from the enterprise model and collects the WeChat accounts of department
 * staff. The path goes from a department code to enterprise ids, then to work group ids, then to
 * the employees in those groups. A single shared instance is exposed through Instance.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;

namespace CYVIVO.MES.SilkWorkOrders
{
    /// <summary>
    /// 基础资料管理：部门（企业模型）及部门人员的企业微信账号
    /// </summary>
    public class DepartmentBasicInfoManager
    {
        public static DepartmentBasicInfoManager Instance { get; } = new DepartmentBasicInfoManager();

        /// <summary>
        /// 部门（企业模型）
        /// </summary>
        public virtual EntityList<Enterprise> GetDepartments()
        {
            return DB.Query<Enterprise>().ToList();
        }

        /// <summary>
        /// 部门下班组人员的企业微信账号
        /// </summary>
        /// <param name="departmentCode">部门编码</param>
        public virtual List<string> GetWechartNotifies(string departmentCode)
        {
            // Each stage is materialised, and its ids are cast to double? so that Contains can
            // match the nullable foreign keys. An unknown code ends in an empty list, and blank or
            // repeated accounts are dropped.
            var departmentIds = DB.Query<Enterprise>().Where(p => p.Code == departmentCode).ToList().Select(p => (double?)p.Id).ToList();
            var workGroupIds = DB.Query<WorkGroup>().Where(p => departmentIds.Contains(p.DepartmentId)).ToList().Select(p => (double?)p.Id).ToList();
            return DB.Query<Employee>().Where(p => workGroupIds.Contains(p.WorkGroupId)).ToList()
                .Where(p => !string.IsNullOrEmpty(p.BzWeChat)).Select(p => p.BzWeChat).Distinct().ToList();
        }
    }
}
