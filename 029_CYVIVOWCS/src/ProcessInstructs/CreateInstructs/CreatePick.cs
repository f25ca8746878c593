/*
 * Selects a pallet's Pick tasks but creates no instruct for them. Tasks are kept by operation type
 * alone, whatever their state.
 */
using Newtonsoft.Json;

using CYVIVO.Core.Common;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.WCS.Commom;
using CYVIVO.WCS.Commom.Datas;

using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WCS.ProcessInstructs.CreateInstructs
{
    /// <summary>
    /// 拣选
    /// </summary>
    public class CreatePick : CreateInstructStrategy
    {
        protected override OperationType OperationType { get; set; } = OperationType.Pick;

        public CreatePick(double warehouseId, string lpn, string startAddr, Pile pile) : base(warehouseId, lpn, startAddr, pile)
        {
        }

        protected override List<TaskManagement> GetOperationTasks(List<TaskManagement> lpnTasks)
        {
            var tasks = lpnTasks.Where(p => p.OperationType == OperationType).ToList();
            // An empty selection is an error only for piles with Shipment or Transfer business.
            // For other business types the empty list is returned, and the base class's warehouse
            // check passes on it.
            bool isPickBusiness = Pile.BusinessType == BusinessType.Shipment || Pile.BusinessType == BusinessType.Transfer;
            if (isPickBusiness && !tasks.Any())
            {
                throw new ValidationException("垛号[{0}]不存在释放或执行中的[{1}]任务"
                    .L10nFormat(Lpn, OperationType.ToLabel()));
            }
            return tasks;
        }

        protected override void CreateInstruct(string lpn, string startAddr, List<TaskManagement> tasks, InstructRequestData instructData = null)
        {
            //目前发送指令机没有此类作业
        }
    }
}
