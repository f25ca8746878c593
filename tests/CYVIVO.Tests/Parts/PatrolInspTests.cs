/*
 * Drives the patrol inspection bill controller through saving and submitting against the test
 * database. The constructor migrates the bill tables and their references, then initialises the
 * MES module. Each test makes its own unit and item under a random code. The first two tests
 * rebuild an InspBillInfo through a local function on every call, so each call resends the same
 * client-side state. Assertions check both the returned bill and the stored one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.PQC.PatrolInspBills;
using CYVIVO.QMS.ApiModel;
using CYVIVO.QMS.ApiModel.Process;
using CYVIVO.QMS.ApiModel.WorkOrder;
using CYVIVO.QMS.Common;
using Xunit;
using InspectionType = CYVIVO.Core.Inspections.InspectionType;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 045 的巡检单提交：提交后单据变为已检并记录检验结束时间；已提交的单据再次提交被拒绝
    /// </summary>
    [Collection("DataTests")]
    public class PatrolInspTests
    {
        public PatrolInspTests()
        {
            PartTables.Migrate(typeof(PatrolInspBill), typeof(PatrolInspBillDetail), typeof(ProcessInPatrolInspBill), typeof(ItemCategoryRelation), typeof(PatrolInspVal), typeof(DefectsInPatrolBillDtls), typeof(CYVIVO.MES.WorkOrders.WorkOrder), typeof(CYVIVO.QMS.WorkOrders.WorkOrder), typeof(CYVIVO.Common.Configs.ConfigDetail),
                // 保存物料时其他部件的提交处理写入的表
                typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty), typeof(CYVIVO.WMS.Common.ItemStorage), typeof(CYVIVO.WMS.Common.ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram));
            // 保存后回显明细时取工单工序：由 095 模块注册的服务给出
            new CYVIVO.MES.Module().Initialize(new RepositoryMapping.TestApp());
        }

        [Fact]
        public void Submitting_needs_inspection_items_then_marks_the_bill_inspected_and_refuses_a_second_submit()
        {
            // One random code serves as bill number, unit code and item code, keeping reruns
            // apart.
            var no = "PI-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var unit = new Unit { Code = no, Name = "个", Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = no, Name = "草坪", UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            var bill = new PatrolInspBill { No = no, ItemId = item.Id, InspectionStatus = InspectionStatus.Inspecting, Qty = 10, WorkOrderNo = "1",
                FactoryId = 1, WorkShopId = 1, LineId = 1, WorkGroupId = 1, InspectionModeId = 1 };
            RF.Save(bill);
            var ctl = AppRuntime.Service.Resolve<PatrolInspBillController>();
            // Info always reports the bill as Inspecting with a pass result, so the third call
            // arrives with a stale state once the bill is submitted.
            InspBillInfo Info() => new InspBillInfo { Id = bill.Id, No = no, InspBillType = InspectionType.PatrolInspection, InspectionStatus = InspectionStatus.Inspecting, InspectionResult = InspectionResult.Pass };

            // 产品没有检验项目：拒绝提交，单据保持检验中
            Assert.Contains("检验项目", Assert.Throws<ValidationException>(() => ctl.SumbitPatrolInspBill(Info())).Message);
            // A refused submit must leave the stored status unchanged.
            Assert.Equal(InspectionStatus.Inspecting, RF.GetById<PatrolInspBill>(bill.Id).InspectionStatus);

            // A single detail line, even a disabled one, is enough for the submit to go through.
            RF.Save(new PatrolInspBillDetail { PatrolInspBillId = bill.Id, ProcessId = 1, InspectItemName = "外观", IsEnable = false });
            var result = ctl.SumbitPatrolInspBill(Info());

            Assert.Equal(InspectionStatus.Submit, result.InspectionStatus);
            var saved = RF.GetById<PatrolInspBill>(bill.Id);
            Assert.Equal(InspectionStatus.Submit, saved.InspectionStatus);
            Assert.Equal(InspectionResult.Pass, saved.InspectionResult);
            // Submission also stamps the end of inspection.
            Assert.NotNull(saved.InspectDateEnd);

            // The stored status is now Submit while Info still says Inspecting, so this call is
            // refused as already submitted by someone else.
            Assert.Contains("已由其他人员提交", Assert.Throws<ValidationException>(() => ctl.SumbitPatrolInspBill(Info())).Message);
        }

            [Fact]
        public void The_first_save_starts_the_inspection_and_a_second_first_save_is_refused()
        {
            var no = "PS-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var unit = new Unit { Code = no, Name = "个", Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = no, Name = "草坪", UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            var bill = new PatrolInspBill { No = no, ItemId = item.Id, InspectionStatus = InspectionStatus.Create, Qty = 10, WorkOrderNo = "1",
                FactoryId = 1, WorkShopId = 1, LineId = 1, WorkGroupId = 1, InspectionModeId = 1 };
            RF.Save(bill);
            var ctl = AppRuntime.Service.Resolve<PatrolInspBillController>();
            // Info sends Create on every call, as a client would before the first save.
            InspBillInfo Info() => new InspBillInfo { Id = bill.Id, No = no, InspBillType = InspectionType.Patrol, InspectionStatus = InspectionStatus.Create };

            // The first save moves the bill from Create to Inspecting and records when inspection
            // began.
            ctl.SavePatrolInspBill(Info());
            var saved = RF.GetById<PatrolInspBill>(bill.Id);
            Assert.Equal(InspectionStatus.Inspecting, saved.InspectionStatus);
            Assert.NotNull(saved.InspectDateBegin);

            // 客户端仍以新建状态保存：已被他人保存过，拒绝
            Assert.Contains("已由其他人员操作并保存", Assert.Throws<ValidationException>(() => ctl.SavePatrolInspBill(Info())).Message);
        }

        [Fact]
        public void Saving_a_new_bill_stores_its_chosen_work_orders_and_processes()
        {
            // Only this test needs the work-order link table, so it migrates that table here.
            PartTables.Migrate(typeof(WoNoInPatrolInspBill));
            var no = "PN-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var unit = new Unit { Code = no, Name = "个", Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = no, Name = "草坪", UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            var process = new CYVIVO.QMS.Processes.Process { Code = no, Name = "工序" + no };
            RF.Save(process);
            // The unsaved bill only supplies a generated id, so the controller creates the bill
            // under an id the test can read back.
            var id = new PatrolInspBill();
            id.GenerateId();
            var ctl = AppRuntime.Service.Resolve<PatrolInspBillController>();

            ctl.SaveNewPatrolInspBill(new InspBillInfo { Id = id.Id, No = no, InspBillType = InspectionType.PatrolInspection, InspectionStatus = InspectionStatus.Inspecting, ItemStandardId = 1,
                ItemId = item.Id, Qty = 10, WorkShopId = 1, LineId = 1, WorkGroupId = 1, InspectionModeId = 1,
                WoNoList = new List<WorkOrderInfo> { new WorkOrderInfo { Id = 5 }, new WorkOrderInfo { Id = 6 } },
                ProcessList = new List<ProcessInfo> { new ProcessInfo { Id = process.Id } } });

            var saved = RF.GetById<PatrolInspBill>(id.Id);
            // Work orders 5 and 6 are stored comma-joined as "5,6", and the single process is
            // stored as its id text.
            Assert.Equal("5,6", saved.WorkOrderNo);
            Assert.Equal(process.Id.ToString(), saved.Process);
        }
    }
}
