/*
 * Returns every view row whose process tech order ID is in the given list; a null entry never
 * matches, because ProcessTechOrderId is non-nullable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.MRP.ItemReplaces;
using CYVIVO.Domain;

namespace CYVIVO.APS.MRP.Replaces
{
    public class ReplaceController : DomainController
    {
        public virtual EntityList<ItemReplaceViewModel> GetItemReplaces(List<double?> processTechOrderIds)
        {
            return Query<ItemReplaceViewModel>()
                .Where(x => processTechOrderIds.Contains(x.ProcessTechOrderId)).ToList();
        }
    }
}
