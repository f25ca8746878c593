/*
 * Exposes FMEA experience reads to callers such as FmeaExperienceCriteria.Fetch by forwarding each
 * call to the injected FmeaExperienceDao; it holds no other state.
 */
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.FMEA.FmeaRangePlans;

namespace CYVIVO.FMEA.Experiences
{
    public class FmeaExperienceService : DomainService
    {
        private readonly FmeaExperienceDao _fmeaExperienceDao;

        public FmeaExperienceService(FmeaExperienceDao fmeaExperienceDao)
        {
            _fmeaExperienceDao = fmeaExperienceDao;
        }

        /// <summary>
        /// 查询FMEA经验库实体列表
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<FmeaExperience> GetFmeaExperienceList(FmeaExperienceCriteria criteria)
        {
            return _fmeaExperienceDao.GetFmeaExperienceList(criteria);
        }

        public virtual FmeaExperience GetById(double fmeaExperienceId)
        {
            // Passes LoadWithViewProperty, as the DAO's own queries do, so view properties such as
            // ItemCode are requested with the entity.
            return _fmeaExperienceDao.GetById(fmeaExperienceId, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通过FMEA范围计划ID查询FMEA经验库实体
        /// </summary>
        /// <param name="fmeaRangePlanId"></param>
        /// <returns></returns>
        public virtual FmeaExperience GetFmeaExperienceByFmeaRangePlanId(double fmeaRangePlanId)
        {
            // Returns whatever the DAO's first-match lookup yields, including its default when no
            // experience exists for the plan.
            return _fmeaExperienceDao.GetFmeaExperienceByFmeaRangePlanId(fmeaRangePlanId);
        }
    }
}
