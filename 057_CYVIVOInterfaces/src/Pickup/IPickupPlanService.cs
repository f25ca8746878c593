/*
 * Declares a query returning PickupPlanModel entities for a list of double key/value pairs; the
 * Service attribute names PickupPlanDefaultService as FallbackType.
 */
using CYVIVO.Services;
using System.Collections.Generic;
using CYVIVO.Interfaces.Pickup.Models;

namespace CYVIVO.Interfaces.Pickup
{
    [Service(FallbackType = typeof(PickupPlanDefaultService))]
    public interface IPickupPlanService
    {
        List<PickupPlanModel> GetExistPickupPlans(List<KeyValuePair<double, double>> supplierDic);
    }
}
