using CYVIVO.Domain;
using CYVIVO.EventMessages.EMS;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using System.Collections.Generic;

namespace CYVIVO.WMS.Interfaces
{
    public class InventoryManage : IInventoryManage
    {
        /// <summary>
        /// 根据物料Id列表获取物料是否是序列号管理
        /// </summary>
        /// <param name="itemIds"></param>
        /// <returns></returns>
        public Dictionary<double, bool?> GetItemSerialNumbers(List<double> itemIds)
        {
            Dictionary<double,bool?> dic = new Dictionary<double, bool?>();
            // A null eager-load option here, since only ItemId and IsSerialNumber are read.
            var lists = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIds, null);
            foreach (var data in lists)
            {
                // If an item id comes back more than once, the last row wins instead of Add
                // throwing on the duplicate key.
                if (!dic.ContainsKey(data.ItemId))
                    dic.Add(data.ItemId, data.IsSerialNumber);
                else
                    dic[data.ItemId] = data.IsSerialNumber;
            }

            return dic;
        }

        /// <summary>
        /// Keyed by item code rather than id; ids passed in that return no row are simply absent
        /// from the result.
        /// </summary>
        public Dictionary<string, bool?> GetItemSerialNumbersByCode(List<double> itemIds)
        {
            Dictionary<string, bool?> dic = new Dictionary<string, bool?>();
            // Loads view properties so that ItemCode is populated for use as the key.
            var lists = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIds, new EagerLoadOptions().LoadWithViewProperty());
            foreach (var data in lists)
            {
                // Two rows with the same code collapse to one entry, with the last row's flag
                // kept.
                if (!dic.ContainsKey(data.ItemCode))
                    dic.Add(data.ItemCode, data.IsSerialNumber);
                else
                    dic[data.ItemCode] = data.IsSerialNumber;
            }

            return dic;
        }

    }
}
