using System;

namespace CYVIVO.QMS.Reports
{
    /// <summary>
    /// 合格率报表的一行：某检验日（及其周次）某统计项（检验总批次、合格批次）的数量
    /// </summary>
    [Serializable]
    public class XQualifiedRateReport
    {
        /// <summary>检验日期</summary>
        public DateTime InspectionDate { get; set; }

        /// <summary>检验日期在当年的周次</summary>
        public int Week { get; set; }

        /// <summary>统计项名称</summary>
        public string DescName { get; set; }

        /// <summary>数量</summary>
        public int Qty { get; set; }
    }
}
