/*
 * Defines one repair step line that belongs to a RepariRecord, and its table mapping. Each
 * RepariRecordDetail carries its parent id, an optional order number and optional references to a
 * Process and a ProcessStep. Each reference is stored as an id property paired with an entity
 * property through RegisterRef. RepariRecordDetailConfig maps every registered property to
 * TM_REPART_REC_DTL and indexes the parent id column.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech.ProcessSteps;
using System;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.TaskManagement.Repairs
{
    [Serializable]
    [ChildEntity]
    [Label("维修任务")]
    public class RepariRecordDetail : DataEntity
    {
        /// <summary>
        /// 维修记录Id
        /// </summary>
        [Label("维修记录")]
        public static readonly IRefIdProperty RepariRecordIdProperty = P<RepariRecordDetail>.RegisterRefId<double>(e => e.RepariRecordId, ReferenceType.Parent);
        /// <summary>
        /// Declared as a plain double and registered as ReferenceType.Parent on a ChildEntity, so
        /// each detail holds the id of the RepariRecord that owns it; GetRefId's result is cast
        /// straight to double.
        /// </summary>
        public double RepariRecordId
        {
            get { return (double)GetRefId(RepariRecordIdProperty); }
            set { SetRefId(RepariRecordIdProperty, value); }
        }
        /// <summary>
        /// 维修记录
        /// </summary>
        public static readonly RefEntityProperty<RepariRecord> RepariRecordProperty = P<RepariRecordDetail>.RegisterRef<RepariRecord>(e => e.RepariRecord, RepariRecordIdProperty);
        public RepariRecord RepariRecord
        {
            get { return GetRefEntity(RepariRecordProperty); }
            set { this.SetRefEntity(RepariRecordProperty, value); }
        }
        /// <summary>
        /// 顺序
        /// </summary>
        [Label("顺序")]
        public static readonly Property<int?> IndexProperty = P<RepariRecordDetail>.Register<int?>(e => e.Index);
        /// <summary>
        /// Nullable order number for the step within its repair record; no range or uniqueness rule
        /// is set here, so gaps or repeated values are not rejected by this class.
        /// </summary>
        public int? Index
        {
            get { return GetProperty(IndexProperty); }
            set { this.SetProperty(IndexProperty, value); }
        }
        /// <summary>
        /// 工序Id
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<RepariRecordDetail>.RegisterRefId<double>(e => e.ProcessId);
        /// <summary>
        /// Optional process reference; unlike RepariRecordId it is exposed as double?, so a detail
        /// can exist without a process.
        /// </summary>
        public double? ProcessId
        {
            get { return (double?)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<RepariRecordDetail>.RegisterRef<Process>(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { this.SetRefEntity(ProcessProperty, value); }
        }
        /// <summary>
        /// 工步Id
        /// </summary>
        [Label("工步")]
        public static readonly IRefIdProperty ProcessStepIdProperty = P<RepariRecordDetail>.RegisterRefId<double>(e => e.ProcessStepId);
        /// <summary>
        /// Optional process step, stored as its own id next to ProcessId and resolved through
        /// ProcessStepProperty.
        /// </summary>
        public double? ProcessStepId
        {
            get { return (double?)GetRefId(ProcessStepIdProperty); }
            set { SetRefId(ProcessStepIdProperty, value); }
        }
        /// <summary>
        /// 工步
        /// </summary>
        public static readonly RefEntityProperty<ProcessStep> ProcessStepProperty = P<RepariRecordDetail>.RegisterRef<ProcessStep>(e => e.ProcessStep, ProcessStepIdProperty);
        public ProcessStep ProcessStep
        {
            get { return GetRefEntity(ProcessStepProperty); }
            set { this.SetRefEntity(ProcessStepProperty, value); }
        }
    }

    /// <summary>
    /// 维修记录明细配置类
    /// </summary>
    class RepariRecordDetailConfig : EntityConfig<RepariRecordDetail>
    {
        /// <summary>
        /// 映射实体的元数据
        /// </summary>      
        protected override void ConfigMeta()
        {
            Meta.MapTable("TM_REPART_REC_DTL").MapAllProperties();
            // Indexes the parent id column, the column used to find all details of one repair
            // record.
            Meta.Property(RepariRecordDetail.RepariRecordIdProperty).ColumnMeta.HasIndex();
            Meta.EnablePhantoms();
        }
    }

}
