/*
 * Supports moving stock by bill number. CheckMoveBillSn claims a bill's pending move tasks for the
 * current user. GetBillDetails then lists the tasks that user may work on, so the check must run
 * first for pending tasks to appear. The claim sets each task to Wait and makes the caller the
 * master operator. The listing keeps Wait tasks where the caller is an operator, plus Executing
 * tasks taken by the caller. GetBillScanSnReturnDtlIds maps a scanned packing label, its labels
 * and optional serial-location data onto the ids of matching move bill details.
 */
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Task;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.INV.Move;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.WorkFlow;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Newtonsoft.Json;
using CYVIVO.Core.Labels;
using CYVIVO.EventMessages.WMS.Inv;

namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvMoveController : CYVIVO.DomainController, IInvMove
    {
        

        /// <summary>
        /// Returns the ids of the move details a scanned label covers. A mixed label yields one id
        /// per distinct item, lot and extended-property combination, while any other label yields
        /// every matching detail. When serial data is given, its storer, task, LPN, warehouse,
        /// project and stored location narrow the match, and locId, when set, takes the place of
        /// the stored location.
        /// </summary>
        private List<double> GetBillScanSnReturnDtlIds(EntityList<InventoryMoveDetail> dtls, PackingLabelEx packLabel, List<LabelEagerData> labels, List<LabelSnLocationData> labelSns, double? locId)
        {
            List<double> dtlIds = new List<double>();
            if (packLabel.IsMixPacking)
            {
                //相同产品不处理一个序列号
                labels.GroupBy(f => new { f.ItemId, Lot = f.Lot, f.ItemExtProp, f.ItemExtPropName}).ForEach(p =>
                {
                    // Candidate details for this group share its item, lot, extended property and
                    // extended property name.
                    var tmpDtls = dtls.Where(f => f.ItemId == p.Key.ItemId && f.LotCode == p.Key.Lot && f.ItemExtProp == p.Key.ItemExtProp && f.ItemExtPropName == p.Key.ItemExtPropName).ToList();
                    if (labelSns != null)
                    {
                        // Only the first serial record with the group's key is used, so it
                        // supplies the storer, task, LPN, warehouse and project for the whole
                        // group.
                        var labelSn = labelSns.First(f => f.ItemId == p.Key.ItemId && f.Lot == p.Key.Lot && f.ItemExtProp == p.Key.ItemExtProp && f.ItemExtPropName == p.Key.ItemExtPropName);
                        tmpDtls = tmpDtls.Where(f => f.StorerCode == labelSn.StorerCode && f.TaskNo == labelSn.TaskNo && f.SourceLpn == labelSn.Lpn && f.InvMoveWarehouseId == labelSn.WarehouseId && f.ProjectNo == labelSn.ProjectNo)
                            .ToList();
                        // A location passed by the caller takes precedence over the location
                        // recorded on the serial record.
                        if (locId != null)
                        {
                            tmpDtls = tmpDtls.Where(f => f.SourceLocationId == locId.Value).ToList();
                        }
                        else
                        {
                            tmpDtls = tmpDtls.Where(f => f.SourceLocationId == labelSn.StorageLocationId.Value).ToList();
                        }
                    }
                    else
                    {
                        // Without serial data the group is matched only on its key and the
                        // caller's location.
                        tmpDtls = tmpDtls.Where(f => f.SourceLocationId == locId.Value).ToList();
                    }
                    // First requires at least one matching detail, so an unmatched group ends the
                    // call with an exception. All candidates must then share this detail's target
                    // location and target LPN, or a validation error is raised.
                    var firDtl = tmpDtls.First();
                    //怕扫描是否有扫描到其他多条明细（序列号只能移动一半）
                    if (tmpDtls.Any(f => f.TargetLocationId != firDtl.TargetLocationId) || tmpDtls.Any(f => f.TargetLpn != firDtl.TargetLpn))
                        throw new ValidationException(L10N("混包标签移动对应明细必须是同一个库位、LPN"));
                    // Only one id is added per group. For example, a mixed label holding items A
                    // and B in one lot returns two ids, even if A has three matching details.
                    dtlIds.Add(firDtl.Id);
                });
            }
            else
            {
                // Non-mixed labels return every matching id rather than one per group.
                if (labelSns != null)
                {
                    // The first serial record alone defines the filter for a single-item label.
                    var labelSn = labelSns.First();
                    var tmpDtls = dtls.Where(f => f.ItemId == labelSn.ItemId && f.LotCode == labelSn.Lot && f.ItemExtProp == labelSn.ItemExtProp && f.ItemExtPropName == labelSn.ItemExtPropName && f.StorerCode == labelSn.StorerCode && f.TaskNo == labelSn.TaskNo && f.SourceLpn == labelSn.Lpn && f.InvMoveWarehouseId == labelSn.WarehouseId && f.ProjectNo == labelSn.ProjectNo);
                    if (locId!=null)
                    {
                        dtlIds = tmpDtls.Where(f => f.SourceLocationId == locId.Value).Select(f => f.Id).ToList();
                    }
                    else
                    {
                        dtlIds = tmpDtls.Where(f => f.SourceLocationId == labelSn.StorageLocationId.Value).Select(f => f.Id).ToList();
                    }
                   
                }
                else
                {
                    // Without serial data the match uses the label's own item, lot and extended
                    // properties at locId.
                    dtlIds = dtls.Where(f => f.ItemId == packLabel.ItemId.Value && f.SourceLocationId == locId.Value && f.LotCode== packLabel.Lot && f.ItemExtProp == packLabel.ItemExtProp && f.ItemExtPropName == packLabel.ItemExtPropName)
                     .Select(f => f.Id).ToList();
                }
            }
            return dtlIds;
        }

        /// <summary>
        /// 按单移动：检查移动单序列号
        /// </summary>
        [ApiService(Tag = "按单移动：检查移动单序列号")]
        public virtual void CheckMoveBillSn([ApiParameter(Name = "仓库")]double warehouseId, [ApiParameter(Name = "单据号")]string billNo)
        {
            // Bills whose serial numbers were not created from the mobile side are rejected here
            // and must be moved through the by-task move function instead.
            if (AppRuntime.Service.Resolve<InventoryMoveController>().CheckMoveSnByNo(billNo))
                throw new ValidationException(L10N("检测到非移动端创建的序列号，请在按任务移动功能执行"));
            // Only Pending tasks of this bill in the given warehouse are claimed; tasks already in
            // Wait or Executing are not touched here.
            var tasks = AppRuntime.Service.Resolve<TaskController>().GetTaskManagements(OperationType.Move, warehouseId, e =>
            {
                e.Where(p => p.State == TaskState.Pending && p.BillNo == billNo);
            }, null, true);
            tasks.ForEach(f =>
            {
                //登记处理人
                f.State = TaskState.Wait;
                // If the caller is already listed, each of the caller's entries becomes master and
                // other operators keep their flags. Otherwise every existing operator loses master
                // and the caller is appended as master.
                if (f.OperatorList.Any(p => p.EmployeeId == AppRuntime.IdentityId))
                {
                    f.OperatorList.Where(p => p.EmployeeId == AppRuntime.IdentityId).ForEach(p => p.IsMaster = true);
                }
                else
                {
                    f.OperatorList.ForEach(p => p.IsMaster = false);
                    f.OperatorList.Add(new CYVIVO.Inventory.Task.TaskOperator { EmployeeId = AppRuntime.IdentityId, IsMaster = true });
                }
            });
            // The state and operator changes take effect only through this save.
            RepositoryFactory.Save(tasks);
        }

        /// <summary>
        /// 按单移动：获取移动明细
        /// </summary>
        /// <param name="warehouseId">仓库</param>
        /// <param name="billNo">单据号</param>
        /// <returns>返回按单移动明细：List<MoveTaskData></returns>
        [ApiService(Tag = "按单移动：获取移动明细")]
        [return: ApiReturn(Type = typeof(List<CYVIVO.WMS.INV.Interfaces.Datas.MoveTaskData>), Description = "返回按单移动明细：List<MoveTaskData>")]
        public virtual List<CYVIVO.WMS.INV.Interfaces.Datas.MoveTaskData> GetBillDetails([ApiParameter(Name = "仓库")]double warehouseId, [ApiParameter(Name = "单据号")]string billNo)
        {
            var taskController = AppRuntime.Service.Resolve<TaskController>();
            var itemExtController = AppRuntime.Service.Resolve<ItemExtController>();
            List<MoveTaskData> results = new List<MoveTaskData>();
            var likuIds = new List<double?>();
            // Loads the bill's tasks that are in Wait, or Executing and taken by the caller, so
            // tasks that others are executing are left out.
            var tasks = taskController.GetTaskManagements(OperationType.Move, warehouseId, e =>
            {
                e.Where(p => p.BillNo == billNo);
                e.Where(p => p.State == TaskState.Wait || (p.State == TaskState.Executing && p.GetById == AppRuntime.IdentityId));
                // Tasks whose suggested source or target location id appears in likuIds are
                // excluded.
                e.Where(p => !likuIds.Contains(p.SuggestFromLocId) && !likuIds.Contains(p.SuggestToLocId));
            }, null, true);
            //同一操作员只允许签收一个移动中单子;

            List<TaskManagement> effectTasks = new List<TaskManagement>();
            
            if (tasks.Count > 0)
            {
                // The non-Wait tasks left by the filter are Executing ones taken by the caller, so
                // they are kept directly.
                effectTasks.AddRange(tasks.Where(p => p.State != TaskState.Wait).ToList());
                //通过已签收的人缩小范围去查找
                var existSignTasks = tasks.Where(p => p.State == TaskState.Wait).Select(p => p.Id).ToList();
                if (existSignTasks.Count>0)
                {
                    //签收员包含当前登录人员
                    var ops = AppRuntime.Service.Resolve<TaskController>().GetOperators(existSignTasks, AppRuntime.IdentityId);
                    if (ops.Count > 0)
                    {
                        var effectTaskIds = ops.Select(p => p.TaskManagementId).ToList();
                        effectTasks.AddRange(tasks.Where(p => effectTaskIds.Contains(p.Id)).ToList());
                    }
                }
            }
            // Per-item stock settings, keyed by item id, later decide whether serial numbers must
            // be scanned.
            var itemStockDic = itemExtController.GetItemStockData(effectTasks.Select(p => p.ItemId.Value).Distinct().ToList()).ToDictionary(p => p.ItemId);
            var dtlList = effectTasks.Select(a => a.BillDtlId).Distinct().ToList();
            // Details whose source or target area does not allow manual grounding are not loaded,
            // which later drops their tasks from the result.
            var billDtls = Query<InventoryMoveDetail>().Where(p => dtlList.Contains(p.Id) && p.SourceLocation.Area.IsAllowManualGrounding && p.TargetLocation.Area.IsAllowManualGrounding).ToList(new EagerLoadOptions().LoadWithViewProperty());
            // Results follow ascending suggested source location id.
            effectTasks.OrderBy(f => f.SuggestFromLocId).ForEach(e =>
            {
                MoveTaskData move = new MoveTaskData();
                move.TaskId = e.Id;
                move.TaskNo = e.No;
                move.BillId = e.BillId;
                move.BillDtlId = e.BillDtlId;
                move.BillNo = e.BillNo;
                move.ItemCode = e.ItemCode;
                move.ItemName = e.ItemName;
                move.SpecificationModel = e.ItemSpecificationModel;
                move.UnitCode = e.ItemUnitName;
                move.Qty = e.Qty;
                move.Lot = e.SuggestLot?.Code;
                move.FromLocCode = e.SuggestFromLocCode;
                move.FromLpn = e.SuggestFromLpn;
                move.ToLocCode = e.SuggestToLocCode;
                move.ToLpn = e.SuggestToLpn;
                move.IsLocation = false;
                move.ItemExtProp = e.ItemExtProp;
                move.ItemExtPropName = e.ItemExtPropName;
                move.StorerCode = e.StorerCode;
                move.ProjectNo = e.ProjectNo;
                move.Task_No = e.TaskNo;
                move.OnhandStateStr = e.OnhandState.ToLabel();
                move.ItemUnitName = e.ItemUnitName;
                // Items with no stock data, or with no serial flag, count as not serial. For
                // example, an item with SerialModel NoSerial and IsSerialNumber true gets
                // IsLocation true and IsSerialNumber true.
                if (itemStockDic.ContainsKey(e.ItemId.Value)&& itemStockDic[e.ItemId.Value].IsSerialNumber!=null)
                {
                    if (itemStockDic[e.ItemId.Value].SerialModel == SerialModel.NoSerial)
                    {
                        //批次物料不要扫序列
                        move.IsLocation = true;
                    }
                    move.IsSerialNumber = itemStockDic[e.ItemId.Value].IsSerialNumber.Value;
                }
                else
                {
                    move.IsSerialNumber = false;
                }
                var billDtl = billDtls.FirstOrDefault(t => t.Id == e.BillDtlId);
                // This return only skips the current task inside the ForEach lambda. Tasks with no
                // loaded detail, such as those dropped by the area rule, are left out of the
                // results.
                if (billDtl == null) return;
                var onhandId = billDtl.LotLpnOnhandId;
                // Each returned task carries its bill detail's lot-LPN onhand id.
                move.LotLpnOnhandId = onhandId;
                results.Add(move);
            });
            return results;
        }

    }
}
