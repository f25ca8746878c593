using CYVIVO.EventMessages.MES.ProductReport.Models;
using CYVIVO.Services;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.MES.ProductReport
{
    /// <summary>
    /// DefaultWoReporting is the fallback implementation.
    /// </summary>
    [Service(FallbackType = typeof(DefaultWoReporting))]
    public interface IWoReporting
    {
       void UpdateDispatchTask(ZennotiaDispatchTaskData zennotiaDispatchTaskData);
       /// <summary>
       /// Returns null when no reporting is created.
       /// </summary>
       double? CreateReporting(WoReportingModel model);
       decimal GetReportedQty(WoReportingModel model);
       decimal GetReportedSum(WoReportingModel model);
       /// <summary>
       /// 已穿纱/已裁剪数量
       /// </summary>
       /// <param name="model"></param>
       /// <returns></returns>
       decimal GetSupGrassScraReportSum(WoReportingModel model);
       /// <summary>
       /// 已绕线数量
       /// </summary>
       /// <param name="model"></param>
       /// <returns></returns>
       decimal GetSupGrassFinishReportSum(WoReportingModel model);
       decimal UpDispatch(WoReportingModel model);
       /// <summary>
       /// The work order ids are nullable, so null entries may be passed.
       /// </summary>
       List<WoReportedModel> GetReported(List<double?> workOrderIds);
    }
}
