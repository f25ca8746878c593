/*
 * Covers three inspection behaviours: the random auto-fill value between two limits, the failure
 * report filtered by one inspection item, and the whole-bill result of a sampling bill. The first
 * test needs no database. The other two migrate only the tables they write.
 */
using System;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.PQC.FinInspBills;
using CYVIVO.PQC.SamplingInspBills;
using CYVIVO.PQC.ViewModels;
using CYVIVO.QMS.Common;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 045 的成品检验单与抽检单：自动填充定量值、不合格报表按检验项目筛选、整单结果判定
    /// </summary>
    [Collection("DataTests")]
    public class FinSamplingInspTests
    {
        [Fact]
        public void Auto_fill_never_gives_an_excluded_lower_limit()
        {
            // 下限 >1（不含），上限 <1.2，精度 2
            for (int i = 0; i < 200; i++)
                Assert.True(FinInspBillController.GetRandomNumber(1.2m, 1m, CompareType.GreaterThan, CompareType.LessThan, 2, 0) > 1m);
        }

        [Fact]
        public void The_failure_report_filtered_by_inspection_item_returns_the_bill_once()
        {
            PartTables.Migrate(typeof(FinInspBill), typeof(FinInspSample), typeof(FinInspSampleDetail), typeof(SamplingInspBill), typeof(SamplingInspBillDetail));
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var bill = new FinInspBill { No = "FI-" + tag, IsFinInsp = true, InspectionResult = InspectionResult.Disqualified };
            // Saving without validations means the bill only needs the fields the report filter
            // reads.
            RepositoryFactory.SaveIngoreValidations(bill);
            // 第一个样本没有该项目：样本的 Id 与单据的 Id 不同
            for (int i = 0; i < 3; i++)
            {
                var sample = new FinInspSample { Code = tag + i, FinInspBillId = bill.Id };
                RepositoryFactory.SaveIngoreValidations(sample);
                // Two samples (i = 1 and 2) carry the matching item. The report must collapse them
                // into the one bill that Assert.Single expects, and that bill's id must match.
                if (i > 0) RepositoryFactory.SaveIngoreValidations(new FinInspSampleDetail { FinInspSampleId = sample.Id, InspectItemName = "外观" + tag });
            }
            var ctl = AppRuntime.Service.Resolve<FinInspBillController>();
            var criteria = new DisqualifiedReprotViewModleCriteria { InspectionItem = "外观" + tag, InspectionDate = new DateRange() };
            Assert.Equal(bill.Id, Assert.Single(ctl.GetFinInspBills(criteria)).Id);
            // No sampling bill was saved, so the sampling-bill side of the same criteria must come
            // back empty.
            Assert.Empty(ctl.GetSamplingInspBill(criteria));
        }

        [Fact]
        public void A_bill_with_an_undetermined_enabled_item_is_not_judged_qualified()
        {
            PartTables.Migrate(typeof(SamplingInspBill), typeof(SamplingInspBillDetail));
            var bill = new SamplingInspBill();
            // Both details are enabled: one is qualified and one has no result yet.
            bill.DetailList.Add(new SamplingInspBillDetail { IsEnable = true, InspectionResult = InspectionResult.Qualified });
            bill.DetailList.Add(new SamplingInspBillDetail { IsEnable = true, InspectionResult = null });
            AppRuntime.Service.Resolve<SamplingInspBillController>().MatchBillResult(bill);
            // Because one enabled item is undetermined, the whole bill's result must stay null
            // rather than become qualified.
            Assert.Null(bill.InspectionResult);
        }
    }
}
