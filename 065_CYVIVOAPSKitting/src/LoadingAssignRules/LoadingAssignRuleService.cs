/*
 * Serves loading-assign rule lookups by handing each call straight to the injected DAO, with no
 * filtering, caching or checks of its own. All four methods are virtual, so a subclass can change
 * any lookup without touching the DAO.
 */
using System.Collections.Generic;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Service;
using CYVIVO.Services;
using CYVIVO.Data;
using CYVIVO.Domain;

namespace CYVIVO.APS.Kitting.LoadingAssignRules
{
    public class LoadingAssignRuleService : DomainService
    {
        private readonly LoadingAssignRuleDao _loadingAssignRuleDao;
        public LoadingAssignRuleService(LoadingAssignRuleDao loadingAssignRuleDao)
        {
            _loadingAssignRuleDao = loadingAssignRuleDao;
        }

        public virtual EntityList<LoadingAssignRule> GetLoadingAssignRuleList(LoadingAssignRuleCriteria criteria)
        {
            return _loadingAssignRuleDao.GetLoadingAssignRuleList(criteria);
        }

        public virtual EntityList<LoadingAssignRule> GetLoadingAssignRuleList()
        {
            return _loadingAssignRuleDao.GetLoadingAssignRuleList();
        }

        /// <summary>
        /// The five filter values reach the DAO unchanged. Each is nullable, so a caller can leave
        /// out any dimension.
        /// </summary>
        public virtual EntityList<LoadingAssignRule> GetLoadingAssignRuleList(double? factoryId, double? proModelId, double? itemId, string itemExtProp, double? proTechId)
        {
            return _loadingAssignRuleDao.GetLoadingAssignRuleList(factoryId, proModelId, itemId, itemExtProp, proTechId);
        }

        /// <summary>
        /// Returns the extended rule rows that ProductLeadDayRulePool.Load indexes, as opposed to
        /// the plain EntityList results of the other overloads.
        /// </summary>
        public virtual List<LoadingAssignRuleEx> GetLoadingAssignRuleExList()
        {
            return _loadingAssignRuleDao.GetLoadingAssignRuleExList();
        }

    }

}
