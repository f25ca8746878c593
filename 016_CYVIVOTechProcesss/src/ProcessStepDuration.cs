/*
 * Root entity placing a process step under a process for one product model, with an optional
 * position and an optional recheck process, stored in TECH_PROCESS_STEP_DURATION. Product model,
 * process and step are required non-nullable references, while index and recheck process are
 * nullable. The step name has no setter and is derived from the referenced step through
 * RegisterView.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.ProcessSteps;

namespace CYVIVO.Tech.Processs
{
    /// <summary>
    /// 工步节点：产品机型在某工序下的工步及其顺序
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工步节点")]
    public class ProcessStepDuration : DataEntity
    {
        /// <summary>
        /// 产品机型
        /// </summary>
        [Label("产品机型")]
        public static readonly IRefIdProperty ProductModelIdProperty = P<ProcessStepDuration>.RegisterRefId(e => e.ProductModelId, ReferenceType.Normal);
        /// <summary>
        /// Required product model id; unlike ProcessDuration, where the model is optional, each row
        /// here names one model.
        /// </summary>
        public double ProductModelId
        {
            get { return (double)GetRefId(ProductModelIdProperty); }
            set { SetRefId(ProductModelIdProperty, value); }
        }
        public static readonly RefEntityProperty<ProductModel> ProductModelProperty = P<ProcessStepDuration>.RegisterRef(e => e.ProductModel, ProductModelIdProperty);
        public ProductModel ProductModel
        {
            get { return GetRefEntity(ProductModelProperty); }
            set { SetRefEntity(ProductModelProperty, value); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<ProcessStepDuration>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        /// <summary>
        /// Process this step is placed under; a separate link from ReCheckProcess below, though
        /// both point at Process.
        /// </summary>
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ProcessProperty = P<ProcessStepDuration>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 工步
        /// </summary>
        [Label("工步")]
        public static readonly IRefIdProperty ProcessStepIdProperty = P<ProcessStepDuration>.RegisterRefId(e => e.ProcessStepId, ReferenceType.Normal);
        /// <summary>
        /// Required step id; ProcessStepName below is read through this reference.
        /// </summary>
        public double ProcessStepId
        {
            get { return (double)GetRefId(ProcessStepIdProperty); }
            set { SetRefId(ProcessStepIdProperty, value); }
        }
        public static readonly RefEntityProperty<ProcessStep> ProcessStepProperty = P<ProcessStepDuration>.RegisterRef(e => e.ProcessStep, ProcessStepIdProperty);
        public ProcessStep ProcessStep
        {
            get { return GetRefEntity(ProcessStepProperty); }
            set { SetRefEntity(ProcessStepProperty, value); }
        }

        /// <summary>
        /// 工步名称
        /// </summary>
        [Label("工步名称")]
        public static readonly Property<string> ProcessStepNameProperty = P<ProcessStepDuration>.RegisterView(e => e.ProcessStepName, p => p.ProcessStep.Name);
        /// <summary>
        /// Read-only: RegisterView ties it to ProcessStep.Name, so the shown name changes only by
        /// changing the referenced step, not this row.
        /// </summary>
        public string ProcessStepName
        {
            get { return GetProperty(ProcessStepNameProperty); }
        }

        /// <summary>
        /// 顺序
        /// </summary>
        [Label("顺序")]
        public static readonly Property<int?> IndexProperty = P<ProcessStepDuration>.Register(e => e.Index);
        /// <summary>
        /// Nullable position of the step; null means no position was set, so any ordering by it
        /// must decide where such rows go.
        /// </summary>
        public int? Index
        {
            get { return GetProperty(IndexProperty); }
            set { SetProperty(IndexProperty, value); }
        }

        /// <summary>
        /// 复核工序
        /// </summary>
        [Label("复核工序")]
        public static readonly IRefIdProperty ReCheckProcessIdProperty = P<ProcessStepDuration>.RegisterRefId(e => e.ReCheckProcessId, ReferenceType.Normal);
        /// <summary>
        /// Optional second process reference, separate from ProcessId; null means no recheck
        /// process.
        /// </summary>
        public double? ReCheckProcessId
        {
            get { return (double?)GetRefNullableId(ReCheckProcessIdProperty); }
            set { SetRefNullableId(ReCheckProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ReCheckProcessProperty = P<ProcessStepDuration>.RegisterRef(e => e.ReCheckProcess, ReCheckProcessIdProperty);
        public Process ReCheckProcess
        {
            get { return GetRefEntity(ReCheckProcessProperty); }
            set { SetRefEntity(ReCheckProcessProperty, value); }
        }
    }

    /// <summary>
    /// Maps all properties to an explicit table and enables phantoms, as ProcessConfig does.
    /// </summary>
    internal class ProcessStepDurationConfig : EntityConfig<ProcessStepDuration>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("TECH_PROCESS_STEP_DURATION").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
