using System;
using System.Collections.Generic;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory.Transactions;

namespace CYVIVO.Inventory.Task
{
    /// <summary>
    /// 完成任务的数据：按单据类型 + 单据明细 + 任务来源定位任务，记录实际的库存移动与作业人员
    /// </summary>
    [Serializable]
    public class TaskFinishData
    {
        /// <summary>单据类型</summary>
        public OrderType OrderType { get; set; }

        /// <summary>单据明细ID</summary>
        public double BillDtlId { get; set; }

        /// <summary>任务来源ID</summary>
        public double TaskSourceId { get; set; }

        /// <summary>实际批次</summary>
        public double? LotId { get; set; }

        /// <summary>实际库存移动</summary>
        public StockTrans StockTrans { get; set; }

        /// <summary>实际作业人员</summary>
        public List<double> EmployeeIdList { get; set; } = new List<double>();
    }
}
