using System;

namespace CYVIVO.QMS.ApiModel
{
    /// <summary>
    /// This holds one bill's creation time and its standard inspection time. InspStdTime is null
    /// when no standard time is set.
    /// </summary>
    public class BillInspTimeModel
    {
        /// <summary>
        /// 单据id
        /// </summary>
        public double BillId { get; set; }

        /// <summary>
        /// 建单日期
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 标准检验时间
        /// </summary>
        public decimal? InspStdTime { get; set; }
    }
}
