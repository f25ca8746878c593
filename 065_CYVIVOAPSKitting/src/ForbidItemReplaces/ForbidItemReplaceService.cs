/*
 * Exposes the forbidden item replacement queries as a domain service. Each call is passed
 * unchanged to the ForbidItemReplaceDao given to the constructor, and its result is returned as
 * is.
 */
using CYVIVO.Core;
using CYVIVO.Core.Common.Service;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.APS.Kitting.ForbidItemReplaces.Models;
using CYVIVO.APS.Kitting.ForbidItemReplaces.Daos;
using CYVIVO.Items;

namespace CYVIVO.APS.Kitting.ForbidItemReplaces
{
    public class ForbidItemReplaceService : DomainService
    {
        private readonly ForbidItemReplaceDao _forbidItemReplaceDao;

        /// <summary>
        /// The DAO comes in through the constructor, unlike ForbidItemReplacePool, which resolves
        /// its own.
        /// </summary>
        public ForbidItemReplaceService(
                ForbidItemReplaceDao forbidItemReplaceDao
            )
        {
            _forbidItemReplaceDao = forbidItemReplaceDao;
        }

        /// <summary>
        /// 厩蓥歊뤱亥靏鞌攷
        /// </summary>
        /// <param name="criteria">搊攷</param>
        /// <returns></returns>
        public virtual EntityList QueryDatas(ForbidItemReplaceCriteria criteria)
        {
            // Returns the filtered, paged rule list described by criteria; blank criteria add no
            // filter.
            return _forbidItemReplaceDao.QueryDatas(criteria);
        }

        /// <summary>
        /// 歃馥欴腯꿥剒粒䅟
        /// </summary>
        /// <param name="itemIds"></param>
        /// <param name="itemTypeValueList"></param>
        /// <param name="state"></param>
        /// <param name="keyword"></param>
        /// <param name="pageinfo"></param>
        /// <returns></returns>
        public virtual EntityList<CYVIVO.Items.Item> GetItemsFormTypeIncluded(List<double> itemIds, List<int> itemTypeValueList, State? state, string keyword, PagingInfo pageinfo = null)
        {
            // A null type list or a null state leaves that filter off, and pageinfo may be null.
            return _forbidItemReplaceDao.GetItemsFormTypeIncluded(itemIds, itemTypeValueList, state, keyword, pageinfo);
        }

        /// <summary>
        /// 營䅟<id>?
        /// </summary>
        /// <param name="plantId"></param>
        /// <param name="customerId"></param>
        /// <param name="productId"></param>
        /// <param name="itemId"></param>
        /// <param name="itemExtProp"></param>
        /// <returns></returns>
        public virtual ForbidItemReplace GetForbidItemReplace(double? plantId, double? customerId, double? productId, double? itemId, string itemExtProp)
        {
            // Returns the single rule for the exact id combination whose extended properties
            // match, or null if none does.
            return _forbidItemReplaceDao.GetForbidItemReplace(plantId, customerId, productId, itemId, itemExtProp);
        }

        /// <summary>
        /// 築馥ジ歃数뤲䅟
        /// </summary>
        /// <param name="itemIds"></param>
        /// <returns></returns>
        public virtual List<ForbidItemReplaceInfo> GetForbidItemReplaces(List<double> itemIds)
        {
            // Returns the rules whose product or item is among the given ids, plus those with
            // neither set, as info objects whose property lists are not yet filled.
            return _forbidItemReplaceDao.GetForbidItemReplaces(itemIds);
        }
    }
}
