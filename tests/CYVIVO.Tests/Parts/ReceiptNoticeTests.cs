/*
 * Checks that the target outsourcing order number saved on a notice in the Save prepare state
 * reads back unchanged from the database.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.WMS.Receipt;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 046 收货通知单：目标委外订单号在普通通知单上保存
    /// </summary>
    [Collection("DataTests")]
    public class ReceiptNoticeTests
    {
        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);

        public ReceiptNoticeTests()
        {
            // Only the four notice tables are migrated, on each construction.
            PartTables.Migrate(typeof(Asn), typeof(AsnDetail), typeof(AsnDeliveryDetail), typeof(AsnSchedule));
        }

        [Fact]
        public void The_target_outsourcing_order_is_kept_on_a_notice()
        {
            var asn = new Asn { No = "OS" + _key, PrepareState = GoodsPrepareState.Save, OSBillFullNo = "WW" + _key };
            RF.Save(asn);

            Assert.Equal("WW" + _key, RF.GetById<Asn>(asn.Id).OSBillFullNo);
        }
    }
}
