/*
 * Builds the inbound instruct for a pallet's put-on tasks. Tasks that are released, assigned or in
 * process are kept and passed to ProcessCommonController.CreateInInstruct with the pallet code and
 * start address.
 */
using Newtonsoft.Json;

using CYVIVO.Core.Common;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.WCS.Commom.Datas;

using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WCS.ProcessInstructs.CreateInstructs
{
    /// <summary>
    /// 上架
    /// </summary>
    public class CreatePutOn : CreateInstructStrategy
    {
        public CreatePutOn(double warehouseId, string lpn, string startAddr, Pile pile) : base(warehouseId, lpn, startAddr, pile)
        {
        }

        protected override OperationType OperationType { get; set; } = OperationType.PutOn;

        protected override List<TaskManagement> GetOperationTasks(List<TaskManagement> lpnTasks)
        {
            // Unlike CreateMove, assigned tasks qualify whoever they are assigned to. If no task
            // matches, the request fails with an error naming the pallet and operation type.
            var tasks = lpnTasks.Where(p => p.OperationType == OperationType && (p.State == TaskState.Release ||
            (p.State == TaskState.Assigned || p.State == TaskState.InProcess))).ToList();
            if (!tasks.Any())
            {
                throw new ValidationException("垛号[{0}]下不存在操作类型为[{1}]，状态为“执行中、释放、指定”的任务"
                    .L10nFormat(Lpn, OperationType.ToLabel()));
            }
            return tasks;
        }

        protected override void CreateInstruct(string lpn, string startAddr, List<TaskManagement> tasks, InstructRequestData instructData = null)
        {
            var commonController = AppRuntime.Service.Resolve<ProcessCommonController>();
            // HandleInstruct has already passed the list through GetOperationTasks, so filtering
            // again yields the same tasks.
            var putOnTasks = GetOperationTasks(tasks);
            commonController.CreateInInstruct(lpn, startAddr, putOnTasks, instructData);
        }
    }
}
