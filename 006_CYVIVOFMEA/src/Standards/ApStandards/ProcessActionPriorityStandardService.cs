/*
 * Domain service around an injected ProcessActionPriorityStandardDao, forwarding the request for
 * AP rows of one FMEA standard to it.
 */
using CYVIVO.Common;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using System.Collections.Generic;



namespace CYVIVO.FMEA.Standards.ApStandards
{
    public class ProcessActionPriorityStandardService : DomainService
    {
        private readonly ProcessActionPriorityStandardDao _processActionPriorityStandardDao;

        public ProcessActionPriorityStandardService(ProcessActionPriorityStandardDao processActionPriorityStandardDao)
        {
            _processActionPriorityStandardDao = processActionPriorityStandardDao;
        }
        /// <summary>
        /// The id, ordering and paging are passed straight through, so ordering and any paging
        /// follow the DAO's behaviour.
        /// </summary>
        public virtual EntityList<ProcessActionPriorityStandard> GetListByFmeaStandarId(double fmeaStandardId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {

            return _processActionPriorityStandardDao.GetListByFmeaStandarId(fmeaStandardId,sortInfo,pagingInfo);
        }
 
    }
}
