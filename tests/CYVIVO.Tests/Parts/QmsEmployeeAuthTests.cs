/*
 * Checks that employee choices for a bill with both a warehouse and a factory are the intersection
 * of both permission sets. It also checks that paging and TotalCount run over that intersection.
 * The constructor migrates the permission tables and the table another part writes when a
 * warehouse is saved.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.QMS.Common;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Warehouses;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 100 质量：单据的仓库、工厂都有时，可选的操作员工是两者都有权限的员工，分页按全部这样的员工分
    /// </summary>
    [Collection("DataTests")]
    public class QmsEmployeeAuthTests
    {
        public QmsEmployeeAuthTests()
        {
            PartTables.Migrate(typeof(WarehouseEmployee), typeof(EmployeeEnterprise), typeof(Enterprise),
                // 保存仓库时其他部件的提交处理写入的表
                typeof(CYVIVO.WMS.Common.WareHouseExt));
        }

        [Fact]
        public void Employees_authorised_for_both_warehouse_and_factory_are_paged_over_all_of_them()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var warehouse = new Warehouse { Code = "W" + tag, Name = "仓库" + tag };
            RF.Save(warehouse);
            var factory = new Enterprise { Code = "F" + tag, Name = "工厂" + tag };
            RF.Save(factory);
            // 员工 1 只有仓库权限，员工 2、3 仓库和工厂权限都有
            var employees = Enumerable.Range(1, 3).Select(i =>
            {
                var employee = new Employee { Code = "E" + tag + i, Name = "员工" + tag + i };
                RF.Save(employee);
                RF.Save(new WarehouseEmployee { WarehouseId = warehouse.Id, EmployeeId = employee.Id });
                // Indexes run 1 to 3; i > 1 gives the factory link only to employees 2 and 3.
                if (i > 1) RF.Save(new EmployeeEnterprise { EmployeeId = employee.Id, EnterpriseId = factory.Id });
                return employee;
            }).ToList();

            // Page 1 with size 2 exactly fits the two expected employees. The null argument leaves
            // that filter unset.
            var page = AppRuntime.Service.Resolve<EmployeeAuthController>().GetAuthorityEmployeesByWhAndFac(warehouse.Id, factory.Id, null, new PagingInfo(1, 2));

            // Employee 1 has warehouse permission only, so it must be excluded. Employees 2 and 3
            // come back in saving order.
            Assert.Equal(new[] { employees[1].Id, employees[2].Id }, page.Select(p => p.Id).ToArray());
            // TotalCount 2 shows the count excludes employee 1 as well.
            Assert.Equal(2, page.TotalCount);
        }
    }
}
