/*
 * Builds the next traceability sub-lot number for today from a count of existing numbers.
 */
using System;
using System.Linq;

namespace CYVIVO.MES.TaskManagement.Reports
{
    public partial class ReportController
    {
        /// <summary>
        /// 取新的追溯子批号：SL + 日期 + 当天序号
        /// </summary>
        public virtual string GetSubLotRecordNo()
        {
            var prefix = "SL" + DateTime.Now.ToString("yyyyMMdd");
            var count = Query<SubLotRecord>().Where(p => p.RetrospectNo.StartsWith(prefix)).Count();
            // The count of numbers already carrying today's prefix, plus one, padded by D4. With 3
            // existing the suffix is 0004; past 9999 it grows to five digits.
            return prefix + (count + 1).ToString("D4");
        }
    }
}
