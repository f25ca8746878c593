using System.Collections.Generic;

namespace CYVIVO.EventMessages
{
    /// <summary>
    /// 物料库存主档服务（由仓储模块的物料扩展控制器实现并登记）
    /// </summary>
    public interface IItemStockData
    {
        /// <summary>
        /// 检查物料是否全部为货位物料
        /// </summary>
        /// <param name="itemIds">物料Id集合</param>
        bool CheckItemsIsLocation(List<double> itemIds);

        /// <summary>
        /// 设置物料的呆滞时间
        /// </summary>
        void SetDullTimeInfo(List<CYVIVO.EventMessages.WMS.Inventory.SetDullTimeInfoData> datas);

        /// <summary>
        /// 取物料的库存资料（序列号管理、ERP 批次管理），没有时返回 null
        /// </summary>
        ItemStockDataModel GetItemStockDataModel(double itemId);
    }
}
