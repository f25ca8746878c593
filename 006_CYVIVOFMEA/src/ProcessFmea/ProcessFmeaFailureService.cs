/*
 * Thin domain service that forwards failure lookups to the ProcessFmeaFailureDao it receives
 * through its constructor.
 */
using CYVIVO;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;

namespace CYVIVO.FMEA.ProcessFmea
{
    public class ProcessFmeaFailureService : DomainService
    {
        private readonly ProcessFmeaFailureDao _processFmeaFailureDao;

        public ProcessFmeaFailureService(ProcessFmeaFailureDao processFmeaFailureDao)
        {
            _processFmeaFailureDao = processFmeaFailureDao;
        }

        public virtual EntityList<ProcessFmeaFailure> GetListByElementId(double elementId)
        {
            return _processFmeaFailureDao.GetListByElementId(elementId);
        }

        public virtual EntityList<ProcessFmeaFailure> GetListByFunctionId(double functionId, PagingInfo pagingInfo = null, string keyword = null)
        {
            return _processFmeaFailureDao.GetListByFunctionId(functionId, pagingInfo, keyword);
        }

        /// <summary>
        /// Returns a failure with its parent and its direct children. Because &amp;&amp; binds
        /// tighter than ||, the pId clause applies only when pId is not null: fauilId 5 with pId 2
        /// yields ids 5 and 2 plus every failure whose ParentFailureId is 5, while a null pId drops
        /// the parent.
        /// </summary>
        public virtual EntityList<ProcessFmeaFailure> GetRelationList(double fauilId, double? pId)
        {
            return _processFmeaFailureDao.FindMany(p => p.Id == fauilId || p.Id == pId && pId != null || p.ParentFailureId == fauilId,
                null, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
