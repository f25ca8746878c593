/*
 * Stores one repeated work report for a serial number: the employee, work order, process and
 * station ids, the SN, when the report was made and why it failed. It is a child entity whose
 * Parent link points to a MarkSN through MarkSnIdProperty. The employee, work order, process and
 * station ids are plain numeric properties, not registered references, so no related entity is
 * resolved through them.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Marks
{
    /// <summary>
    /// 重新报工
    /// </summary>
    [ChildEntity]
    [Serializable]
    [Label("重新报工")]
    public class MarkReTaskReport : DataEntity
    {
        /// <summary>
        /// Every instance built through this constructor starts with Time set to the current
        /// moment; callers assign Time only to record a different one.
        /// </summary>
        public MarkReTaskReport()
        {
            // DateTime.Now is local time, not UTC.
            Time = DateTime.Now;
        }

        #region 属性定义
        /// <summary>
        /// 人员
        /// </summary>
        [Label("人员")]
        public static readonly Property<Double?> EmployeeIdProperty = P<MarkReTaskReport>.Register(e => e.EmployeeId);
        /// <summary>
        /// 人员
        /// </summary>
        public Double? EmployeeId
        {
            // EmployeeId is nullable, so a report can name no employee.
            get { return GetProperty(EmployeeIdProperty); }
            set { SetProperty(EmployeeIdProperty, value); }
        }

        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly Property<Double> WorkOrderIdProperty = P<MarkReTaskReport>.Register(e => e.WorkOrderId);
        /// <summary>
        /// 工单
        /// </summary>
        public Double WorkOrderId
        {
            // WorkOrderId and ProcessId are non-nullable doubles, unlike EmployeeId and StationId,
            // so every report carries a number for both.
            get { return GetProperty(WorkOrderIdProperty); }
            set { SetProperty(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly Property<Double> ProcessIdProperty = P<MarkReTaskReport>.Register(e => e.ProcessId);
        /// <summary>
        /// 工序
        /// </summary>
        public Double ProcessId
        {
            get { return GetProperty(ProcessIdProperty); }
            set { SetProperty(ProcessIdProperty, value); }
        }

        /// <summary>
        /// 工位
        /// </summary>
        [Label("工位")]
        public static readonly Property<Double?> StationIdProperty = P<MarkReTaskReport>.Register(e => e.StationId);
        /// <summary>
        /// 工位
        /// </summary>
        public Double? StationId
        {
            // StationId can be null, like EmployeeId.
            get { return GetProperty(StationIdProperty); }
            set { SetProperty(StationIdProperty, value); }
        }

        /// <summary>
        /// 序列号
        /// </summary>
        [Required]
        [MaxLength(100)]
        [Label("序列号")]
        public static readonly Property<String> SnProperty = P<MarkReTaskReport>.Register(e => e.Sn);
        /// <summary>
        /// 序列号
        /// </summary>
        public String Sn
        {
            // Sn is required and capped at 100 characters, the same length MarkReTaskReportConfig
            // gives its column.
            get { return GetProperty(SnProperty); }
            set { SetProperty(SnProperty, value); }
        }
        #endregion

        #region 引用类属性

        /// <summary>
        /// 下线SN
        /// </summary>
        public static readonly IRefIdProperty MarkSnIdProperty =
        P<MarkReTaskReport>.RegisterRefId(e => e.MarkSnId, ReferenceType.Parent);

        /// <summary>
        /// 下线SN
        /// </summary>
        public static readonly RefEntityProperty<MarkSN> MarkSnProperty =
            P<MarkReTaskReport>.RegisterRef(e => e.MarkSn, MarkSnIdProperty);
        /// <summary>
        /// 下线SN
        /// </summary>
        public Double MarkSnId
        {
            // MarkSnIdProperty is a Parent reference; the id is cast to a non-nullable Double, so
            // this getter expects the owning MarkSN to be set.
            get { return (Double)GetRefId(MarkSnIdProperty); }
            set { SetRefId(MarkSnIdProperty, value); }
        }
        /// <summary>
        /// 下线SN
        /// </summary>
        public MarkSN MarkSn
        {
            // Resolves the parent MarkSN through MarkSnProperty, which is built on
            // MarkSnIdProperty.
            get { return GetRefEntity(MarkSnProperty); }
            set { SetRefEntity(MarkSnProperty, value); }
        }
        #endregion

        #region 明细属性定义

        /// <summary>
        /// 报工时间
        /// </summary>
        [Label("报工时间")]
        public static readonly Property<DateTime> TimeProperty = P<MarkReTaskReport>.Register(e => e.Time);
        /// <summary>
        /// 报工时间
        /// </summary>
        public DateTime Time
        {
            // Time starts at the construction moment set by the constructor.
            get { return GetProperty(TimeProperty); }
            set { SetProperty(TimeProperty, value); }
        }

        /// <summary>
        /// 失败原因
        /// </summary>
        [Label("失败原因")]
        public static readonly Property<String> FailureMsgProperty = P<MarkReTaskReport>.Register(e => e.FailureMsg);
        /// <summary>
        /// 失败原因
        /// </summary>
        public String FailureMsg
        {
            // FailureMsg has no MaxLength attribute, and MarkReTaskReportConfig sets no column
            // length for it.
            get { return GetProperty(FailureMsgProperty); }
            set { SetProperty(FailureMsgProperty, value); }
        }
        #endregion
    }
}
