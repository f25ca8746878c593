/*
 * Builds lookups that say whether each item is serial-number managed. It gets the stock data from
 * ItemExtController, resolved from the service container, for a list of item ids, and keys the
 * result either by item id or by item code.
 */
using System.Collections.Generic;
using CYVIVO.EventMessages.EMS;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Interfaces
{
    public class InventoryManage : IInventoryManage
    {
        /// <summary>
        /// 根据物料id集合获取物料
        /// </summary>
        /// <param name="itemIds">物料</param>
        /// <returns></returns>
        public Dictionary<double, bool?> GetItemSerialNumbers(List<double> itemIds)
        {
            Dictionary<double, bool?> retList = new Dictionary<double, bool?>();
            var itemList =AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIds);
            foreach (var item in itemList)
            {
                // A duplicate id overwrites the earlier entry instead of throwing as
                // Dictionary.Add would, so the last record for an item wins.
                if (!retList.ContainsKey(item.ItemId))
                    retList.Add(item.ItemId, item.IsSerialNumber);
                else
                    retList[item.ItemId] = item.IsSerialNumber;

            }
            return retList;
        }

        /// <summary>
        /// 根据物料id集合获取物料  返回字典key为物料编码
        /// </summary>
        /// <param name="itemIds">物料</param>
        /// <returns></returns>
        public Dictionary<string, bool?> GetItemSerialNumbersByCode(List<double> itemIds)
        {
            Dictionary<string, bool?> retList = new Dictionary<string, bool?>();
            // This variant passes eager-load options that also load view properties, and keys the
            // result by ItemCode rather than ItemId.
            var itemList = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIds, new EagerLoadOptions().LoadWithViewProperty());
            foreach (var item in itemList)
            {
                // Records that share a code collapse into one entry, and the last one read wins.
                if (!retList.ContainsKey(item.ItemCode))
                    retList.Add(item.ItemCode, item.IsSerialNumber);
                else
                    retList[item.ItemCode] = item.IsSerialNumber;

            }
            return retList;
        }
    }
}
