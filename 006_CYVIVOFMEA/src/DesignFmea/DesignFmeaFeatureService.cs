/*
 * Service that looks up a single design FMEA feature by id, delegating directly to the
 * DesignFmeaFeatureDao it receives through its constructor.
 */
using CYVIVO.Core.Common.Service;

namespace CYVIVO.FMEA.DesignFmea
{
    public class DesignFmeaFeatureService 
            :DomainService
    {
        private readonly DesignFmeaFeatureDao _designFmeaFeatureDao;

        public DesignFmeaFeatureService(DesignFmeaFeatureDao designFmeaFeatureDao)
        {
            this._designFmeaFeatureDao = designFmeaFeatureDao;
        }
        
        public virtual DesignFmeaFeature GetById(double id)
        {
            return _designFmeaFeatureDao.GetById(id);
        }        
    }
}
