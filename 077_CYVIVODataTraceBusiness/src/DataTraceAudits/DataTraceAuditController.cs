/*
 * Finds who last signed a trace document and when. It looks up the trace main data's workflow
 * instance, then takes the most recently updated done task whose activity type maps, through
 * DataTracePushActivity.GetEntityTypeName, to the document's entity type. Both public methods
 * return null when there is no main data, no flow instance or no matching task.
 */
using System;
using System.Linq;
using CYVIVO.DataTrace.DataSyncPush.Core;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.Domain;
using CYVIVO.WorkFlow.Base.FlowInstances;

namespace CYVIVO.DataTrace.DataTraceAudits
{
    /// <summary>
    /// 追溯审核：某追溯单据在追溯流程中的最后审核（签字）人与时间
    /// </summary>
    public class DataTraceAuditController : DomainController
    {
        /// <summary>
        /// 获取追溯单据最后一次审核的处理人Id；没有则返回 null
        /// </summary>
        /// <param name="traceMainDataId">追溯主数据Id</param>
        /// <param name="entityType">单据实体类型全名</param>
        public virtual double? GetDataTraceAuditSignId(double traceMainDataId, string entityType)
        {
            return this.GetLastAuditTask(traceMainDataId, entityType)?.HandlerId;
        }

        /// <summary>
        /// 获取追溯单据最后一次审核的时间；没有则返回 null
        /// </summary>
        /// <typeparam name="T">追溯单据类型</typeparam>
        /// <param name="traceMainDataId">追溯主数据Id</param>
        public virtual DateTime? GetDataTraceAuditSignTime<T>(double traceMainDataId)
        {
            // The entity type is typeof(T).FullName, so T must be exactly the type whose full name
            // the push activity reports.
            return this.GetLastAuditTask(traceMainDataId, typeof(T).FullName)?.UpdateDate;
        }

        /// <summary>
        /// 追溯流程中该单据节点已处理的最后一条任务
        /// </summary>
        protected virtual FlowTask GetLastAuditTask(double traceMainDataId, string entityType)
        {
            var mainData = RF.GetById<TraceMainData>(traceMainDataId);
            if (mainData == null || !mainData.FlowInstanceId.HasValue)
            {
                return null;
            }
            var flowInstanceId = mainData.FlowInstanceId.Value;
            // Done tasks are loaded first and then filtered in memory, because matching on entity
            // type uses reflection and may create an activity instance per task. Among the
            // matches, the latest UpdateDate wins.
            return Query<FlowTask>()
                .Where(p => p.FlowInstanceId == flowInstanceId && p.WorkFlowHandleStatus == WorkFlowHandleStatus.Done)
                .ToList()
                .Where(p => DataTracePushActivity.GetEntityTypeName(p.ActivityType) == entityType)
                .OrderByDescending(p => p.UpdateDate)
                .FirstOrDefault();
        }
    }
}
