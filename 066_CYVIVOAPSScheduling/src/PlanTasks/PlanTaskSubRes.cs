/*
 * Defines the child entity that links a plan task to the secondary resources it uses. Each row
 * names one sub-resource, one sub-resource barcode and the owning plan task. Every link is kept as
 * a reference-id property plus an entity property registered against it, so either side is reached
 * through the same registered reference.
 */
namespace CYVIVO.APS.Scheduling.PlanTasks
{
    using System;
    using CYVIVO.Domain;
    using CYVIVO.ObjectModel;

    /// <summary>
    /// 计划副资源列表实体类
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("计划副资源列表")]
    public class PlanTaskSubRes : CYVIVO.Domain.Entity<String>
    {
        /// <summary>
        /// 副资源ID
        /// </summary>
        [Label("副资源")]
        public static readonly IRefIdProperty SubResourceIdProperty = P<PlanTaskSubRes>.RegisterRefId<double>(e => e.SubResourceId, ReferenceType.Normal);

        /// <summary>
        /// 副资源ID
        /// </summary>
        public double SubResourceId
        {
            // Sub-resource ids are doubles, and the getter unboxes directly to double, so the
            // stored id must be a boxed double or the cast throws.
            get { return (double)GetRefId(SubResourceIdProperty); }
            set { this.SetRefId(SubResourceIdProperty, value); }
        }

        /// <summary>
        /// 副资源
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.APS.SubResources.SubResource> SubResourceProperty = P<PlanTaskSubRes>.RegisterRef(e => e.SubResource, SubResourceIdProperty);

        /// <summary>
        /// 副资源
        /// </summary>
        public CYVIVO.APS.SubResources.SubResource SubResource
        {
            // The SubResource entity is resolved from SubResourceId through SubResourceProperty.
            // It is the same SubResource type that the mould removal rule checks.
            get { return this.GetRefEntity(SubResourceProperty); }
            set { this.SetRefEntity(SubResourceProperty, value); }
        }
        /// <summary>
        /// 副资源条码
        /// </summary>
        [Label("副资源条码")]
        public static readonly IRefIdProperty SubResourceBarIdProperty = P<PlanTaskSubRes>.RegisterRefId<double>(e => e.SubResourceBarId, ReferenceType.Normal);

        /// <summary>
        /// 副资源条码
        /// </summary>
        public double SubResourceBarId
        {
            // The barcode id follows the same double-id pattern as SubResourceId and is registered
            // as a Normal reference.
            get { return (double)GetRefId(SubResourceBarIdProperty); }
            set { this.SetRefId(SubResourceBarIdProperty, value); }
        }

        /// <summary>
        /// 副资源条码
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.APS.SubResources.SubResourceBar> SubResourceBarProperty = P<PlanTaskSubRes>.RegisterRef(e => e.SubResourceBar, SubResourceBarIdProperty);

        /// <summary>
        /// 副资源条码
        /// </summary>
        public CYVIVO.APS.SubResources.SubResourceBar SubResourceBar
        {
            // SubResourceBar has its own removal rule, which asks PlanTaskController whether the
            // barcode is referenced before it can be deleted.
            get { return this.GetRefEntity(SubResourceBarProperty); }
            set { this.SetRefEntity(SubResourceBarProperty, value); }
        }
        /// <summary>
        /// 计划任务ID
        /// </summary>
        [Label("计划任务")]
        public static readonly IRefIdProperty PlanTaskIdProperty = P<PlanTaskSubRes>.RegisterRefId<string>(e => e.PlanTaskId, ReferenceType.RootAggregate);

        /// <summary>
        /// 计划任务ID
        /// </summary>
        public string PlanTaskId
        {
            // PlanTaskId is a string and, unlike the two resource references, is registered as
            // RootAggregate, tying each row to its owning PlanTask.
            get { return (string)GetRefId(PlanTaskIdProperty); }
            set { this.SetRefId(PlanTaskIdProperty, value); }
        }

        /// <summary>
        /// 计划任务
        /// </summary>
        public static readonly RefEntityProperty<PlanTask> PlanTaskProperty = P<PlanTaskSubRes>.RegisterRef(e => e.PlanTask, PlanTaskIdProperty);

        /// <summary>
        /// 计划任务
        /// </summary>
        public PlanTask PlanTask
        {
            get { return this.GetRefEntity(PlanTaskProperty); }
            set { this.SetRefEntity(PlanTaskProperty, value); }
        }
    }
}
