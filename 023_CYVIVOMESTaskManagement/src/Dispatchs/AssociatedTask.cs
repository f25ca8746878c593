/*
 * Stores one directed link from a dispatch task (DispatchTaskId) to a related task (TaskId), with
 * a merged status. The dispatch code reads these rows in both directions. Read forward by
 * DispatchTaskId, they give the tasks linked from a selection. Read backward by TaskId, they give
 * every task behind a shared task. Each link is its own root entity in its own table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.TaskManagement.Dispatchs
{
    /// <summary>
    /// 关联任务：调度任务单与其关联的任务单（共模、拆分、拼单）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("关联任务")]
    public class AssociatedTask : DataEntity
    {
        /// <summary>
        /// 调度任务单（主任务、原任务）
        /// </summary>
        [Label("调度任务单")]
        public static readonly IRefIdProperty DispatchTaskIdProperty = P<AssociatedTask>.RegisterRefId(e => e.DispatchTaskId, ReferenceType.Normal);
        public double DispatchTaskId
        {
            get { return (double)GetRefId(DispatchTaskIdProperty); }
            set { SetRefId(DispatchTaskIdProperty, value); }
        }
        /// <summary>
        /// Navigation bound to DispatchTaskIdProperty, so it resolves the task whose id is stored
        /// in DispatchTaskId.
        /// </summary>
        public static readonly RefEntityProperty<DispatchTask> DispatchTaskProperty = P<AssociatedTask>.RegisterRef(e => e.DispatchTask, DispatchTaskIdProperty);
        public DispatchTask DispatchTask
        {
            get { return GetRefEntity(DispatchTaskProperty); }
            set { SetRefEntity(DispatchTaskProperty, value); }
        }

        /// <summary>
        /// 关联的任务单
        /// </summary>
        [Label("关联任务单")]
        public static readonly IRefIdProperty TaskIdProperty = P<AssociatedTask>.RegisterRefId(e => e.TaskId, ReferenceType.Normal);
        public double TaskId
        {
            get { return (double)GetRefId(TaskIdProperty); }
            set { SetRefId(TaskIdProperty, value); }
        }
        /// <summary>
        /// Navigation bound to TaskIdProperty; it is the related side of the link.
        /// </summary>
        public static readonly RefEntityProperty<DispatchTask> TaskProperty = P<AssociatedTask>.RegisterRef(e => e.Task, TaskIdProperty);
        public DispatchTask Task
        {
            get { return GetRefEntity(TaskProperty); }
            set { SetRefEntity(TaskProperty, value); }
        }
        /// <summary>
        /// 关联任务单的合并状态
        /// </summary>
        [Label("合并状态")]
        public static readonly Property<MergedStatus> MergedStatusProperty = P<AssociatedTask>.Register(e => e.MergedStatus);
        public MergedStatus MergedStatus
        {
            get { return GetProperty(MergedStatusProperty); }
            set { SetProperty(MergedStatusProperty, value); }
        }
    }

    internal class AssociatedTaskConfig : EntityConfig<AssociatedTask>
    {
        protected override void ConfigMeta()
        {
            // Maps every registered property, including both reference ids, onto columns of
            // TM_ASSOCIATED_TASK.
            Meta.MapTable("TM_ASSOCIATED_TASK").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
