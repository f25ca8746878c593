using System.Collections.Generic;

namespace CYVIVO.EventMessages.WorkFlows.WMS
{
    /// <summary>
    /// 库存调整单工作流
    /// </summary>
    public interface IInvAdjustWorkFlow
    {
        /// <summary>
        /// 按仓库为调整单创建审批工作流
        /// </summary>
        void InvAdjustWorkFlowExecute(List<double> billIds, string whCode);
    }
}
