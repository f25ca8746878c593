/*
 * Base for the per-operation instruct builders. A subclass chosen by operation type is built with
 * the warehouse, pallet code, start address and pile. HandleInstruct then runs a fixed sequence:
 * select that operation's tasks, check their source warehouse, then build the instruct. Subclasses
 * supply the operation type, the task filter and the instruct creation, and read the construction
 * values from the protected properties.
 */
using CYVIVO.Core.Common;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Stations;
using CYVIVO.WCS.Commom;
using CYVIVO.WCS.Commom.Datas;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;

using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WCS.ProcessInstructs.CreateInstructs
{
    /// <summary>
    /// 创建指令策略
    /// </summary>
    public abstract class CreateInstructStrategy
    {
        /// <summary>
        /// Each subclass fixes this to its own operation, which drives its task filter and its
        /// error texts.
        /// </summary>
        protected abstract OperationType OperationType { get; set; }

        protected double WarehouseId { get; set; }
        protected string Lpn { get; set; }
        protected string StartAddr { get; set; }
        protected Pile Pile { get; set; }

        protected CreateInstructStrategy(double warehouseId, string lpn, string startAddr, Pile pile)
        {
            Lpn = lpn;
            WarehouseId = warehouseId;
            StartAddr = startAddr;
            Pile = pile;
        }

        /// <summary>
        /// 获取操作类型对应的任务
        /// </summary>
        /// <param name="lpnTasks"></param>
        /// <returns></returns>
        protected abstract List<TaskManagement> GetOperationTasks(List<TaskManagement> lpnTasks);

        /// <summary>
        /// 创建指令
        /// </summary>
        /// <param name="lpn"></param>
        /// <param name="startAddr"></param>
        /// <param name="tasks"></param>
        /// <param name="instructData">任务搬运数据</param>
        protected abstract void CreateInstruct(string lpn, string startAddr, List<TaskManagement> tasks, InstructRequestData instructData = null);

        /// <summary>
        /// 校验任务的仓库是否一致
        /// </summary>
        /// <param name="tasks"></param>
        /// <exception cref="ValidationException"></exception>
        protected virtual void ValidateTaskWarehouse(List<TaskManagement> tasks)
        {
            // Every task's source warehouse must equal the warehouse given at construction. An
            // empty list passes.
            if (tasks.Any(p => p.FromWarehouseId != WarehouseId))
            {
                throw new ValidationException("请求仓库与任务来源仓库不一致".L10N());
            }
        }

        /// <summary>
        /// 处理创建指令
        /// </summary>
        /// <param name="lpnTasks"></param>
        /// <exception cref="ValidationException"></exception>
        public virtual void HandleInstruct(List<TaskManagement> lpnTasks, InstructRequestData instructData = null)
        {
            // An empty input list returns quietly. An empty result from GetOperationTasks is left
            // to the subclass, and most of them throw on it.
            if (!lpnTasks.Any())
            {
                //没有任务需要生成指令.
                return;
            }
            var tasks = GetOperationTasks(lpnTasks);
            ValidateTaskWarehouse(tasks);
            // The pallet code and start address passed on are the ones given at construction.
            CreateInstruct(Lpn, StartAddr, tasks, instructData);
        }
    }
}
