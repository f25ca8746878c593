/*
 * Caches every item kitting config in memory and answers, per product and material, whether the
 * material takes part in kitting or in assignment. Load must run before any lookup, since
 * DicKittingInfo stays unset until then. Lookups prefer a config for the exact product and fall
 * back to the configs stored without a product.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting.ItemKittingConfigs;
using CYVIVO.APS.Kitting.ItemKittingConfigs.Models;
using CYVIVO.Items.ProductBoms.Models;
using CYVIVO.Services;

namespace CYVIVO.APS.Kitting.ItemKittingConfigs
{
    [Service(FallbackType = typeof(ItemKittingConfigPool), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ItemKittingConfigPool
    {
        /// <summary>
        /// Key under which configs whose ProductId is null are grouped, because Load maps null to 0
        /// through GetValueOrDefault.
        /// </summary>
        protected const double NoProductId = 0;
        protected ItemKittingConfigService _KittingService
        { get; set; }
        protected Dictionary<double, Dictionary<double, ItemKittingConfigInfo>> DicKittingInfo
        { get; set; }

        public ItemKittingConfigPool()
        {
            _KittingService = AppRuntime.Service.Resolve<ItemKittingConfigService>();
        }

        public virtual void Load()
        {
            var kittingInfos = _KittingService.GetItemKittingConfigInfo();
            
          
            // The outer key is the product id (null becomes 0) and the inner key is the item id.
            // When several configs share both, only the first one returned by the service is kept.
            DicKittingInfo =
                 kittingInfos.GroupBy(p => p.ProductId.GetValueOrDefault()).ToDictionary(p => p.Key, p => p.GroupBy(a => a.ItemId).ToDictionary(a => a.Key, a => a.First()));

        }

        protected virtual ItemKittingConfigInfo GetItemKittingConfig(double? productId, double itemId)
        {
            ItemKittingConfigInfo itemKittingConfig = null;
            Dictionary<double, ItemKittingConfigInfo> dicItemKittingConfigInfos = null;
            // Example: productId 5 and item 9 try [5][9] first and then [0][9]. A null productId
            // skips straight to [0][9], and a miss in both gives null.
            if (productId != null &&
                this.DicKittingInfo.TryGetValue(productId.Value, out dicItemKittingConfigInfos) &&
                dicItemKittingConfigInfos.TryGetValue(itemId, out itemKittingConfig))
            {
                return itemKittingConfig;
            }
            else if (this.DicKittingInfo.TryGetValue(NoProductId, out dicItemKittingConfigInfos) &&
                dicItemKittingConfigInfos.TryGetValue(itemId, out itemKittingConfig))
            {
                return itemKittingConfig;
            }
            return null;
        }

        /// <summary>
        /// 是否参与齐套
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public virtual bool IsKittingItem(double? productId, double itemId)
        {
            var itemKittingConfig = this.GetItemKittingConfig(productId, itemId);
            if (itemKittingConfig != null &&
                itemKittingConfig.IsJoinAssign == YesNo.Yes &&
                itemKittingConfig.IsAffectKitting == YesNo.Yes)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否参与分配
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public virtual bool IsJoinAssign(double? productId, double itemId)
        {
            var itemKittingConfig = this.GetItemKittingConfig(productId, itemId);
            if (itemKittingConfig != null)
            {
                return itemKittingConfig.IsJoinAssign == YesNo.Yes;
            }
            // With no config at all the material counts as joining assignment, whereas
            // IsKittingItem returns false for it.
            return true;
        }
    }
}
