/*
 * Implements IInventoryFrozenService. CreateInvFrozen takes onhand ids, a reason id, a decimal
 * quantity and an OrderType, and GetFrozenOnhandIds takes onhand ids; both throw
 * NotImplementedException on every call, so neither ever returns.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Core.Enums;
using CYVIVO.Services;

namespace CYVIVO.Interfaces
{
    public class DefaultInventoryFrozenService : IInventoryFrozenService
    {
        public string CreateInvFrozen(List<double> onhandIds, double reasonId, decimal qty, OrderType orderType)
        {
            throw new NotImplementedException();
        }

        public List<double> GetFrozenOnhandIds(List<double> onhandIds)
        {
            throw new NotImplementedException();
        }
    }
}
