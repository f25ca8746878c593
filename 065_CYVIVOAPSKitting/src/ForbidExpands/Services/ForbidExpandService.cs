/*
 * Domain service that forwards forbid-expand queries to the ForbidExpandDao it receives through
 * its constructor; both methods return the DAO result directly and add no logic of their own.
 */
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;

namespace CYVIVO.APS.Kitting.ForbidExpands.Services
{
	public class ForbidExpandService : DomainService
	{
	    private readonly ForbidExpandDao _forbidExpandDao;

		public ForbidExpandService(ForbidExpandDao forbidExpandDao)
		{
		    _forbidExpandDao = forbidExpandDao;
		}
		public virtual EntityList QueryDatas(ForbidExpandCriteria criteria)
		{
		    return _forbidExpandDao.QueryDatas(criteria);
		}

        /// <summary>
        /// 获取禁止扩产列表
        /// </summary>
        public virtual EntityList<Kitting.ForbidExpands.ForbidExpand> GetForbidExpandList(double? factoryId,
            double? customerId, double? productId, double? itemId, string itemExtProp)
        {
            // All five filters, nulls included, are passed through unchanged.
            return _forbidExpandDao.GetForbidExpandList(factoryId,customerId,productId,itemId,itemExtProp);
        }
    }
}
