/*
 * Domain service over MsrFmeaFunctionDao. It fetches a function by key and gathers a function
 * together with its parent and its direct children.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Core.Common.Service;

namespace CYVIVO.FMEA.MsrFmea
{
    public class MsrFmeaFunctionService : DomainService
    {
		private readonly MsrFmeaFunctionDao _msrFmeaFunctionDao;
		public MsrFmeaFunctionService(MsrFmeaFunctionDao msrFmeaFunctionDao)
		{
			_msrFmeaFunctionDao = msrFmeaFunctionDao;
		}


	    /// <summary>
	    /// 根据主键查询Fmea功能信息
	    /// </summary>	
	    /// <param name="id">主键</param>
	    /// <returns>Fmea功能实体</returns>		
		public virtual MsrFmeaFunction GetById(double id)
        {
			return _msrFmeaFunctionDao.GetById(id);
		}

		public virtual EntityList<MsrFmeaFunction> GetRelationList(double funcId,double? pId)
		{
			// Example: with funcId 5 and pId 2, the result holds function 5, function 2 and every
			// function whose ParentFunctionId is 5. With pId null the middle test never matches,
			// so only 5 and its children come back. Grandchildren are not included.
			return _msrFmeaFunctionDao.FindMany(p => p.Id == funcId || (p.Id == pId && pId != null) || p.ParentFunctionId == funcId, null, new EagerLoadOptions().LoadWithViewProperty());
		}
    }
}
