/*
 * Mirrors Exception02 but works from the suggested source location instead of the target. All
 * in-progress tasks of the pallet must share one non-null source. Stock with positive Qty is then
 * counted on the depth-0 slot at the source's area, routeway, row, layer and column. That slot is
 * returned only when the count is zero or less; otherwise null is returned. CheckIsRepeatAssignLoc
 * answers false here.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Warehouses;
using System.Linq;

namespace CYVIVO.WCS.Exceptions
{
    class Exception03: ExceptionStrategy
    {
        protected override bool CheckIsRepeatAssignLoc()
        {
            return false;
        }

        protected override ExceptionType ExceptionType { get; set; } = ExceptionType.Exception03;

        protected override StorageLocation ValidateLocationOnhand(string lpn, EntityList<TaskManagement> tasks)
        {
            var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
            var invOnhandController = AppRuntime.Service.Resolve<InvOnhandController>();
            var task = tasks.FirstOrDefault();
            // A missing source on any task stops processing before the equality check. Without
            // this order, a null source would be reported as a mismatch instead.
            if (tasks.Any(p => p.SuggestFromLocId == null))
            {
                var taskNos = string.Join(",", tasks.Select(p => p.No));
                throw new ValidationException("垛号[{0}]对应执行中任务[{1}]存在建议来源库位为空".L10nFormat(lpn, taskNos));
            }
            // The first task's source is the reference. One differing source rejects every task of
            // the pallet, and all their numbers go into the message.
            if (tasks.Any(p => p.SuggestFromLocId != task.SuggestFromLocId))
            {
                var taskNos = string.Join(",", tasks.Select(p => p.No));
                throw new ValidationException("垛号[{0}]对应执行中任务[{1}]存在多个建议来源库位".L10nFormat(lpn, taskNos));
            }
            var suggestFromLoc = task.SuggestFromLoc;
            // Stock is matched by slot coordinates with Depth 0, not by the source Id. A source at
            // depth 2 is therefore judged by what sits in the depth-0 slot of its column position.
            var leftQty = invOnhandController.GetLotLpnOnhandCount(query =>
            {
                query.Join<StorageLocation>((p, l) => p.StorageLocationId == l.Id);
                query.Where(p => p.Qty > 0);
                query.Where<StorageLocation>((p, l) => l.AreaId == suggestFromLoc.AreaId && l.RoutewayId == suggestFromLoc.RoutewayId && l.RowNo == suggestFromLoc.RowNo && l.LayerNo == suggestFromLoc.LayerNo && l.ColumnNo == suggestFromLoc.ColumnNo && l.Depth == 0);

            });
            if (leftQty <= 0)
            {

                // The depth-0 slot is fetched with the identical filter. FirstOrDefault yields
                // null if the warehouse holds no location with those coordinates.
                var locs = warehouseController.GetStorageLocations(query =>
                {
                    query.Where(l => l.AreaId == suggestFromLoc.AreaId && l.RoutewayId == suggestFromLoc.RoutewayId && l.RowNo == suggestFromLoc.RowNo && l.LayerNo == suggestFromLoc.LayerNo && l.ColumnNo == suggestFromLoc.ColumnNo && l.Depth == 0);
                }, null);
                return locs.FirstOrDefault();
            }
            return null;
        }
    }
}
