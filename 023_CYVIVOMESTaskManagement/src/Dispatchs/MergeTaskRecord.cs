/*
 * Defines a root entity that records one merge: the id of the resulting task, the id of a work
 * order and the merged work order as text. MergeTaskRecordConfig stores it in
 * TM_MERGE_TASK_RECORD. All three values are plain registered properties with no reference
 * registration, so the record links to tasks and work orders only by number and loads no related
 * entity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.TaskManagement.Dispatchs
{
    /// <summary>
    /// 任务单合并记录：合并后的任务单与被合并的工单
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("任务单合并记录")]
    public class MergeTaskRecord : DataEntity
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        [Label("工单")]
        public static readonly Property<double> WorkOrderIdProperty = P<MergeTaskRecord>.Register(e => e.WorkOrderId);
        public double WorkOrderId
        {
            get { return GetProperty(WorkOrderIdProperty); }
            set { SetProperty(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// 任务单Id
        /// </summary>
        [Label("任务单")]
        public static readonly Property<double> TaskIdProperty = P<MergeTaskRecord>.Register(e => e.TaskId);
        public double TaskId
        {
            get { return GetProperty(TaskIdProperty); }
            set { SetProperty(TaskIdProperty, value); }
        }

        /// <summary>
        /// 合并的工单
        /// </summary>
        [Label("合并工单")]
        public static readonly Property<string> MergeWorkOrderProperty = P<MergeTaskRecord>.Register(e => e.MergeWorkOrder);
        /// <summary>
        /// MergeWorkOrder is a string, not an id, so no work order is resolved from it.
        /// </summary>
        public string MergeWorkOrder
        {
            get { return GetProperty(MergeWorkOrderProperty); }
            set { SetProperty(MergeWorkOrderProperty, value); }
        }
    }

    internal class MergeTaskRecordConfig : EntityConfig<MergeTaskRecord>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties covers the three registered properties, so a property added to the
            // entity also needs a matching column in TM_MERGE_TASK_RECORD.
            Meta.MapTable("TM_MERGE_TASK_RECORD").MapAllProperties();
        }
    }
}
