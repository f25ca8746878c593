using CYVIVO.MES.ProductionDesigns;
using System;
using System.Collections.Generic;

namespace CYVIVO.MES.ProductionNotes.Datas
{
    /// <summary>
    /// Carries note values per work order and product; ingot length, group weight, stubble and
    /// group quantities are decimals, the rest plain strings.
    /// </summary>
    [Serializable]
    public class ProductionNoteData
    {
        /// <summary>
        ///锭长
        /// </summary>
        public decimal IngotLength { get; set; }

        /// <summary>
        /// 组重
        /// </summary>
        public decimal GroupWeightReqs { get; set; }

        /// <summary>
        /// 废料数
        /// </summary>
        public decimal StubbleQty { get; set; }

        /// <summary>
        ///组数
        /// </summary>
        public decimal GroupQty { get; set; }

        /// <summary>
        /// 合同号
        /// </summary>
        public string ContractNo { get; set; }

        /// <summary>
        /// 客户简称
        /// </summary>
        public string CustShortName { get; set; }

        /// <summary>
        /// 克重
        /// </summary>
        public string GramWeight { get; set; }

        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrderNo { get; set; }

        /// <summary>
        /// 品号
        /// </summary>
        public string ProductCode { get; set; }

        /// <summary>
        /// 品名
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// 针级
        /// </summary>
        public string StitchRate { get; set; }

        /// <summary>
        /// 针距
        /// </summary>
        public string Gauge { get; set; }
    }
    /// <summary>
    /// One sample order row, keyed by note number, with machine, contract, planned start and end
    /// times, production type, box count and free-text remarks.
    /// </summary>
    [Serializable]
    public class SampleOrderData
    {
        /// <summary>
        /// 单据号
        /// </summary>
        public string ProductionNoteNo { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 机台
        /// </summary>
        public string MachineCode { get; set; }
        /// <summary>
        /// 合同号
        /// </summary>
        public string ContractNo { get; set; }
        /// <summary>
        /// 计划开始时间
        /// </summary>
        public DateTime PlanBeginDate { get; set; }
        /// <summary>
        /// 计划完成时间
        /// </summary>
        public DateTime PlanEndDate { get; set; }
        /// <summary>
        /// 生产类型
        /// </summary>
        public ProductionType ProductionType { get; set; }
        /// <summary>
        /// 箱数
        /// </summary>
        public decimal BoxQty { get; set; }
        /// <summary>
        /// 客户简称
        /// </summary>
        public string CustShortName { get; set; }
        /// <summary>
        /// 版本
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// 排序号
        /// </summary>
        public int SortIndex { get; set; }
        /// <summary>
        /// 特殊说明
        /// </summary>
        public string SpecialRequirement { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string PlanRemark { get; set; }

    }
    /// <summary>
    /// Response for work order hours; Result starts as an empty list so callers can iterate it
    /// without a null check when no results are set.
    /// </summary>
    [Serializable]
    public class WorkOrderHourResponseData
    {
        /// <summary>
        /// 状态
        /// </summary>
        public bool Status { get; set; }
        /// <summary>
        /// 消息
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// 结果
        /// </summary>
        public List<WorkOrderHourResponseResultData> Result { get; set; } = new List<WorkOrderHourResponseResultData>();
    }

    /// <summary>
    /// One result row as received; the lower-case names match the incoming field names.
    /// </summary>
    [Serializable]
    public class WorkOrderHourResponseResultData
    {
        /// <summary>
        /// 计费标准
        /// </summary>
        public string avg_issue { get; set; }
        /// <summary>
        /// 工作中心编号
        /// </summary>
        public string assectCode { get; set; }
    }
}
