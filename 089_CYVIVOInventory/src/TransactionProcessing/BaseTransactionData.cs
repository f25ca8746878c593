using System;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;

namespace CYVIVO.Inventory.TransactionProcessing
{
    /// <summary>
    /// 库存交易的单据信息：交易类型、来源单据、货主/项目/任务、操作人等
    /// </summary>
    [Serializable]
    public class BaseTransactionData
    {
        /// <summary>交易类型</summary>
        public TransactionType TransactionType { get; set; }

        /// <summary>单据类型</summary>
        public OrderType OrderType { get; set; }

        /// <summary>单据小类</summary>
        public double? TransactionId { get; set; }

        /// <summary>单据号</summary>
        public string BillNo { get; set; }

        /// <summary>单据ID</summary>
        public double BillId { get; set; }

        /// <summary>单据行号</summary>
        public string BillDetailNo { get; set; }

        /// <summary>单据明细ID</summary>
        public double BillDetailId { get; set; }

        /// <summary>来源单据ID（外部系统）</summary>
        public string SourceBillId { get; set; }

        /// <summary>来源单据明细ID（外部系统）</summary>
        public string SourceBillDtlId { get; set; }

        /// <summary>操作人工号</summary>
        public string EmployeeNo { get; set; }

        /// <summary>货主</summary>
        public string StorerCode { get; set; }

        /// <summary>项目号</summary>
        public string ProjectNo { get; set; }

        /// <summary>任务号</summary>
        public string TaskNo { get; set; }

        /// <summary>任务等级</summary>
        public TaskLevel TaskLevel { get; set; }

        /// <summary>库存状态</summary>
        public OnhandState? OnhandState { get; set; }

        /// <summary>组织（车间）</summary>
        public double? EnterpriseId { get; set; }

        /// <summary>供应商</summary>
        public double? SupplierId { get; set; }

        /// <summary>客户</summary>
        public double? CustomerId { get; set; }

        /// <summary>采购单位</summary>
        public string PurchaseUnit { get; set; }

        /// <summary>采购数量</summary>
        public decimal? PurchaseQty { get; set; }

        /// <summary>采购单位换算系数</summary>
        public decimal ConvertFigre { get; set; }

        /// <summary>播种方式</summary>
        public SowType? SowType { get; set; }

        /// <summary>播种工位</summary>
        public string SowStationCode { get; set; }

        /// <summary>备注</summary>
        public string Remark { get; set; }

        /// <summary>关联单号</summary>
        public string RelationOrderNo { get; set; }
    }
}
