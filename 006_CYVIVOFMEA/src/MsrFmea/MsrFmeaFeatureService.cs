/*
 * Domain service for MSR-FMEA features that takes its DAO through the constructor and forwards
 * primary-key lookups to it.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Core.Common.Service;

namespace CYVIVO.FMEA.MsrFmea
{
    public class MsrFmeaFeatureService : DomainService
    {
		private readonly MsrFmeaFeatureDao _msrFmeaFeatureDao;
		/// <summary>
		/// The DAO passed here is the only data source this service uses.
		/// </summary>
		public MsrFmeaFeatureService(MsrFmeaFeatureDao msrFmeaFeatureDao)
		{
			_msrFmeaFeatureDao = msrFmeaFeatureDao;
		}


	    /// <summary>
	    /// 根据主键查询Fmea特性信息
	    /// </summary>	
	    /// <param name="id">主键</param>
	    /// <returns>Fmea特性实体</returns>		
		public virtual MsrFmeaFeature GetById(double id)
        {
			return _msrFmeaFeatureDao.GetById(id);
		}
    }
}
