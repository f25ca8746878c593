/*
 * Saves a fitting scrap bill through its controller against MariaDB, reads back its single detail
 * by the returned bill id, edits that detail and saves again. It then checks that the stored
 * remark is the edited one. The constructor drops the three scrap tables first, so each run
 * recreates them from the current mappings.
 */
using System;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.EMS.Fittings;
using CYVIVO.EMS.Fittings.Scraps;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 005 的配件报废单经它自己的控制器在 MariaDB 上保存：新单的明细挂在新单上，再次保存时改过的明细按改后的值保存
    /// </summary>
    [Collection("DataTests")]
    public class FittingScrapTests
    {
        public FittingScrapTests()
        {
            // The connection string comes from CYVIVO_TEST_DB. A blank or missing value falls back
            // to a local default.
            var cs = Environment.GetEnvironmentVariable("CYVIVO_TEST_DB");
            if (string.IsNullOrWhiteSpace(cs)) cs = "Server=127.0.0.1;Port=3306;Database=cyvivo_test;User ID=cyvivo;Password=cyvivo";
            DbSetting.SetSetting("master", cs);
            // The tables are dropped in flow, detail, bill order before they are recreated.
            using (var db = DbAccesserFactory.Create("master"))
                foreach (var table in new[] { "EMS_FITTING_SCRAP_FLOW", "EMS_FITTING_SCRAP_DTL", "EMS_FITTING_SCRAP" })
                    db.ExecuteNonQuery("DROP TABLE IF EXISTS " + table);
            PartTables.Migrate(typeof(FittingScrap), typeof(FittingScrapDetail), typeof(FittingScrapFlow));
        }

        [Fact]
        public void A_new_bills_details_belong_to_it_and_an_edited_detail_is_saved_as_edited()
        {
            var ctl = AppRuntime.Service.Resolve<FittingController>();
            var bill = new FittingScrap { ScarpDocumentNo = "FS-1", FittingScrapType = FittingScrapType.Normal };
            var details = new EntityList<FittingScrapDetail> { new FittingScrapDetail { FittingSerialNo = "SN-1", GrindingCount = 1, Remark = "崩刃" } };

            // The bill has no id before this call. The returned id is what the saved detail must
            // reference.
            var id = ctl.SaveFittingScrapData(bill, details, new EntityList<FittingScrapFlow>());

            var stored = Assert.Single(ctl.GetScrapDetailList(p => p.FittingScrapId == id));
            stored.Remark = "断裂";
            // The second save passes the bill reloaded by id, only the edited detail, and an empty
            // flow list.
            ctl.SaveFittingScrapData(RF.GetById<FittingScrap>(id), new EntityList<FittingScrapDetail> { stored }, new EntityList<FittingScrapFlow>());

            Assert.Equal("断裂", Assert.Single(ctl.GetScrapDetailList(p => p.FittingScrapId == id)).Remark);
        }
    }
}
