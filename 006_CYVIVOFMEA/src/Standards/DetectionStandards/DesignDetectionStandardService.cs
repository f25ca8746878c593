/*
 * Domain service that receives DesignDetectionStandardDao through its constructor and passes list
 * requests for one FmeaStandard straight to it.
 */
using System.Collections.Generic;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;

namespace CYVIVO.FMEA.Standards.DetectionStandards
{
    public class DesignDetectionStandardService : DomainService
    {
        private readonly DesignDetectionStandardDao _designDetectionStandardDao;

        public DesignDetectionStandardService(DesignDetectionStandardDao designDetectionStandardDao)

        {
            _designDetectionStandardDao = designDetectionStandardDao;
        }

        public virtual EntityList<DesignDetectionStandard> GetListByFmeaStandarId(
            double fmeaStandardId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            // Forwards all three arguments unchanged, so filtering and ordering are whatever the
            // DAO does.
            return _designDetectionStandardDao.GetListByFmeaStandarId(fmeaStandardId, sortInfo, pagingInfo);
        }
    }
}
