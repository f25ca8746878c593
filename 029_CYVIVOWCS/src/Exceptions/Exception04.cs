/*
 * Checks that every in-progress task of a pallet shares one non-null suggested source location. It
 * returns that source only while positive stock still remains on it, and null otherwise. This is
 * the stock-present counterpart of the target check in Exception01, and it answers false to
 * CheckIsRepeatAssignLoc.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Warehouses;
using System.Linq;

namespace CYVIVO.WCS.Exceptions
{
    class Exception04: ExceptionStrategy
    {
        protected override bool CheckIsRepeatAssignLoc()
        {
            ////允许重复分配库
            return false;
        }

        protected override ExceptionType ExceptionType { get; set; } = ExceptionType.Exception04;

        protected override StorageLocation ValidateLocationOnhand(string lpn, EntityList<TaskManagement> tasks)
        {
            var invOnhandController = AppRuntime.Service.Resolve<InvOnhandController>();
            var task = tasks.FirstOrDefault();
            if (tasks.Any(p => p.SuggestFromLocId == null))
            {
                var taskNos = string.Join(",", tasks.Select(p => p.No));
                throw new ValidationException("垛号[{0}]对应执行中任务[{1}]存在建议来源库位为空".L10nFormat(lpn, taskNos));
            }
            // The source of every task is compared with the first task's source. Any mismatch
            // rejects the batch and lists every task number.
            if (tasks.Any(p => p.SuggestFromLocId != task.SuggestFromLocId))
            {
                var taskNos = string.Join(",", tasks.Select(p => p.No));
                throw new ValidationException("垛号[{0}]对应执行中任务[{1}]存在多个建议来源库位".L10nFormat(lpn, taskNos));
            }
            var SuggestFromLocId = task.SuggestFromLocId;
            var leftQty = invOnhandController.GetLotLpnOnhandCount(query =>
            {
                query.Where(p => p.Qty > 0);
                query.Where(p => p.StorageLocationId == SuggestFromLocId);
            });
            // This is the inverse of Exception01: remaining stock selects the source location,
            // while an emptied source gives null.
            return leftQty > 0 ? task.SuggestFromLoc : null;
        }
    }
}
