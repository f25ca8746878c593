/*
 * Builds the inbound instruct for an LPN that carries in-warehouse third-move tasks.
 * CreateInstruct first narrows the LPN's tasks to this operation type in the Executing, Released
 * or Appointed state, throwing a ValidationException when none match. CreateAllotInWHInstruct then
 * loads the LPN's lot onhands, checks the onhand and allocated detail serial numbers against those
 * tasks, and passes everything to ProcessCommonController.CreateInInstruct. ValidateTaskWarehouse
 * rejects the request when a task targets a different warehouse.
 */
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.WCS.Commom.Datas;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WCS.ProcessInstructs.CreateInstructs
{
    public class CreateAllot : CreateInstructStrategy
    {
        protected override CYVIVO.Inventory.Task.OperationType OperationType { get; set; } = CYVIVO.Inventory.Task.OperationType.InWhThirdMove;

        public CreateAllot(double warehouseId, string lpn, string startAddr, Pile pile) : base(warehouseId, lpn, startAddr, pile)
        {
        }

        private void CreateAllotInWHInstruct(string lpn, string startAddr, List<TaskManagement> allotTasks, InstructRequestData instructData = null)
        {
            var processCommonController = AppRuntime.Service.Resolve<ProcessCommonController>();
            var invOnhandController = AppRuntime.Service.Resolve<InvOnhandController>();
            var lotLpnOnhands = invOnhandController.GetLotLpnOnhands(lpn, true);
            // Both checks run before CreateInInstruct, so a pallet whose onhand or allocated
            // serial numbers disagree with its tasks throws before any instruct is created.
            processCommonController.ValidateLpnOnhand(lpn, lotLpnOnhands, allotTasks);
            processCommonController.ValidateAllocateDtlSns(lpn, allotTasks);
            processCommonController.CreateInInstruct(lpn, startAddr, allotTasks, instructData);
        }

        protected override List<TaskManagement> GetOperationTasks(List<TaskManagement> lpnTasks)
        {
            // Tasks in any other state, such as finished ones, are dropped even when their
            // operation type matches.
            var tasks = lpnTasks.Where(p => p.OperationType == OperationType &&
                (p.State == TaskState.Executing || p.State == TaskState.Released || p.State == TaskState.Appointed)).ToList();
            if (!tasks.Any())
            {
                throw new CYVIVO.Domain.Validation.ValidationException("垛号[{0}]下不存在操作类型为[{1}]，状态为“执行中、释放、指定”的任务".L10nFormat(Lpn, OperationType.ToLabel()));
            }
            return tasks;
        }

        protected override void ValidateTaskWarehouse(List<TaskManagement> tasks)
        {
            // One mismatch is enough to fail: with WarehouseId 3 and task targets {3, 3, 5}, the
            // whole request is rejected.
            if (tasks.Any(p => p.ToWarehouseId != WarehouseId))
            {
                throw new CYVIVO.Domain.Validation.ValidationException("请求仓库与任务目标仓库不一致".L10N());
            }
        }

        protected override void CreateInstruct(string lpn, string startAddr, List<TaskManagement> tasks, InstructRequestData instructData = null)
        {
            // The task list passed in is re-filtered here, so CreateAllotInWHInstruct only ever
            // sees tasks of the allowed type and state.
            var operationTasks = GetOperationTasks(tasks);
            CreateAllotInWHInstruct(lpn, startAddr, operationTasks, instructData);
        }
    }
}
