/*
 * Checks five advanced-plan behaviours: how quarter sections are cut, how a production task detail
 * is copied, a list round-trip through GZip text, conversion of an intention order into a
 * production order, and saving an assignment rule set. The constructor prepares the tables before
 * each test. Tests that store data share the per-instance key, so codes from different tests and
 * runs do not collide. Each data test reads its result back the way a caller would, by code or
 * through a controller, instead of trusting the objects it built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.AdvancePlan.AssignProjects;
using CYVIVO.APS.AdvancePlan.IntentionOrders;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Expressions;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Domain;
using CYVIVO.Items;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 062/064 的高级计划：季度时段的开始时刻晚于结束时刻时仍给出该季度；复制混合物料的任务明细时计划量不被再除一次；
    /// 带数字、文本列表的对象经压缩文本往返不变；意向单转生产订单保留承诺交期；保存分配方案保留执行选项
    /// </summary>
    [Collection("DataTests")]
    public class ApsAdvancePlanTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets a fresh key.
        /// </summary>
        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);

        public ApsAdvancePlanTests()
        {
            // Runs before every test, so every table a test touches exists before the first save.
            PartTables.Migrate(typeof(IntentionOrder), typeof(IntentionOrderItem), typeof(ProductOrder), typeof(Item), typeof(Unit),
                typeof(AssignProject), typeof(AssignProjectItem), typeof(AssignRule), typeof(SequenceRule), typeof(SelectRule),
                typeof(CYVIVO.APS.Items.ItemPlanEx), typeof(ItemPropertyValue),
                // 保存物料时其他部件的提交处理写入的表
                typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty), typeof(CYVIVO.WMS.Common.ItemStorage), typeof(CYVIVO.WMS.Common.ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram));
        }

        /// <summary>
        /// A plain shape with one string and two lists, used only to test the compressed text round
        /// trip.
        /// </summary>
        public class PlanNote
        {
            public string Code { get; set; }
            public List<int> Days { get; set; }
            public List<string> Tags { get; set; }
        }

        [Fact]
        public void Quarter_sections_from_a_later_time_of_day_than_the_end_still_hold_the_quarter()
        {
            // The start is at 10:00 and the end at 08:00 on a later day in the same quarter, so a
            // comparison on time of day alone would see the range as empty.
            var sections = DateCycle.CreateSections(new DateTime(2024, 5, 17, 10, 0, 0), new DateTime(2024, 6, 1, 8, 0, 0), DateCycleType.Quarter);

            // Only the dates of the sections are compared, and a single section is expected,
            // starting on the first day of that quarter.
            Assert.Equal(new[] { new DateTime(2024, 4, 1) }, sections.Select(s => s.From.Date));
        }

        [Fact]
        public void Copying_a_mixed_item_detail_keeps_its_plan_amount()
        {
            // CombinedItemId marks the detail as a mixed item, with a unit quantity of 10 and a
            // plan amount of 25.
            var source = new ProductionTaskDetail { CombinedItemId = 7, UnitQTY = 10, PlanAmount = 25 };
            var copy = new ProductionTaskDetail();

            copy.Copy(source);

            // Both values are checked in one tuple: the standard amount keeps the source's 25 and
            // the plan amount must come out as 3.
            Assert.Equal((25d, 3d), (copy.StdPlanAmount, copy.PlanAmount));
        }

        [Fact]
        public void Lists_of_numbers_and_texts_round_trip_through_the_zip_text()
        {
            var notes = new List<PlanNote> { new PlanNote { Code = "N" + _key, Days = new List<int> { 3, 5 }, Tags = new List<string> { "急单", "外协" } } };

            // The list goes out as compressed text and comes back; Single requires that exactly
            // one note returns.
            var back = ZipHelper.DeConvert<PlanNote>(notes.GZipCompressString()).Single();

            Assert.Equal("N" + _key, back.Code);
            Assert.Equal(new[] { 3, 5 }, back.Days);
            // Non-ASCII tags check that the text survives the trip without losing characters.
            Assert.Equal(new[] { "急单", "外协" }, back.Tags);
        }

        [Fact]
        public void Converting_an_intention_order_keeps_its_promised_delivery()
        {
            var unit = new Unit { Code = _key, Name = "个", Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = "I" + _key, Name = "草坪" + _key, UnitId = unit.Id, Type = ItemType.Product };
            RF.Save(item);
            var intention = new IntentionOrder { Code = "IO" + _key, Qty = 10, ItemId = item.Id, RequireDelivery = DateTime.Today.AddDays(7), PromiseDelivery = DateTime.Today.AddDays(10) };

            // The intention order is handed over without being saved first; the conversion alone
            // must produce the production order.
            AppRuntime.Service.Resolve<IntentionOrderController>().ToProductOrders(new List<IntentionOrder> { intention });

            // The production order is looked up by the intention order's code, so the conversion
            // must reuse that code; ToList runs the query before Single checks that exactly one
            // order matched.
            var order = RF.Query<ProductOrder>().Where(p => p.Code == "IO" + _key).ToList().Single();
            // The required date is 7 days out and the promised date 10 days out, so swapping or
            // dropping either one fails the tuple.
            Assert.Equal((DateTime.Today.AddDays(7), DateTime.Today.AddDays(10)), (order.RequireDelivery, order.PromiseDelivery));
        }

        [Fact]
        public void Saving_a_rule_set_keeps_the_execution_options_of_its_items()
        {
            var model = new AssignProjectModel { Code = "AP" + _key, Name = "AP" + _key };
            var itemModel = new AssignProjectItemModel { AssignDirection = AssignDirection.FORWARD };
            itemModel.AssignRuleList.Add(new AssignRuleModel { AssignMethod = AssignMethod.PRODUCTEQUILIBRIUM });
            // All four execution options are set, so the read-back tuple shows whether each of
            // them survived the save.
            itemModel.ExecutionOptionModel.IsContinueAssign = true;
            itemModel.ExecutionOptionModel.EarliestMode = AssignMode.ForceAssign;
            itemModel.ExecutionOptionModel.AssignEndMode = AssignMode.END;
            itemModel.ExecutionOptionModel.IsMouldConstraint = true;
            model.AssignProjectItemList.Add(itemModel);
            var controller = AppRuntime.Service.Resolve<AssignProjectController>();

            // The model is saved as type AP and then read back by its code through the same
            // controller.
            controller.TransformToSave(new List<AssignProjectModel> { model }, AssignProjectType.AP);

            // Single requires that the rule set was saved with exactly one item.
            var options = controller.GetAssignProjectViewModelByCode("AP" + _key).AssignProjectItemList.Single().ExecutionOptionModel;
            Assert.Equal((true, AssignMode.ForceAssign, AssignMode.END, true), (options.IsContinueAssign, options.EarliestMode, options.AssignEndMode, options.IsMouldConstraint));
        }
    }
}
