/*
 * Workflow step for the label retention bill: it names the entity type the push activity works
 * with and decides from the workflow's trace variables whether the bill's data sync counts as
 * done.
 */
using Elsa.Attributes;
using Elsa.Services.Models;
using CYVIVO.DataTrace.Activities.Core;
using CYVIVO.DataTrace.DataSyncPush.Core;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.Attributes;

namespace CYVIVO.DataTrace.Business.DataTraceLabelRetentions
{
  [CyvivoWorkFlowActivity(Category = "追溯", Description = "标签留样单", DisplayName = "标签留样单", IconType = CYVIVO.WorkFlow.Core.Enums.ActivityIconType.代码块)]
  //标签留样
  public class DataTraceLabelRetentionActivity : DataTracePushActivity
  {
    [ActivityInput(Label = "实体类型", Order = -1)]
    public override string entityTypeName { get; set; } = typeof(DataTraceLabelRetention).FullName;

    [ActivityInput(Label = "工程名", Order = -1)]
    public virtual string assemblyName { get; set; } = typeof(DataTraceLabelRetention).GetQualifiedName();

    /// <summary>
    /// Finished only when the variables carry a trace main data id, a bill exists for that id, and
    /// the bill's IsAudit flag is set; any missing piece returns false.
    /// </summary>
    protected override bool IsDataSyncFinished(ActivityExecutionContext context)
    {
      var variables = context.GetCyvivoVariable<DataTraceVariable>();
      var id = variables.TraceMainDataId;
      if (id == null)
        return false;
      var dataTraceLabelRetention = AppRuntime.Service.Resolve<DataTraceLabelRetentionController>().GetDataTraceLabelRetention(id.Value);
      if (dataTraceLabelRetention == null || !dataTraceLabelRetention.IsAudit)
        return false;

      return true;
    }
  }
}
