/*
 * Supplies kitting code with batch data: one in-memory settings copy per item, and the module's
 * batch replenishment config.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting.ItemBatchSettings.Models;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;

namespace CYVIVO.APS.Kitting.ItemBatchSettings
{
    /// <summary>
    /// 物料批量设置
    /// </summary>
    public class ItemBatchSettingController : DomainController
    {
        /// <summary>
        /// 全部物料的批量设置（每个物料一条）
        /// </summary>
        public virtual List<ItemBatchSettingInfo> GetItemBatchSettingInfos()
        {
            // The whole table is loaded, then grouped in memory by ItemId, and the row with the
            // highest Id wins in each group. For example, rows with Id 5 and Id 9 for one item
            // yield only the values of row 9.
            return Query<ItemBatchSetting>().ToList()
                .GroupBy(p => p.ItemId)
                .Select(g => g.OrderByDescending(p => p.Id).First())
                .Select(p => new ItemBatchSettingInfo
                {
                    ItemId = p.ItemId,
                    ReplenishType = p.ReplenishType,
                    MinProductBatch = p.MinProductBatch,
                    MaxProductBatch = p.MaxProductBatch,
                    MinPurchaseBatch = p.MinPurchaseBatch,
                    MaxPurchaseBatch = p.MaxPurchaseBatch
                })
                .ToList();
        }

        /// <summary>
        /// 批量补充配置
        /// </summary>
        public virtual BatchSettingConfigValue GetBatchSettingConfig()
        {
            // The config is looked up with the ItemBatchSetting type as its key. The new
            // BatchSettingConfig passed in carries the default of zero merge days with the
            // remainder unhandled.
            return ConfigService.GetConfig(new BatchSettingConfig(), typeof(ItemBatchSetting));
        }
    }
}
