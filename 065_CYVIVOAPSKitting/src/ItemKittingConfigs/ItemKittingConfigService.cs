/*
 * Domain service that passes config queries straight to the ItemKittingConfigDao injected through
 * its constructor. It offers the duplicate check used by ItemKittingConfigNotDuplicateRule, a
 * single-config lookup by product and item, and the full list of ItemKittingConfigInfo rows that
 * ItemKittingConfigPool.Load groups into its lookup tables. It holds no state besides the DAO.
 */
using System.Collections.Generic;
using CYVIVO.APS.Kitting.ItemKittingConfigs.Daos;
using CYVIVO.APS.Kitting.ItemKittingConfigs.Models;
using CYVIVO.Core.Common.Service;

namespace CYVIVO.APS.Kitting.ItemKittingConfigs
{
    public class ItemKittingConfigService : DomainService
    {
        private readonly ItemKittingConfigDao _itemKittingConfigDao;

        public ItemKittingConfigService(ItemKittingConfigDao itemKittingConfigDao)
        {
            this._itemKittingConfigDao = itemKittingConfigDao;
        }

        public virtual bool ExistsItemKittingConfig(double id,double? productId, double itemId)
        {
            return this._itemKittingConfigDao.ExistsItemKittingConfig(id, productId, itemId);
        }

        public virtual ItemKittingConfig GetItemKittingConfig(double? productId, double itemId)
        {
            return this._itemKittingConfigDao.GetItemKittingConfig(productId, itemId);
        }

        public virtual List<ItemKittingConfigInfo> GetItemKittingConfigInfo()
        {
            return this._itemKittingConfigDao.GetItemKittingConfigInfo();
        }
    }
}
