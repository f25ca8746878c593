/*
 * Exercises several FMEA services. It checks which elements BeforeSubmit takes along for a focus
 * element and stage, the element query with an open-ended update-time range, and removing only the
 * children of a focus node. It also checks paging of products that have plans of two FMEA types,
 * and resyncing risk rows after a failure moves to another parent. NewPlan builds the unit,
 * product, standard and range plan that the database tests attach their elements to.
 */
using System;
using System.Linq;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.Core;
using CYVIVO.FMEA.DesignFmea;
using CYVIVO.FMEA.FmeaElementCore;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.FMEA.RiskAnalysis;
using CYVIVO.FMEA.Standards;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// FMEA：提交时带上的更新元素、按修改时间查聚焦元素、只删子节点、失效改挂上级后的风险同步
    /// </summary>
    [Collection("DataTests")]
    public class FmeaTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own suffix for codes
        /// and names.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public FmeaTests()
        {
            // Saving an item also writes the extra tables listed, so they must exist before
            // NewPlan runs.
            PartTables.Migrate(typeof(DesignFmeaElement), typeof(FmeaElement), typeof(FmeaRangePlan), typeof(Unit),
                // 保存物料时其他部件的提交处理写入的表
                typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty), typeof(CYVIVO.WMS.Common.ItemStorage), typeof(CYVIVO.WMS.Common.ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram));
            // In addition, every mapped type in the CYVIVO.FMEA namespaces is migrated.
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes().Where(t => t.Namespace != null && t.Namespace.StartsWith("CYVIVO.FMEA")));
        }

        /// <summary>
        /// Each save needs the id of the one before: the item needs the unit, and the plan needs
        /// both the item and the DFMEA standard.
        /// </summary>
        private FmeaRangePlan NewPlan()
        {
            var unit = new Unit { Code = "U" + _tag, Name = "个" + _tag, Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = "P" + _tag, Name = "产品" + _tag, UnitId = unit.Id, Type = ItemType.Product };
            RF.Save(item);
            var standard = new FmeaStandard { Name = "设计标准" + _tag, FmeaType = FmeaType.DFMEA };
            RF.Save(standard);
            var plan = new FmeaRangePlan { ItemId = item.Id, FmeaStandardId = standard.Id, FmeaType = FmeaType.DFMEA };
            RF.Save(plan);
            return plan;
        }

        [Fact]
        public void Submitting_an_analysis_takes_along_only_the_relations_updated_by_its_own_focus_element()
        {
            var main = new DesignFmeaElement { Name = "系统" + _tag };
            // Ids are generated in memory and nothing in this test is saved. main's id must exist
            // before linked can point to it.
            main.GenerateId();
            var linked = new DesignFmeaElement { Name = "子系统" + _tag, ElementUpdateStatus = ElementUpdateStatus.Updating, UpdateByFocusElementId = main.Id, UpdateStage = FMEAStage.FunctionAnalysis };
            linked.GenerateId();
            // 另一聚焦元素在下一阶段更新过的元素
            var other = new DesignFmeaElement { Name = "零件" + _tag, ElementUpdateStatus = ElementUpdateStatus.None, UpdateByFocusElementId = linked.Id, UpdateStage = FMEAStage.EffectivenessAnalysis };
            other.GenerateId();

            // main is the focus element and the stage is FunctionAnalysis. linked is Updating and
            // was updated by main in that stage. other was updated by linked in
            // EffectivenessAnalysis and has status None. So only linked is expected back.
            var result = AppRuntime.Service.Resolve<FmeaCoreElementService>().BeforeSubmit(new EntityList<DesignFmeaElement> { main, linked, other }, main, FMEAStage.FunctionAnalysis);

            Assert.Equal(new[] { linked.Id }, result.Select(e => e.Id));
        }

        [Fact]
        public void Focus_elements_updated_since_a_date_are_found_when_no_end_date_is_given()
        {
            var plan = NewPlan();
            var element = new FmeaElement { Code = "FE" + _tag, Name = "聚焦" + _tag, FmeaRangePlanId = plan.Id };
            element.StageList.Add(new FmeaElementStagePlan { Stage = FMEAStage.FunctionAnalysis, FmeaStageStatus = FmeaStageStatus.ToDo });
            RF.Save(element);

            // The end date is null, so the range runs from yesterday with no upper bound. The
            // element saved today must still be found by code and stage.
            var criteria = new FmeaElementCriteria { Code = "FE" + _tag, Stage = FMEAStage.FunctionAnalysis, UpdateTime = new DateRange(DateTime.Today.AddDays(-1), null) };
            var found = AppRuntime.Service.Resolve<FmeaElementDao>().GetFmeaElementList(criteria, null, null);

            Assert.Equal(new[] { element.Id }, found.Select(e => e.Id));
        }

        [Fact]
        public void Removing_only_the_children_of_a_focus_node_keeps_its_focus_element_and_clears_the_whole_branch()
        {
            var plan = NewPlan();
            var focus = new FmeaElement { Code = "FE" + _tag, Name = "系统" + _tag, FmeaRangePlanId = plan.Id };
            RF.Save(focus);
            var system = new DesignFmeaElement { Name = "系统" + _tag, FmeaRangePlanId = plan.Id, FmeaElementId = focus.Id, IsFocus = true };
            RF.Save(system);
            // 子系统不是聚焦元素，其下还有零件
            var subsystem = new DesignFmeaElement { Name = "子系统" + _tag, FmeaRangePlanId = plan.Id, TreePId = system.Id };
            RF.Save(subsystem);
            RF.Save(new DesignFmeaElement { Name = "零件" + _tag, FmeaRangePlanId = plan.Id, TreePId = subsystem.Id });
            // The node passed to the removal is read back from the plan's element list by the
            // system's id.
            var node = AppRuntime.Service.Resolve<DesignFmeaService>().GetListByPlanId(plan.Id).Single(e => e.Id == system.Id);

            // The true flag asks for children only. The subsystem and its part must go, while the
            // system row and the focus element stay.
            AppRuntime.Service.Resolve<FmeaStructDesignService>().RemoveStructNode(node, true);

            // Only the system row is left in the plan, which shows that the grandchild part was
            // removed too, not just the direct child.
            Assert.Equal(new[] { system.Id }, RF.Query<DesignFmeaElement>().Where(p => p.FmeaRangePlanId == plan.Id).ToList().Select(e => e.Id));
            Assert.NotNull(RF.Query<FmeaElement>().Where(p => p.Id == focus.Id).FirstOrDefault());
        }

        [Fact]
        public void A_product_with_plans_of_two_fmea_types_takes_one_place_on_a_page()
        {
            var plan = NewPlan();
            var process = new FmeaStandard { Name = "过程标准" + _tag, FmeaType = FmeaType.PFMEA };
            RF.Save(process);
            // second is a PFMEA plan for the same product, and third is a DFMEA plan for a
            // different product. That gives three plans across two products.
            var second = new FmeaRangePlan { ItemId = plan.ItemId, FmeaStandardId = process.Id, FmeaType = FmeaType.PFMEA };
            RF.Save(second);
            var other = new Item { Code = "Q" + _tag, Name = "产品" + _tag, UnitId = plan.Item.UnitId, Type = ItemType.Product };
            RF.Save(other);
            var third = new FmeaRangePlan { ItemId = other.Id, FmeaStandardId = plan.FmeaStandardId, FmeaType = FmeaType.DFMEA };
            RF.Save(third);
            // One experience record is saved per plan, so the experience query also sees the first
            // product under two plans.
            foreach (var p in new[] { plan, second, third })
                RF.Save(new CYVIVO.FMEA.Experiences.FmeaExperience { FmeaRangePlanId = p.Id, ItemId = p.ItemId, FmeaType = p.FmeaType.Value });
            var service = AppRuntime.Service.Resolve<FmeaRangePlanService>();

            // 一页两行：两个产品都在第一页
            var products = new[] { plan.ItemId, other.Id };
            // The page holds two rows. Both products must appear, so the product with two plans
            // may take only one row. The ids are sorted so the check ignores row order.
            Assert.Equal(products, service.GetPlanProducts(new PagingInfo(1, 2), _tag).Cast<Item>().Select(i => i.Id).OrderBy(id => id));
            Assert.Equal(products, service.GetFmeaExperienceProducts(null, new PagingInfo(1, 2), _tag).Cast<Item>().Select(i => i.Id).OrderBy(id => id));
        }

        [Fact]
        public void A_failure_moved_to_another_parent_failure_keeps_one_risk_action_under_the_new_parent()
        {
            var system = new DesignFmeaElement { Name = "系统" + _tag };
            RF.Save(system);
            var part = new DesignFmeaElement { Name = "零件" + _tag, TreePId = system.Id };
            RF.Save(part);
            var noise = new DesignFmeaFailure { Description = "异响" + _tag, DesignFmeaElementId = system.Id };
            RF.Save(noise);
            var leak = new DesignFmeaFailure { Description = "泄漏" + _tag, DesignFmeaElementId = system.Id };
            RF.Save(leak);
            var crack = new DesignFmeaFailure { Description = "裂纹" + _tag, DesignFmeaElementId = part.Id, ParentFailureId = noise.Id };
            RF.Save(crack);
            var service = AppRuntime.Service.Resolve<DesignFmeaRiskAnalysisService>();
            // The first sync builds the severity and action rows while crack's parent is still
            // noise.
            service.SycnFailureToFmeaSeverity(system.Id);

            // Moving crack under leak and syncing again must leave crack with exactly one risk
            // action.
            crack.ParentFailureId = leak.Id;
            RF.Save(crack);
            service.SycnFailureToFmeaSeverity(system.Id);

            // Single also requires that leak has exactly one severity row. The action's SeverityId
            // must be that row's id.
            var leakSeverity = RF.Query<DesignFmeaRiskSeverity>().Where(p => p.FailureId == leak.Id).ToList().Single();
            Assert.Equal(new[] { leakSeverity.Id }, RF.Query<DesignFmeaRiskAction>().Where(p => p.FailureId == crack.Id).ToList().Select(a => a.SeverityId));
        }
    }
}
