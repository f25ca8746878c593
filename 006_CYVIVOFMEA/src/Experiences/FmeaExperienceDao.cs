/*
 * Builds the database queries for FMEA experience entities. The list query joins each experience
 * to its range plan and to that plan's standard so that filters can use their columns, then
 * applies ordering and paging from the criteria. The single lookup finds an experience by its
 * range plan id.
 */
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.FMEA.Standards;
using CYVIVO.MetaModel;
using System.Linq;

namespace CYVIVO.FMEA.Experiences
{
    public class FmeaExperienceDao : BaseDao<FmeaExperience>
    {
        /// <summary>
        /// 查询FMEA经验库实体列表
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<FmeaExperience> GetFmeaExperienceList(FmeaExperienceCriteria criteria)
        {
            var query = Query();
            // The filters below read columns of the range plan and standard joined here, not of
            // the experience itself.
            query.Join<FmeaRangePlan>((fe, frp) => fe.FmeaRangePlanId == frp.Id)
                    .Join<FmeaRangePlan, FmeaStandard>((frp, fsd) => frp.FmeaStandardId == fsd.Id);
            if (criteria.FmeaType.HasValue)
                query.Where<FmeaRangePlan, FmeaStandard>((fe, frp, fsd) => fsd.FmeaType == criteria.FmeaType);//类别
            if (criteria.ItemId.HasValue)
                query.Where<FmeaRangePlan>((fe, frp) => frp.ItemId == criteria.ItemId);//产品
            if (criteria.ResponsiblePersonId.HasValue)
                query.Where<FmeaRangePlan>((fe, frp) => frp.ResponsiblePersonId == criteria.ResponsiblePersonId);//责任人
            // Each bound is added only when present, and both are inclusive, so equal begin and
            // end values select rows with exactly that UpdateDate.
            query.WhereIf(criteria.UpdateTime.BeginValue.HasValue, p => p.UpdateDate >= criteria.UpdateTime.BeginValue);//修改时间
            query.WhereIf(criteria.UpdateTime.EndValue.HasValue, p => p.UpdateDate <= criteria.UpdateTime.EndValue);
            return query.OrderBy(criteria.OrderInfoList)
                .ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通过FMEA范围计划ID查询FMEA经验库实体
        /// </summary>
        /// <param name="fmeaRangePlanId"></param>
        /// <returns></returns>
        public virtual FmeaExperience GetFmeaExperienceByFmeaRangePlanId(double fmeaRangePlanId)
        {
            // Only the first match is returned, or the default when no experience belongs to the
            // plan.
            return Query().Where(c => c.FmeaRangePlanId == fmeaRangePlanId)
               .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
