/*
 * Tests four quality-data cases under a fixed API principal and inventory organisation that
 * Dispose restores. It parses defect Id strings with an empty segment, and fetches serials of an
 * in-stock roll by its key when its ProjectNo is empty. It also runs lawn quality queries on an
 * empty table and on a table with only yesterday's row, and re-saves a fixed sampling step read
 * back from the database.
 */
using System;
using System.Linq;
using CYVIVO.DataPortal;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.PQC.PatrolInspBills.Tufting;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Interface;
using CYVIVO.QMS.LawnQualitys;
using CYVIVO.QMS.LawnQualitys.Enums;
using CYVIVO.QMS.SamplingPlans;
using CYVIVO.Security;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 100 QMS：缺陷 Id 串带空段（"12,"）时仍取到缺陷编码；合同号为空的在库卷按其键取回序列号；
    /// 草坪质量查询在没有数据或没有昨日之前的数据时照常返回；从库中读回的固定抽样数仍是整数
    /// </summary>
    [Collection("DataTests")]
    public class QmsQualityDataTests : IDisposable
    {
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly (System.Security.Principal.IPrincipal, int?) _previous = (AppRuntime.Principal, AppRuntime.InvOrg);

        public QmsQualityDataTests()
        {
            // Also migrates tables that other parts write to when an item is saved.
            PartTables.Migrate(typeof(Defect), typeof(DefectCategory), typeof(ExceptionTracing), typeof(LawnQuality), typeof(SamplingStep),
                typeof(PackingLabelEx), typeof(PackingLabelSn), typeof(Warehouse), typeof(WareHouseExt), typeof(CYVIVO.MES.ProductionVolumes.VolumeNoSortie),
                // 保存物料时其他部件的提交处理写入的表
                typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty), typeof(ItemStorage), typeof(ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram));
            AppRuntime.Principal = new DataPortalPrincipal(new LoginUser { Id = 3, EmployeeId = 1, Code = "api", Name = "接口用户" });
            AppRuntime.InvOrg = 1;
        }

        public void Dispose() => (AppRuntime.Principal, AppRuntime.InvOrg) = _previous;

        [Fact]
        public void Defect_ids_ending_with_a_comma_still_give_the_defect_codes()
        {
            var category = new DefectCategory { Code = "DC" + _tag, Description = "外观" + _tag };
            RF.Save(category);
            var defect = new Defect { Code = "D" + _tag, Description = "色差" + _tag, DefectCategoryId = category.Id };
            RF.Save(defect);
            // DefectCodes is the defect Id followed by a comma, leaving an empty segment after it.
            var bill = new ExceptionTracing { DefectCodes = defect.Id + "," };

            // The bill is not saved; SetDefects fills JoinDefectCodes on the in-memory object
            // passed in the list.
            AppRuntime.Service.Resolve<MultiDefectBillController>().SetDefects(new EntityList<ExceptionTracing> { bill });
            // The empty segment is skipped, and the joined codes are exactly the one defect's
            // code.
            Assert.Equal("D" + _tag, bill.JoinDefectCodes);
        }

        [Fact]
        public void The_serials_of_a_roll_without_contract_number_are_found_by_its_key()
        {
            var unit = new Unit { Code = "U" + _tag, Name = "卷" + _tag, Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = "M" + _tag, Name = "草坪" + _tag, UnitId = unit.Id, Type = ItemType.Product };
            RF.Save(item);
            var warehouse = new Warehouse { Code = "W" + _tag, Name = "成品仓" + _tag };
            RF.Save(warehouse);
            var label = new PackingLabelEx { No = "L" + _tag, ItemId = item.Id, Qty = 30, VolumeNoSortie = "V" + _tag, VolumeNo = "1" };
            RF.Save(label);
            // The serial has an empty ProjectNo and a TaskNo of PN plus the tag. It is InStorage
            // in the new warehouse.
            RF.Save(new PackingLabelSn { Sn = label.No, PackingLabelId = label.Id, ItemId = item.Id, SNState = SNState.InStorage, Qty = 30, WarehouseId = warehouse.Id, ProjectNo = "", TaskNo = "PN" + _tag });
            var ctl = AppRuntime.Service.Resolve<InterfaceController>();

            // Queried by ProductionNoteNo equal to the serial's TaskNo; Single expects exactly one
            // roll.
            var roll = ctl.GetVolumeNoSorties(new VolumeNoSortieModelCriteria { ProductionNoteNo = "PN" + _tag }).Single();
            // The roll's Id, cast to string, is the key passed back to fetch its serials. Only the
            // one label's serial should come back.
            Assert.Equal(new[] { label.No }, ctl.GetVolumeNoSortieSns((string)roll.Id).Select(p => p.Sn));
        }

        [Fact]
        public void Lawn_quality_queries_answer_without_earlier_rows()
        {
            // Id > 0 matches every row, so the table is empty for the first query.
            DB.Delete<LawnQuality>().Where(p => p.Id > 0).Execute();
            var ctl = AppRuntime.Service.Resolve<LawnQualityController>();
            // With no rows, the query returns an empty result instead of failing.
            Assert.Empty(ctl.QueryLawnQuality(1, 0));

            // The only row is dated yesterday, with a MonthToDate of 12.
            RF.Save(new LawnQuality { Date = DateTime.Today.AddDays(-1), Team = TeamEnum.ColourDiff, Type = QualityTypeEnum.InternalPriceDecline, MonthToDate = 12 });
            try
            {
                // The day query must return the 12 from yesterday's row when no older row exists.
                Assert.Equal(12m, ctl.QueryLawnQualityDay(1, 0));
            }
            finally
            {
                // Clears the table again even if the assert fails, so later tests start empty.
                DB.Delete<LawnQuality>().Where(p => p.Id > 0).Execute();
            }
        }

        [Fact]
        public void A_fixed_sample_count_read_back_from_the_database_can_be_saved_again()
        {
            // Fixed sampling with SampleQty 5, Ac 0 and Re 1.
            var step = new SamplingStep { Code = "SS" + _tag, Description = "固定抽样" + _tag, SamplingMethod = SamplingMethod.Fixed, SampleQty = 5, Ac = 0, Re = 1 };
            RF.Save(step);
            // Reloaded so the saved object carries the sample count as read from the database.
            var saved = RF.GetById<SamplingStep>(step.Id);
            saved.Description = "固定抽样5" + _tag;

            // Saving the reloaded step must succeed; the changed description read back shows the
            // write went through.
            RF.Save(saved);
            Assert.Equal("固定抽样5" + _tag, RF.GetById<SamplingStep>(step.Id).Description);
        }
    }
}
