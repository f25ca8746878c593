using CYVIVO.Core.Enums;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Invertory.Strategy;
using CYVIVO.Packages;
using CYVIVO.Services;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Strategy
{
    /// <summary>
    /// 上架策略运行异常信息服务
    /// </summary>
    public class OnShelvesRunLogController : DomainController
    {
        /// <summary>
        /// 创建上架策略运行异常信息
        /// </summary>
        /// <param name="data"></param>
        /// <param name="isCompleteTrans">内部使用，表示单线程</param>
        public virtual void CreateOnShelvesRunLog(OnShelvesRunLogData data, bool isCompleteTrans = false)
        {
        }
    }
}
