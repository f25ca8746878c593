/*
 * Domain service that takes ProcessDetectionStandardDao through its constructor and hands list
 * requests for one FmeaStandard straight to it.
 */
using System.Collections.Generic;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;

namespace CYVIVO.FMEA.Standards.DetectionStandards
{
    public class ProcessDetectionStandardService : DomainService
    {
        private readonly ProcessDetectionStandardDao _processDetectionStandardDao;

        public ProcessDetectionStandardService(ProcessDetectionStandardDao processDetectionStandardDao)

        {
            _processDetectionStandardDao = processDetectionStandardDao;
        }

        public virtual EntityList<ProcessDetectionStandard> GetListByFmeaStandarId(
            double fmeaStandardId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            // All three arguments go through unchanged, so the result is exactly what the DAO
            // returns.
            return _processDetectionStandardDao.GetListByFmeaStandarId(fmeaStandardId, sortInfo, pagingInfo);
        }
    }
}
