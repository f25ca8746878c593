using System;
using System.Collections.Generic;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;

namespace CYVIVO.Inventory.Task
{
    /// <summary>
    /// 生成任务的采集数据：单据信息、物料、批次，以及按来源ID（单据明细等）给出的库存移动
    /// </summary>
    [Serializable]
    public class TaskCollectData
    {
        /// <summary>单据信息</summary>
        public BaseTransactionData BaseTransactionData { get; set; } = new BaseTransactionData();

        /// <summary>作业类型</summary>
        public OperationType operationType { get; set; }

        /// <summary>物料</summary>
        public Item Item { get; set; }

        /// <summary>批次</summary>
        public Lot Lot { get; set; }

        /// <summary>物料扩展属性</summary>
        public string ItemExtProp { get; set; }

        /// <summary>物料扩展属性名称</summary>
        public string ItemExtPropName { get; set; }

        /// <summary>任务来源ID → 库存移动，每项生成一个任务</summary>
        public Dictionary<double, StockTrans> StockTransList { get; set; } = new Dictionary<double, StockTrans>();

        /// <summary>指定作业人员</summary>
        public List<double> EmployeeIdList { get; set; } = new List<double>();

        /// <summary>二级行号</summary>
        public string SecondLineNo { get; set; }

        /// <summary>任务组</summary>
        public double? TaskGroupId { get; set; }

        /// <summary>下达时间（为空时取生成时间）</summary>
        public DateTime? ReleaseDate { get; set; }

        /// <summary>任务初始状态（为空时为已下达）</summary>
        public TaskState? TaskState { get; set; }

        /// <summary>来源仓库</summary>
        public double? FromWarehouseId { get; set; }

        /// <summary>目标仓库</summary>
        public double? ToWarehouseId { get; set; }

        /// <summary>来源库区</summary>
        public double? FromAreaId { get; set; }

        /// <summary>建议来源工位</summary>
        public string SuggestFromStation { get; set; }

        /// <summary>建议目标工位</summary>
        public string SuggestToStation { get; set; }

        /// <summary>实际来源工位</summary>
        public string ActualFromStation { get; set; }

        /// <summary>实际目标工位</summary>
        public string ActualToStaion { get; set; }

        /// <summary>领取人</summary>
        public double? GetById { get; set; }

        /// <summary>允许批次为空</summary>
        public bool IsAllowEmptyLot { get; set; }
    }
}
