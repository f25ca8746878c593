using System;

namespace CYVIVO.EventMessages.MES.Release
{
    /// <summary>
    /// 任务数据
    /// </summary>
    [Serializable]
    public class TaskData
    {
        /// <summary>
        /// 工单编码
        /// </summary>
        public string WorkOrderNo { get; set; }

        /// <summary>
        /// 任务编码
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 派工数量
        /// </summary>
        public decimal DispatchQty { get; set; }

        /// <summary>
        /// 最多可发件数
        /// </summary>
        public decimal CanSendQty { get; set; }

        /// <summary>
        /// 已发件数
        /// </summary>
        public decimal SendQty { get; set; }

        /// <summary>
        /// 报工数量
        /// </summary>
        public decimal ReportQty { get; set; }

        /// <summary>
        /// NG数量
        /// </summary>
        public decimal NgQty { get; set; }

        /// <summary>
        /// 任务状态
        /// </summary>
        public string TaskStatus { get; set; }

        /// <summary>
        /// 工序
        /// </summary>
        public string Process { get; set; }

        /// <summary>
        /// 工艺工段
        /// </summary>
        public string ProcessSegmentName { get; set; }

        /// <summary>
        /// 型号编码
        /// </summary>
        public string SpecificationCode { get; set; }

        /// <summary>
        /// 型号名称
        /// </summary>
        public string SpecificationName { get; set; }

        /// <summary>
        /// 排产单号
        /// </summary>
        public string FBillNo { get; set; }

        /// <summary>
        /// 返修数
        /// </summary>
        public decimal RepairQty { get; set; }

        /// <summary>
        /// 返修完成数量
        /// </summary>
        public decimal RepairFinishQty { get; set; }
    }
}
