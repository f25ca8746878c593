/*
 * Handles one pallet exception case through the in-progress tasks of a pallet (lpn) and their
 * suggested target location. Every task must name one same target, and that target is returned
 * only when no positive stock remains on it. The handling flow comes from the HandleException of
 * the base ExceptionStrategy, which this class adjusts through three overrides.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Warehouses;
using System.Linq;

namespace CYVIVO.WCS.Exceptions
{
    public class Exception01: ExceptionStrategy
    {
        protected override ExceptionType ExceptionType { get; set; } = ExceptionType.Exception01;

        protected override bool CheckIsRepeatAssignLoc()
        {
            ////不允许重复分配库
            return true;
        }

        protected override StorageLocation ValidateLocationOnhand(string lpn, EntityList<TaskManagement> tasks)
        {
            var invOnhandController = AppRuntime.Service.Resolve<InvOnhandController>();
            var task = tasks.FirstOrDefault();
            // The null check runs before the equality check, so a set such as targets {L1, null}
            // is reported as an empty target rather than as several targets.
            if(tasks.Any(p => p.SuggestToLocId == null))
            {
                var taskNos = string.Join(",", tasks.Select(p => p.No));
                throw new ValidationException("垛号[{0}]对应执行中任务[{1}]存在建议目标库位为空".L10nFormat(lpn, taskNos));
            }
            // Each task is compared with the first one. Any difference rejects the whole batch,
            // and the message lists every task number joined by commas.
            if(tasks.Any(p => p.SuggestToLocId != task.SuggestToLocId))
            {
                var taskNos = string.Join(",", tasks.Select(p => p.No));
                throw new ValidationException("垛号[{0}]对应执行中任务[{1}]存在多个建议目标库位".L10nFormat(lpn, taskNos));
            }
            var suggestToLocId = task.SuggestToLocId;
            // Only rows with Qty above zero at the exact target location count, so zero-quantity
            // rows left on the location do not block it.
            var leftQty = invOnhandController.GetLotLpnOnhandCount(query =>
            {

                query.Where(p => p.Qty > 0);
                query.Where(p => p.StorageLocationId == suggestToLocId);
            });
            ///如果没有剩余的库存返回库位对象，否则返回null
            return leftQty > 0 ? null : task.SuggestToLoc;
        }
    }
}
