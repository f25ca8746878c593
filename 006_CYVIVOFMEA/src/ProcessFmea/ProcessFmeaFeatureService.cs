/*
 * Domain service wrapping the ProcessFmeaFeatureDao injected through its constructor; GetById
 * forwards the id with a null second argument.
 */
using CYVIVO;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;

namespace CYVIVO.FMEA.ProcessFmea
{
    public class ProcessFmeaFeatureService : DomainService
    {
        private readonly ProcessFmeaFeatureDao _processFmeaFeatureDao;

        public ProcessFmeaFeatureService(ProcessFmeaFeatureDao processFmeaFeatureDao)
        {
            _processFmeaFeatureDao = processFmeaFeatureDao;
        }

        public virtual ProcessFmeaFeature GetById(double id)
        {
            return _processFmeaFeatureDao.GetById(id, null);
        }
    }
}
