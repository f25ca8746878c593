/*
 * Form model for one selectable repair task row. It carries the same Index, Process and
 * ProcessStep fields as RepariRecordDetail, plus an IsSelect flag. Each reference is kept as a
 * nullable id property paired with an entity property through RegisterRef.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech.ProcessSteps;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace CYVIVO.MES.TaskManagement.Repairs.ViewModels
{
    /// <summary>
    /// 维修任务表单模型
    /// </summary>
    [Serializable]
    [RootEntity]
    public class EvtatroRepairTaskViewModel : ViewModel
    {
        /// <summary>
        /// 是否选择
        /// </summary>
        [Label("选择")]
        public static readonly Property<bool> IsSelectProperty = P<EvtatroRepairTaskViewModel>.Register<bool>((e) => e.IsSelect);
        /// <summary>
        /// Marks whether the row is chosen in the form; it is the only field here with no
        /// counterpart in RepariRecordDetail.
        /// </summary>
        public bool IsSelect
        {
            get { return this.GetProperty(IsSelectProperty); }
            set { this.SetProperty(IsSelectProperty, value); }
        }
        /// <summary>
        /// 顺序
        /// </summary>
        [Label("顺序")]
        public static readonly Property<int?> IndexProperty = P<EvtatroRepairTaskViewModel>.Register<int?>((e) => e.Index);
        /// <summary>
        /// Nullable order value mirroring RepariRecordDetail.Index; no range is enforced here.
        /// </summary>
        public int? Index
        {
            get { return this.GetProperty(IndexProperty); }
            set { this.SetProperty(IndexProperty, value); }
        }
        /// <summary>
        /// 工序Id
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<EvtatroRepairTaskViewModel>.RegisterRefId<double>(e => e.ProcessId);
        /// <summary>
        /// Optional process id exposed as double?; the Process property below resolves the entity
        /// for this same id.
        /// </summary>
        public double? ProcessId
        {
            get { return (double?)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<EvtatroRepairTaskViewModel>.RegisterRef<Process>(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { this.SetRefEntity(ProcessProperty, value); }
        }
        /// <summary>
        /// 工步Id
        /// </summary>
        [Label("工步")]
        public static readonly IRefIdProperty ProcessStepIdProperty = P<EvtatroRepairTaskViewModel>.RegisterRefId<double>(e => e.ProcessStepId);
        /// <summary>
        /// Optional process step id, independent of ProcessId in this class; ProcessStep below
        /// resolves the entity for it.
        /// </summary>
        public double? ProcessStepId
        {
            get { return (double?)GetRefId(ProcessStepIdProperty); }
            set { SetRefId(ProcessStepIdProperty, value); }
        }
        /// <summary>
        /// 工步
        /// </summary>
        public static readonly RefEntityProperty<ProcessStep> ProcessStepProperty = P<EvtatroRepairTaskViewModel>.RegisterRef<ProcessStep>(e => e.ProcessStep, ProcessStepIdProperty);
        /// <summary>
        /// Entity view of ProcessStepId, read through GetRefEntity and written through SetRefEntity
        /// on the paired property.
        /// </summary>
        public ProcessStep ProcessStep
        {
            get { return GetRefEntity(ProcessStepProperty); }
            set { this.SetRefEntity(ProcessStepProperty, value); }
        }

    }
}
