/*
 * Gathers the stock-count tasks in one warehouse that the current user may take, and appends them
 * to the list the caller passes in instead of returning a new one. It first queries top-level
 * tasks through TaskController, then checks the AssignSuccess ones against the operator records
 * for the current identity. Entries already in effectTasks are kept. Each task found here is added
 * at most once per call, because Create and AssignSuccess tasks never overlap and the operator
 * match filters the task list, not the operator rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using System.Data;

using CYVIVO.Domain;
using CYVIVO.Api;
using CYVIVO.Services;
using CYVIVO.Packages;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;

using CYVIVO.Core.Items;
using CYVIVO.WMS.Common;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Piles;
using CYVIVO.WMS.Labels;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.INV.Count;
using System.Collections.Concurrent;

namespace CYVIVO.WMS.INV.Interfaces
{
    partial class InvCountController
    {


        /// <summary>
        /// 获取有效的TaskManagement集合
        /// </summary>
        /// <param name="warehouseId"></param>
        /// <param name="effectTasks"></param>
        private void GetEffectTaskManagers(double warehouseId, List<TaskManagement> effectTasks)
        {
            var taskSrv = AppRuntime.Service.Resolve<TaskController>();
            //得到未领取任务的TaskManagement集合
            var effectTaskManagers = taskSrv.GetTaskManagements(OperationType.StockCount
                                                                , warehouseId
                                                                , p => p.Scope(o1 =>
                                                                {
                                                                    // Two kinds of top-level tasks (no ParentId) count
                                                                    // as open. The first is AssignSuccess with no
                                                                    // claimer yet. The second is Create with no assigned
                                                                    // user.
                                                                    o1.Scope(o => o.IsNull(TaskManagement.Fields.GetById)
                                                                                  & o.Equal(TaskManagement.Fields.State, (int)TaskState.AssignSuccess)
                                                                                  & o.IsNull(TaskManagement.Fields.ParentId));
                                                                    // Create tasks must also have no AssignUserId, so a
                                                                    // task that is assigned but not yet accepted is left
                                                                    // out.
                                                                    o1.Scope(o => o.IsNull(TaskManagement.Fields.AssignUserId)
                                                                                 & o.Equal(TaskManagement.Fields.State, (int)TaskState.Create)
                                                                                  & o.IsNull(TaskManagement.Fields.ParentId));
                                                                }).AndStart(), null, true);
            // With no matching tasks, effectTasks is left unchanged and the operator lookup is
            // skipped.
            if (effectTaskManagers.Count > 0)
            {
                // Tasks in Create state are taken as they are. AssignSuccess tasks are kept only
                // when the current user is listed as one of their operators.
                effectTasks.AddRange(effectTaskManagers.Where(p => p.State != TaskState.AssignSuccess).ToList());
                // For example, task 7 in Create and tasks 8 and 9 in AssignSuccess give
                // executingIds [8, 9], and task 7 has already been appended.
                var executingIds = effectTaskManagers.Where(p => p.State == TaskState.AssignSuccess).Select(p => p.Id).ToList();
                // This guard keeps GetOperators from being called with an empty id list.
                if (executingIds.Count > 0)
                {
                    //得到明细表中操作人员是当前用户的TaskManagement集合
                    var effectOperatorTasks = AppRuntime.Service.Resolve<TaskController>().GetOperators(executingIds, AppRuntime.IdentityId);
                    if (effectOperatorTasks.Count > 0)
                    {
                        //集合
                        var effectTaskIds = effectOperatorTasks.Select(p => p.TaskManagementId).ToList();
                        // If the operator rows list the user only on task 9, effectTaskIds is [9],
                        // and task 8 is dropped.
                        effectTasks.AddRange(effectTaskManagers.Where(p => effectTaskIds.Contains(p.Id)).ToList());
                    }
                }
            }
        }
    }
}
