/*
 * Checks that the sub-lot record number the report controller hands out continues from records
 * already saved that day. The test takes a number, saves a record with it and one serial, then
 * asks again. It expects the next number to have the same prefix and a counter one higher.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MES.TaskManagement.Reports;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 036 的创建追溯子批命令调用的服务器方法，经它的控制器
    /// </summary>
    [Collection("DataTests")]
    public class SubLotRecordTests
    {
        public SubLotRecordTests()
        {
            PartTables.Migrate(typeof(SubLotRecord), typeof(SubLotRecordSn));
        }

        [Fact]
        public void The_next_sub_lot_number_follows_the_saved_ones_of_the_day()
        {
            var controller = AppRuntime.Service.Resolve<ReportController>();
            var first = controller.GetSubLotRecordNo();
            Assert.StartsWith("SL" + DateTime.Now.ToString("yyyyMMdd"), first);
            var record = new SubLotRecord { RetrospectNo = first, ItemLotNo = "LOT1" };
            record.SubLotRecordSnList.Add(new SubLotRecordSn { Sn = "SN1" });
            RF.Save(record);
            var next = controller.GetSubLotRecordNo();
            Assert.NotEqual(first, next);
            // "SL" plus the eight-digit yyyyMMdd is ten characters, so Substring(10) is the
            // counter part. If the first number ends in 0001, the next one must parse to 2.
            Assert.Equal(int.Parse(first.Substring(10)) + 1, int.Parse(next.Substring(10)));
        }
    }
}
