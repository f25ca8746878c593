/*
 * Tests lawn note work sharing and related controllers with a signed-in user and an inventory
 * organisation set. The constructor migrates the needed tables, including those written when items
 * are saved, and replaces AppRuntime.Principal and InvOrg. Dispose puts back the earlier values,
 * so the change lasts one test. NewItem and NewNote build the fixtures. The tests then check the
 * saved rows and states after CreateWorkShare, CreateHybridWorkShare, the audit and issue actions,
 * cancel and instrument data queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Processs;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Core.WorkOrders;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.Items.ItemGroups;
using CYVIVO.MES.HybridWorkShares;
using CYVIVO.MES.HybridWorkShares.Enum;
using CYVIVO.MES.InstrumentDaqs;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.ProductNoteBatchs;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.ObjectModel;
using CYVIVO.Security;
using CYVIVO.WMS.Common;
using Xunit;
using MesWorkOrder = CYVIVO.MES.WorkOrders.WorkOrder;
using WorkOrderBom = CYVIVO.MES.WorkOrders.WorkOrderBom;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 095 草坪通知单的套产均摊：下发簇绒通知单时生成的工单份额（只取纱线物料组的组件、各组件自己的批次、按累计面积的需求数），
    /// 均摊计划的审核状态（已关闭的不能取消审核、未审核的不能生成投料出库单），通知单取消（多张一起），仪表数采按通知单号查询
    /// </summary>
    [Collection("DataTests")]
    public class LawnWorkShareTests : IDisposable
    {
        /// <summary>
        /// A per-instance tag added to every code, so rows from other tests and runs do not match
        /// the queries.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the values before
        /// they are replaced and lets Dispose restore them.
        /// </summary>
        private readonly (System.Security.Principal.IPrincipal, int?) _previous = (AppRuntime.Principal, AppRuntime.InvOrg);

        public LawnWorkShareTests()
        {
            PartTables.Migrate(typeof(LawnWOProdNote), typeof(MesWorkOrder), typeof(WorkOrderBom), typeof(Scheduling), typeof(SchedulingLog), typeof(ProductNoteBatch),
                typeof(ProductionVolume), typeof(ProductionWorkOrderDtl), typeof(HybridWorkShare), typeof(WorkShareDetail), typeof(InstrumentDaq),
                typeof(ItemGroup), typeof(Process),
                // 保存物料时其他部件的提交处理写入的表
                typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty), typeof(ItemStorage), typeof(ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram));
            // A fixed login user and inventory organisation, so controller code that reads the
            // current user or organisation finds one.
            AppRuntime.Principal = new DataPortalPrincipal(new LoginUser { Id = 3, EmployeeId = 1, Code = "api", Name = "接口用户" });
            AppRuntime.InvOrg = 1;
        }

        public void Dispose() => (AppRuntime.Principal, AppRuntime.InvOrg) = _previous;

        private Item NewItem(string groupCode, string suffix)
        {
            // Group codes such as S000003 are fixed strings, so an existing group is reused and
            // only a new one is saved.
            var group = DB.Query<ItemGroup>().Where(p => p.Code == groupCode).FirstOrDefault() ?? new ItemGroup { Code = groupCode, Name = groupCode };
            if (group.IsNew) RF.Save(group);
            var unit = new Unit { Code = "U" + _tag + suffix, Name = "kg" + _tag + suffix, Precision = 2 };
            RF.Save(unit);
            var item = new Item { Code = "M" + _tag + suffix, Name = "纱线" + _tag + suffix, UnitId = unit.Id, Type = ItemType.RawMaterial, ItemGroupId = group.Id };
            RF.Save(item);
            return item;
        }

        private ProductionNote NewNote(string suffix, double? processId = null)
        {
            var note = new ProductionNote { No = "PN-" + _tag + suffix, State = ProdNoteState.New, ProcessId = processId };
            RF.Save(note);
            return note;
        }

        [Fact]
        public void A_tufting_notes_work_shares_take_only_yarn_components_with_their_own_lots_and_the_cumulative_area_of_the_order()
        {
            var yarn = NewItem("S000003", "Y");
            var other = NewItem("G" + _tag, "O");
            var wo = new MesWorkOrder { No = "WO" + _tag, ProductId = yarn.Id, State = WorkOrderState.Produce, PlanQty = 100, OrderQty = 100, FactoryId = 11, WorkShopId = 12, IsNotTriggerSumbit = true };
            RF.Save(wo);
            // Two BOM lines, one needing 100 of the yarn item and one needing 50 of the other
            // item; the test expects only the yarn line to become a share.
            RF.Save(new WorkOrderBom { WorkOrderId = wo.Id, ItemId = yarn.Id, RequireQty = 100, ErpKey = "KY" + _tag });
            RF.Save(new WorkOrderBom { WorkOrderId = wo.Id, ItemId = other.Id, RequireQty = 50, ErpKey = "KO" + _tag });
            var note = NewNote("");
            RF.Save(new LawnWOProdNote { ProductionNoteId = note.Id, LawnWorkOrderId = wo.Id });
            var overNo = "OP" + _tag;
            // The scheduling row ties the work order to the over-production number that the saved
            // shares are later queried by.
            RF.Save(new Scheduling { SchedulingType = CYVIVO.MES.ProductionScheduling.SapOrderType.ZP01, Process = SchedulingProcess.Tufting, WorkOrderId = wo.Id, OrderNo = wo.No, OverProductionNo = overNo });
            // Each item has its own lot on the note, so the yarn share must carry LY, never LO.
            RF.Save(new ProductNoteBatch { ProductionNoteId = note.Id, ItemId = yarn.Id, Lot = "LY" });
            RF.Save(new ProductNoteBatch { ProductionNoteId = note.Id, ItemId = other.Id, Lot = "LO" });
            // 两行工单明细：面积 10×3 与 10×7，订单面积（工单计划数）100
            var volume = new ProductionVolume { VolumeLong = 10, BoxQty = 1, Width = 10 };
            RF.Save(volume);
            // Worked example: 10×3 plus 10×7 gives 100, equal to the plan quantity of 100, so the
            // yarn share needs the full 100 of its BOM line.
            RF.Save(new ProductionWorkOrderDtl { ProductionVolumeId = volume.Id, WorkOrderId = wo.Id, Width = 3 });
            RF.Save(new ProductionWorkOrderDtl { ProductionVolumeId = volume.Id, WorkOrderId = wo.Id, Width = 7 });

            AppRuntime.Service.Resolve<LawnProdNoteController>().CreateWorkShare(note);

            // Each share is flattened to kind, lot and quantity and sorted ordinally; the single
            // expected string proves one yarn share with lot LY and quantity 100, and no share for
            // the other item.
            var shares = DB.Query<WorkShareDetail>().Where(p => p.OverProductionNo == overNo).ToList()
                .Select(p => (p.ItemId == yarn.Id ? "纱线" : "其他") + "|" + p.BatchNo + "|" + p.RequireQty.ToString("0.###"))
                .OrderBy(p => p, StringComparer.Ordinal);
            Assert.Equal("纱线|LY|100", string.Join(";", shares));
        }

        [Fact]
        public void A_tufting_notes_hybrid_work_share_is_saved_with_one_share_for_each_lot_of_its_yarn()
        {
            var yarn = NewItem("S000003", "Y");
            var other = NewItem("G" + _tag, "O");
            var wo = new MesWorkOrder { No = "WO" + _tag, ProductId = yarn.Id, State = WorkOrderState.Produce, PlanQty = 100, OrderQty = 100, FactoryId = 11, WorkShopId = 12, IsNotTriggerSumbit = true };
            RF.Save(wo);
            RF.Save(new WorkOrderBom { WorkOrderId = wo.Id, ItemId = yarn.Id, RequireQty = 100, ErpKey = "KY" + _tag });
            // Reuses any process with this name or creates one with the Tufting primary name; the
            // note points at it and has its own over-production number.
            var process = DB.Query<Process>().Where(p => p.Name == "簇绒").FirstOrDefault() ?? new Process { Code = "CRH" + _tag, Name = "簇绒", PrimaryName = ProcessNameEnum.Tufting };
            if (process.IsNew) RF.Save(process);
            var note = new ProductionNote { No = "PN-" + _tag + "H", State = ProdNoteState.New, ProcessId = process.Id, OverProductionNo = "OPH" + _tag };
            RF.Save(note);
            RF.Save(new LawnWOProdNote { ProductionNoteId = note.Id, LawnWorkOrderId = wo.Id });
            RF.Save(new ProductNoteBatch { ProductionNoteId = note.Id, ItemId = yarn.Id, Lot = "LY" });
            RF.Save(new ProductNoteBatch { ProductionNoteId = note.Id, ItemId = other.Id, Lot = "LO" });

            // The note is reloaded with its view properties loaded eagerly, and that entity is
            // passed to the controller.
            AppRuntime.Service.Resolve<LawnProdNoteController>().CreateHybridWorkShare(RF.GetById<ProductionNote>(note.Id, new EagerLoadOptions().LoadWithViewProperty()));

            // Exactly one hybrid share for the note's over-production number, with lot LY and one
            // detail also on LY; the other item's lot LO makes no share.
            var share = Assert.Single(DB.Query<HybridWorkShare>().Where(p => p.OverProductionNo == note.OverProductionNo).ToList());
            Assert.Equal("LY", share.BatchNo);
            Assert.Equal("LY", Assert.Single(share.WorkShareDetailList).BatchNo);
        }

        [Fact]
        public void A_closed_work_share_refuses_cancelling_its_audit()
        {
            // Saved already closed; cancelling its audit must throw and leave the state at Close.
            var closed = new HybridWorkShare { OverProductionNo = "OPC" + _tag, BatchNo = "B1", ApprovalState = ApprovalState.Close };
            RF.Save(closed);

            Assert.Throws<ValidationException>(() => AppRuntime.Service.Resolve<HybridWorkShareController>().CancelAuditWorkShare(new List<double> { closed.Id }));
            Assert.Equal(ApprovalState.Close, RF.GetById<HybridWorkShare>(closed.Id).ApprovalState);
        }

        [Fact]
        public void An_unaudited_work_share_refuses_issue_orders_and_stays_pending()
        {
            var pending = new HybridWorkShare { OverProductionNo = "OPP" + _tag, BatchNo = "B1", ApprovalState = ApprovalState.PendingReview };
            RF.Save(pending);

            // Pending review: creating issue orders must throw, and the state must stay
            // PendingReview.
            Assert.Throws<ValidationException>(() => AppRuntime.Service.Resolve<HybridWorkShareController>().CreateWorkFeedSO(new List<double> { pending.Id }));
            Assert.Equal(ApprovalState.PendingReview, RF.GetById<HybridWorkShare>(pending.Id).ApprovalState);
        }

        [Fact]
        public void Cancelling_several_tufting_notes_closes_every_one_of_them()
        {
            // Process code CR is looked up first and created only when missing, so repeated runs
            // share one process with that code.
            var process = DB.Query<Process>().Where(p => p.Code == "CR").FirstOrDefault();
            if (process == null)
            {
                process = new Process { Code = "CR", Name = "簇绒" + _tag, PrimaryName = ProcessNameEnum.Tufting };
                RF.Save(process);
            }
            var first = NewNote("-1", process.Id);
            var second = NewNote("-2", process.Id);

            // Both ids go in one call, and each note must end up Close, not just the first.
            AppRuntime.Service.Resolve<LawnProdNoteController>().Cancel(new List<double> { first.Id, second.Id });

            Assert.Equal(ProdNoteState.Close, RF.GetById<ProductionNote>(first.Id).State);
            Assert.Equal(ProdNoteState.Close, RF.GetById<ProductionNote>(second.Id).State);
        }

        [Fact]
        public void Readings_searched_by_a_note_number_that_matches_no_note_are_none()
        {
            var note = NewNote("");
            // A random positive instrument id, so only this test's reading matches the search.
            var instrumentId = Math.Abs(Guid.NewGuid().GetHashCode()) + 1d;
            RF.Save(new InstrumentDaq { ProductionNoteId = note.Id, InstrumentId = instrumentId, CollectTime = DateTime.Now, CollectValue = 5 });
            var ctl = AppRuntime.Service.Resolve<InstrumentDaqController>();

            // An empty DateRange with only the instrument id set must find the single saved
            // reading.
            var criteria = new InstrumentDaqCriteria { InstrumentId = instrumentId, CollectTime = new DateRange() };
            Assert.Single(ctl.GetInstrumentDaqs(criteria));

            // Adding a note number that matches no note must return no readings, so the number is
            // used as a filter rather than ignored.
            criteria.ProductionNoteNo = "NONE-" + _tag;
            Assert.Empty(ctl.GetInstrumentDaqs(criteria));
        }
    }
}
