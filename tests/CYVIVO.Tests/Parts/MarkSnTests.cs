/*
 * Checks that writing a marked serial through MarkController stores the operator's name but no
 * password, and raises the record's mark count.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MES.Marks;
using CYVIVO.MES.Marks.Controllers;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 095 的刻标：写入刻标记录序列号
    /// </summary>
    [Collection("DataTests")]
    public class MarkSnTests
    {
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public MarkSnTests()
        {
            PartTables.Migrate(typeof(MarkSN), typeof(MarkRecord));
        }

        [Fact]
        public void A_marked_serial_is_saved_with_its_operator_but_not_the_operators_password()
        {
            var record = new MarkRecord();
            RF.Save(record);

            // The written serial is read back by its id, so the checks see what was stored rather
            // than the returned object.
            var written = AppRuntime.Service.Resolve<MarkController>().WriteToMarkSN(record, "M" + _tag, "op" + _tag, "pw" + _tag);

            var saved = RF.GetById<MarkSN>(written.Id);
            Assert.Equal("op" + _tag, saved.Username);
            Assert.Null(saved.Password);
            // One write on a new record gives a mark count of 1.
            Assert.Equal(1, RF.GetById<MarkRecord>(record.Id).MarkQty);
        }
    }
}
