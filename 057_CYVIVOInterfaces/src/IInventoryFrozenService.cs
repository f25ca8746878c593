/*
 * Declares two operations on lists of double onhand ids, one returning a string and one returning
 * a list of ids; the Service attribute names DefaultInventoryFrozenService as FallbackType.
 */
using System.Collections.Generic;
using CYVIVO.Core.Enums;
using CYVIVO.Services;

namespace CYVIVO.Interfaces
{
    [Service(FallbackType = typeof(DefaultInventoryFrozenService))]
    public interface IInventoryFrozenService
    {
        string CreateInvFrozen(List<double> onhandIds, double reasonId, decimal qty, OrderType orderType);

        List<double> GetFrozenOnhandIds(List<double> onhandIds);
    }
}
