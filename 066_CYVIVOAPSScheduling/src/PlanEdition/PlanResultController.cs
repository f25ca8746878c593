/*
 * Reads and deletes scheduling result rows. Both read methods first fetch the current user's
 * facilities and keep the codes of active ones. They then return only rows whose ResourceCode is
 * one of those codes, so results on other or inactive facilities never appear.
 */
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.SchedulingPermissions;
using CYVIVO.Domain;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Scheduling.PlanEdition
{
    /// <summary>
    ///  领域模型交互处理类。
    /// </summary>
    public class PlanResultController : DomainController
    {

        public virtual EntityList<PlanResult> GetPlanResultsByPlanEditionId(double Id)
        {
            var facilityDatas = AppRuntime.Service.Resolve<SchedulingPermissionController>().GetFacilitys(AppRuntime.Identity.UserId, true, null);
            List<string> facilityCodes = facilityDatas.Where(x => x.IsActivity).Select(x => x.Code).ToList();
            // The rows must belong to the given edition and sit on an active facility of the
            // current user.
            var planresults = Query<PlanResult>().Where(p => p.PlanEditionId == Id && facilityCodes.Contains(p.ResourceCode)).ToList();
            return planresults;
        }

        public virtual EntityList<PlanResult> GetPlanResultsForLookUp(PlanResultViewModelCriteria criteria)
        {
            var facilityDatas = AppRuntime.Service.Resolve<SchedulingPermissionController>().GetFacilitys(AppRuntime.Identity.UserId, true, null);
            List<string> facilityCodes = facilityDatas.Where(x => x.IsActivity).Select(x => x.Code).ToList();
            IEntityQueryer<PlanResult> query = Query<PlanResult>();
            query.Where(p => facilityCodes.Contains(p.ResourceCode));
            if (!criteria.ProductionOrderCode.IsNullOrEmpty())
            {
                query.Where(x => x.ProductionOrderCode.Contains(criteria.ProductionOrderCode));
            }
            if (!criteria.ProcessTechOrderCode.IsNullOrEmpty())
            {
                query.Where(x => x.ProcessTechOrderCode.Contains(criteria.ProcessTechOrderCode));
            }
            // A LookUpPlanEditionId of zero or less means no edition filter, and rows from every
            // edition are searched.
            if (criteria.LookUpPlanEditionId > 0)
            {
                query.Where(x => x.PlanEditionId == criteria.LookUpPlanEditionId);
            }               
            var ret = query.ToList(criteria.PagingInfo);
            return ret;
        }

        public virtual void DeletePlanResultByPlanEditionId(List<double> Id)
        {
            // Deletes result rows of every listed edition id in one statement; an empty list
            // matches no rows.
            DB.Delete<PlanResult>().Where(x => Id.Contains(x.PlanEditionId)).Execute();
        }
    }
}
