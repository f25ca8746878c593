/*
 * Strategy for LPNs carrying out-warehouse third-move tasks. GetOperationTasks keeps every task of
 * that operation type and throws a ValidationException when the LPN has none.
 */
using CYVIVO.Domain;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.WCS.Commom.Datas;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WCS.ProcessInstructs.CreateInstructs
{
    public class CreateAllotPick : CreateInstructStrategy
    {
        protected override OperationType OperationType { get; set; } = OperationType.OutWhThirdMove;

        public CreateAllotPick(double warehouseId, string lpn, string startAddr, Pile pile) : base(warehouseId, lpn, startAddr, pile)
        {
        }

        protected override List<TaskManagement> GetOperationTasks(List<TaskManagement> lpnTasks)
        {
            // Unlike CreateAllot, no task state is checked here; any task of the matching
            // operation type is kept.
            var tasks = lpnTasks.Where(p => p.OperationType == OperationType).ToList();
            if (!tasks.Any())
            {
                throw new CYVIVO.Domain.Validation.ValidationException("垛号[{0}]不存在释放或执行中的[{1}]任务".L10nFormat(Lpn, OperationType.ToLabel()));
            }
            return tasks;
        }

        protected override void CreateInstruct(string lpn, string startAddr, List<TaskManagement> tasks, InstructRequestData instructData = null)
        {
        }
    }
}
