/*
 * Helpers for the automatic move controller. One finds the LPNs in a warehouse that a move bill
 * can still take, and the other fetches one storage area's operation settings.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Warehouses;
using CYVIVO.WMS.INV.Move;

namespace CYVIVO.WCS.Move
{
    public partial class InventoryMoveAutoController
    {
        /// <summary>
        /// 可移动的LPN：仓库内有可用量且没有分配量的整托（"*" 无托除外），本移动单已选的LPN除外
        /// </summary>
        private List<string> GetEffectLpns(SelectInvMoveLpnViewModelCriteria criteria)
        {
            var onhands = Query<LotLpnOnhand>().Where(p => p.WarehouseId == criteria.WarehouseId && p.Lpn != "*" && p.Qty > 0).ToList();
            var selected = Query<InventoryMoveDetail>().Where(p => p.InventoryMoveId == criteria.BillId).ToList()
                .Select(p => p.SourceLpn).ToList();
            // An LPN qualifies only if none of its onhand rows is allotted and at least one has
            // available stock. For example, two unallotted rows with available 5 and 0 pass.
            return onhands.GroupBy(p => p.Lpn)
                .Where(g => g.All(p => p.AllottedQty == 0m) && g.Any(p => p.AvailableQty > 0m))
                .Select(g => g.Key)
                .Where(p => !selected.Contains(p))
                .ToList();
        }

        /// <summary>
        /// 库区的作业设置（没有时为 null）
        /// </summary>
        private StorageAreaOperation GetAreaOperation(double areaId)
        {
            return AppRuntime.Service.Resolve<WarehouseController>().GetStorageAreaOperations(new List<double> { areaId }).FirstOrDefault();
        }
    }
}
