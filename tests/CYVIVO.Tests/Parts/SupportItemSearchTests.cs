/*
 * Checks the paged supporting-item search that filters by item name. A pairing links one item to
 * another item. Here both items' names contain the searched text, yet the pairing must come back
 * as one row, and the paging total must count it once.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.WMS;
using CYVIVO.WMS.SupportItems;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 032 配套物料清单查询（SupportItemController.GetSupportItem，配套物料界面按物料名称或物料管理员查询）
    /// </summary>
    [Collection("DataTests")]
    public class SupportItemSearchTests
    {
        /// <summary>
        /// An eight-character random tag keeps codes and names unique across runs that share the
        /// database. It also stops the name filter from matching rows left by other tests.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public SupportItemSearchTests()
        {
            PartTables.Migrate(typeof(SupportItem));
        }

        [Fact]
        public void A_pairing_whose_two_items_both_match_the_name_is_listed_once()
        {
            var unit = new Unit { Code = "U" + _tag, Name = "个", Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = "A" + _tag, Name = "螺栓" + _tag, UnitId = unit.Id, Type = ItemType.RawMaterial };
            // The linked item's name starts with the first item's name, so a name filter applied
            // to both sides of the pairing matches twice.
            var link = new Item { Code = "B" + _tag, Name = "螺栓" + _tag + "垫", UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            RF.Save(link);
            RF.Save(new SupportItem { Code = "S" + _tag, ItemId = item.Id, BatchCode = "1", LinkItemId = link.Id, LinkBatchCode = "2" });

            var criteria = new SupportItemCriteria { ItemName = "螺栓" + _tag, PagingInfo = new PagingInfo(1, 20) };
            var found = AppRuntime.Service.Resolve<SupportItemController>().GetSupportItem(criteria);

            Assert.Single(found);
            // The total is written back into the criteria's PagingInfo, so it must also be 1 and
            // not 2.
            Assert.Equal(1, criteria.PagingInfo.TotalCount);
        }
    }
}
