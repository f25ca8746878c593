/*
 * Abstract base for finishing a pallet's instruction for one operation type, with warehouse,
 * pallet and reported address fixed at construction. HandleInstruct keeps only the pallet's tasks
 * of the subclass's OperationType and checks that one of them is in progress and held by the
 * current identity. It also checks the tasks' warehouse. It then passes the tasks to
 * FinishToLocInstruct or FinishToOtherInstruct, depending on the address. Last, it moves the pile
 * to the address and marks the instruction finished.
 */
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.WCS.Instructs;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WCS.ProcessInstructs.FinishInstructs
{
    /// <summary>
    /// 完成指令策略
    /// </summary>
    public abstract class FinihsInstructStrategy
    {
        /// <summary>
        /// 操作类型
        /// </summary>
        protected abstract OperationType OperationType { get; set; }
        /// <summary>
        /// 完成垛头到储位指令
        /// </summary>
        /// <param name="lpn"></param>
        /// <param name="tasks"></param>
        /// <param name="actualLoc"></param>
        protected abstract void FinishToLocInstruct(string lpn, List<TaskManagement> tasks, StorageLocation actualLoc);
        /// <summary>
        /// 完成垛头到非储位指令
        /// </summary>
        /// <param name="lpn"></param>
        /// <param name="tasks"></param>
        /// <param name="actualDestAddr"></param>
        protected abstract void FinishToOtherInstruct(string lpn, List<TaskManagement> tasks, string actualDestAddr);
        /// <summary>
        /// 仓库Id
        /// </summary>
        protected double WarehouseId { get; set; }
        /// <summary>
        /// Lpn
        /// </summary>
        protected string Lpn { get; set; }
        /// <summary>
        /// 垛所在的仓位
        /// </summary>
        protected string ActualDestAddr { get; set; }
        /// <summary>
        /// 任务仓库的验证方式
        /// </summary>
        protected ValidateWarehouseType ValidateTaskWarehouseType { get; set; } = ValidateWarehouseType.From;

        /// <summary>
        /// Subclasses must also provide OperationType, because the task filtering and every
        /// validation message read it.
        /// </summary>
        protected FinihsInstructStrategy(double warehouseId, string lpn, string actualDestAddr)
        {
            WarehouseId = warehouseId;
            Lpn = lpn;
            ActualDestAddr = actualDestAddr;
        }

        /// <summary>
        /// 验证任务状态
        /// </summary>
        /// <param name="operationTasks"></param>
        void ValidateTaskStateAndGetByUser(List<TaskManagement> operationTasks)
        {
            // Any one matching task is enough, so other tasks in the list may be in any state. An
            // empty list always throws.
            if (!operationTasks.Any(p => p.State == TaskState.执行中 && p.GetById == AppRuntime.IdentityId))
            {
                throw new CYVIVO.Domain.Validation.ValidationException("垛号[{0}]不存在执行中并且任务领取人为WCS的[{1}]任务".L10nFormat(Lpn, OperationType.ToLabel()));
            }
        }
        /// <summary>
        /// 验证任务的仓库
        /// </summary>
        /// <param name="tasks"></param>
        protected virtual void ValidateTaskWarehouse(List<TaskManagement> tasks)
        {
            // Under the default From, every task's FromWarehouseId must equal WarehouseId, and a
            // single mismatch throws. An empty list passes. Any value other than From or To runs
            // neither check.
            if (ValidateTaskWarehouseType == ValidateWarehouseType.From && tasks.Any(p => p.FromWarehouseId != WarehouseId))
            {
                throw new CYVIVO.Domain.Validation.ValidationException("垛号[{0}]的[{1}]请求仓库与[{1}]任务来源仓库不一致".L10nFormat(Lpn, OperationType.ToLabel()));
            }
            // Same rule as above, but compared against ToWarehouseId.
            if (ValidateTaskWarehouseType == ValidateWarehouseType.To && tasks.Any(p => p.ToWarehouseId != WarehouseId))
            {
                throw new CYVIVO.Domain.Validation.ValidationException("垛号[{0}]的[{1}]请求仓库与[{1}]任务目标仓库不一致".L10nFormat(Lpn, OperationType.ToLabel()));
            }
        }
        /// <summary>
        /// 获取根据操作类型获取任务
        /// </summary>
        /// <param name="lpnTasks"></param>
        /// <returns></returns>
        protected virtual List<TaskManagement> GetOperationTasks(List<TaskManagement> lpnTasks)
        {
            // Filtering comes before validation, so tasks of other operation types on the same
            // pallet can neither satisfy nor fail the checks.
            var operationTasks = lpnTasks.Where(p => p.OperationType == OperationType).ToList();
            ValidateTaskStateAndGetByUser(operationTasks);
            return operationTasks;
        }
        /// <summary>
        /// 更新垛位置
        /// </summary>
        protected virtual void UpdatePileData()
        {
            var pileController = AppRuntime.Service.Resolve<PileController>();
            // CurLocation becomes the reported address whichever finish branch ran, so the pile is
            // also moved for non-location destinations.
            pileController.UpdatePile(Lpn, query => query.Set(p => p.CurLocation, ActualDestAddr));
        }
        /// <summary>
        /// 更新指令的WmsStatus
        /// </summary>
        /// <param name="instructId"></param>
        protected virtual void UpdateInstructWmsStatus(double instructId)
        {
            var itemController = AppRuntime.Service.Resolve<InstructController>();
            // The instruction is set to finished and carries the actual address reported for the
            // pallet.
            itemController.UpdateInstructWmsStatus(instructId, ActualDestAddr, WMS.WMSStatus.Finish);
        }
        /// <summary>
        /// 完成指令处理
        /// </summary>
        /// <param name="instructId"></param>
        /// <param name="lpnTasks"></param>
        public virtual void HandleInstruct(double instructId, List<TaskManagement> lpnTasks)
        {
            var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
            // All validation runs before the destination is resolved or any update is made, so a
            // thrown ValidationException leaves the pile and instruction untouched by this method.
            var operationTasks = GetOperationTasks(lpnTasks);
            ValidateTaskWarehouse(operationTasks);
            // This is a case-sensitive substring test anywhere in the address. For example,
            // "A-Cell-03" is treated as a storage location, while "Dock2" or "A-cell-03" go to
            // FinishToOtherInstruct. A null address throws here.
            if (ActualDestAddr.IndexOf("Cell") > -1)/*储位*/
            {
                var location = warehouseController.ValidateAndGetLocation(ActualDestAddr);
                FinishToLocInstruct(Lpn, operationTasks, location);
            }
            else
            {
                FinishToOtherInstruct(Lpn, operationTasks, ActualDestAddr);
            }
            // Both updates run after either branch, pile first and then the instruction status. A
            // failure in the pile update leaves the instruction status unchanged.
            UpdatePileData();
            UpdateInstructWmsStatus(instructId);
        }
    }
}
