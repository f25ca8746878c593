/*
 * Defines a flat display row for one dispatch task as listed under its performer: task and work
 * order numbers, product and specification codes, process and resource names, dispatched and
 * reported quantities, status, priority, report mode, and actual and planned times. It derives
 * from ViewModel rather than DataEntity. Names and codes are plain strings, not references, so a
 * row is filled by whatever query builds it, and showing it loads no related entity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.TaskManagement.Dispatchs.ViewModels
{
    /// <summary>
    /// 任务明细显示模型（按执行对象列出其任务单）
    /// </summary>
    [Serializable]
    [RootEntity]
    public class TaskDetailViewModel : ViewModel
    {
        /// <summary>
        /// No is plain text and is shown as given, not resolved to a DispatchTask.
        /// </summary>
        [Label("任务单号")]
        public static readonly Property<string> NoProperty = P<TaskDetailViewModel>.Register(e => e.No);
        public string No
        {
            get { return this.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// DispatchQty and ReportQty are decimal and are stored as given; the row computes no
        /// difference between them, so any remaining amount has to be worked out by the reader.
        /// </summary>
        [Label("派工数")]
        public static readonly Property<decimal> DispatchQtyProperty = P<TaskDetailViewModel>.Register(e => e.DispatchQty);
        public decimal DispatchQty
        {
            get { return this.GetProperty(DispatchQtyProperty); }
            set { this.SetProperty(DispatchQtyProperty, value); }
        }

        /// <summary>
        /// WorkOrderNo is a number as text, with no id beside it, so the work order cannot be
        /// looked up from this row by key.
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<TaskDetailViewModel>.Register(e => e.WorkOrderNo);
        public string WorkOrderNo
        {
            get { return this.GetProperty(WorkOrderNoProperty); }
            set { this.SetProperty(WorkOrderNoProperty, value); }
        }

        /// <summary>
        /// ProductCode, SpecificationCode and SpecificationName are separate strings, so the
        /// product and its specification can be shown side by side without lookups.
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<TaskDetailViewModel>.Register(e => e.ProductCode);
        public string ProductCode
        {
            get { return this.GetProperty(ProductCodeProperty); }
            set { this.SetProperty(ProductCodeProperty, value); }
        }

        /// <summary>
        /// Priority and TaskStatus use the DispatchTaskPriority and DispatchTaskStatus enums, so
        /// they hold those enums' values, not free text.
        /// </summary>
        [Label("优先级")]
        public static readonly Property<DispatchTaskPriority> PriorityProperty = P<TaskDetailViewModel>.Register(e => e.Priority);
        public DispatchTaskPriority Priority
        {
            get { return this.GetProperty(PriorityProperty); }
            set { this.SetProperty(PriorityProperty, value); }
        }

        /// <summary>
        /// ProcessName and ResourceName carry display text only; no id is kept, so these fields
        /// cannot trace a row back to its process or resource.
        /// </summary>
        [Label("工序")]
        public static readonly Property<string> ProcessNameProperty = P<TaskDetailViewModel>.Register(e => e.ProcessName);
        public string ProcessName
        {
            get { return this.GetProperty(ProcessNameProperty); }
            set { this.SetProperty(ProcessNameProperty, value); }
        }

        [Label("资源")]
        public static readonly Property<string> ResourceNameProperty = P<TaskDetailViewModel>.Register(e => e.ResourceName);
        public string ResourceName
        {
            get { return this.GetProperty(ResourceNameProperty); }
            set { this.SetProperty(ResourceNameProperty, value); }
        }

        [Label("报工数")]
        public static readonly Property<decimal> ReportQtyProperty = P<TaskDetailViewModel>.Register(e => e.ReportQty);
        public decimal ReportQty
        {
            get { return this.GetProperty(ReportQtyProperty); }
            set { this.SetProperty(ReportQtyProperty, value); }
        }

        [Label("状态")]
        public static readonly Property<DispatchTaskStatus> TaskStatusProperty = P<TaskDetailViewModel>.Register(e => e.TaskStatus);
        public DispatchTaskStatus TaskStatus
        {
            get { return this.GetProperty(TaskStatusProperty); }
            set { this.SetProperty(TaskStatusProperty, value); }
        }

        [Label("规格编码")]
        public static readonly Property<string> SpecificationCodeProperty = P<TaskDetailViewModel>.Register(e => e.SpecificationCode);
        public string SpecificationCode
        {
            get { return this.GetProperty(SpecificationCodeProperty); }
            set { this.SetProperty(SpecificationCodeProperty, value); }
        }

        [Label("规格名称")]
        public static readonly Property<string> SpecificationNameProperty = P<TaskDetailViewModel>.Register(e => e.SpecificationName);
        public string SpecificationName
        {
            get { return this.GetProperty(SpecificationNameProperty); }
            set { this.SetProperty(SpecificationNameProperty, value); }
        }

        /// <summary>
        /// Value 0 is both UnSet and None in ReportMode, so either name matches a row with no mode
        /// set.
        /// </summary>
        [Label("报工方式")]
        public static readonly Property<ReportMode> ReportModeProperty = P<TaskDetailViewModel>.Register(e => e.ReportMode);
        public ReportMode ReportMode
        {
            get { return this.GetProperty(ReportModeProperty); }
            set { this.SetProperty(ReportModeProperty, value); }
        }

        /// <summary>
        /// BeginTime and EndTime are nullable, so a task not yet begun or ended can hold null
        /// rather than a placeholder date.
        /// </summary>
        [Label("开始时间")]
        public static readonly Property<DateTime?> BeginTimeProperty = P<TaskDetailViewModel>.Register(e => e.BeginTime);
        public DateTime? BeginTime
        {
            get { return this.GetProperty(BeginTimeProperty); }
            set { this.SetProperty(BeginTimeProperty, value); }
        }

        [Label("结束时间")]
        public static readonly Property<DateTime?> EndTimeProperty = P<TaskDetailViewModel>.Register(e => e.EndTime);
        public DateTime? EndTime
        {
            get { return this.GetProperty(EndTimeProperty); }
            set { this.SetProperty(EndTimeProperty, value); }
        }

        /// <summary>
        /// PlanBeginTime and PlanEndTime are also nullable and sit beside the actual times, so plan
        /// and actual can be compared on one row when both are set.
        /// </summary>
        [Label("计划开始时间")]
        public static readonly Property<DateTime?> PlanBeginTimeProperty = P<TaskDetailViewModel>.Register(e => e.PlanBeginTime);
        public DateTime? PlanBeginTime
        {
            get { return this.GetProperty(PlanBeginTimeProperty); }
            set { this.SetProperty(PlanBeginTimeProperty, value); }
        }

        [Label("计划结束时间")]
        public static readonly Property<DateTime?> PlanEndTimeProperty = P<TaskDetailViewModel>.Register(e => e.PlanEndTime);
        public DateTime? PlanEndTime
        {
            get { return this.GetProperty(PlanEndTimeProperty); }
            set { this.SetProperty(PlanEndTimeProperty, value); }
        }
    }
}
