/*
 * Supplies the label retention bill a workflow step works on. The step's variables JSON is parsed
 * for the trace main data id, and the controller fetches the matching bill. An empty new bill is
 * returned whenever the id is missing or no bill exists, so this method never returns null.
 */
using CYVIVO.Core.Common;
using CYVIVO.DataTrace.Activities.Core;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Base.Common;

namespace CYVIVO.DataTrace.Business.DataTraceLabelRetentions
{
  /// <summary>
  ///标签留样 流程实体数据提供者
  /// </summary>
  public class DataTraceLabelRetentionEntityProvider : IActivityEntityProvider<DataTraceLabelRetention>
  {
    /// <summary>
    /// 获取标签留样 流程实体
    /// </summary>
    public CYVIVO.Domain.Entity GetActivityEntity(GetActivityEntityInput input)
    {
      var dataTraceVariable = input.VariablesJson.ToJsonObjectCore<DataTraceVariable>();
      if (dataTraceVariable == null || dataTraceVariable.TraceMainDataId == null)
        return new DataTraceLabelRetention();

      var result = AppRuntime.Service.Resolve<DataTraceLabelRetentionController>()
        .GetDataTraceLabelRetention(dataTraceVariable.TraceMainDataId.Value);
      return result ?? new DataTraceLabelRetention();
    }
  }
}
