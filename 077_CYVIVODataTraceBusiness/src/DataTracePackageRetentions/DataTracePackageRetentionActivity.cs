/*
 * Workflow activity for the package retention step. It pushes data for the
 * DataTracePackageRetention entity type and reports the step as finished once the record tied to
 * the workflow's trace main data id exists and is audited.
 */
using Elsa.Attributes;
using Elsa.Services.Models;
using CYVIVO.DataTrace.Activities.Core;
using CYVIVO.DataTrace.DataSyncPush.Core;
using CYVIVO.ERPInterface.Common;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.Attributes;
using CYVIVO.WorkFlow.Core.Enums;

namespace CYVIVO.DataTrace.Business.DataTracePackageRetentions
{
    [CyvivoWorkFlowActivity(Category = "追溯", Description = "包装留样单", DisplayName = "包装留样单", IconType = ActivityIconType.Default)]
    public class DataTracePackageRetentionActivity : DataTracePushActivity
    {
        /// <summary>
        /// Defaults to the entity's full type name; both inputs here are shown with Order -1.
        /// </summary>
        [ActivityInput(Label = "实体类型", Order = -1)]
        public override string entityTypeName
        {
            get;
            set;
        } = typeof(DataTracePackageRetention).FullName;

        /// <summary>
        /// 工程名
        /// </summary>
        [ActivityInput(Label = "工程名", Order = -1)]
        public virtual string assemblyName { get; set; } = typeof(DataTracePackageRetention).GetQualifiedName();

        /// <summary>
        /// 判断流程是否已完成
        /// </summary>
        protected override bool IsDataSyncFinished(ActivityExecutionContext context)
        {
            // The trace main data id comes from the workflow's DataTraceVariable; without one no
            // record can be looked up, so the step stays unfinished.
            var variable = context.GetCyvivoVariable<DataTraceVariable>();
            var traceMainDataId = variable.TraceMainDataId;
            if(!traceMainDataId.HasValue || traceMainDataId == null)
            {
                return false;
            }

            var dataTracePackageRetention = AppRuntime.Service.Resolve<DataTracePackageRetentionController>().GetDataTracePackageRetention(traceMainDataId.Value);
            // A missing record and an unaudited record both count as not finished.
            if(dataTracePackageRetention == null || !dataTracePackageRetention.IsAudit)
            {
                return false;
            }
            return true;
        }
    }
}
