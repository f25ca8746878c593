/*
 * Saves equipment use bills through EquipUseController on a freshly rebuilt schema. The
 * constructor drops and re-creates the equipment account and use tables, so fixed codes such as
 * EQ-01 cannot clash with older rows. The test checks that a second unfinished bill for the same
 * machine is refused with a message naming its code. It also checks that a detail line saved with
 * its header takes the header's target department.
 */
using System;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS.EquipUses;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Equipments.Enums;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 005 的设备使用单经它自己的控制器保存：领用单的明细取表头的目标部门，已在其他未完成单据里的设备不能再加入
    /// </summary>
    [Collection("DataTests")]
    public class EquipUseTests
    {
        public EquipUseTests()
        {
            // The connection string comes from CYVIVO_TEST_DB, with a local default used when the
            // variable is empty or blank.
            var cs = Environment.GetEnvironmentVariable("CYVIVO_TEST_DB");
            if (string.IsNullOrWhiteSpace(cs)) cs = "Server=127.0.0.1;Port=3306;Database=cyvivo_test;User ID=cyvivo;Password=cyvivo";
            DbSetting.SetSetting("master", cs);
            // The detail table is dropped before its header and the account table. Migration then
            // re-creates all three empty.
            using (var db = DbAccesserFactory.Create("master"))
                foreach (var table in new[] { "EMS_EQ_USE_DET", "EMS_EQ_USE", "EquipAccount" })
                    db.ExecuteNonQuery("DROP TABLE IF EXISTS " + table);
            DbMigrationRunner.MigrateTables("master", new[] { typeof(EquipAccount), typeof(EquipUse), typeof(EquipUseDetail) });
        }

        [Fact]
        public void Equipment_on_an_unfinished_use_bill_is_not_added_to_another_and_lines_take_the_target_department()
        {
            var ctl = AppRuntime.Service.Resolve<EquipUseController>();
            var press = new EquipAccount { Code = "EQ-01", Name = "压机" };
            var oven = new EquipAccount { Code = "EQ-02", Name = "烘箱" };
            RF.Save(press);
            RF.Save(oven);

            EquipUse Bill(string no, EquipAccount equip)
            {
                // Every bill is a new use bill aimed at department 30; the detail leaves
                // ToDepartmentId unset, so any saved value must come from the header.
                var use = new EquipUse { No = no, Type = EquipUseType.Use, State = EquipUseState.New, ToDepartmentId = 30 };
                use.DetailList.Add(new EquipUseDetail { EquipAccountId = equip.Id });
                return use;
            }

            ctl.SaveEquipUse(Bill("U-1", press));
            // U-1 is still in the New state, so putting the press on another bill must throw a
            // ValidationException that names EQ-01.
            var held = Assert.Throws<ValidationException>(() => ctl.SaveEquipUse(Bill("U-2", press)));
            Assert.Contains("EQ-01", held.Message);

            // The number U-2 is accepted with the oven, which is on no other bill.
            ctl.SaveEquipUse(Bill("U-2", oven));
            var line = RF.Query<EquipUseDetail>().Where(p => p.EquipAccountId == oven.Id).ToList().Single();
            Assert.Equal(30, line.ToDepartmentId);
        }
    }
}
