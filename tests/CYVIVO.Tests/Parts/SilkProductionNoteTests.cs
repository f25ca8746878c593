/*
 * Tests the silk production note actions: binding a die head to a spin plate, starting a note, and
 * finishing it. Each test saves a note in the Sended state and the records the action needs, calls
 * the controller, and reloads the records to check the new states. Repeating an action must be
 * refused with a ValidationException.
 */
using System;
using System.Linq;
using CYVIVO.Core.Processs;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.ProductBatchRecipes;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.Silks;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.TaskManagement.Dispatchs;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 095 草丝生产通知单（桌面端 030 调用）：指定模头、开工（派工任务转执行中）、完工
    /// </summary>
    [Collection("DataTests")]
    public class SilkProductionNoteTests
    {
        public SilkProductionNoteTests()
        {
            // Migrates the note, silk note link, spin plate, recipe, dispatch task and config
            // detail tables that these calls use.
            PartTables.Migrate(typeof(ProductionNote), typeof(SilkWOProdNote), typeof(ProductSpinPlate), typeof(ProductBatchRecipe), typeof(DispatchTask), typeof(CYVIVO.Common.Configs.ConfigDetail));
        }

        /// <summary>
        /// The prefix plus 8 hex characters of a new GUID keeps numbers and codes unique between
        /// runs.
        /// </summary>
        private static string NewNo(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        [Fact]
        public void Appointing_a_die_head_binds_it_to_the_plate_and_refuses_a_head_without_master_device_or_the_same_head()
        {
            var note = new ProductionNote { No = NewNo("PN-"), State = ProdNoteState.Sended };
            RF.Save(note);
            var plate = new ProductSpinPlate { ProductionNoteId = note.Id, SpinPlateState = SpinPlateState.ToBeInstalled, FixtureEncodeId = 1, Color = "白" };
            RF.Save(plate);
            var ctl = AppRuntime.Service.Resolve<SilkWorkOrderController>();

            // The fifth argument is null here and 7 in the next call. Only the null call is
            // refused, and the plate stays unbound.
            Assert.Throws<ValidationException>(() => ctl.AppointDieHead(plate.Id, 101, "DH1", "模头1", null, note.Id));
            ctl.AppointDieHead(plate.Id, 101, "DH1", "模头1", 7, note.Id);
            // Reloads the plate to confirm that die head 101 was stored.
            Assert.Equal(101, RF.GetById<ProductSpinPlate>(plate.Id).DieHeadId);
            // The same head on the same plate is refused a second time.
            Assert.Throws<ValidationException>(() => ctl.AppointDieHead(plate.Id, 101, "DH1", "模头1", 7, note.Id));
        }

        [Fact]
        public void Starting_a_sent_note_starts_its_dispatch_task_and_finishing_it_closes_the_note()
        {
            var process = new Process { Code = NewNo("P-"), Name = NewNo("拉丝"), PrimaryName = ProcessNameEnum.WireDrawing };
            RF.Save(process);
            var note = new ProductionNote { No = NewNo("PN-"), State = ProdNoteState.Sended, ProcessId = process.Id };
            RF.Save(note);
            var workOrderId = Math.Abs(Guid.NewGuid().GetHashCode()) + 1d;
            RF.Save(new SilkWOProdNote { ProductionNoteId = note.Id, WorkOrderId = workOrderId });
            // The dispatch task has the same work order and process as the note, which the test
            // uses to reach the task from the note. It starts as Dispatched.
            var task = new DispatchTask { No = NewNo("T-"), WorkOrderId = workOrderId, ProcessId = process.Id, TaskStatus = DispatchTaskStatus.Dispatched };
            RF.Save(task);
            var ctl = AppRuntime.Service.Resolve<SilkWorkOrderController>();

            ctl.StartSilkProductionNote(note.Id, workOrderId);
            Assert.Equal(ProdNoteState.Producing, RF.GetById<ProductionNote>(note.Id).State);
            Assert.Equal(DispatchTaskStatus.Executing, RF.GetById<DispatchTask>(task.Id).TaskStatus);
            // The note is now Producing rather than Sended, so a second start must fail.
            Assert.Throws<ValidationException>(() => ctl.StartSilkProductionNote(note.Id, workOrderId));

            ctl.FinishSilkProductionNote(note.Id);
            Assert.Equal(ProdNoteState.Finish, RF.GetById<ProductionNote>(note.Id).State);
            // The work order link record must have both actual begin and end dates after the
            // finish.
            var silk = DB.Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == note.Id).FirstOrDefault();
            Assert.NotNull(silk.ActualBeginDate);
            Assert.NotNull(silk.ActualEndDate);
            // The note is already finished, so finishing it again must fail.
            Assert.Throws<ValidationException>(() => ctl.FinishSilkProductionNote(note.Id));
        }
    }
}
