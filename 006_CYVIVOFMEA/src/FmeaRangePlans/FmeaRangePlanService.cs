/*
 * This service sits in front of the plan DAO and passes paging and keyword arguments to it
 * unchanged. Its duplicate check first makes sure the plan has a standard, and the duplicate-plan
 * rule calls it while validating.
 */
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.FMEA.Standards;
using CYVIVO.MetaModel;
using CYVIVO.Resources;

namespace CYVIVO.FMEA.FmeaRangePlans
{
    public class FmeaRangePlanService : DomainService
    {
        private readonly FmeaRangePlanDao _fmeaRangePlanDao;

        public FmeaRangePlanService(FmeaRangePlanDao fmeaRangePlanDao)
        {
            _fmeaRangePlanDao = fmeaRangePlanDao;
        }

        public virtual bool IsExistDuplicatePlan(FmeaRangePlan plan)
        {
            // The DAO reads the FMEA type through this standard. Refusing here stops a missing
            // standard from becoming a query on a null type.
            if (plan.FmeaStandard == null) throw new Domain.Validation.ValidationException("Fmea标准不可为空。".L10N());
            return _fmeaRangePlanDao.IsExistDuplicatePlan(plan);
        }

        /// <summary>
        /// Returns the DAO's item list through the untyped EntityList.
        /// </summary>
        public virtual EntityList GetPlanProducts(PagingInfo pagingInfo, string keyword)
        {
            return _fmeaRangePlanDao.GetFmeaPlanProducts(pagingInfo,keyword);
        }

        public virtual EntityList GetFmeaExperienceProducts(FmeaType? fmeaType, PagingInfo pagingInfo, string keyword)
        {
            return _fmeaRangePlanDao.GetFmeaExperienceProducts(fmeaType, pagingInfo, keyword);
        }

        public virtual EntityList<Items.ProductBom> GetProductBomList(double itemId, PagingInfo pagingInfo, string keyword)
        {
            return _fmeaRangePlanDao.GetProductBoms(itemId, pagingInfo,keyword);
        }
    }
}
