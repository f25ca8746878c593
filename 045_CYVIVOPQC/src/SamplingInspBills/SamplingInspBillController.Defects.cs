/*
 * Collects the comma-separated defect ids on inspection details into one list of distinct numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.PQC.SamplingInspBills
{
    public partial class SamplingInspBillController
    {
        /// <summary>
        /// 汇总过程检验明细上的不良代码（逗号分隔的不良Id），去重后返回
        /// </summary>
        public virtual List<double> VirtualGetDefectIds(IList<SamplingInspBillDetail> details)
        {
            var defectCodes = new List<string>();
            if (details != null && details.Count > 0)
            {
                foreach (var item in details)
                {
                    // Null details and details without codes are skipped. A null or empty list
                    // returns an empty list.
                    if (item == null || string.IsNullOrEmpty(item.DefectCodes)) continue;
                    // Union keeps first-seen order and drops repeats, so "3,5" then "5,7" gives
                    // 3,5,7.
                    defectCodes = defectCodes.Union(item.DefectCodes.Split(',')).ToList();
                }
            }
            return defectCodes.ConvertAll(p => Convert.ToDouble(p));
        }
    }
}
