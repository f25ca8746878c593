/*
 * Implements IPickupPlanService; GetExistPickupPlans takes the list of double pairs but throws
 * NotImplementedException on every call, so callers get an exception rather than an empty list.
 */
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using CYVIVO.Interfaces.Pickup.Models;
using CYVIVO.Interfaces.Pickup;

namespace CYVIVO.Interfaces.Pickup
{
    public class PickupPlanDefaultService : IPickupPlanService
    {
        public List<PickupPlanModel> GetExistPickupPlans(List<KeyValuePair<double, double>> supplierDic)
        {
            throw new NotImplementedException();
        }
    }
}
