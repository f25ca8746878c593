/*
 * Completes carry instructions whose destination is a station rather than a storage location.
 * FinishToOtherInstruct loads the pile by LPN and branches on its business type. Allocation piles
 * first clear the carrying flag on their allocation bill lines, outstock piles finish directly,
 * and carry piles are validated before finishing. Every branch that gets past its checks ends in
 * FinishTasksToStation, which confirms each task, records the WCS employee as operator and saves
 * it. Location-to-location completion is left empty here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Inventory.Task;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Piles;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Commom;
using CYVIVO.WMS.INV.Count;
using CYVIVO.Resources.Employees;

namespace CYVIVO.WCS.ProcessInstructs.FinishInstructs
{
    /// <summary>
    /// 搬运完成指令
    /// </summary>
    public class FinishCarry : FinihsInstructStrategy
    {
        /// <summary>
        /// 搬运 操作类型 
        /// </summary>
        protected override OperationType OperationType { get; set; } = OperationType.Carry;

        /// <summary>
        /// 构造函数
        /// </summary>
        public FinishCarry(double warehouseId, string lpn, string actualDestAddr) : base(warehouseId, lpn, actualDestAddr)
        {

        }

        /// <summary>
        /// 搬运指令完成，站台到站台 某虚拟库
        /// </summary>
        /// <param name="tasks"></param>
        private void FinishTasksToStation(string lpn, List<TaskManagement> tasks, string actualDestAddr)
        {
            // The empty check must come first because the next check reads the first task.
            if (tasks.Count == 0)
            {
                throw new ValidationException("没有任务".L10N());
            }
            // Only the first task's source warehouse is checked; the others are not inspected.
            if (!tasks.First().FromWarehouseId.HasValue)
            {
                throw new ValidationException("任务来源仓库为空".L10N());
            }
            if (!actualDestAddr.IsNotEmpty())
            {
                throw new ValidationException("目标站台不能为空".L10N());
            }
            // The WCS employee is resolved once and recorded as the acting operator on every task
            // in the list.
            var empCtrl = AppRuntime.Service.Resolve<EmployeeController>();
            var emp = empCtrl.GetWcsEmployee();
            tasks.ForEach(task =>
            {
                // A missing start time falls back to now, so the nullable subtraction below always
                // has a value to cast, and such a task gets a duration near zero.
                task.BeginDate = task.BeginDate ?? DateTime.Now;
                task.EndDate = DateTime.Now;
                // LengthTime is the duration in minutes as a decimal; begin 10:00:00 and end
                // 10:01:30 give 1.5.
                TimeSpan timeSpan = (TimeSpan)(task.EndDate - task.BeginDate);
                task.LengthTime = (decimal)timeSpan.TotalMinutes;
                //任务确认
                task.ActualLotId = task.SuggestLotId;
                task.ActualQty = task.Qty;
                task.ActualFromLocId = task.SuggestFromLocId;
                task.ActualToStaion = actualDestAddr;
                task.ActualToLpn = lpn;
                task.State = TaskState.Finish;
                var taksCtrl = AppRuntime.Service.Resolve<TaskController>();
                // The operator link is saved before the task itself is saved.
                taksCtrl.SaveTaskActOperator(task, new List<double>() { emp.Id });
                task.Save();
            });
        }

        /// <summary>
        /// 搬运指令完成，库位到库位 非这里处理 子类实现 完成
        /// </summary>
        /// <param name="tasks"></param>
        protected override void FinishToLocInstruct(string lpn, List<TaskManagement> tasks, StorageLocation actualLoc)
        {
          
        }

        /// <summary>
        /// 库存调拨搬运指令完成，没有确认任务站台到站台 
        /// </summary>
        private void FinishToStationByAllocate(string lpn, string billNo, List<TaskManagement> tasks, string actualDestAddr)
        {
            var allocateCtrl = AppRuntime.Service.Resolve<InventoryAllocateController>();
            // The bill number comes from the pile record, not from the tasks.
            var inventoryAllocate = allocateCtrl.GetInventoryAllocateByNo(billNo);

            if (inventoryAllocate == null)
            {
                throw new ValidationException($"无法创建指令，根据垛号{lpn}在垛表中的单据号{billNo}查询不到库存调拨单信息");
            }
            // Only detail lines whose target LPN is this pile lose the carrying flag; other lines
            // on the same bill keep theirs.
            inventoryAllocate.InventoryAllocateDetailList.Where(p => p.TargetLpn == lpn).ForEach(a => a.IsCarrying = false);
            inventoryAllocate.Save();

            FinishTasksToStation(lpn, tasks, actualDestAddr);

        }
        /// <summary>
        ///根据Lpn，查询库存，库存现有量为负库存
        /// </summary>
        /// <param name="tasks"></param>
        private void FinishToStationByCarry(string lpn,List<TaskManagement> tasks, string actualDestAddr)
        {
            var invCtrl = AppRuntime.Service.Resolve<InvOnhandController>();
            var onhandList = invCtrl.GetLotLpnOnhands(lpn, true);
            if (onhandList.Any())
            {
                // When on-hand rows exist, their summed quantity must be negative; rows of -5 and
                // 2 sum to -3 and pass, while a sum of 0 or more throws. With no rows the check is
                // skipped.
                var qty = onhandList.Sum(t => t.Qty);
                if (qty >= 0)
                {
                    throw new ValidationException("垛码:[{0}]库存现有量汇总不等于零".L10nFormat(lpn));
                }
            }

            FinishTasksToStation(lpn, tasks, actualDestAddr);
        }
        /// <summary>
        /// 其他指令 调整处理
        /// </summary>
        /// <param name="tasks"></param>
        protected override void FinishToOtherInstruct(string lpn, List<TaskManagement> tasks, string actualDestAddr)
        {
           
            var pileCtrl = AppRuntime.Service.Resolve<PileController>();
            var pile = pileCtrl.GetPile(lpn);
            if(pile == null)
            {
                throw new ValidationException("垛号[{0}]不存在".L10nFormat(lpn));
            }
            // The pile's business type, not the task's operation type, decides which completion
            // path runs.
            if (pile.BusinessType == BusinessType.Allocation )
            {
                //正常搬运指令
                if (pile.BillNo.IsNullOrEmpty())
                {
                    throw new ValidationException("无法完成指令，垛号:[{0}]对应的单据号为空".L10nFormat(lpn));
                }
                // BillNo may hold several comma-separated numbers; only the first is used, so
                // "A1,A2" looks up "A1".
                string[] bills = pile.BillNo.Split(',');
                FinishToStationByAllocate(lpn, bills[0], tasks, actualDestAddr);
            }
            else if(pile.BusinessType == BusinessType.Outstock )
            {
                FinishTasksToStation(lpn, tasks, actualDestAddr);
            }
            else if (pile.BusinessType == BusinessType.Carry)
            {
                // The pile's task check runs before the on-hand quantity check.
                VerificationPile(pile, actualDestAddr);
                FinishToStationByCarry(lpn, tasks, actualDestAddr);
            }
            else
            {
                // Any business type other than allocation, outstock or carry throws, and no task
                // is changed.
                throw new ValidationException("垛码:[{0}]指令完成时，任务的操作类型为【搬运】，垛表的业务类型必须为【调拨，出库，搬运】的一种".L10nFormat(lpn));
            }
        }
        /// <summary>
        /// 验证垛表和任务的状态以及操作类型是否正确
        /// </summary>
        /// <param name="pile"></param>
        private void VerificationPile(Pile pile,string actualDestAddr)
        {
            var taskCtrl = AppRuntime.Service.Resolve<TaskController>();
            // Only damaged or stocktaking piles need a matching carry task; piles in any other
            // item state pass without a lookup.
            if (pile.ItemState == ItemState.Damage|| pile.ItemState == ItemState.Stocktaking)
            {
                var taskList = taskCtrl.GetTaskManagements(OperationType.Carry, query: e =>
                                 {
                                     // A matching task must have this pile's code as its suggested
                                     // source LPN and share the pile's bill number.
                                     e.Where(p => p.SuggestFromLpn == pile.Code
                                                  && p.BillNo == pile.BillNo
                                                  && p.OperationType == OperationType.Carry);
                                 });
                if (taskList.Count == 0)
                {
                    var msg = "无法完成指令，LPN[{0}]找不到操作类型为搬运的任务".L10nFormat(pile.Code);
                    throw new ValidationException(msg);
                }
            }
        }
    }
}
