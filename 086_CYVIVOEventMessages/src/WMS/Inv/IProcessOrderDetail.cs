using System.Collections.Generic;

namespace CYVIVO.EventMessages.WMS.Inv
{
    /// <summary>
    /// 单据处理明细服务
    /// </summary>
    public interface IProcessOrderDetail
    {
        /// <summary>
        /// 根据库存调整单号返回明细（每行一组标签/值）
        /// </summary>
        List<List<ProcessLableData>> GetOrderDetailByAdjust(string OrderNo);

        /// <summary>
        /// 提交项目号调整
        /// </summary>
        void SubmitInvAdjust(InvAdjustParam param);

        /// <summary>
        /// 提交货主调整
        /// </summary>
        void SubmitInvAdjustStorerCode(InvAdjustParam param);

        /// <summary>
        /// 提交库存状态调整
        /// </summary>
        void SubmitInvAdjustOnhandState(InvAdjustParam param);
    }
}
