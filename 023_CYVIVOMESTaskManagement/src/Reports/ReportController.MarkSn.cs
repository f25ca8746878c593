/*
 * Tells whether a serial number already has a marking record.
 */
using System.Linq;
using CYVIVO.MES.Marks;

namespace CYVIVO.MES.TaskManagement.Reports
{
    public partial class ReportController
    {
        /// <summary>
        /// 序列号是否已有刻标记录（已刻标的序列号不能再采集、检验）
        /// </summary>
        /// <param name="sn">序列号</param>
        public virtual bool HasMarkSN(string sn)
        {
            // Blank or whitespace input returns false without querying.
            if (string.IsNullOrWhiteSpace(sn)) return false;
            return Query<MarkSN>().Where(p => p.SN == sn).FirstOrDefault() != null;
        }
    }
}
