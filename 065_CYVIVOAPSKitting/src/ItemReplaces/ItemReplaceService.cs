using CYVIVO.APS.Kitting;
using CYVIVO.APS.Kitting.ItemReplaces;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;

namespace CYVIVO.APS.Kitting.ItemReplaces
{
    /// <summary>
    /// Thin domain service over the substitution data access object; every call passes straight
    /// through.
    /// </summary>
    public class ItemReplaceService : DomainService
    {
        private readonly ItemReplaceDao _itemReplaceDao;

        public ItemReplaceService(ItemReplaceDao itemReplaceDao)
        {
            this._itemReplaceDao = itemReplaceDao;
        }

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList QueryDatas(ItemReplaceCriteria criteria)
        {
            return this._itemReplaceDao.QueryDatas(criteria);
        }

        /// <summary>
        /// 获取物料替代
        /// </summary>
        /// <param name="plantId">工厂</param>
        /// <param name="customerId">客户</param>
        /// <param name="productId">成品</param>
        /// <param name="itemId">物料</param>
        /// <returns></returns>
        public virtual ItemReplace GetItemReplace(double? plantId, double? customerId, double? productId, double? itemId)
        {
            return this._itemReplaceDao.GetItemReplace(plantId, customerId, productId, itemId);
        }

        /// <summary>
        /// 验证物料替代
        /// </summary>
        /// <param name="id"></param>
        /// <param name="plantId"></param>
        /// <param name="customerId"></param>
        /// <param name="productId"></param>
        /// <param name="itemId"></param>
        /// <param name="itemExtProp"></param>
        /// <returns></returns>
        public virtual bool IsExistsItemReplace(double id, double? plantId, double? customerId, double? productId, double itemId, string itemExtProp)
        {
            return this._itemReplaceDao.IsExistsItemReplace(id, plantId, customerId, productId, itemId, itemExtProp);
        }
    }
}
