/*
 * Serves criteria queries for RepairQuality lists by resolving RepairController from the service
 * container on each call and returning its GetRepairQualitys result.
 */
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.ObjectModel;
using CYVIVO.Common;
using CYVIVO.EMS.Equipments.Accounts;

namespace CYVIVO.EMS.Repairs.QualityRepairs
{
    public class CriteriaRepairQualityProvider : ICriteriaQueryProvider
    {
        public EntityList GetList(CriteriaQuery query)
        {
            var controller = AppRuntime.Service.Resolve<RepairController>();
            return controller.GetRepairQualitys(query);
        }
    }
}
