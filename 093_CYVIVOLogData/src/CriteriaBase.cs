using CYVIVO.Domain;
using System;
using System.Collections.Generic;

namespace CYVIVO.LogData
{
    /// <summary>
    /// 查询条件的基类
    /// </summary>
    public class CriteriaBase
    {
        /// <summary>
        /// 页码，从1开始
        /// </summary>
        public int PageNumber { get; set; }

        /// <summary>
        /// 每页记录数
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// 库存组织
        /// </summary>
        public string InvOrg { get; set; }


        //操作人
        public string LogBy { get; set; }

        //开始时间
        public DateTime? LogBeginTime { get; set; }

        //截止时间
        public DateTime? LogEndTime { get; set; }

        //耗时开始位置
        public long? MinElapsed { get; set; }

        //耗时截止位置
        public long? MaxElapsed { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public IList<OrderInfo> OrderInfos { get; set; }

        /// <summary>
        /// When set, this matches a single log number.
        /// </summary>
        public long? LogNum { get; set; }
    }
}
