/*
 * Checks items and their inbound types against a rebuilt database. The constructor drops and
 * recreates the unit, item and inbound tables. The test saves one unit, two items and three item
 * and inbound-type pairs, then queries by inbound type through the resolved controller. It also
 * checks that a repeated pair is refused and that an item is found by a padded code.
 */
using System;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.Items.ItemInbounds;
using CYVIVO.Items.ItemInbounds.Enums;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 091 的物料与入库类型经它自己的控制器在 MariaDB 上按入库类型查询（带物料编码、名称视图属性），重复的物料与类型被拒
    /// </summary>
    [Collection("DataTests")]
    public class ItemsTests
    {
        public ItemsTests()
        {
            // The connection string comes from the CYVIVO_TEST_DB environment variable; an unset
            // or blank value falls back to a local default so the test can run without setup.
            var cs = Environment.GetEnvironmentVariable("CYVIVO_TEST_DB");
            if (string.IsNullOrWhiteSpace(cs)) cs = "Server=127.0.0.1;Port=3306;Database=cyvivo_test;User ID=cyvivo;Password=cyvivo";
            DbSetting.SetSetting("master", cs);
            using (var db = DbAccesserFactory.Create("master"))
            {
                // Dropping inbound rows before items, and items before units, matches the ItemId
                // and UnitId references the test builds, and gives every run empty tables.
                db.ExecuteNonQuery("DROP TABLE IF EXISTS ITEM_IN_BOUND");
                db.ExecuteNonQuery("DROP TABLE IF EXISTS ITEM");
                db.ExecuteNonQuery("DROP TABLE IF EXISTS UNIT");
            }
            DbMigrationRunner.MigrateTables("master", new[] { typeof(Unit), typeof(Item), typeof(ItemInbound) });
        }

        [Fact]
        public void Items_by_inbound_type_come_with_their_code_and_name_and_a_pair_is_not_added_twice()
        {
            var unit = new Unit { Code = "KG", Name = "千克", Precision = 2 };
            RF.Save(unit);
            var silk = new Item { Code = "M-001", Name = "草丝", UnitId = unit.Id, Type = ItemType.RawMaterial };
            var lump = new Item { Code = "M-002", Name = "硬块料", UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(silk);
            RF.Save(lump);

            // Lump is saved for two inbound types, so the DirtyItem query must return both items
            // while HardLump returns lump alone.
            RF.Save(new ItemInbound { ItemId = silk.Id, InboundType = InboundType.DirtyItem });
            RF.Save(new ItemInbound { ItemId = lump.Id, InboundType = InboundType.DirtyItem });
            RF.Save(new ItemInbound { ItemId = lump.Id, InboundType = InboundType.HardLump });

            var dirty = AppRuntime.Service.Resolve<ItemInboundController>().GetItemInbounds(InboundType.DirtyItem, new PagingInfo(1, 10));
            Assert.Equal(new[] { "M-001", "M-002" }, dirty.Select(p => p.ItemCode).OrderBy(p => p).ToArray());
            Assert.Equal("草丝", dirty.Single(p => p.ItemId == silk.Id).ItemName);
            Assert.Single(AppRuntime.Service.Resolve<ItemInboundController>().GetItemInbounds(InboundType.HardLump));

            // Saving silk with DirtyItem a second time repeats a stored pair and must raise
            // ValidationException.
            Assert.Throws<ValidationException>(() => RF.Save(new ItemInbound { ItemId = silk.Id, InboundType = InboundType.DirtyItem }));

            // The code is passed with spaces around it, so the lookup must trim it before matching
            // M-002; the unit name comes back as a view property of the item.
            var found = AppRuntime.Service.Resolve<ItemController>().GetItemFromCode(" M-002 ");
            Assert.Equal(lump.Id, found.Id);
            Assert.Equal("千克", found.UnitName);
        }
    }
}
