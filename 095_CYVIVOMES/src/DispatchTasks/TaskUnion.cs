/*
 * Defines a root entity, mapped to MES_TASK_UNION, that holds a plan task id and number, optional
 * mould and mould barcode ids, a same-mould flag, a workshop id and a resource id, and owns a list
 * of TaskUnionDetail child rows. Every value lives in a registered managed property, so reads and
 * writes go through GetProperty and SetProperty instead of fields. TaskUnionConfig maps all
 * registered properties to columns and indexes the plan task id column.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.DispatchTasks
{
    /// <summary>
    /// 计划任务关联：APS 计划任务下达到 MES 时的主记录，明细关联各工单
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("计划任务关联")]
    public class TaskUnion : DataEntity
    {
        /// <summary>
        /// 计划任务ID
        /// </summary>
        [Label("计划任务ID")]
        public static readonly Property<string> PlanTaskIdProperty = P<TaskUnion>.Register(e => e.PlanTaskId);
        public string PlanTaskId
        {
            get { return GetProperty(PlanTaskIdProperty); }
            set { SetProperty(PlanTaskIdProperty, value); }
        }

        /// <summary>
        /// 计划单号
        /// </summary>
        [Label("计划单号")]
        public static readonly Property<string> PlanNoProperty = P<TaskUnion>.Register(e => e.PlanNo);
        public string PlanNo
        {
            get { return GetProperty(PlanNoProperty); }
            set { SetProperty(PlanNoProperty, value); }
        }

        /// <summary>
        /// 模具ID
        /// </summary>
        [Label("模具ID")]
        public static readonly Property<double?> MouldIdProperty = P<TaskUnion>.Register(e => e.MouldId);
        /// <summary>
        /// Nullable, like MouldBarId, so a record can exist with no mould; the workshop and
        /// resource ids further down are plain doubles and always read as a number.
        /// </summary>
        public double? MouldId
        {
            get { return GetProperty(MouldIdProperty); }
            set { SetProperty(MouldIdProperty, value); }
        }

        /// <summary>
        /// 模具条码ID
        /// </summary>
        [Label("模具条码ID")]
        public static readonly Property<double?> MouldBarIdProperty = P<TaskUnion>.Register(e => e.MouldBarId);
        public double? MouldBarId
        {
            get { return GetProperty(MouldBarIdProperty); }
            set { SetProperty(MouldBarIdProperty, value); }
        }

        /// <summary>
        /// 是否同模
        /// </summary>
        [Label("是否同模")]
        public static readonly Property<bool> IsSameModeProperty = P<TaskUnion>.Register(e => e.IsSameMode);
        public bool IsSameMode
        {
            get { return GetProperty(IsSameModeProperty); }
            set { SetProperty(IsSameModeProperty, value); }
        }

        /// <summary>
        /// 车间ID
        /// </summary>
        [Label("车间ID")]
        public static readonly Property<double> WorkShopIdProperty = P<TaskUnion>.Register(e => e.WorkShopId);
        public double WorkShopId
        {
            get { return GetProperty(WorkShopIdProperty); }
            set { SetProperty(WorkShopIdProperty, value); }
        }

        /// <summary>
        /// 生产资源ID
        /// </summary>
        [Label("生产资源ID")]
        public static readonly Property<double> ResourceIdProperty = P<TaskUnion>.Register(e => e.ResourceId);
        public double ResourceId
        {
            get { return GetProperty(ResourceIdProperty); }
            set { SetProperty(ResourceIdProperty, value); }
        }

        /// <summary>
        /// 计划任务明细
        /// </summary>
        public static readonly ListProperty<EntityList<TaskUnionDetail>> DetailListProperty = P<TaskUnion>.RegisterList(e => e.DetailList);
        /// <summary>
        /// There is no setter: details are added to or removed from the list this getter returns,
        /// and each TaskUnionDetail points back through its Parent reference.
        /// </summary>
        public EntityList<TaskUnionDetail> DetailList
        {
            get { return GetLazyList(DetailListProperty); }
        }
    }

    internal class TaskUnionConfig : EntityConfig<TaskUnion>
    {
        protected override void ConfigMeta()
        {
            // A newly registered property becomes a column through MapAllProperties without a
            // separate mapping line.
            Meta.MapTable("MES_TASK_UNION").MapAllProperties();
            // Only PlanTaskId is indexed here; PlanNo and the other columns get no index from this
            // config.
            Meta.Property(TaskUnion.PlanTaskIdProperty).ColumnMeta.HasIndex();
        }
    }
}
