/*
 * Answers item stock base-data requests for the IItemStockRequest interface by passing the id list
 * straight to ItemExtController, resolved from the application service container.
 */
using CYVIVO.EventMessages.Common.Items;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using System.Collections.Generic;

namespace CYVIVO.WMS.Interfaces
{
    public class ItemStockRequestController : IItemStockRequest
    {
        /// <summary>
        /// 根据物料id获取物料Bastdata
        /// </summary>
        /// <param name="itemIds"></param>
        /// <returns></returns>
        public List<ItemStockBaseData> GetItemStockBaseDatas(List<double> itemIds)
        {
            return AppRuntime.Service.Resolve<ItemExtController>().GetItemStockBaseDatas(itemIds);
        }
    }
}
