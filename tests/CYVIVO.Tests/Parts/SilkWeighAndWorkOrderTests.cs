/*
 * Tests several silk work order and craft card rules. These are weighing a label that has no tare,
 * paging notes while excluding over a thousand ids, rejecting a batch of cards in mixed states,
 * counting routing version references, and binding special contracts. Each test runs as a fixed
 * login user with inventory org 1. Dispose puts back the principal and org that were there before,
 * so other tests keep their own settings. The helpers save a unit and item, a process, and a note
 * with its work order link, all coded with the per-test suffix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.SilkWorkOrders.Datas;
using CYVIVO.MES.StandardCraftCards;
using CYVIVO.MES.StandardCraftCards.Enum;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Security;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech.Routings;
using CYVIVO.WMS.Common;
using Xunit;
using MesWorkOrder = CYVIVO.MES.WorkOrders.WorkOrder;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 095 草丝称重（没有皮重的标签按毛重计净重），排除很多通知单后的生产状态单据分页，工艺卡批量驳回（状态混杂时整批拒绝），
    /// 工单引用工艺路线版本的次数（新建时加一，修改不再加），绑定特殊合同评审（没有评审时保留原备注）
    /// </summary>
    [Collection("DataTests")]
    public class SilkWeighAndWorkOrderTests : IDisposable
    {
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the principal and
        /// org from before this test changed them.
        /// </summary>
        private readonly (System.Security.Principal.IPrincipal, int?) _previous = (AppRuntime.Principal, AppRuntime.InvOrg);

        public SilkWeighAndWorkOrderTests()
        {
            PartTables.Migrate(typeof(ItemLabel), typeof(ProductionNote), typeof(SilkWOProdNote), typeof(SilkWorkOrder), typeof(MesWorkOrder), typeof(Process),
                typeof(StandardCraftCard), typeof(RoutingVersion), typeof(CYVIVO.MES.ProductionSchedulings.SchedulingBase),
                // 保存物料时其他部件的提交处理写入的表
                typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty), typeof(ItemStorage), typeof(ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram));
            AppRuntime.Principal = new DataPortalPrincipal(new LoginUser { Id = 3, EmployeeId = 1, Code = "api", Name = "接口用户" });
            AppRuntime.InvOrg = 1;
        }

        /// <summary>
        /// xUnit disposes the instance after each test, so the captured principal and org are
        /// restored every time.
        /// </summary>
        public void Dispose() => (AppRuntime.Principal, AppRuntime.InvOrg) = _previous;

        /// <summary>
        /// The codes come from the suffix, so calling this twice in one test would repeat them.
        /// Each test calls it at most once.
        /// </summary>
        private Item NewItem()
        {
            var unit = new Unit { Code = "U" + _tag, Name = "kg" + _tag, Precision = 2 };
            RF.Save(unit);
            var item = new Item { Code = "M" + _tag, Name = "草丝" + _tag, UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            return item;
        }

        private Process NewProcess()
        {
            var process = new Process { Code = "P" + _tag, Name = "工序" + _tag };
            RF.Save(process);
            return process;
        }

        /// <summary>
        /// The suffix tells apart several notes of one test. The label test uses an empty suffix,
        /// so the note number is exactly "PN-" plus the tag.
        /// </summary>
        private SilkWOProdNote NewSilkNote(string suffix, double processId, double workOrderId)
        {
            var note = new ProductionNote { No = "PN-" + _tag + suffix, State = ProdNoteState.Sended, ProcessId = processId, MachineId = 21 };
            RF.Save(note);
            var silkNote = new SilkWOProdNote { ProductionNoteId = note.Id, WorkOrderId = workOrderId };
            RF.Save(silkNote);
            return silkNote;
        }

        [Fact]
        public void A_returned_label_without_tare_weighs_net_its_gross_reading()
        {
            var item = NewItem();
            var process = NewProcess();
            var workOrder = new SilkWorkOrder { No = "W" + _tag, OrderQty = 3, PlanQty = 3, FactoryId = 11, WorkShopId = 12, ProductId = item.Id, IsNotTriggerSumbit = true };
            RF.Save(workOrder);
            var silkNote = NewSilkNote("", process.Id, workOrder.Id);
            // ProductionNoteNo matches the note saved just above. No tare weight is set on the
            // label.
            var label = new ItemLabel { Label = "L" + _tag, ItemId = item.Id, WorkOrderId = workOrder.Id, ProductionNoteNo = "PN-" + _tag, ProcessId = process.Id,
                BusinessType = ItemLabelBusinessType.Feed, InspectionResult = InspectionResult.Pass, LayerQty = 4 };
            RF.Save(label);

            // With a reported reading of 25 and no tare, the expected net weight is 25 - 0 = 25,
            // both on the returned label and on the saved one.
            var (weighed, _) = AppRuntime.Service.Resolve<SilkWorkOrderController>().ProduceWeigh(label, new SubmitLabelData { ReportQty = 25m }, null);

            Assert.Equal(25m, weighed.NetWeight);
            Assert.Equal(25m, RF.GetById<ItemLabel>(label.Id).NetWeight);
        }

        [Fact]
        public void Notes_of_a_process_leave_out_every_excluded_note_even_past_a_thousand_exclusions()
        {
            var process = NewProcess();
            var excluded = NewSilkNote("A", process.Id, 1);
            var kept = NewSilkNote("B", process.Id, 1);
            // The ids -1 to -1000 fill the list past a thousand entries, and the excluded note's
            // real id is appended at the end.
            var exceptIds = Enumerable.Range(1, 1000).Select(i => -(double)i).Concat(new[] { excluded.Id }).ToList();

            // The process is new to this test, so only the two notes just saved can match it.
            var page = AppRuntime.Service.Resolve<SilkWorkOrderController>().GetSilkWOProdNotes(99, process.Id, exceptIds, new PagingInfo(1, 10, true));

            Assert.Equal(new[] { kept.Id }, page.Select(p => p.Id));
            // TotalCount must also be 1, so the excluded note is left out of the count as well as
            // the page.
            Assert.Equal(1, page.TotalCount);
        }

        [Fact]
        public void Rejecting_cards_refuses_the_batch_when_one_card_is_still_to_be_submitted()
        {
            var waiting = new StandardCraftCard { Code = "CA" + _tag, Name = "工艺卡", Version = 1, State = CraftCardState.ToBeAudit };
            var draft = new StandardCraftCard { Code = "CD" + _tag, Name = "工艺卡", Version = 1, State = CraftCardState.ToBeSumbit };
            RF.Save(waiting);
            RF.Save(draft);

            // The draft is still to be submitted. The whole batch must be refused, and the waiting
            // card must keep ToBeAudit rather than being rejected alone.
            Assert.Throws<ValidationException>(() => AppRuntime.Service.Resolve<StandardCraftCardController>().RejectCraftCards(new List<double> { waiting.Id, draft.Id }));
            Assert.Equal(CraftCardState.ToBeSumbit, RF.GetById<StandardCraftCard>(draft.Id).State);
            Assert.Equal(CraftCardState.ToBeAudit, RF.GetById<StandardCraftCard>(waiting.Id).State);
        }

        [Fact]
        public void A_work_order_counts_once_against_its_routing_version_however_often_it_is_changed()
        {
            var item = NewItem();
            var version = new RoutingVersion { Name = "V" + _tag };
            RF.Save(version);
            var workOrder = new MesWorkOrder { No = "WO" + _tag, ProductId = item.Id, PlanQty = 10, OrderQty = 10, FactoryId = 11, WorkShopId = 12, VersionId = version.Id, IsNotTriggerSumbit = true };
            RF.Save(workOrder);
            // Two more saves change only PlanQty, from 10 to 12 to 14. The version's RefTimes must
            // still be 1 from the first save.
            workOrder.PlanQty = 12;
            RF.Save(workOrder);
            workOrder.PlanQty = 14;
            RF.Save(workOrder);

            Assert.Equal(1, RF.GetById<RoutingVersion>(version.Id).RefTimes);
        }

        [Fact]
        public void Binding_special_contracts_without_any_review_keeps_the_note_remark()
        {
            var item = NewItem();
            // The item gets an MRP person. The note carries a remark that must survive the
            // binding.
            item.MrpPerson = "B01";
            RF.Save(item);
            var workOrder = new SilkWorkOrder { No = "W" + _tag, OrderQty = 3, PlanQty = 3, FactoryId = 11, WorkShopId = 12, ProductId = item.Id, IsNotTriggerSumbit = true };
            RF.Save(workOrder);
            var productionNote = new ProductionNote { No = "PN-" + _tag, State = ProdNoteState.Sended, ProcessId = NewProcess().Id, MachineId = 21, Remark = "客户加急" };
            RF.Save(productionNote);
            var silkNote = new SilkWOProdNote { ProductionNoteId = productionNote.Id, WorkOrderId = workOrder.Id };
            RF.Save(silkNote);

            AppRuntime.Service.Resolve<SilkWorkOrderController>().BindingSpecialContract(silkNote.Id);

            var note = RF.GetById<ProductionNote>(productionNote.Id);
            // With no review to bind, the note is marked as having no special contract, and the
            // remark keeps its text.
            Assert.Equal(SpclContractEnum.No, note.HasSpclContract);
            Assert.Equal("客户加急", note.Remark);
        }
    }
}
