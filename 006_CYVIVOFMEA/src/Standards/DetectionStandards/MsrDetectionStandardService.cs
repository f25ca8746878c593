/*
 * Domain service holding the MsrDetectionStandardDao it is given through the constructor, and
 * passing each list request for one FmeaStandard on to it.
 */
using System.Collections.Generic;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;

namespace CYVIVO.FMEA.Standards.DetectionStandards
{
    public class MsrDetectionStandardService : DomainService
    {
        private readonly MsrDetectionStandardDao _msrDetectionStandardDao;

        public MsrDetectionStandardService(MsrDetectionStandardDao msrDetectionStandardDao)

        {
            _msrDetectionStandardDao = msrDetectionStandardDao;
        }

        public virtual EntityList<MsrDetectionStandard> GetListByFmeaStandarId(
            double fmeaStandardId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            // Arguments pass through unchanged, so filtering and ordering come from the DAO.
            return _msrDetectionStandardDao.GetListByFmeaStandarId(fmeaStandardId, sortInfo, pagingInfo);
        }
    }
}
