/*
 * Covers several production note and scheduling server methods through their controllers:
 * open/complete records, the spin plate hole check, the silk note batch number, the KDK scheduling
 * search, dissipation rule lookup, production design import and product lot creation. The
 * constructor migrates the shared tables and sets AppRuntime.Principal, and each instance's tag
 * keeps every saved code and number distinct. Where a test needs a specific stored time, it writes
 * that time with DB.Update after RF.Save and before calling the controller.
 */
using System;
using System.Data;
using System.Linq;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Core.Inspections;
using CYVIVO.Core.Processs;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.CSM.Customers;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.MES.ProductionDesigns.ImportProductionDesign;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.ProductLots;
using CYVIVO.MES.ProductionNotes.Silks;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.ObjectModel;
using CYVIVO.SO.SaleOrders;
using Xunit;
using FixtureEncode = CYVIVO.Fixtures.Models.FixtureEncode;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 095 生产设计导入（两端带字母的卷号段、卷径校验），生产通知单的开齐锭记录、喷丝板夹头孔数校验、草丝通知单制造批号（按月流水），
    /// KDK 排产查询（不选产品）、草丝放耗规则（只有一条候选规则）
    /// </summary>
    [Collection("DataTests")]
    public class ProductionNoteRecordAndRuleTests
    {
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public ProductionNoteRecordAndRuleTests()
        {
            PartTables.Migrate(typeof(ProductionNote), typeof(OpenCompleteRecord), typeof(FixtureEncode), typeof(SilkWOProdNote), typeof(SilkWorkOrder),
                typeof(SchedulingBase), typeof(Scheduling), typeof(SchedulingLog), typeof(Dissipation), typeof(DissipationRule), typeof(DissipationRuleDtl), typeof(DissipationCondition),
                typeof(ProductionDesign), typeof(ProductionVolume), typeof(SaleOrder), typeof(Customer));
            // Set in the constructor so every test saves under this principal. Nothing restores it
            // afterwards.
            AppRuntime.Principal = new DataPortalPrincipal(1, 1, "tester");
        }

        private ProductionNote NewNote()
        {
            // The four extra hex characters give distinct numbers when one instance calls this
            // more than once.
            var note = new ProductionNote { No = "PN-" + _tag + Guid.NewGuid().ToString("N").Substring(0, 4), State = ProdNoteState.Producing, NoteType = ProdNoteType.Silk };
            RF.Save(note);
            return note;
        }

        [Fact]
        public void Closing_the_second_run_of_a_note_keeps_the_end_time_of_the_first_run()
        {
            var note = NewNote();
            var ctl = AppRuntime.Service.Resolve<ProductionNoteController>();
            // Opens and then closes the first run of the note, leaving exactly one record, which
            // the Single call below requires.
            ctl.CreateOpenCompleteRecord(note.Id);
            ctl.UpdateOpenCompleteRecord(note.Id);
            var first = ctl.GetOpenCompleteRecords(note.Id).Single();
            var firstEnd = new DateTime(2020, 1, 2, 3, 4, 5);
            // Pins the first run's end to a fixed time so any later overwrite of it is detectable.
            DB.Update<OpenCompleteRecord>().Set(p => p.EndDate, firstEnd).Where(p => p.Id == first.Id).Execute();

            ctl.CreateOpenCompleteRecord(note.Id);
            // The second run creates a new record, and closing it must change only that record.
            ctl.UpdateOpenCompleteRecord(note.Id);

            var records = ctl.GetOpenCompleteRecords(note.Id);
            Assert.Equal(2, records.Count);
            Assert.Equal(firstEnd, records.Single(p => p.Id == first.Id).EndDate);
            // The new record gets its own end time, which differs from the pinned one.
            Assert.NotEqual(firstEnd, records.Single(p => p.Id != first.Id).EndDate);
        }

        [Fact]
        public void A_plate_row_without_colour_does_not_stop_the_hole_check_of_the_rows_after_it()
        {
            // The fixture has 48 apertures, and both plate rows below refer to it.
            var encode = new FixtureEncode { Code = "FE" + _tag, Name = "夹头" + _tag, ApertureQty = 48 };
            RF.Save(encode);
            // The first row has no colour and the second has one. Per the test name, the expected
            // false result shows the hole check still reaches the coloured second row.
            var list = new EntityList<ProductSpinPlate>
            {
                new ProductSpinPlate { FixtureEncodeId = encode.Id, RootQty = 12 },
                new ProductSpinPlate { FixtureEncodeId = encode.Id, RootQty = 10, Color = "绿" },
            };

            Assert.False(AppRuntime.Service.Resolve<ProductionNoteController>().CheckProductSpinPlates(list));
        }

        [Fact]
        public void The_silk_note_batch_number_counts_the_notes_of_the_whole_month()
        {
            // The absolute value of the hash plus 1 gives a random product id of at least 1, which
            // no other note is expected to share.
            var productId = Math.Abs(Guid.NewGuid().GetHashCode()) + 1d;
            var wo = new SilkWorkOrder { No = "WO" + _tag, ProductId = productId, PlanQty = 10, OrderQty = 10, IsNotTriggerSumbit = true };
            RF.Save(wo);
            var note = NewNote();
            RF.Save(new SilkWOProdNote { ProductionNoteId = note.Id, WorkOrderId = wo.Id });
            var now = DateTime.Now;
            // Moving the note to the first day of the current month means the query date, one day
            // later, is always in the same month.
            var firstDay = new DateTime(now.Year, now.Month, 1, 10, 0, 0);
            DB.Update<ProductionNote>().Set(p => p.CreateDate, firstDay).Where(p => p.Id == note.Id).Execute();

            var batch = AppRuntime.Service.Resolve<ProductionNoteController>().GetProductionNoteProductBatch(productId, firstDay.AddDays(1));

            // The format is G, the year modulo 100, the month padded to two digits, then the
            // three-digit sequence. With one note already in the month for this product, the
            // expected sequence is 002.
            Assert.Equal("G{0}{1:00}002".FormatArgs(now.Year % 100, now.Month), batch);
        }

        [Fact]
        public void Kdk_schedulings_are_found_without_choosing_a_product()
        {
            var no = "KDK" + _tag;
            // Only number, type and process are set, so no product is attached.
            RF.Save(new Scheduling { No = no, SchedulingType = CYVIVO.MES.ProductionScheduling.SapOrderType.ZP01, Process = SchedulingProcess.Tufting });
            // Both plan-date ranges are left empty, so only the number narrows the search.
            var criteria = new KDKSchedulingCriteria { No = no, StartPlanDate = new DateRange(), EndPlanDate = new DateRange() };

            var list = AppRuntime.Service.Resolve<SchedulingController>().GetKDKSchedulings(criteria);

            Assert.Equal(no, Assert.Single(list).No);
        }

        [Fact]
        public void The_only_grass_silk_rule_for_a_gauge_is_found()
        {
            var gauge = "3/8-" + _tag;
            // Reuses any existing spacing variable, or creates and saves one for grass silk.
            var space = DB.Query<Dissipation>().Where(p => p.Variable == DissipationDefine.Space).FirstOrDefault()
                ?? new Dissipation { Process = SchedulingProcess.GrassSilk, Variable = DissipationDefine.Space, VariableName = "针距" };
            if (space.IsNew) RF.Save(space);
            var condition = new DissipationCondition { Process = SchedulingProcess.GrassSilk, DissipationId = space.Id, DissipationValue = gauge };
            RF.Save(condition);
            // ConditionQty is 1, matching the single detail added below.
            var rule = new DissipationRule { Code = "DR" + _tag, Description = "针距" + gauge, ConditionQty = 1 };
            rule.DissipationRuleDtlList.Add(new DissipationRuleDtl { DissipationConditionId = condition.Id, DissipationValue = gauge });
            RF.Save(rule);

            // Only the gauge and the amount 100 are given; the other arguments are null.
            var found = AppRuntime.Service.Resolve<DissipationController>().GetDissipationRuleBy(gauge, null, 100m, null);

            // The null-conditional turns a missing rule into a failed equality check instead of a
            // NullReferenceException.
            Assert.Equal(rule.Id, found?.Id);
        }

        [Fact]
        public void A_design_sheet_imports_a_roll_range_lettered_on_both_ends_and_a_decimal_diameter_but_refuses_a_wordy_diameter()
        {
            var customer = new Customer { Code = "C-" + _tag, Name = "客户" + _tag };
            RF.Save(customer);
            var contractNo = "SO-" + _tag;
            RF.Save(new SaleOrder { Code = contractNo, CustomerId = customer.Id });
            var design = new ProductionDesign { DesignNo = "DN-" + _tag, ContractNo = contractNo };
            RF.Save(design);
            // The table name carries the contract number, a version label and the design number,
            // joined by runs of $$.
            var table = new DataTable(contractNo + "$$版本号：1$$$$" + design.DesignNo);
            foreach (var name in new[] { "卷号", "卷数", "颜色", "长", "宽", "面积", "型号", "卷径", "超市草单箱小卷数", "合并卷号", "备注" }) table.Columns.Add(name, typeof(string));
            // The roll range has letters on both ends, and the diameter 1.2 is a plain decimal.
            table.Rows.Add("YB0001-YB0003", "3", "绿", "25", "4", "300", "M1", "1.2", "", "", "");
            // The diameter has text in front of the number. This row must be refused, which is why
            // Assert.Single below finds exactly one volume.
            table.Rows.Add("YB0004", "1", "绿", "25", "4", "100", "M1", "约1.2", "", "", "");

            AppRuntime.Service.Resolve<ImportController>().ProcessImportData(table, typeof(ImportProductionDesignHandel));

            var volume = Assert.Single(RF.Query<ProductionVolume>().Where(p => p.ProductionDesignId == design.Id).ToList());
            Assert.Equal("YB0001-YB0003", volume.VolumeNo);
            // The start and end box numbers are the numeric parts of YB0001 and YB0003, that is 1
            // and 3.
            Assert.Equal(1m, volume.StartBoxNum);
            Assert.Equal(3m, volume.EndBoxNum);
        }

        [Fact]
        public void Repeating_an_empty_control_inspection_without_colour_keeps_the_one_lot_of_its_source()
        {
            // The ProductLot table is migrated only for this test.
            PartTables.Migrate(typeof(ProductLot));
            var process = new Process { Code = "P-" + _tag, Name = "去丝" + _tag, PrimaryName = ProcessNameEnum.QuSi };
            RF.Save(process);
            var note = new ProductionNote { No = "PN-" + _tag, State = ProdNoteState.Producing, NoteType = ProdNoteType.Silk, ProcessId = process.Id };
            RF.Save(note);
            var sourceNo = "KC-" + _tag;
            // An existing lot for the source, with colour mother WBW, which must survive the
            // repeat.
            RF.Save(new ProductLot { ProductionNoteId = note.Id, SourceNo = sourceNo, InspectionType = InspectionType.KongChanJianYanDan, ColorMother = "WBW", Lot = "S" + _tag });

            // Called again for the same source with an empty colour. The assertions require
            // exactly one lot with its ColorMother unchanged.
            AppRuntime.Service.Resolve<ProductLotController>().CreateData(note.Id, "", null, sourceNo, "A", inspectionType: InspectionType.KongChanJianYanDan);

            var lot = Assert.Single(RF.Query<ProductLot>().Where(p => p.SourceNo == sourceNo).ToList());
            Assert.Equal("WBW", lot.ColorMother);
        }
    }
}
