using System.Collections.Generic;

namespace CYVIVO.EventMessages.Common.Items
{
    /// <summary>
    /// 物料库存资料 接口（由仓储模块实现并登记）
    /// </summary>
    public interface IItemStockRequest
    {
        /// <summary>
        /// 根据物料Id取物料库存基础资料
        /// </summary>
        /// <param name="itemIds">物料Id集合</param>
        List<ItemStockBaseData> GetItemStockBaseDatas(List<double> itemIds);
    }
}
