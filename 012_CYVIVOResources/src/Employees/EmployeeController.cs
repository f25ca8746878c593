/*
 * Read-only queries over employees, work groups and employee groups, plus employee resource
 * permission rows. Batch lookups return an empty list for null or empty input, deduplicate the
 * keys, and hand them to SplitContains with a callback that runs a Contains query over a group of
 * keys. Keyword searches match code or name by substring and sort by code. GetEmployeeById
 * underlies the code and name lookups, and GetEmployeeList by ids simply forwards to
 * GetEmployeeByIds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;

namespace CYVIVO.Resources.Employees
{
    /// <summary>
    /// 员工、班组及员工权限的查询
    /// </summary>
    public partial class EmployeeController : DomainController
    {
        #region 员工
        /// <summary>
        /// 按Id取员工
        /// </summary>
        public virtual Employee GetEmployeeById(double id)
        {
            // FirstOrDefault gives null when no employee has this id.
            return Query<Employee>().Where(p => p.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// 取同一员工（同一条员工记录）的公共员工实体，员工为空或找不到时为 null
        /// </summary>
        public virtual CYVIVO.Common.Employees.Employee ChangeToCommonEmployee(Employee employee)
        {
            if (employee == null) return null;
            // The common employee is looked up by the same Id as the resource employee. No fields
            // are copied from the argument.
            return Query<CYVIVO.Common.Employees.Employee>().Where(p => p.Id == employee.Id).FirstOrDefault();
        }

        /// <summary>
        /// 按Id取员工工号，员工不存在时为 null
        /// </summary>
        public virtual string GetEmployeeCodeById(double id)
        {
            // The null-conditional turns a missing employee into a null code instead of an
            // exception.
            return GetEmployeeById(id)?.Code;
        }

        /// <summary>
        /// 按Id取员工姓名，员工不存在时为 null
        /// </summary>
        public virtual string GetEmployeeNameById(double id)
        {
            return GetEmployeeById(id)?.Name;
        }

        /// <summary>
        /// 按一组Id取员工（不存在的Id忽略）
        /// </summary>
        public virtual EntityList<Employee> GetEmployeeByIds(List<double> ids)
        {
            // Null or empty input returns an empty list without touching the database.
            if (ids == null || ids.Count == 0) return new EntityList<Employee>();
            // Repeated ids are collapsed first, so [5, 5, 7] is queried as [5, 7].
            var distinctIds = ids.Distinct().ToList();
            return EntityQueryerExtension.SplitContains<Employee, double>(distinctIds,
                keys => { var list = keys.ToList(); return Query<Employee>().Where(p => list.Contains(p.Id)).ToList(); });
        }

        /// <summary>
        /// 按一组Id取员工，同 GetEmployeeByIds
        /// </summary>
        public virtual EntityList<Employee> GetEmployeeList(List<double> ids)
        {
            return GetEmployeeByIds(ids);
        }

        /// <summary>
        /// 按一组工号取员工（不存在的工号忽略）
        /// </summary>
        public virtual EntityList<Employee> GetEmployeeList(List<string> codes)
        {
            if (codes == null || codes.Count == 0) return new EntityList<Employee>();
            // Null and empty codes are removed before deduplication. A list holding only blank
            // codes therefore reaches SplitContains empty.
            var distinctCodes = codes.Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            return EntityQueryerExtension.SplitContains<Employee, string>(distinctCodes,
                keys => { var list = keys.ToList(); return Query<Employee>().Where(p => list.Contains(p.Code)).ToList(); });
        }

        /// <summary>
        /// 按条件、关键字（工号或姓名包含）分页查询员工
        /// </summary>
        public virtual EntityList<Employee> GetEmployees(Expression<Func<Employee, bool>> predicate, PagingInfo pagingInfo, string keyword)
        {
            var query = Query<Employee>();
            if (predicate != null) query = query.Where(predicate);
            // A whitespace-only keyword counts as no keyword. Otherwise an employee matches when
            // either its code or its name contains the keyword.
            if (!string.IsNullOrWhiteSpace(keyword)) query = query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            // Codes are NotDuplicate, so ordering by code fixes the row sequence that paging cuts
            // into. View properties are eager-loaded for display.
            return query.OrderBy(p => p.Code).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按姓名取员工
        /// </summary>
        public virtual Employee GetEmployeeByFullName(string name)
        {
            // Exact name match. Because names can repeat, only the first row returned is used.
            return Query<Employee>().Where(p => p.Name == name).FirstOrDefault();
        }

        /// <summary>
        /// 按关联的用户账号取员工
        /// </summary>
        public virtual Employee GetEmployeeByUserId(double userId)
        {
            return Query<Employee>().Where(p => p.UserId == userId).FirstOrDefault();
        }

        /// <summary>
        /// 当前库存组织的 WCS 登录账号对应的员工（工号 WCS_库存组织，由 WCS 初始化时创建）
        /// </summary>
        public virtual Employee GetWcsEmployee()
        {
            // The code is rebuilt from AppRuntime.InvOrg on each call, so the result follows the
            // current inventory organization. For example, an organization value of 101 looks up
            // code WCS_101.
            var code = "WCS_" + AppRuntime.InvOrg;
            return Query<Employee>().Where(p => p.Code == code).FirstOrDefault();
        }

        /// <summary>
        /// 在给出的工厂有权限的员工
        /// </summary>
        public virtual EntityList<Employee> GetEmployeesByFactoryAuth(double? factoryId, string keyword, PagingInfo pagingInfo, EagerLoadOptions eagerLoadOptions)
        {
            // A missing factory id yields an empty list rather than all employees.
            if (factoryId == null) return new EntityList<Employee>();
            var id = factoryId.Value;
            // Exists keeps only employees that have an EmployeeEnterprise row for this factory. An
            // employee is still listed once even if several such rows exist.
            var query = Query<Employee>()
                .Exists<EmployeeEnterprise>((e, q) => q.Where(ee => ee.EmployeeId == e.Id && ee.EnterpriseId == id));
            if (!string.IsNullOrWhiteSpace(keyword)) query = query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            // Unlike GetEmployees, the caller chooses the eager-load options.
            return query.OrderBy(p => p.Code).ToList(pagingInfo, eagerLoadOptions);
        }

        /// <summary>
        /// 员工的生产资源权限
        /// </summary>
        public virtual EntityList<EmployeeResource> GetEmployeeResources(List<double> employeeIds)
        {
            if (employeeIds == null || employeeIds.Count == 0) return new EntityList<EmployeeResource>();
            var ids = employeeIds.Distinct().ToList();
            return EntityQueryerExtension.SplitContains<EmployeeResource, double>(ids,
                keys => { var list = keys.ToList(); return Query<EmployeeResource>().Where(p => list.Contains(p.EmployeeId)).ToList(); });
        }
        #endregion

        #region 班组
        /// <summary>
        /// 属于给出班组的员工
        /// </summary>
        public virtual EntityList<Employee> GetEmployeeListByWorkGroup(List<double?> workGroupIds)
        {
            // A null list becomes empty, null ids are dropped and duplicates removed. If nothing
            // remains, no query runs.
            var ids = (workGroupIds ?? new List<double?>()).Where(p => p.HasValue).Select(p => p.Value).Distinct().ToList();
            if (ids.Count == 0) return new EntityList<Employee>();
            // Unlike the batch id methods, the whole id list goes into one Contains query, with no
            // SplitContains.
            return Query<Employee>().Where(p => ids.Contains((double)p.WorkGroupId)).ToList();
        }

        /// <summary>
        /// 部门下的班组，按关键字（编码或名称包含）过滤
        /// </summary>
        public virtual EntityList<WorkGroup> GetWorkGroups(double departmentId, string keyword)
        {
            // A department id is required, so work groups without a department never appear in
            // this result.
            var query = Query<WorkGroup>().Where(p => p.DepartmentId == departmentId);
            if (!string.IsNullOrWhiteSpace(keyword)) query = query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return query.OrderBy(p => p.Code).ToList();
        }

        /// <summary>
        /// 属于给出员工组的员工
        /// </summary>
        public virtual EntityList<Employee> GetEmployeeListByEmployeeGroup(List<double?> employeeGroupIds)
        {
            var ids = (employeeGroupIds ?? new List<double?>()).Where(p => p.HasValue).Select(p => p.Value).Distinct().ToList();
            if (ids.Count == 0) return new EntityList<Employee>();
            return Query<Employee>().Where(p => ids.Contains((double)p.EmployeeGroupId)).ToList();
        }

        /// <summary>
        /// 所有员工组
        /// </summary>
        public virtual EntityList<CYVIVO.Common.Employees.EmployeeGroup> GetEmployeeGroupList()
        {
            // Returns every employee group ordered by code, with no paging.
            return Query<CYVIVO.Common.Employees.EmployeeGroup>().OrderBy(p => p.Code).ToList();
        }

        /// <summary>
        /// 所有班组
        /// </summary>
        public virtual EntityList<WorkGroup> GetWorkGroupsList()
        {
            // Returns every work group ordered by code, with no paging.
            return Query<WorkGroup>().OrderBy(p => p.Code).ToList();
        }
        #endregion
    }
}
