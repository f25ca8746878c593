/*
 * Checks server methods that the security collection clients call: enterprise lookup by resource
 * code, UDI model lookup, an employee's right to pick an enterprise, host-code lookups and report
 * validation. SaveEnterprise gives each enterprise a new level of the given type, and the
 * production-unit lookup depends on that type. SaveWorkOrder saves a work order with equal order
 * and plan quantities under a temporary principal; the host-code tests then add Barcode and
 * WOSecurity rows to it. Tests that change AppRuntime.InvOrg or Principal put the old value back
 * in a finally block.
 */
using System;
using CYVIVO.Barcodes;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.Securitys;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 030 防伪信息采集（V1、V2）调用的服务端方法：企业模型的生产单位与员工权限、主机号的采集记录与报工校验
    /// </summary>
    [Collection("DataTests")]
    public class SecurityCollectClientTests
    {
        /// <summary>
        /// Ten hex characters from a new GUID, called again for each code so every code in a test
        /// is distinct.
        /// </summary>
        private static string Tag() => Guid.NewGuid().ToString("N").Substring(0, 10);

        private static Enterprise SaveEnterprise(string code, EnterpriseType type)
        {
            PartTables.Migrate(typeof(Enterprise), typeof(EnterpriseLevel), typeof(EmployeeEnterprise));
            // The level holds the enterprise's type and the enterprise refers to it by LevelId, so
            // the level is saved first to obtain its id.
            var level = new EnterpriseLevel { Name = "L" + code, Type = type };
            RF.Save(level);
            var enterprise = new Enterprise { Code = code, Name = code, LevelId = level.Id };
            RF.Save(enterprise);
            return enterprise;
        }

        [Fact]
        public void An_enterprise_of_a_resource_code_is_a_production_unit_only_at_workshop_or_line_level()
        {
            var invOrg = AppRuntime.InvOrg;
            // InvOrg is cleared for this test and restored in finally.
            AppRuntime.InvOrg = null;
            try
            {
                var line = SaveEnterprise("E" + Tag(), EnterpriseType.Line);
                var factory = SaveEnterprise("E" + Tag(), EnterpriseType.Factory);
                var controller = AppRuntime.Service.Resolve<EnterpriseController>();
                // With the third argument true, a line-level enterprise is returned and a
                // factory-level one gives null. With isProcess false the factory is found as well.
                Assert.Equal(line.Id, controller.GetEnterprises(line.Code, null, true).Id);
                Assert.Null(controller.GetEnterprises(factory.Code, null, true));
                Assert.Equal(factory.Id, controller.GetEnterprises(factory.Code, isProcess: false).Id);
            }
            finally { AppRuntime.InvOrg = invOrg; }
        }

        [Fact]
        public void A_security_record_gets_its_udi_model_by_the_models_code()
        {
            PartTables.Migrate(typeof(CYVIVO.Items.UdiModel));
            var model = new CYVIVO.Items.UdiModel { Code = "U" + Tag(), Name = "M" };
            RF.Save(model);
            var controller = AppRuntime.Service.Resolve<WOSecurityController>();
            Assert.Equal(model.Id, controller.GetUdiModelByCode(model.Code).Id);
            // An unknown code gives null rather than an exception.
            Assert.Null(controller.GetUdiModelByCode("U" + Tag()));
        }

        [Fact]
        public void The_equipment_parameters_are_chosen_by_the_employee_only_where_the_employee_holds_the_enterprise()
        {
            var held = SaveEnterprise("E" + Tag(), EnterpriseType.Line);
            var other = SaveEnterprise("E" + Tag(), EnterpriseType.Line);
            var employeeId = (double)new Random().Next(1_000_000, 9_000_000);
            // Links the random employee to held only, so other has no link for that employee.
            RF.Save(new EmployeeEnterprise { EmployeeId = employeeId, EnterpriseId = held.Id });
            var old = AppRuntime.Principal;
            // The check works from the current principal, so the employee must be the logged-in
            // user during the call.
            AppRuntime.Principal = new DataPortalPrincipal(employeeId, 1, "tester");
            try
            {
                var controller = AppRuntime.Service.Resolve<ReportController>();
                Assert.True(controller.GetEnterpriseCanEditSelect(held.Id));
                Assert.False(controller.GetEnterpriseCanEditSelect(other.Id));
            }
            finally { AppRuntime.Principal = old; }
        }

        private static WorkOrder SaveWorkOrder(decimal planQty)
        {
            PartTables.Migrate(typeof(WorkOrder), typeof(WOSecurity), typeof(Barcode), typeof(CYVIVO.MES.ProductionSchedulings.SchedulingBase));
            var workOrder = new WorkOrder { No = "W" + Tag(), OrderQty = planQty, PlanQty = planQty };
            var old = AppRuntime.Principal;
            // The work order is saved under this principal, and the earlier principal is restored
            // in finally.
            AppRuntime.Principal = new DataPortalPrincipal(11, 22, "tester");
            try { RF.Save(workOrder); }
            finally { AppRuntime.Principal = old; }
            return workOrder;
        }

        [Fact]
        public void A_host_code_gives_its_latest_record_or_on_request_a_new_one_for_its_barcode()
        {
            var workOrder = SaveWorkOrder(5);
            var collected = "H" + Tag();
            RF.Save(new WOSecurity { HostCodeStr = collected, WorkOrderId = workOrder.Id });
            var latest = new WOSecurity { HostCodeStr = collected, WorkOrderId = workOrder.Id };
            // Two records share a host code, and the one saved later is the one expected back.
            RF.Save(latest);
            var onlyBarcode = "H" + Tag();
            RF.Save(new Barcode { Sn = onlyBarcode, WorkOrderId = workOrder.Id });

            var controller = AppRuntime.Service.Resolve<WOSecurityController>();
            Assert.Equal(latest.Id, controller.GetByHostCodeStr(collected, false).Id);
            // A host code that exists only as a barcode gives null unless creation is requested.
            // With true it gives a new, unsaved record tied to the barcode's work order. A code
            // with neither a record nor a barcode still gives null.
            Assert.Null(controller.GetByHostCodeStr(onlyBarcode, false));
            var created = controller.GetByHostCodeStr(onlyBarcode, true);
            Assert.Equal(workOrder.Id, created.WorkOrderId);
            Assert.Equal(PersistenceStatus.New, created.PersistenceStatus);
            Assert.Null(controller.GetByHostCodeStr("H" + Tag(), true));
        }

        [Fact]
        public void A_report_is_refused_for_a_host_code_of_another_work_order_or_beyond_the_plan()
        {
            var workOrder = SaveWorkOrder(2);
            var other = SaveWorkOrder(2);
            var own = "H" + Tag();
            var foreign = "H" + Tag();
            RF.Save(new Barcode { Sn = own, WorkOrderId = workOrder.Id });
            RF.Save(new Barcode { Sn = foreign, WorkOrderId = other.Id });
            // One successful report is already stored for the work order, whose plan quantity is
            // 2.
            RF.Save(new WOSecurity { HostCodeStr = "H" + Tag(), WorkOrderId = workOrder.Id, ReportResult = ReportResult.Successful });

            var controller = AppRuntime.Service.Resolve<WOSecurityController>();
            // The refused calls each differ from this one in a single point. The first uses a
            // barcode of the other work order; the second raises the sixth argument from 1 to 2
            // against the plan of 2 with one successful report stored.
            controller.ValidaReport(own, workOrder.No, 5, 1, 1, 1, 0, null);
            Assert.Throws<ValidationException>(() => controller.ValidaReport(foreign, workOrder.No, 5, 1, 1, 1, 0, null));
            Assert.Throws<ValidationException>(() => controller.ValidaReport(own, workOrder.No, 5, 1, 1, 2, 0, null));
        }
    }
}
