/*
 * Drives incoming, outgoing and patrol inspection bills through their API controllers. It checks
 * the status each save and submit writes back, and how the standards import maps inspection-type
 * labels. Each bill test builds a unique item through NewItem and saves a waiting bill. It then
 * takes the client's view of that bill from the controller's list or report method and hands that
 * same object back to save or submit. The values submitted are therefore the ones the API
 * produced. The constructor also migrates tables that other parts write to when an item is saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.IQC.IqcBills;
using CYVIVO.IQC.IqcBills.ApiModel;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.OQC.ShippingInspBills;
using CYVIVO.PQC.PatrolInspBills;
using CYVIVO.QMS.SamplingPlans;
using CYVIVO.QMS.Standards;
using CheckTag = CYVIVO.Defects.InspectionItems.CheckTag;
using InspectionType = CYVIVO.Core.Inspections.InspectionType;
using CYVIVO.QMS.ApiModel;
using CYVIVO.QMS.Common;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 检验单经各自 API 保存、提交：客户端拿到的单据类型与状态，正是提交时单据认的那一个值
    /// </summary>
    [Collection("DataTests")]
    public class QmsEnumValueTests
    {
        public QmsEnumValueTests()
        {
            PartTables.Migrate(typeof(IqcBill), typeof(IqcBillDetail), typeof(IqcValue), typeof(IqcBillBarcode), typeof(ItemCategoryRelation),
                typeof(CYVIVO.Common.Configs.ConfigDetail), typeof(CYVIVO.QMS.ItemInspCharacteristicses.ItemInspCharacteristics),
                typeof(CYVIVO.QMS.StdInspectionTimeSettings.StandardInspectionTime), typeof(CYVIVO.QMS.StageRecords.CurrentStageRecord), typeof(CYVIVO.IQC.Reports.PrepareDataForIqcBillReport), typeof(IqcBillKeyInspItem),
                typeof(ShippingInspBill), typeof(ShippingInspBillDetail), typeof(ShippingInspVal), typeof(CYVIVO.QMS.WorkOrders.WorkOrder), typeof(CYVIVO.OQC.Reports.PrepareDataForShipBillReport),
                typeof(PatrolInspBill), typeof(PatrolInspBillDetail), typeof(PatrolInspVal), typeof(ProcessInPatrolInspBill), typeof(DefectsInPatrolBillDtls), typeof(CYVIVO.MES.WorkOrders.WorkOrder), typeof(CYVIVO.MES.WorkOrders.WorkOrderRoutingProcess),
                typeof(ItemInspectionStandard), typeof(ItemInspectionStandardDetail), typeof(SamplingStep), typeof(ItemCategory), typeof(CategoryInspectionStandard), typeof(CategoryInspectionDetail), typeof(ModelInspectionStandard), typeof(CYVIVO.Tech.Processs.Process),
                // 保存物料时其他部件的提交处理写入的表
                typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty), typeof(CYVIVO.WMS.Common.ItemStorage), typeof(CYVIVO.WMS.Common.ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram));
        }

        /// <summary>
        /// The unit and item share the code passed in, which is unique per test. The unit is saved
        /// first so its Id can be set as the item's UnitId.
        /// </summary>
        static Item NewItem(string no)
        {
            var unit = new Unit { Code = no, Name = "个", Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = no, Name = "物料" + no, UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            return item;
        }

        [Fact]
        public void An_iqc_bill_saved_as_received_starts_its_inspection_and_then_passes_its_api_submit()
        {
            var no = "IQ-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var item = NewItem(no);
            // Links the item to category 1 with the POQuality relation type.
            RF.Save(new ItemCategoryRelation { ItemId = item.Id, ItemCategoryId = 1, Type = CategoryType.POQuality });
            // 收货生成的来料检验单：待检
            var bill = new IqcBill { No = no, ItemId = item.Id, Qty = 10, WarehouseId = 1, InspectionStatus = InspectionStatus.WaitInspection };
            RF.Save(bill);
            // One disabled detail row, so the bill has a detail without an active check item.
            RF.Save(new IqcBillDetail { IqcBillId = bill.Id, InspectItemName = "外观", IsEnable = false });
            var ctl = AppRuntime.Service.Resolve<IqcBillController>();
            // Re-queries the list by bill number on each call. Single asserts that exactly one
            // bill matches, so the bill must stay listed after it becomes Inspecting.
            IqcInspBillInfo Pending() => ctl.GetIqcBillInfos(new InspBillQueryInfo { Keyword = no }).InspBillList.Single();

            // Saving the unchanged info moves the bill from WaitInspection to Inspecting and
            // stamps InspectDateBegin.
            ctl.SaveIqcBill(Pending());
            var saved = RF.GetById<IqcBill>(bill.Id);
            Assert.Equal(InspectionStatus.Inspecting, saved.InspectionStatus);
            Assert.NotNull(saved.InspectDateBegin);

            // 检验中的单据仍在待检列表里，按它提交
            var info = Pending();
            info.InspectionResult = InspectionResult.Pass;
            ctl.SumbitIqcBill(info);
            saved = RF.GetById<IqcBill>(bill.Id);
            Assert.Equal(InspectionStatus.Inspectioned, saved.InspectionStatus);
            // With a Pass result, PassQty equals the whole bill quantity of 10.
            Assert.Equal(10m, saved.PassQty);
        }
    
        [Fact]
        public void An_outgoing_bill_taken_from_its_api_list_is_saved_and_submitted_through_its_api()
        {
            var no = "SI-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var item = NewItem(no);
            // Links the item to category 1 with the Quality relation type.
            RF.Save(new ItemCategoryRelation { ItemId = item.Id, ItemCategoryId = 1, Type = CategoryType.Quality });
            // 生产中的工单完工入库前的成品检验单：待检
            var wo = new CYVIVO.QMS.WorkOrders.WorkOrder { No = no, ProductId = item.Id, State = CYVIVO.Core.WorkOrders.WorkOrderState.Producting, PlanQty = 10 };
            RF.Save(wo);
            // Every required reference is filled with fixed Ids, and the status is WaitInspection.
            var bill = new ShippingInspBill { No = no, ItemId = item.Id, Qty = 10, WorkOrderId = wo.Id, EnterpriseId = 1, FactoryId = 1, ResourceId = 1, ProductDate = DateTime.Today, InspectionModeId = 1, InspectionStatus = InspectionStatus.WaitInspection };
            RF.Save(bill);
            RF.Save(new ShippingInspBillDetail { ShippingInspBillId = bill.Id, InspectItemName = "外观", IsEnable = false });
            var ctl = AppRuntime.Service.Resolve<ShippingInspBillController>();
            // The list is filtered by the unique item Id rather than by number; new() builds the
            // Id list.
            InspBillInfo Pending() => ctl.GetShippingInspBillInfos(new InspBillQueryInfo { ItemIds = new() { item.Id } }).InspBillList.Single();

            ctl.SaveShippingInspBill(Pending());
            // As with the incoming bill, a plain save moves the status to Inspecting.
            Assert.Equal(InspectionStatus.Inspecting, RF.GetById<ShippingInspBill>(bill.Id).InspectionStatus);

            var info = Pending();
            info.InspectionResult = InspectionResult.Pass;
            ctl.SumbitShippingInspBill(info);
            // Submitting with a Pass result ends in Inspectioned.
            Assert.Equal(InspectionStatus.Inspectioned, RF.GetById<ShippingInspBill>(bill.Id).InspectionStatus);
        }
    
        [Fact]
        public void A_patrol_bill_with_a_visual_and_a_measured_item_is_written_and_submitted_through_its_api()
        {
            var no = "PV-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var item = NewItem(no);
            // Links the item to a new category with the QualityGroup relation type.
            var category = new ItemCategory { Code = no, Name = "草坪" };
            RF.Save(category);
            RF.Save(new ItemCategoryRelation { ItemId = item.Id, ItemCategoryId = category.Id, Type = CategoryType.QualityGroup });
            // Fixed sampling step with a sample quantity of 1.
            var step = new SamplingStep { Code = no, Description = "固定抽样" + no, SamplingMethod = SamplingMethod.Fixed, SampleQty = 1 };
            RF.Save(step);
            // An enabled patrol standard for the item, effective from yesterday so it is active
            // today.
            var standard = new ItemInspectionStandard { Name = no, Version = "1.0", ItemId = item.Id, InspectionType = InspectionType.Patrol, State = State.Enable, EffectiveStartTime = DateTime.Today.AddDays(-1) };
            var process = new CYVIVO.Tech.Processs.Process { Code = no, Name = "簇绒" + no };
            RF.Save(process);
            // Two standard details that differ only in name and check tag. Both use the same
            // process, inspection mode and sampling step.
            foreach (var (name, tag) in new[] { ("外观", CheckTag.Qualitative), ("长度", CheckTag.Quantitative) })
                standard.ItemDetailList.Add(new ItemInspectionStandardDetail { Name = name, CheckTag = tag, IsSuitable = true, ProcessId = process.Id, InspectionModeId = 1,
                    SamplingStepId = step.Id, EffectiveStartTime = DateTime.Today.AddDays(-1) });
            RF.Save(standard);
            // The bill stores the process Id as a string in Process, tying it to the standard
            // details above.
            var bill = new PatrolInspBill { No = no, ItemId = item.Id, InspectionStatus = InspectionStatus.WaitInspection, Qty = 10, WorkOrderNo = "1", Process = process.Id.ToString(),
                FactoryId = 1, WorkShopId = 1, LineId = 1, WorkGroupId = 1, InspectionModeId = 1, SilkModel = no };
            RF.Save(bill);
            var ctl = AppRuntime.Service.Resolve<PatrolInspBillController>();

            // 填写报告：按标准建出检验项目，只有测量项目有样本值行
            var info = ctl.PatrolInspWritingReport(new InspBillInfo { Id = bill.Id });
            var visual = info.DetailList.Single(d => d.InspectItemName == "外观");
            var measured = info.DetailList.Single(d => d.InspectItemName == "长度");
            // ValueList may be null for the visual item, so an empty list stands in before
            // Assert.Empty.
            Assert.Empty(visual.ValueList ?? new());
            // The test expects exactly one value row for the measured item; its sampling step
            // fixes one sample.
            Assert.Single(measured.ValueList);

            // 客户端填测量值与各项结果后提交：测量值经 API 写入，外观项目不要求样本值
            measured.ValueList[0].CheckValue = 5;
            // Every detail is marked Pass with zero defects before the bill result is set.
            info.DetailList.ForEach(d => { d.InspectionResult = InspectionResult.Pass; d.DefectQty = 0; });
            info.InspectionResult = InspectionResult.Pass;
            // Submit writes the measured value entered by the client; no value row is given for
            // the visual item.
            ctl.SumbitPatrolInspBill(info);

            var saved = RF.GetById<PatrolInspBill>(bill.Id);
            Assert.Equal(InspectionStatus.Inspectioned, saved.InspectionStatus);
            // The stored values are read through a freshly resolved controller. The single row
            // must hold the 5 entered above.
            var values = AppRuntime.Service.Resolve<PatrolInspBillController>().GetPatrolInspValueList(bill.Id);
            Assert.Equal(5m, values.Single().CheckValue);
        }
    
        [Fact]
        public void The_standards_import_reads_each_qms_inspection_type_by_its_own_label()
        {
            // Passed by ref as null; the validator fills it with the label-to-type map.
            Dictionary<string, Enum> range = null;

            // The discarded out value is not checked; only success and the filled range matter.
            Assert.True(CYVIVO.QMS.ImportInspection.BussinessDataValid.ValidInspectionType(ref range, "IQC", "出货检验", out _));

            // Two labels must map to two different types, ShipmentInspect and OQC, rather than
            // sharing one value.
            Assert.Equal(InspectionType.ShipmentInspect, range["出货检验"]);
            Assert.Equal(InspectionType.OQC, range["成品检验"]);
        }
    }
}
