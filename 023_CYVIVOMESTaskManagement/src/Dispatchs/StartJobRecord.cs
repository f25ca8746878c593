/*
 * Defines a root entity that records a task being started at a station: the DispatchTask, the
 * station, the operator, the quantity still unreported at start and whether reporting has happened
 * since. The task and the operator are reference ids with entity properties layered on the same
 * id, while StationId is a bare nullable number. StartJobRecordConfig stores everything in
 * TM_START_JOB_RECORD.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.TaskManagement.Dispatchs
{
    /// <summary>
    /// 开工记录：任务单在工位上的开工与是否已报工
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("开工记录")]
    public class StartJobRecord : DataEntity
    {
        /// <summary>
        /// 任务单
        /// </summary>
        [Label("任务单")]
        public static readonly IRefIdProperty DispatchTaskIdProperty = P<StartJobRecord>.RegisterRefId(e => e.DispatchTaskId, ReferenceType.Normal);
        /// <summary>
        /// The reference is registered as Normal, not Parent, so the record stands as its own root
        /// instead of a child of the task; the getter casts the stored id to double.
        /// </summary>
        public double DispatchTaskId
        {
            get { return (double)GetRefId(DispatchTaskIdProperty); }
            set { SetRefId(DispatchTaskIdProperty, value); }
        }
        /// <summary>
        /// DispatchTask reads and writes through DispatchTaskIdProperty, so setting the entity or
        /// the id changes the same stored reference.
        /// </summary>
        public static readonly RefEntityProperty<DispatchTask> DispatchTaskProperty = P<StartJobRecord>.RegisterRef(e => e.DispatchTask, DispatchTaskIdProperty);
        public DispatchTask DispatchTask
        {
            get { return GetRefEntity(DispatchTaskProperty); }
            set { SetRefEntity(DispatchTaskProperty, value); }
        }

        /// <summary>
        /// 工位Id
        /// </summary>
        [Label("工位")]
        public static readonly Property<double?> StationIdProperty = P<StartJobRecord>.Register(e => e.StationId);
        /// <summary>
        /// No reference is registered for the station, so only the number is kept, it may be null,
        /// and no station entity is loaded from it.
        /// </summary>
        public double? StationId
        {
            get { return GetProperty(StationIdProperty); }
            set { SetProperty(StationIdProperty, value); }
        }

        /// <summary>
        /// 操作人Id
        /// </summary>
        [Label("操作人")]
        public static readonly IRefIdProperty OperateByIdProperty = P<StartJobRecord>.RegisterRefId<double>(e => e.OperateById, ReferenceType.Normal);
        /// <summary>
        /// Uses the generic RegisterRefId&lt;double&gt; form, unlike DispatchTaskId, with the same
        /// double cast in the getter.
        /// </summary>
        public double OperateById
        {
            get { return (double)GetRefId(OperateByIdProperty); }
            set { SetRefId(OperateByIdProperty, value); }
        }

        /// <summary>
        /// The operator is an Employee from CYVIVO.Resources.Employees, written with its full
        /// namespace because the file has no using directive for it.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.Employee> OperateByProperty = P<StartJobRecord>.RegisterRef(e => e.OperateBy, OperateByIdProperty);
        /// <summary>
        /// 操作人
        /// </summary>
        public CYVIVO.Resources.Employees.Employee OperateBy
        {
            get { return GetRefEntity(OperateByProperty); }
            set { SetRefEntity(OperateByProperty, value); }
        }

        /// <summary>
        /// 开工时未报工数量
        /// </summary>
        [Label("未报工数量")]
        public static readonly Property<decimal> NotReportQtyProperty = P<StartJobRecord>.Register(e => e.NotReportQty);
        public decimal NotReportQty
        {
            get { return GetProperty(NotReportQtyProperty); }
            set { SetProperty(NotReportQtyProperty, value); }
        }

        /// <summary>
        /// 是否已报工
        /// </summary>
        [Label("是否报工")]
        public static readonly Property<YesNo> IsReportProperty = P<StartJobRecord>.Register(e => e.IsReport);
        /// <summary>
        /// IsReport is a YesNo value rather than a bool, so checks compare against that enum's
        /// members.
        /// </summary>
        public YesNo IsReport
        {
            get { return GetProperty(IsReportProperty); }
            set { SetProperty(IsReportProperty, value); }
        }
    }

    internal class StartJobRecordConfig : EntityConfig<StartJobRecord>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("TM_START_JOB_RECORD").MapAllProperties();
        }
    }
}
