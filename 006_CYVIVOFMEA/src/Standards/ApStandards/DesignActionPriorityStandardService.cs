/*
 * Thin domain service over DesignActionPriorityStandardDao, which is injected through the
 * constructor. It forwards the lookup of AP rows by FMEA standard id unchanged.
 */
using CYVIVO.Common;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using System.Collections.Generic;

namespace CYVIVO.FMEA.Standards.ApStandards
{
    public class DesignActionPriorityStandardService : DomainService
    {
        private readonly DesignActionPriorityStandardDao _designActionPriorityStandardDao;

        public DesignActionPriorityStandardService(DesignActionPriorityStandardDao designActionPriorityStandardDao)
        {
            _designActionPriorityStandardDao = designActionPriorityStandardDao;
        }

        /// <summary>
        /// Result order and paging are whatever the DAO applies; this method adds no filtering of
        /// its own.
        /// </summary>
        public virtual EntityList<DesignActionPriorityStandard> GetListByFmeaStandarId(double fmeaStandardId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            return _designActionPriorityStandardDao.GetListByFmeaStandarId(fmeaStandardId, sortInfo, pagingInfo);
        }

    }
}
