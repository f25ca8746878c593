/*
 * Thin service over DesignFmeaFailureDao that passes element and function lookups through
 * unchanged, and builds a relation list holding a failure, its parent and its direct children in
 * one query.
 */
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;

namespace CYVIVO.FMEA.DesignFmea
{
    public class DesignFmeaFailureService 
            :DomainService
    {
        private readonly DesignFmeaFailureDao _designFmeaFailureDao;

        public DesignFmeaFailureService(DesignFmeaFailureDao designFmeaFailureDao)
        {
            this._designFmeaFailureDao = designFmeaFailureDao;
        }

        public virtual EntityList<DesignFmeaFailure> GetListByElementId(double elementId)
        {
            return _designFmeaFailureDao.GetListByElementId(elementId);
        }
        public virtual EntityList<DesignFmeaFailure> GetListByFunctionId(double functionId, PagingInfo pagingInfo = null, string keyword = null)
        {
            return _designFmeaFailureDao.GetListByFunctionId(functionId, pagingInfo, keyword);
        }

        //根据指定的FailureId 获取子级以及上级Failure数据
        public virtual EntityList<DesignFmeaFailure> GetRelationList(double fauilId, double? pId) {
            // && binds tighter than ||, so the parent clause counts only when pId has a value. For
            // example, fauilId 5 with pId 2 returns Id 5, Id 2 and every failure with
            // ParentFailureId 5, while pId null returns only 5 and its children. Grandchildren are
            // not included.
            return _designFmeaFailureDao.FindMany(p => p.Id == fauilId 
                || p.Id==pId && pId !=null
                || p.ParentFailureId == fauilId, default, new EagerLoadOptions().LoadWithViewProperty());
        }

    }
}
