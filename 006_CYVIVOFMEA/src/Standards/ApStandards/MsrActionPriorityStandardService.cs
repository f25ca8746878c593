/*
 * Domain service that wraps an injected MsrActionPriorityStandardDao. It forwards the
 * by-standard-id list request to that DAO as is.
 */
using CYVIVO.Common;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using System.Collections.Generic;



namespace CYVIVO.FMEA.Standards.ApStandards
{
    public class MsrActionPriorityStandardService : DomainService
    {
        private readonly MsrActionPriorityStandardDao _msrActionPriorityStandardDao;

        public MsrActionPriorityStandardService(MsrActionPriorityStandardDao msrActionPriorityStandardDao)
        {
            _msrActionPriorityStandardDao = msrActionPriorityStandardDao;
        }
        /// <summary>
        /// Sorting and paging arguments are handed to the DAO; the rows returned are exactly what
        /// the DAO returns.
        /// </summary>
        public virtual EntityList<MsrActionPriorityStandard> GetListByFmeaStandarId(double fmeaStandardId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            return _msrActionPriorityStandardDao.GetListByFmeaStandarId(fmeaStandardId, sortInfo, pagingInfo);
        }

    }
}
