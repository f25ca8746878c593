/*
 * Implements IEquipAccount by returning the equipment account ids already used on unfinished
 * equipment use bills other than the given one.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.EventMessages.EMS.EquipAccount;

namespace CYVIVO.EMS.EquipUses
{
    /// <summary>
    /// 设备台账接口的实现：按设备使用单查询
    /// </summary>
    public class EquipUseAccountController : DomainController, IEquipAccount
    {
        /// <summary>
        /// 其他未完成设备使用单（不含 billId 这张）中已有的设备台账Id
        /// </summary>
        public virtual List<double> GetUseEquipIds(double billId)
        {
            // Example: suppose bill 1 is the given bill, bill 2 is unfinished and bill 3 is
            // finished. If bill 2's details hold accounts A and B and bill 3's hold C, the join
            // keeps only bill 2's rows.
            var details = Query<EquipUseDetail>()
                .Join<EquipUse>((d, u) => d.EquipUseId == u.Id && u.State != EquipUseState.Finish && u.Id != billId)
                .ToList();
            // Duplicates are removed in memory after the rows are loaded, so an account listed on
            // two open bills appears once. If there are no matches, the result is an empty list.
            return details.Select(p => p.EquipAccountId).Distinct().ToList();
        }
    }
}
