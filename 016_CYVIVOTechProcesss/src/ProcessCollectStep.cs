/*
 * Gives a process two child lists, its collect steps and its defect links, and defines the child
 * entities behind them. Each child holds a ProcessId registered with ReferenceType.Parent, which
 * ties its rows to the owning Process and to the list properties declared on that class. A collect
 * step records a step number, a barcode type and an unbound flag; a defect row points at a Defect.
 * Both child tables are mapped without an explicit table name.
 */
using System;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Tech.Processs
{
    public partial class Process
    {
        /// <summary>
        /// 工序收集步骤
        /// </summary>
        [Label("工序收集步骤")]
        public static readonly ListProperty<EntityList<ProcessCollectStep>> CollectStepListProperty = P<Process>.RegisterList(e => e.CollectStepList);
        /// <summary>
        /// Read through GetLazyList rather than loaded with the process; GetProcesssByUserId
        /// touches it for each candidate process when a barcode filter is given.
        /// </summary>
        public EntityList<ProcessCollectStep> CollectStepList
        {
            get { return GetLazyList(CollectStepListProperty); }
        }

        /// <summary>
        /// 工序不良现象
        /// </summary>
        [Label("工序不良现象")]
        public static readonly ListProperty<EntityList<ProcessDefect>> DefectListProperty = P<Process>.RegisterList(e => e.DefectList);
        /// <summary>
        /// Defect links of this process, read through GetLazyList like CollectStepList.
        /// </summary>
        public EntityList<ProcessDefect> DefectList
        {
            get { return GetLazyList(DefectListProperty); }
        }
    }

    /// <summary>
    /// 工序收集步骤
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("工序收集步骤")]
    public class ProcessCollectStep : DataEntity
    {
        [Label("步骤")]
        public static readonly Property<int> StepProperty = P<ProcessCollectStep>.Register(e => e.Step);
        public int Step
        {
            get { return GetProperty(StepProperty); }
            set { SetProperty(StepProperty, value); }
        }

        /// <summary>
        /// Barcode type of this step; GetProcesssByUserId keeps a process when any of its steps has
        /// one of the requested types.
        /// </summary>
        [Label("条码类型")]
        public static readonly Property<CYVIVO.Core.Barcodes.BarcodeType> BarcodeTypeProperty = P<ProcessCollectStep>.Register(e => e.BarcodeType);
        public CYVIVO.Core.Barcodes.BarcodeType BarcodeType
        {
            get { return GetProperty(BarcodeTypeProperty); }
            set { SetProperty(BarcodeTypeProperty, value); }
        }

        [Label("是否解绑")]
        public static readonly Property<bool> IsUnboundProperty = P<ProcessCollectStep>.Register(e => e.IsUnbound);
        public bool IsUnbound
        {
            get { return GetProperty(IsUnboundProperty); }
            set { SetProperty(IsUnboundProperty, value); }
        }

        /// <summary>
        /// Parent reference held as a non-nullable double, so every collect step names exactly one
        /// owning process and belongs to its CollectStepList.
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<ProcessCollectStep>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Parent);
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ProcessProperty = P<ProcessCollectStep>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
    }

    /// <summary>
    /// MapTable() has no name argument, so the table name follows the framework's default instead
    /// of an explicit one like TECH_PROCESS.
    /// </summary>
    internal class ProcessCollectStepConfig : EntityConfig<ProcessCollectStep>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }

    /// <summary>
    /// 工序不良现象
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("工序不良现象")]
    public class ProcessDefect : DataEntity
    {
        /// <summary>
        /// Normal, not parent, reference: the defect is only pointed at and is not owned by this
        /// row.
        /// </summary>
        [Label("缺陷代码")]
        public static readonly IRefIdProperty DefectIdProperty = P<ProcessDefect>.RegisterRefId<double>(e => e.DefectId, ReferenceType.Normal);
        public double DefectId
        {
            get { return (double)GetRefId(DefectIdProperty); }
            set { SetRefId(DefectIdProperty, value); }
        }
        public static readonly RefEntityProperty<Defect> DefectProperty = P<ProcessDefect>.RegisterRef(e => e.Defect, DefectIdProperty);
        public Defect Defect
        {
            get { return GetRefEntity(DefectProperty); }
            set { SetRefEntity(DefectProperty, value); }
        }

        /// <summary>
        /// Parent reference to the owning process, matching Process.DefectList.
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<ProcessDefect>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Parent);
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ProcessProperty = P<ProcessDefect>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
    }

    internal class ProcessDefectConfig : EntityConfig<ProcessDefect>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
