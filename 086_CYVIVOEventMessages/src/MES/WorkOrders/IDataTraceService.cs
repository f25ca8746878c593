using System.Collections.Generic;
using CYVIVO.Services;

namespace CYVIVO.EventMessages.MES.WorkOrders
{
    /// <summary>
    /// 数据追溯服务
    /// </summary>
    [Service(FallbackType = typeof(DefaultDataTraceService))]
    public interface IDataTraceService
    {
        /// <summary>
        /// 获取生成的任务
        /// </summary>
        List<double> GetGenerateTaskIds(double taskId);
    }
}
