/*
 * Checks that scanning an item label returns its remaining quantity and its failed-quality flag,
 * and that scanning an unknown label is rejected.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.LES.RetreatItemManage;
using CYVIVO.Packages.ItemLabels;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 031 退料扫描物料标签（桌面端 030 返修采集生产退料调用）
    /// </summary>
    [Collection("DataTests")]
    public class RetreatScanLabelTests
    {
        public RetreatScanLabelTests()
        {
            PartTables.Migrate(typeof(ItemLabel));
        }

        [Fact]
        public void A_scanned_label_gives_its_remaining_quantity_and_quality()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            // Qty 5 with RemainQty 3 tells the two apart; IsQualified is false.
            RF.Save(new ItemLabel { Label = "R" + tag, Qty = 5, RemainQty = 3, IsQualified = false });
            var ctl = AppRuntime.Service.Resolve<RetreatItemManageController>();

            var info = ctl.GetScanItemLabelInfo("R" + tag);
            // The scan reports RemainQty (3), not the label's total Qty (5), and IsFail is the
            // inverse of IsQualified.
            Assert.Equal(3, info.Qty);
            Assert.True(info.IsFail);
            // No label carries the X prefix with this tag, so the lookup fails.
            Assert.Throws<CYVIVO.Domain.Validation.ValidationException>(() => ctl.GetScanItemLabelInfo("X" + tag));
        }
    }
}
