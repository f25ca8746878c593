/*
 * Requires all in-progress tasks of a pallet to share one non-null suggested target location. It
 * then checks the depth-0 slot with the same area, routeway, row, layer and column as that target.
 * If no positive stock sits there, that depth-0 location is looked up and returned; otherwise null
 * is returned. CheckIsRepeatAssignLoc answers true, and both overrides feed the HandleException
 * flow of the base ExceptionStrategy.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Warehouses;
using System.Linq;

namespace CYVIVO.WCS.Exceptions
{
    class Exception02: ExceptionStrategy
    {
        protected override bool CheckIsRepeatAssignLoc()
        {
            return true;
        }

        protected override ExceptionType ExceptionType { get; set; } = ExceptionType.Exception02;

        protected override StorageLocation ValidateLocationOnhand(string lpn, EntityList<TaskManagement> tasks)
        {
            var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
            var invOnhandController = AppRuntime.Service.Resolve<InvOnhandController>();
            var task = tasks.FirstOrDefault();
            if(tasks.Any(p => p.SuggestToLocId == null))
            {
                var taskNos = string.Join(",", tasks.Select(p => p.No));
                throw new ValidationException("垛号[{0}]对应执行中任务[{1}]存在建议目标库位为空".L10nFormat(lpn, taskNos));
            }
            // A mismatch against the first task's target aborts the whole batch, and the message
            // lists all task numbers, not only the ones that differ.
            if(tasks.Any(p => p.SuggestToLocId != task.SuggestToLocId))
            {
                var taskNos = string.Join(",", tasks.Select(p => p.No));
                throw new ValidationException("垛号[{0}]对应执行中任务[{1}]存在多个建议目标库位".L10nFormat(lpn, taskNos));
            }
            var suggestToLoc = task.SuggestToLoc;
            // Joining onto StorageLocation lets the filter match on slot coordinates instead of
            // the Id. For example, a target at depth 1 in row 2, layer 3, column 5 is checked
            // through the depth-0 slot at row 2, layer 3, column 5 of the same area and routeway.
            var leftQty = invOnhandController.GetLotLpnOnhandCount(query =>
            {
                query.Join<StorageLocation>((p, l) => p.StorageLocationId == l.Id);
                query.Where(p => p.Qty > 0);
                query.Where<StorageLocation>((p, l) => l.AreaId == suggestToLoc.AreaId && l.RoutewayId == suggestToLoc.RoutewayId && l.RowNo == suggestToLoc.RowNo && l.LayerNo == suggestToLoc.LayerNo && l.ColumnNo == suggestToLoc.ColumnNo && l.Depth == 0);

            });
            if (leftQty <= 0)
            {

                // The same coordinate filter is reused to fetch the depth-0 slot itself. If no
                // such location exists, FirstOrDefault gives null, which is the same result as
                // when stock is found.
                var locs = warehouseController.GetStorageLocations(query =>
                {
                    query.Where(l => l.AreaId == suggestToLoc.AreaId && l.RoutewayId == suggestToLoc.RoutewayId && l.RowNo == suggestToLoc.RowNo && l.LayerNo == suggestToLoc.LayerNo && l.ColumnNo == suggestToLoc.ColumnNo && l.Depth == 0);
                }, null);
                return locs.FirstOrDefault();
            }
            return null;
        }
    }
}
