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
using CYVIVO.Domain.AdvQuery;
using CYVIVO.Os.Entity;
using CYVIVO.Os.Services;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Subjects;
using CYVIVO.PrereServices;
using CYVIVO.BasicData.Sms;
using CYVIVO.BasicData.Qm.AQL;
using CYVIVO.Extension.Mes.Entity;
using CYVIVO.Adapter.FanCli.Entity;
using CYVIVO.Extension.Mes.Service.Fan;

using CYVIVO.Core.Items;
using CYVIVO.Core.Accounts.Customs;
using CYVIVO.WMS.Common;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Containers.Bins;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Records;
using CYVIVO.Packages.Prints;
using CYVIVO.Inventory.Piles;
using CYVIVO.WMS.Pickings.Orders;
using CYVIVO.Packages.Handlings;
using CYVIVO.Inventory.Allocating;
using CYVIVO.WMS.ShipPlan;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Labels.Entity;
using CYVIVO.Inventory.Instruction;
using CYVIVO.Warehouses.Coordinates;
using CYVIVO.Warehouses.Regions.StgArea.Areas;
using CYVIVO.Inventory.Allocating.RuleAllocating;
using CYVIVO.WMS.Pickings.Services;
using CYVIVO.WMS.Pickings.Entity;
using Newtonsoft.Json.Linq;
using CYVIVO.Warehouses.Entity;
using CYVIVO.WMS.Common.Entity;
using CYVIVO.Warehouses.Regions;
using CYVIVO.Rbac.Entity;
using CYVIVO.LES.Entity;
using CYVIVO.Warehouses.Exceptions;
using CYVIVO.Inventory.Costing;
using CYVIVO.Inventory.Adjustment;
using CYVIVO.WMS.Dispatch;
using CYVIVO.Data.Dier;
using CYVIVO.Inventory.Entities;
using CYVIVO.WMS.Onhands;
using Newtonsoft.Json;
using CYVIVO.WMS.Labels.Entity.Extended;
using CYVIVO.Extension.Mes.Service.MES.Cuser;
using CYVIVO.Extension.Mes.Service.MES.Cuser.Entity;
using CYVIVO.WMS.DataStatistics.Entity;
using CYVIVO.WMS.DataStatistics.Services;
using CYVIVO.Inventory.Adjustment.InvlmntOffset;
using CYVIVO.Inventory.Adjustment.InvlmntOffset.Entity;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.ShipPlan.Entity;
using CYVIVO.Inventory.Allocating.Filter;
using CYVIVO.WMS.Pickings;
using CYVIVO.Inventory.Allocating.Filter.ExtraFilter;
using CYVIVO.CSM.TransportSys;
using CYVIVO.Inventory.Common.Entity;
using CYVIVO.Container.Entity;
using CYVIVO.WMS.AQLInspection;
using CYVIVO.NRUnexpected.Server;
using CYVIVO.NRCarry.Server;
using CYVIVO.WMS.INV.Count;
using CYVIVO.Warehouses.Regions.StgArea.Areas.Entity;
using CYVIVO.WMS.AOI;
using System.Collections.Concurrent;
using CYVIVO.Data.Entity;
using CYVIVO.Inventory.Rollback;
using CYVIVO.Inventory.MIUsed;
using CYVIVO.Packages.Receipt;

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
                                                                    o1.Scope(o => o.IsNull(TaskManagement.Fields.AssignUserId)
                                                                                 & o.Equal(TaskManagement.Fields.State, (int)TaskState.Create)
                                                                                  & o.IsNull(TaskManagement.Fields.ParentId));
                                                                }).AndStart(), null, true);
            if (effectTaskManagers.Count > 0)
            {
                // Tasks in Create state are taken as they are. AssignSuccess tasks are kept only
                // when the current user is listed as one of their operators.
                effectTasks.AddRange(effectTaskManagers.Where(p => p.State != TaskState.AssignSuccess).ToList());
                var executingIds = effectTaskManagers.Where(p => p.State == TaskState.AssignSuccess).Select(p => p.Id).ToList();
                if (executingIds.Count > 0)
                {
                    //得到明细表中操作人员是当前用户的TaskManagement集合
                    var effectOperatorTasks = AppRuntime.Service.Resolve<TaskController>().GetOperators(executingIds, AppRuntime.IdentityId);
                    if (effectOperatorTasks.Count > 0)
                    {
                        //集合
                        var effectTaskIds = effectOperatorTasks.Select(p => p.TaskManagementId).ToList();
                        effectTasks.AddRange(effectTaskManagers.Where(p => effectTaskIds.Contains(p.Id)).ToList());
                    }
                }
            }
        }
    }
}
