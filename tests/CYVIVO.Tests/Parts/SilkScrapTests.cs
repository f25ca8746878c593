/*
 * Tests the state rules of silk scrap orders and the import of scrap lines. A helper saves an
 * order with one line in a chosen state. The submit, undo and scrap calls are checked by their
 * error text and by the state that remains stored. The import test builds a DataTable the way the
 * import controller expects it. It sends the same label on two rows and expects the duplicate to
 * be reported and no line to be saved.
 */
using System;
using System.Data;
using System.Linq;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.SilkScraps;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 032 草丝报废单（SilkScrapController、ImportSilkScrapDetailHandle 经 072 ImportController）：
    /// 提交、撤销、处理只按单据状态进行；导入时同一条码不能报废两次
    /// </summary>
    [Collection("DataTests")]
    public class SilkScrapTests
    {
        /// <summary>
        /// A per-test suffix for order numbers and for the item, unit and label codes.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public SilkScrapTests()
        {
            PartTables.Migrate(typeof(SilkScrap), typeof(SilkScrapDetail), typeof(SilkScrapLabel), typeof(ScrapItemRule), typeof(PackingLabelEx), typeof(PackingLabelSn),
                typeof(ItemPackageRule), typeof(ItemPackageRuleDetail),
                // 保存物料时其他部件的提交处理写入的表
                typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty), typeof(ItemStorage), typeof(ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram));
        }

        /// <summary>
        /// The header and its single line get the same state. The cost center is 9 unless
        /// withCostCenter is false, in which case it is null.
        /// </summary>
        private SilkScrap Order(SilkScrapOrderState state, bool withCostCenter = true)
        {
            var order = new SilkScrap { No = "SS-" + _tag, SilkScrapOrderState = state };
            order.SilkScrapDetailList.Add(new SilkScrapDetail { LineNo = 1, ItemId = 1, ScrapQty = 5, WarehouseId = 7, RecWarehouseId = 8, ScrapItemId = 2,
                CostCenterId = withCostCenter ? 9 : (double?)null, SilkScrapOrderState = state });
            RF.Save(order);
            return order;
        }

        [Fact]
        public void A_finished_order_cannot_be_undone_and_an_unsubmitted_order_cannot_be_finished()
        {
            var ctl = AppRuntime.Service.Resolve<SilkScrapController>();
            var finished = Order(SilkScrapOrderState.Finish);
            var created = Order(SilkScrapOrderState.Create);

            // new() { id } builds the list type the controller expects. Each refusal is checked by
            // a fragment of its message.
            Assert.Contains("不能撤销提交", Assert.Throws<ValidationException>(() => ctl.UndoSumbitSilkScrap(new() { finished.Id })).Message);
            Assert.Contains("只有已提交", Assert.Throws<ValidationException>(() => ctl.ScrapSilkScrap(new() { created.Id })).Message);

            // Reloading shows that both refused calls left the stored states unchanged.
            Assert.Equal(SilkScrapOrderState.Finish, RF.GetById<SilkScrap>(finished.Id).SilkScrapOrderState);
            Assert.Equal(SilkScrapOrderState.Create, RF.GetById<SilkScrap>(created.Id).SilkScrapOrderState);
        }

        [Fact]
        public void Submitting_a_line_without_a_cost_center_is_refused_with_that_message()
        {
            var order = Order(SilkScrapOrderState.Create, withCostCenter: false);

            var ex = Assert.Throws<ValidationException>(() => AppRuntime.Service.Resolve<SilkScrapController>().SumbitSilkScrap(new() { order.Id }));

            Assert.Contains("成本中心不能为空", ex.Message);
            // The refused submit leaves the order in Create.
            Assert.Equal(SilkScrapOrderState.Create, RF.GetById<SilkScrap>(order.Id).SilkScrapOrderState);
        }

        [Fact]
        public void A_label_given_on_two_rows_of_the_import_is_reported_and_no_line_is_saved()
        {
            var unit = new Unit { Code = "U" + _tag, Name = "kg" + _tag, Precision = 2 };
            RF.Save(unit);
            var item = new Item { Code = "S" + _tag, Name = "草丝" + _tag, UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            // Warehouse Z110 is saved only when missing, because the database is shared across
            // tests and runs.
            if (AppRuntime.Service.Resolve<WarehouseController>().GetWarehouseByCode("Z110") == null)
                RF.Save(new Warehouse { Code = "Z110", Name = "废丝仓" });
            var label = new PackingLabelEx { No = "L" + _tag, ItemId = item.Id, Qty = 5, Lot = "LOT" + _tag };
            RF.Save(label);
            // The label's serial record uses the label number as Sn and is InStorage with quantity
            // 5.
            RF.Save(new PackingLabelSn { Sn = label.No, PackingLabelId = label.Id, ItemId = item.Id, SNState = SNState.InStorage, Qty = 5, WarehouseId = 7 });
            var order = new SilkScrap { No = "SS-" + _tag, SilkScrapOrderState = SilkScrapOrderState.Create, SilkScrapOrderType = SilkScrapOrderType.LawnScrap };
            RF.Save(order);

            var table = new DataTable();
            // Every column is a string, the way imported cells arrive. The ParentId column carries
            // the order id, so the handler knows which order receives the lines.
            foreach (var name in new[] { "物料编码", "条码", "物料批次号", "报废数量", "废丝料号", "指定成本中心", "备注", ImportDataHandle.ParentId }) table.Columns.Add(name, typeof(string));
            table.Rows.Add(item.Code, label.No, label.Lot, "5", "", "", "", order.Id.ToString());
            // The second row repeats the first row exactly, with the same label and a quantity of
            // 5.
            table.Rows.Add(item.Code, label.No, label.Lot, "5", "", "", "", order.Id.ToString());
            var result = AppRuntime.Service.Resolve<ImportController>().ProcessImportData(table, typeof(ImportSilkScrapDetailHandle));

            // Row index 1, the repeated row, must carry a message containing "重复".
            Assert.Contains("重复", result.Rows[1][ImportDataHandle.MessageColumnName].ToString());
            // No line is saved for the order, so the duplicate blocks the whole import and not
            // only the second row.
            Assert.Empty(RF.Query<SilkScrapDetail>().Where(p => p.SilkScrapId == order.Id).ToList());
        }
    }
}
