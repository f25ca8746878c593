/*
 * Covers lawn production notes on migrated tables. A tufting note list counts the packed volumes
 * of each note. A paged list of feed record details keeps the full total. A first-article
 * confirmation is refused when its only qualitative result is missing. An import of silk water
 * standards stores blank optional cells as null. A per-instance random tag goes into the numbers,
 * so queries match only that test's rows.
 */
using System;
using System.Data;
using System.Linq;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.LawnWorkOrders.TuftingProdNotes;
using CYVIVO.MES.ProduceConfirms;
using CYVIVO.MES.ProduceConfirms.Datas;
using CYVIVO.MES.PrenatalPreparas.Enums;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.ProductSilkWaters;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.Common;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 095 的簇绒通知单列表（已扫描筒子数按本通知单的卷号段计）、投料明细分页（总数是全部明细数）、
    /// 首件三方确认保存（唯一一项定性结果为空时拒绝）、草丝扣水标准导入（可选列留空存为空）
    /// </summary>
    [Collection("DataTests")]
    public class LawnNoteFeedAndImportTests
    {
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public LawnNoteFeedAndImportTests()
        {
            PartTables.Migrate(typeof(TuftingProdNote), typeof(ProductNoteVolume), typeof(VolumeNoSortie), typeof(LawnWOProdNote), typeof(LawnFacProdNote),
                typeof(TuftingProdNoteIpn), typeof(LawnOpenCompleteRecord), typeof(ProductFeedRecord), typeof(FeedRecordDetail), typeof(ItemLabel), typeof(PackingLabelEx),
                typeof(ProduceConfirm), typeof(ProdConfirmDetail), typeof(ProductSilkWater));
        }

        [Fact]
        public void The_tufting_note_list_counts_the_packed_volumes_of_each_note()
        {
            var note = new TuftingProdNote { No = "TN-" + _tag };
            RF.Save(note);
            // Starts from a random positive id, and each volume takes the next value, so the three
            // volume ids differ.
            var volumeId = Math.Abs(Guid.NewGuid().GetHashCode()) + 1d;
            // Two packed volumes and one unpacked: the displayed tube count must be 2, counting
            // only packed ones.
            foreach (var packed in new[] { true, true, false })
            {
                RF.Save(new ProductNoteVolume { ProdNoteId = note.Id, ProductionVolumeId = volumeId++, PackOrNot = packed });
            }

            var list = AppRuntime.Service.Resolve<TuftingProdNoteController>().GetList(new TuftingProdNoteCriteria { No = "TN-" + _tag });

            Assert.Equal(2, list.Single().DispTubeCount);
        }

        [Fact]
        public void A_page_of_feed_details_carries_the_count_of_all_details()
        {
            var note = new ProductionNote { No = "PN-" + _tag };
            RF.Save(note);
            var checker = new CYVIVO.Common.Employees.Employee { Code = "E" + _tag, Name = "审核人" };
            RF.Save(checker);
            // The same note id fills both WorkOrderId and ProductionNoteId, and the checker is a
            // saved employee.
            var record = new ProductFeedRecord { WorkOrderId = note.Id, ProductionNoteId = note.Id, ChecktorId = checker.Id };
            // Three details with distinct label numbers. Page 1 with size 2 returns two rows,
            // while TotalCount stays at 3.
            for (var i = 0; i < 3; i++) record.FeedRecordDetailList.Add(new FeedRecordDetail { LabelNo = "L" + i + _tag, Qty = 1 });
            RF.Save(record);

            var page = AppRuntime.Service.Resolve<ProductFeedRecordController>()
                .GetList(new FeedRecordDetailCriteria { ProductionNoteId = note.Id, PagingInfo = new PagingInfo(1, 2) });

            Assert.Equal(2, page.Count);
            Assert.Equal(3, page.TotalCount);
        }

        [Fact]
        public void Saving_a_confirmation_whose_only_qualitative_result_is_missing_is_refused()
        {
            var note = new ProductionNote { No = "PN-" + _tag };
            RF.Save(note);
            var confirm = new ProduceConfirm { No = "PC-" + _tag, ProductionNoteId = note.Id };
            confirm.ProdConfirmDetailList.Add(new ProdConfirmDetail { ConfirmType = ConnfirmTypeEnum.Qualitative, ConfirmProject = "外观" });
            RF.Save(confirm);
            var detail = confirm.ProdConfirmDetailList.Single();
            // The update carries the detail's id and qualitative type but no result, which leaves
            // the only qualitative item without a value.
            var item = new ProduceConfirmItem { ID = confirm.Id };
            item.DetailInfos.Add(new ProduceConfirmDtlData { DtlId = detail.Id, ProduceConfirmId = confirm.Id, ConfirmType = (int)ConnfirmTypeEnum.Qualitative });

            Assert.Throws<ValidationException>(() => AppRuntime.Service.Resolve<ProduceConfirmController>().UpdateProduceConfirm(item, 3));

            // After the refusal the stored detail still has no result, so nothing was written.
            Assert.Null(RF.GetById<ProdConfirmDetail>(detail.Id).ConfirmResult);
        }

        [Fact]
        public void A_silk_water_row_with_blank_optional_columns_is_saved_with_those_values_empty()
        {
            var table = new DataTable();
            // Columns carry the headers the import handler reads: category, silk series, hot and
            // cold season water, hot season start and end dates, and remark, all typed as strings.
            foreach (var name in new[] { "分类", "草丝系列", "热季扣水", "冷季扣水", "热季开始日期", "热季结束日期", "备注" }) table.Columns.Add(name, typeof(string));
            // Only hot season water is filled with 1.5. The cold value and both dates are empty
            // strings and must be stored as null, not zero or a default date.
            table.Rows.Add("成品", "S" + _tag, "1.5", "", "", "", "");

            AppRuntime.Service.Resolve<ImportController>().ProcessImportData(table, typeof(ImportProductSilkHandle));

            var saved = RF.Query<ProductSilkWater>().Where(p => p.SilkSeries == "S" + _tag).ToList().Single();
            Assert.Equal(1.5m, saved.HotSeasonWater);
            Assert.Null(saved.ColdSeasonWater);
            Assert.Null(saved.HotSeasonStartTime);
            Assert.Null(saved.HotSeasonEndTime);
        }
    }
}
