using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Common;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;

namespace CYVIVO.QMS.Common
{
    /// <summary>
    /// 员工校验
    /// </summary>
    public class EmployeeAuthController : DomainController
    {
        /// <summary>
        /// 员工仓库、工厂权限校验
        /// </summary>
        /// <param name="empId"></param>
        /// <param name="warehouseId"></param>
        /// <param name="factoryId"></param>
        public virtual void CheckEmployeeAuth(double empId, double? warehouseId = null, double? factoryId = null)

        {
            // With neither warehouse nor factory on the document there is nothing to check, so any
            // employee passes.
            if (warehouseId == null && factoryId == null) return;
            var list = new List<double> { empId };
            // Authorised list is loaded without paging, so the full set is compared.
            var empsAuth = GetAuthorityEmployeesByWhAndFac(warehouseId, factoryId);
            var emps = Resolve<EmployeeController>().GetEmployeeByIds(list);
            // Employees are kept only if absent from the authorised list; an id that matches no
            // employee yields nothing and passes.
            List<Employee> entsList = emps
                .Where(p => empsAuth.All(k => k.Id != p.Id)).ToList();
            if (entsList.IsNotEmpty())
            {
                string empName = string.Join(",", entsList.Select(p => p.Name));
                // All unauthorised names are joined with commas into one error.
                throw new ValidationException("员工[{0}]没有该单据的仓库或者工厂权限。".L10nFormat(empName));
            }
        }

        /// <summary>
        /// 员工仓库、工厂权限校验
        /// </summary>
        /// <param name="empIds"></param>
        /// <param name="warehouseId"></param>
        /// <param name="factoryId"></param>
        public virtual void CheckEmployeesAuth(List<double> empIds, double? warehouseId, double? factoryId)
        {
            // Same check as CheckEmployeeAuth for many employees at once.
            if (warehouseId == null && factoryId == null) return;
            var empsAuth = GetAuthorityEmployeesByWhAndFac(warehouseId, factoryId);
            var emps = Resolve<EmployeeController>().GetEmployeeByIds(empIds);
            List<Employee> entsList = emps
                .Where(p => empsAuth.All(k => k.Id != p.Id)).ToList();
            if (entsList.IsNotEmpty())
            {
                string empName = string.Join(",", entsList.Select(p => p.Name));
                throw new ValidationException("员工[{0}]没有该单据的仓库或者工厂权限。".L10nFormat(empName));
            }
        }

        /// <summary>
        /// 根据仓库、工厂获取操作员工权限
        /// </summary>
        /// <param name="warehouseId"></param>
        /// <param name="factoryId"></param>
        /// <param name="keyword"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="eagerLoadOptions"></param>
        /// <returns></returns>
        public virtual EntityList<Employee> GetAuthorityEmployeesByWhAndFac(double? warehouseId, double? factoryId,
            string keyword = null, PagingInfo pagingInfo = null, EagerLoadOptions eagerLoadOptions = null)
        {
            EntityList<Employee> employeesWh = null;
            EntityList<Employee> employeesFac = null;
            // With only one id given, only that list is fetched and returned as is. With both, each
            // list is fetched whole and the intersection is paged below.
            var listPaging = warehouseId != null && factoryId != null ? null : pagingInfo;
            if (warehouseId != null)
            {
                employeesWh = Resolve<WarehouseController>().GetEmployeesByWarehouse(warehouseId, keyword, listPaging, eagerLoadOptions);
            }
            if (factoryId != null)
            {
                employeesFac = Resolve<EmployeeController>().GetEmployeesByFactoryAuth(factoryId, keyword, listPaging, eagerLoadOptions);
            }
            // With neither id, all employees are returned, filtered by keyword and paged.
            if (warehouseId == null && factoryId == null) return Resolve<EmployeeController>().GetEmployees(null, pagingInfo, keyword);
            if (warehouseId == null) return employeesFac;
            if (factoryId == null) return employeesWh;

            // Both given: only employees authorised for both warehouse and factory are kept, then
            // the requested page is taken from the whole intersection.
            var intersection = employeesWh.Where(w => employeesFac.Any(f=> f.Id == w.Id)).ToList();
            var page = (PagingInfo.IsNullOrEmpty(pagingInfo) ? intersection : intersection.Skip((int)pagingInfo.Skip).Take(pagingInfo.PageSize)).AsEntityList();
            // Total count is the intersection size so paging shows the filtered count,
            // not either source total.
            page.SetTotalCount(intersection.Count);
            return page;
        }
    }
}
