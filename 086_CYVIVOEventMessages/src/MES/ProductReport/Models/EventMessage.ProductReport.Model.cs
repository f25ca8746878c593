using System;
using CYVIVO.ZENNOTIA.BaseData.Enums;

namespace CYVIVO.EventMessages.MES.ProductReport.Models
{
    /// <summary>
    /// 线边仓
    /// </summary>
    [Serializable]
    public  class ZennotiaDispatchTaskData
    {
        /// <summary>
        /// The id is a plain double here, whereas WoReportDetailEvent uses nullable ids for some
        /// references; this one is always required.
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// This is the quantity handed to UpdateDispatchTask; nothing in the type stops it from
        /// being negative.
        /// </summary>
        public decimal DispatchQty { get; set; }
    }

    /// <summary>
    /// This is the input shared by CreateReporting and all the reported-quantity queries, so each
    /// query reads the same work order and process ids from one model.
    /// </summary>
    [Serializable]
    public class WoReportingModel
    {
        /// <summary>
        /// 工单id
        /// </summary>
        public double WorkOrderId { get; set; }
        /// <summary>
        /// 工序id
        /// </summary>
        public double ProcessId { get; set; }
        /// <summary>
        /// 报工量
        /// </summary>
        public decimal ReportQty { get; set; }

        /// <summary>
        /// 是否输入法
        /// </summary>
        public bool IsGcc { get; set; }
        /// <summary>
        ///   班次
        /// </summary>
        public WorkShift? WorkShift { get; set; }

        /// <summary>
        /// 工作组Id
        /// </summary>
        public double? WorkGroupId { get; set; }

        /// <summary>
        /// 是否可以超报
        /// </summary>
        public bool IsAllowOver { get; set; }

        /// <summary>
        /// 机器id
        /// </summary>
        public double? MachineId { get; set; }

        /// <summary>
        /// 生产通知单id
        /// </summary>
        public double ProdNoteId { get; set; }
        /// <summary>
        /// 工时
        /// </summary>
        public decimal? WorkingHours { get; set; }
        /// <summary>
        /// 设备工时
        /// </summary>
        public decimal? MachineHours { get; set; }
        /// <summary>
        /// 休息时间
        /// </summary>
        public decimal? BreakTime { get; set; }

        /// <summary>
        /// 人员数量
        /// </summary>
        public int PersonQty { get; set; }

        /// <summary>
        /// 该工单产品批次
        /// </summary>
        public string ProductBatch { get; set; }

        /// <summary>
        /// 颜料批次
        /// </summary>
        public string OnhandLot { get; set; }

        /// <summary>
        /// 母料批次Batch
        /// </summary>
        public string ColorMasterBatch { get; set; }
        /// <summary>
        /// 是否草丝工序总报工
        /// </summary>
        public bool IsGrassSilkSum { get; set; }

        /// <summary>
        /// 草丝 总报工日期
        /// </summary>
        public DateTime? GrassSilkSumReportDate { get; set; }

        /// <summary>
        /// 报工时间
        /// </summary>
        public DateTime? ReportTime { get; set; }

        /// <summary>
        /// 是否优先报工参数
        /// </summary>
        public bool ParameterFirst { get; set; }
    }

    /// <summary>
    /// This type has no members, so serializing it yields an empty object.
    /// </summary>
    [Serializable]
    public class WoReportingDtlModel
    {

    }

    /// <summary>
    /// This type lacks [Serializable], unlike its siblings; it is only ever returned from
    /// GetReported. Despite its name, PrimaryName holds a process priority order as an int.
    /// </summary>
    public class WoReportedModel
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 工序Id
        /// </summary>
        public double ProcessId { get; set; }

        /// <summary>
        /// 报工量
        /// </summary>
        public decimal ReportQty { get; set; }

        /// <summary>
        /// 良品量
        /// </summary>
        public decimal OkQty { get; set; }

        /// <summary>
        /// NG
        /// </summary>
        public decimal NgQty { get; set; }

        /// <summary>
        /// 工序优先顺序
        /// </summary>
        public int PrimaryName { get; set; }
    }
}
