/*
 * A persisted entity that holds one audit opinion and the flow task it belongs to. Each property
 * reads and writes through a registered managed property. The FlowTask reference is registered
 * over FlowTaskIdProperty, so the entity and its id go through the same reference.
 */
using CYVIVO.Common.WorkFlow.Models;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Security;
using CYVIVO.WorkFlow.Base.FlowInstances;
using System;

namespace CYVIVO.WorkFlow.Activities.Audit
{
    [RootEntity]
    [AllowAnonymous]
    [Serializable]
    [DisplayMember(nameof(Opinion))]
    [Label("审核节点")]
    public class AuditActivity : DataEntity
    {
        /// <summary>
        /// 审核意见
        /// </summary>
        [Label("审核意见")]
        public string Opinion
        {
            get { return GetProperty<string>(OpinionProperty); }
            set { SetProperty(OpinionProperty, value); }
        }
        /// <summary>
        /// Validation caps the opinion at 200 characters, while AuditActivityConfig sizes the
        /// column at 1000.
        /// </summary>
        [Label("审核意见")]
        [MaxLength(200)]
        public static readonly Property<string> OpinionProperty = P<AuditActivity>.Register(e => e.Opinion);


        #region 导出 流程任务
        /// <summary>
        /// 流程任务Id
        /// </summary>
        public double FlowTaskId
        {
            // The stored reference id is cast to double, the id type used for flow tasks
            // throughout this code.
            get { return (double)GetRefId(FlowTaskIdProperty); }
            set { SetRefId(FlowTaskIdProperty, value); }
        }
        [Label("流程任务")]
        public static readonly IRefIdProperty FlowTaskIdProperty = P<AuditActivity>.RegisterRefId(e => e.FlowTaskId, default(ReferenceType));

        /// <summary>
        /// 流程任务
        /// </summary>
        public FlowTask FlowTask
        {
            get { return GetRefEntity<FlowTask>(FlowTaskProperty); }
            set { SetRefEntity(FlowTaskProperty, value); }
        }
        /// <summary>
        /// Registered over FlowTaskIdProperty, so the loaded FlowTask is the one whose id is in
        /// FlowTaskId.
        /// </summary>
        public static readonly RefEntityProperty<FlowTask> FlowTaskProperty = P<AuditActivity>.RegisterRef(e => e.FlowTask, FlowTaskIdProperty);
        #endregion
    }
}
