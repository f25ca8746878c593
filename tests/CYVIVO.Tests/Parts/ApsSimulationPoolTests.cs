/*
 * Checks the scheduling simulation in three cases: the BOM pool after an earlier simulation was
 * cleared, SAM lookup where two rules differ only by extended property, and the executing-plan
 * KPI. A static Lazy migrates all mapped tables once, and the constructor sets a fixed login user
 * and inventory organisation; Dispose restores the values captured before them. NewLineAndStep
 * must run first in each test, because it fills the fields that SavePlans and the tests read.
 * SavePlans stores plans through the plan-manage controller and returns each plan's detail by plan
 * number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.KpiParamSettings.Models;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProcessTechs;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.APS.Simulations;
using CYVIVO.APS.Simulations.KpiParamSettings;
using CYVIVO.APS.Simulations.PlanManageViewModels;
using CYVIVO.Data.DbMigration;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.WipResources;
using CYVIVO.Security;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 067 的排程模拟：前一个模拟清掉共用的任务 BOM 池后，再载入的（计划导入用的）模拟仍取得计划明细的 BOM；
    /// 同一设备上按扩展属性区分的几条工艺定额规则，各按自己的属性取得 SAM；昨天开工、仍在进行的计划计入进行数指标
    /// </summary>
    [Collection("DataTests")]
    public class ApsSimulationPoolTests : IDisposable
    {
        /// <summary>
        /// Lazy runs the full migration at most once per process; each test instance forces it in
        /// its constructor.
        /// </summary>
        private static readonly Lazy<bool> _tables = new Lazy<bool>(() =>
        {
            PartTables.Migrate();
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes());
            return true;
        });

        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the principal and
        /// organisation as they were before the constructor replaces them.
        /// </summary>
        private readonly (System.Security.Principal.IPrincipal, int?) _previous = (AppRuntime.Principal, AppRuntime.InvOrg);
        private readonly DateTime _start = DateTime.Today.AddDays(3).AddHours(8);

        public ApsSimulationPoolTests()
        {
            _ = _tables.Value;
            AppRuntime.Principal = new DataPortalPrincipal(new LoginUser { Id = 2, EmployeeId = 1, Code = "001", Name = "张三" });
            // Organisation 1 is set alongside the user so that code reading either one sees a
            // consistent context.
            AppRuntime.InvOrg = 1;
        }

        public void Dispose() => (AppRuntime.Principal, AppRuntime.InvOrg) = _previous;

        /// <summary>
        /// These stay null until NewLineAndStep runs; tests and SavePlans depend on calling it
        /// first.
        /// </summary>
        private Enterprise _shop;
        private WipResource _line;
        private Item _item;
        private ProcessTechOrder _step;

        private void NewLineAndStep()
        {
            var unit = new Unit { Code = _key, Name = "个" };
            RF.Save(unit);
            _item = new Item { Code = _key, Name = "草坪" + _key, UnitId = unit.Id, Type = ItemType.Product };
            RF.Save(_item);
            var type = new ProcessTechType { Code = _key, Name = "簇绒" + _key };
            RF.Save(type);
            var tech = new ProcessTech { Code = _key, Name = "簇绒" + _key, ProcessTechTypeId = type.Id };
            RF.Save(tech);
            var order = new ProductOrder { Code = _key, Qty = 30, Priority = 1, ItemId = _item.Id, RequireDelivery = DateTime.Today.AddDays(7), PromiseDelivery = DateTime.Today.AddDays(7) };
            RF.Save(order);
            // The step's item is the product itself, and the SAM rules and BOM rows below refer to
            // that same item.
            _step = new ProcessTechOrder { Code = "PT" + _key, Qty = 30, ProductOrderId = order.Id, ProcessTechId = tech.Id, ProcessTechItemId = _item.Id, OrderState = ProcessTechOrderState.UNARRANGE };
            RF.Save(_step);
            _shop = new Enterprise { Code = "WS" + _key, Name = "WS" + _key };
            RF.Save(_shop);
            // The line has the process type of the step's process, so it can be matched to the
            // step.
            _line = new WipResource { Code = "R" + _key, Name = "一号线" + _key, Qty = 1, ResourceState = ResourceState.Enabled, ProcessTechTypeId = type.Id, WorkShopId = _shop.Id };
            RF.Save(_line);
        }

        /// <summary>计划员保存的计划（各 10 件），按计划单号取回其计划明细</summary>
        private Dictionary<string, PlanTaskDetail> SavePlans(params (string PlanNo, DateTime Start, DateTime End)[] plans)
        {
            // Each plan asks for 10 of the 30 still to arrange on the one line.
            var models = new EntityList<PlanManageViewModel>();
            foreach (var (planNo, start, end) in plans)
            {
                models.Add(new PlanManageViewModel { PlanNo = planNo, ProductOrderId = _step.ProductOrderId, ProductOrderQty = 30, ProcessTechOrderId = _step.Id, ProcessTechOrderQty = 30,
                    ResourceId = _line.Id, StartTime = start, EndTime = end, UnArrageQty = 30, PlanAmount = 10 });
            }
            AppRuntime.Service.Resolve<PlanManageViewModelController>().SaveTasks(models);
            var details = RF.Query<PlanTaskDetail>().Where(d => d.ProcessTechTaskId == _step.Id).ToList();
            var tasks = RF.Query<PlanTask>().Where(t => t.ResourceId == _line.Id).ToList();
            // Single needs each saved task to hold exactly one detail of the step, and
            // ToDictionary throws if two tasks share a plan number.
            return tasks.ToDictionary(t => t.PlanNo, t => details.Single(d => d.PlanTaskId == t.Id));
        }

        [Fact]
        public void A_plan_import_simulation_loaded_after_an_earlier_one_was_cleared_gets_the_bom_of_the_plan_detail()
        {
            NewLineAndStep();
            var detail = SavePlans(("P" + _key, _start, _start.AddHours(4))).Values.Single();
            // One BOM row for the product item on the only plan detail.
            var bom = new PlanTaskDetailBom { PlanTaskDetailId = detail.Id, ProcessTechOrderId = _step.Id, ProcessTechOrderBomId = 1, ItemId = _item.Id, RequireQty = 5, UnitQty = 1 };
            bom.GenerateId();
            RF.Save(bom);
            var shops = new List<double> { _shop.Id };
            // 前一个模拟用完后清掉（或被回收时由析构清掉），任务 BOM 池是共用的同一个
            var earlier = new Simulation();
            // The window spans a day on each side of the plan, so the plan is loaded.
            earlier.LoadSimulationForModifyPlanManage(_start.AddDays(-1), _start.AddDays(1), shops);
            // Clearing the earlier simulation empties the shared pool before the second simulation
            // loads.
            earlier.ClearMemoryData();

            var sim = new Simulation();
            sim.LoadSimulationForModifyPlanManage(_start.AddDays(-1), _start.AddDays(1), shops);
            // The BOM detail is loaded only for the task that belongs to this plan detail.
            sim.TaskBomPool.LoadProductionTaskBomDetail(new List<ProductionTask> { sim.DicAllProdTask[detail.PlanTaskId] });

            Assert.Equal(_item.Id, Assert.Single(sim.TaskBomPool.GetTaskBomDetails(detail.Id)).ItemId);
        }

        [Fact]
        public void A_machine_with_sam_rules_for_two_properties_gets_the_sam_of_the_rule_for_the_asked_property()
        {
            NewLineAndStep();
            // 同一设备、物料、制程上两条规则：“红”与“蓝”（唯一键不含扩展属性，故以工艺参数分类区分）
            foreach (var (prop, sam, category) in new[] { ("1:红", 10m, "A" + _key), ("1:蓝", 20m, "B" + _key) })
            {
                // The two rules differ in extended property, SAM (10 and 20) and category, so each
                // combination is unique.
                RF.Save(new ProcessTechSam { Priority = 1, Sam = sam, ProcessTechId = _step.ProcessTechId, ItemId = _item.Id, WipResourceId = _line.Id, ItemExtProp = prop, TechParamCategory = category });
            }

            var sim = new Simulation();
            sim.SimpleLoadSimulation(_start.AddDays(-1), _start.AddDays(1), new List<double> { _shop.Id }, isSamPool: true);
            // Only the blue property is asked for; the other arguments are passed as they stand.
            var sams = sim.SamPool.GetSAM(_step.Id, _item.Id, "1:蓝", null, _step.ProcessTechId, -1, true);

            // 取“蓝”的任务，得到的是“蓝”那条规则的 20，而不是“红”那条的
            var blue = Assert.Single(sams);
            Assert.Equal((_line.Id, 20d), (blue.FacilityID, blue.SamValue));
        }

        [Fact]
        public void A_plan_in_production_since_yesterday_counts_in_the_executing_plan_kpi()
        {
            NewLineAndStep();
            // A start yesterday at 08:00 with a two-day span puts the plan in progress today.
            var yesterday = DateTime.Today.AddDays(-1).AddHours(8);
            var detail = SavePlans(("P" + _key, yesterday, yesterday.AddDays(2))).Values.Single();
            var task = RF.Query<PlanTask>().Where(t => t.Id == detail.PlanTaskId).ToList().Single();
            // The status is set to Executing after the save and the task is saved again, because
            // SavePlans does not set it.
            task.Status = TaskPlanStatus.Executing;
            RF.Save(task);
            var sim = new Simulation();
            // A window of three days on each side covers the whole plan.
            sim.SimpleLoadSimulation(DateTime.Today.AddDays(-3), DateTime.Today.AddDays(3), new List<double> { _shop.Id });
            // The KPI to calculate is named by the assembly-qualified name of GrantPlanQtyKpi.
            sim.KpiParamSettingInfos = new List<KpiParamSettingInfo> { new KpiParamSettingInfo { Caption = "[计划]进行数", KpiExecuteCode = typeof(GrantPlanQtyKpi).AssemblyQualifiedName } };

            var kpis = new KpiManager().CalculateKpiParam(sim);

            // Exactly one KPI comes back, and its value is the text "1" for the single executing
            // plan.
            Assert.Equal("1", Assert.Single(kpis).Value);
        }
    }
}
