/*
 * Checks BarTenderLabelHelper.BatchUpdateValues with a '|'-separated header and two data rows: the
 * PrintBlueman override replaces A1's False, fills the column A2 lacked, and the trailing newline
 * is dropped.
 */
using System.Collections.Generic;
using CYVIVO.Util;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 019 的 BarTender 标签数据：按列名改写的值写进每一行数据的那一列
    /// </summary>
    public class BarTenderLabelTests
    {
        [Fact]
        public void An_override_reaches_its_column_in_every_data_row()
        {
            var body = BarTenderLabelHelper.BatchUpdateValues("Sn|PrintBlueman\n", "A1|False\nA2\n",
                new Dictionary<string, string> { ["PrintBlueman"] = "True" });

            Assert.Equal("A1|True\nA2|True", body);
        }
    }
}
