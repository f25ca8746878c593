using System.Collections.Generic;
using CYVIVO.EventMessages.Common.Items;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Interfaces
{
    public class ItemStockRequestController: IItemStockRequest
    {
        public List<ItemStockBaseData> GetItemStockBaseDatas(List<double> itemIds)
        {
            // Ids go straight to ItemExtController and its list is returned unchanged.
            var datas =AppRuntime.Service.Resolve<ItemExtController>().GetItemStockBaseDatas(itemIds);
            return datas;
        }
    }
}
