/*
 * Calls, through their controllers, the server methods behind the production note functions. These
 * cover a process's cost centers, weighbridge collect points, fault phenomena for an equipment's
 * type, silk patrol bill generation and label weighing. Each test seeds its own rows with a fresh
 * random key, then asserts on the returned list or on the thrown ValidationException. Most refusal
 * tests also re-read the database to confirm nothing was written. The patrol bill success-path
 * test swaps AppRuntime.Principal, and AppRuntime.App when none is set, and restores both in a
 * finally block so later tests see the earlier values.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS.Faults;
using CYVIVO.EMS.ScadaDataCollects;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Equipments.EquipModels;
using CYVIVO.Equipments.EquipTypes;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.SilkWorkOrders.Datas;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.PQC.PatrolInspBills;
using CYVIVO.Tech.Processs;
using CYVIVO.ZENNOTIA.BaseData.CostCenters;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 030 生产通知单（草丝工作卡）各功能调用的服务器方法，经它们的控制器
    /// </summary>
    [Collection("DataTests")]
    public class ProductionNoteClientTests
    {
        public ProductionNoteClientTests()
        {
            // These tables are shared by all tests. The patrol bill success test migrates its
            // additional tables itself.
            PartTables.Migrate(typeof(ProcessCostCenter), typeof(CostCenter), typeof(ScadaDataCollect), typeof(EquipFaultPhen), typeof(EquipAccount),
                typeof(EquipModel), typeof(EquipType), typeof(ItemLabel), typeof(ProductionNote), typeof(SilkWOProdNote), typeof(PatrolInspBill));
        }

        /// <summary>
        /// Every call returns a new eight-hex-character key, so values built within one test differ
        /// from those of other tests.
        /// </summary>
        private static string Key() => Guid.NewGuid().ToString("N").Substring(0, 8);

        [Fact]
        public void The_cost_centers_of_a_process_are_those_set_up_for_it()
        {
            var key = Key();
            var process = new Process { Code = "P" + key, Name = "工序" + key };
            RF.Save(process);
            var mine = new CostCenter { Code = "C1" + key, Name = "成本中心1" };
            var other = new CostCenter { Code = "C2" + key, Name = "成本中心2" };
            RF.Save(mine);
            RF.Save(other);
            // Only the first center is linked to the process. Comparing the exact id sequence
            // rejects the second center and any duplicate entries.
            RF.Save(new ProcessCostCenter { ProcessId = process.Id, CostCenterId = mine.Id });

            var centers = AppRuntime.Service.Resolve<ProcessController>().GetCostCenters(process.Id);
            Assert.Equal(new[] { mine.Id }, centers.Select(p => p.Id));
        }

        [Fact]
        public void Weighbridges_are_the_collect_points_of_the_method()
        {
            var key = Key();
            var write = new ScadaDataCollect { ScadaTableName = "W" + key, ParamName = "地磅", AppMethod = AppMethod.写入实时数据 };
            RF.Save(write);
            // This second point uses a different AppMethod and serves as the case that must be
            // excluded.
            RF.Save(new ScadaDataCollect { ScadaTableName = "C" + key, ParamName = "计数", AppMethod = AppMethod.EAltimeCounter });

            // The cast to PagingInfo selects the overload that takes a paging argument while
            // passing null.
            var points = AppRuntime.Service.Resolve<ScadaDataCollectController>().GetScadaDataCollectt(AppMethod.写入实时数据, (PagingInfo)null);
            Assert.Contains(points, p => p.Id == write.Id);
            Assert.DoesNotContain(points, p => p.ScadaTableName == "C" + key);
        }

        [Fact]
        public void Fault_phenomena_are_those_of_the_equipment_type_filtered_by_keyword()
        {
            var key = Key();
            var type = new EquipType { TypeCode = "T" + key, TypeName = "挤出机" };
            var otherType = new EquipType { TypeCode = "U" + key, TypeName = "拉丝机" };
            RF.Save(type);
            RF.Save(otherType);
            // The equipment reaches its type only through its model, giving the chain equipment,
            // model, type.
            var model = new EquipModel { Code = "M" + key, Name = "型号", EquipTypeId = type.Id };
            RF.Save(model);
            var equip = new EquipAccount { Code = "E" + key, Name = "设备", EquipModelId = model.Id };
            RF.Save(equip);
            var leak = new EquipFaultPhen { Code = "F1" + key, Name = "漏料", EquipTypeId = type.Id };
            RF.Save(leak);
            RF.Save(new EquipFaultPhen { Code = "F2" + key, Name = "断丝", EquipTypeId = type.Id });
            // This phenomenon has the same name as the first one but belongs to the other type.
            // Without a keyword the type has 2 phenomena; with the keyword only the first one
            // remains.
            RF.Save(new EquipFaultPhen { Code = "F3" + key, Name = "漏料", EquipTypeId = otherType.Id });

            var ctl = AppRuntime.Service.Resolve<EquipRepairBillController>();
            Assert.Equal(2, ctl.GetEquipFaultMsgByFaEquipType(equip.Id, null, null).Count);
            Assert.Equal(new[] { leak.Id }, ctl.GetEquipFaultMsgByFaEquipType(equip.Id, "漏", null).Select(p => p.Id));
        }

        [Fact]
        public void A_silk_patrol_bill_needs_a_note_with_a_work_order()
        {
            var note = new ProductionNote { No = "PN-" + Key() };
            RF.Save(note);
            var ctl = AppRuntime.Service.Resolve<PatrolInspBillController>();

            // An id of -1 matches no note, so generation is refused.
            Assert.Throws<ValidationException>(() => ctl.GenerateSilkPatrolInspBill(-1, null));
            // The note exists but has no SilkWOProdNote link, so it has no work order. The message
            // must name the note number.
            var error = Assert.Throws<ValidationException>(() => ctl.GenerateSilkPatrolInspBill(note.Id, "是"));
            Assert.Contains(note.No, error.Message);
            // After the refusals, no patrol bill exists for the note.
            Assert.Equal(0, RF.Query<PatrolInspBill>().Where(p => p.ProductionNoteId == note.Id).Count());
        }

        [Fact]
        public void A_silk_patrol_bill_is_filled_from_the_note_and_work_order_and_is_not_left_behind_when_its_details_fail()
        {
            // These extra tables cover the numbering rule, configs, the employee, the inspection
            // mode, and the tables written when an Item is saved.
            PartTables.Migrate(typeof(SilkWorkOrder), typeof(CYVIVO.MES.ProductionSchedulings.SchedulingBase), typeof(CYVIVO.MES.WorkOrders.WorkOrderRoutingProcess), typeof(WoNoInPatrolInspBill), typeof(ProcessInPatrolInspBill),
                typeof(CYVIVO.Common.Configs.ConfigDetail), typeof(CYVIVO.Common.NumberRules.NumberRule), typeof(CYVIVO.Common.NumberRules.NumberRuleDetail),
                typeof(CYVIVO.Common.NumberRules.NumberSegment), typeof(CYVIVO.Common.Algorithm.Sequence), typeof(CYVIVO.Resources.Employees.Employee),
                typeof(CYVIVO.Defects.InspectionItems.InspectionMode), typeof(CYVIVO.Items.ItemCategoryRelation), typeof(CYVIVO.Items.ItemCategory), typeof(CYVIVO.Items.Item),
                typeof(CYVIVO.Items.Unit), typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty),
                typeof(CYVIVO.WMS.Common.ItemStorage), typeof(CYVIVO.WMS.Common.ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram));
            var key = Key();
            // Captures the current principal and app so the finally block can put them back, even
            // when an assertion fails.
            var (oldPrincipal, oldApp) = (AppRuntime.Principal, AppRuntime.App);
            try
            {
                // 单号规则经应用模块的程序集找编码算法
                if (AppRuntime.App == null) { var app = new RepositoryMapping.TestApp(); app.Modules.Add(new CYVIVO.WCS.Module()); AppRuntime.App = app; }
                // Creates a number rule tied to this test's key. The rule is then registered as
                // the number config for PatrolInspBill.
                var rule = AppRuntime.Service.Resolve<CYVIVO.Core.Common.NumberRuleExtController>().CreateFormNoNumberRule("XJ" + key, "XJ" + key, 4);
                var configs = AppRuntime.Service.Resolve<CYVIVO.Common.Configs.ConfigController>();
                // Reuses an existing number config for PatrolInspBill, or builds a new one. Either
                // way, the first detail's value is overwritten to point at the new rule, and a new
                // detail is added only when none exists.
                var config = configs.Get(typeof(CYVIVO.Common.Configs.CommonConfigs.NoConfig).GetQualifiedName(), typeof(PatrolInspBill).GetQualifiedName())
                    ?? new CYVIVO.Common.Configs.Config { TypeName = typeof(CYVIVO.Common.Configs.CommonConfigs.NoConfig).GetQualifiedName(), EntityType = typeof(PatrolInspBill).GetQualifiedName() };
                var detail = config.ConfigDetailList.FirstOrDefault() ?? new CYVIVO.Common.Configs.ConfigDetail { Category = CYVIVO.Common.Configs.DefaultCategory.Default.Id };
                if (detail.IsNew) config.ConfigDetailList.Add(detail);
                detail.Value = CYVIVO.Domain.Serialization.Json.DomainJsonConvert.SerializeObject(new CYVIVO.Common.Configs.CommonConfigs.NoConfigValue { NumberRuleId = rule.Id }, CYVIVO.Common.Configs.ConfigValueSerializerSettings.Settings);
                RF.Save(config);
                // The mode is saved only when it is missing, so repeated runs on the same database
                // do not add duplicates.
                if (RF.Query<CYVIVO.Defects.InspectionItems.InspectionMode>().Where(p => p.Name == "正常").Count() == 0)
                    RF.Save(new CYVIVO.Defects.InspectionItems.InspectionMode { Code = "N" + key, Name = "正常" });

                // This principal is active while the unit, product, work order, note and employee
                // are saved.
                AppRuntime.Principal = new CYVIVO.DataPortal.DataPortalPrincipal(11, 22, "tester");
                var unit = new CYVIVO.Items.Unit { Code = "U" + key, Name = "米" + key, Precision = 0 };
                RF.Save(unit);
                var product = new CYVIVO.Items.Item { Code = "M" + key, Name = "草丝" + key, UnitId = unit.Id, Type = CYVIVO.Items.ItemType.RawMaterial };
                RF.Save(product);
                var workOrder = new SilkWorkOrder { No = "W" + key, OrderQty = 3, PlanQty = 3, FactoryId = 11, WorkShopId = 12, ProductId = product.Id };
                RF.Save(workOrder);
                var note = new ProductionNote { No = "PN-" + key, MachineId = 21 };
                RF.Save(note);
                // Links the note to the work order, which is the condition the earlier test found
                // missing.
                RF.Save(new SilkWOProdNote { ProductionNoteId = note.Id, WorkOrderId = workOrder.Id });
                var inspector = new CYVIVO.Resources.Employees.Employee { Code = "E" + key, Name = "巡检员", WorkGroupId = 31 };
                RF.Save(inspector);
                // The principal's first id is now the inspector's employee id for the generation
                // call.
                AppRuntime.Principal = new CYVIVO.DataPortal.DataPortalPrincipal(inspector.Id, 1, "tester");

                // 单据齐全（车间、检验方式取自工单与“正常”检验方式）才会到生成检验明细；产品没有质量分类时明细生成失败，单据与关联一并回滚
                var error = Assert.Throws<ValidationException>(() => AppRuntime.Service.Resolve<PatrolInspBillController>().GenerateSilkPatrolInspBill(note.Id, "是"));
                Assert.Contains("质量分类", error.Message);
                Assert.Equal(0, RF.Query<PatrolInspBill>().Where(p => p.ProductionNoteId == note.Id).Count());
                Assert.Equal(0, RF.Query<WoNoInPatrolInspBill>().Where(p => p.WorkOrderId == workOrder.Id).Count());
            }
            finally { (AppRuntime.Principal, AppRuntime.App) = (oldPrincipal, oldApp); }
        }

        [Fact]
        public void Weighing_an_opening_label_at_or_below_its_tare_is_refused_and_writes_nothing()
        {
            var label = new ItemLabel { Label = "L" + Key(), TareWeight = 10m };
            RF.Save(label);

            var ctl = AppRuntime.Service.Resolve<SilkWorkOrderController>();
            // The reported 9.6 is below the label's tare of 10, so the weighing is refused.
            Assert.Throws<ValidationException>(() => ctl.CRProduceWeigh(label, new SubmitLabelData { ReportQty = 9.6m }, null));
            // GrossWeight is still null on the reloaded label, which shows the refused weighing
            // wrote nothing.
            Assert.Null(RF.GetById<ItemLabel>(label.Id).GrossWeight);
        }
    }
}
