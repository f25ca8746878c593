/*
 * Domain service that passes MSR failure queries to MsrFmeaFailureDao, adding only a relation
 * query that gathers a failure with its parent and children.
 */
using CYVIVO.Domain;

namespace CYVIVO.FMEA.MsrFmea
{
    /// <summary>
    ///FMEA-MSR失效 相关接口和操作 (业务逻辑)
    /// </summary>
    public class MsrFmeaFailureService : CYVIVO.Core.Common.Service.DomainService
    {
        private readonly MsrFmeaFailureDao _msrFmeaFailureDao;
        #region ctor

        public MsrFmeaFailureService(MsrFmeaFailureDao msrFmeaFailureDao)
        {
            _msrFmeaFailureDao = msrFmeaFailureDao;
        }

        #endregion



        #region 公共方法

        public virtual EntityList<MsrFmeaFailure> GetListByElementId(double elementId)
        {
            return _msrFmeaFailureDao.GetListByElementId(elementId);

        }

        public virtual EntityList<MsrFmeaFailure> GetListByFunctionId(double functionId,
            PagingInfo pagingInfo = null, string keyword = null)
        {
            return _msrFmeaFailureDao.GetListByFunctionId(functionId, pagingInfo, keyword);
        }

        public virtual EntityList<MsrFmeaFailure> GetRelationList(double fauilId, double? pId)
        {
            // Since && binds tighter than ||, the result is the failure itself, its parent when
            // pId is given, and its direct children. For fauilId 7 and pId 3 that is Id 7, Id 3
            // and rows whose ParentFailureId is 7.
            return _msrFmeaFailureDao.FindMany(p => p.Id == fauilId || p.Id == pId && pId != null || p.ParentFailureId == fauilId, null,
                new EagerLoadOptions().LoadWithViewProperty());


        }


        #endregion
    }
}
