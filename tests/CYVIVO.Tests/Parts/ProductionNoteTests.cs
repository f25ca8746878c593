/*
 * Checks closing and resuming a silk production note through SilkWorkOrderController, reloading
 * the note by id after each call. Closing moves State to Close and keeps the earlier state in
 * HelpState. Resuming copies HelpState back into State and clears HelpState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.SilkWorkOrders;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 095 的草丝生产通知单关闭与恢复：关闭时记下原状态，已关闭的不能再关闭，恢复时回到关闭前的状态
    /// </summary>
    [Collection("DataTests")]
    public class ProductionNoteTests
    {
        public ProductionNoteTests()
        {
            PartTables.Migrate(typeof(ProductionNote));
        }

        [Fact]
        public void Closing_a_producing_note_keeps_its_state_refuses_a_second_close_and_resume_restores_it()
        {
            var note = new ProductionNote { No = "PN-" + Guid.NewGuid().ToString("N").Substring(0, 8), State = ProdNoteState.Producing };
            RF.Save(note);
            var ctl = AppRuntime.Service.Resolve<SilkWorkOrderController>();

            // The note starts as Producing, so closing it should store Producing in HelpState.
            ctl.CloseSilkProductionNote(note.Id);
            var closed = RF.GetById<ProductionNote>(note.Id);
            Assert.Equal(ProdNoteState.Close, closed.State);
            Assert.Equal(ProdNoteState.Producing, closed.HelpState);

            // A second close on a note already in Close is refused, which leaves the saved earlier
            // state intact.
            Assert.Throws<ValidationException>(() => ctl.CloseSilkProductionNote(note.Id));

            // Resume works from HelpState, so it depends on the first close having recorded it.
            ctl.ResumeSilkProductionNote(note.Id);
            var resumed = RF.GetById<ProductionNote>(note.Id);
            Assert.Equal(ProdNoteState.Producing, resumed.State);
            Assert.Null(resumed.HelpState);
        }
    }
}
