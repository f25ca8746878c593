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
    }
}
