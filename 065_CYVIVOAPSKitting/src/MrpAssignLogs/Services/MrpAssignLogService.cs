/*
 * Gives the rest of the module access to MRP log queries and saves as a domain service, passing
 * every call on to the injected MrpAssignLogDao. MrpAssignLogCriteria.Fetch reaches
 * QueryAssignLogDatas through it. MrpAssignLogHandle uses Save for the header and
 * SaveMrpAssignLogDetail for each step.
 */
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.APS.Kitting.MrpAssignLogs.Daos;
using CYVIVO.Services;

namespace CYVIVO.APS.Kitting.MrpAssignLogs.Services
{
    public class MrpAssignLogService : DomainService
    {
        private readonly MrpAssignLogDao _mrpAssignLogDao;

        public MrpAssignLogService(MrpAssignLogDao mrpAssignLogDao)
        {
            _mrpAssignLogDao = mrpAssignLogDao;
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList QueryAssignLogDatas(MrpAssignLogCriteria criteria)
        {
            return _mrpAssignLogDao.QueryAssignLogDatas(criteria);
        }

        /// <summary>
        /// 保存日志
        /// </summary>
        /// <param name="assignLog"></param>
        public virtual void Save(MrpAssignLog assignLog) 
        {
            // Uses the DAO's inherited Save for the header, while detail rows go through the
            // separate method below.
            _mrpAssignLogDao.Save(assignLog);
        }

        /// <summary>
        /// 保存日志明细
        /// </summary>
        /// <param name="mrpAssignLogDetail"></param>
        public virtual void SaveMrpAssignLogDetail(MrpAssignLogDetail mrpAssignLogDetail)
        {
            _mrpAssignLogDao.SaveMrpAssignLogDetail(mrpAssignLogDetail);
        }

    }
}
