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
        /// 确认任务
        /// </summary>
        /// <param name="data">确认任务信息</param>
        [ApiService("按任务盘点：确认任务")]
        public virtual void SubmitCountTaskData([ApiParameter("确认任务信息")]SubmitCountTaskData data)
        {
            var pileContro = AppRuntime.Service.Resolve<PileController>();
            // Item stock data is read outside the transaction. It may be null, and both branches
            // then skip the batch and serial handling for managed items.
            var items = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(data.ItemCode);

            // Everything in both branches runs inside one scope. Any ValidationException thrown
            // before Complete rolls back the detail, bill and serial records saved here, so
            // nothing is half written.
            using (var rep = DbAccesserFactory.TransactionScope("WMS"))
            {
                if (data.IsNewAdd)
                {
                    #region 新增
                    //单据信息-明细
                    var stockData = RF.GetById<StockCount>(data.BillId, new EagerLoadOptions().LoadWithViewProperty());

                    // A surplus line can be added only while the count is audited, partly counted
                    // or counted.
                    if (stockData.State != CountState.Audit && stockData.State != CountState.PartCount && stockData.State != CountState.FinishCount)
                        throw new ValidationException("盘点单:[{0}]的状态需要为审核、部分盘点、已盘点".L10nFormat(stockData.No));

                    //盘点范围信息
                    var range = stockData.StockCountRangeList.FirstOrDefault();

                    //验证扫描的条码符合盘点范围
                    ValidateCountDimension(stockData, range, data);

                    //明细
                    var countDtl = stockData.StockCountDetailList.FirstOrDefault(p => p.ItemId == data.ItemId
                       && p.ItemExtProp == data.ItemExtProp
                       && p.WarehouseId == data.WarehouseId
                       && p.StorageAreaCode == data.AreaCode
                       && p.StorageLocationCode == data.LocationCode
                       && p.LotCode == data.LotCode
                       && p.Lpn == data.Lpn
                       && p.StorerCode == data.StorerCode
                       && p.ProjectNo == data.ProjectNo
                       && p.TaskNo == data.TaskNo
                       && (int)p.OnhandState.Value == data.OnhandState && p.IsNewInventory);
                    // Only earlier surplus lines (IsNewInventory) with every stock dimension equal
                    // count as duplicates. A new line may still match an original count line on
                    // all dimensions.
                    if (countDtl != null)
                        throw new ValidationException("已经存在的新增盘盈数据的库存参数完全重复".L10N());

                    //验证新增盘盈数据的批次跟物料跟扩展属性跟批次表的是否一致或能通过规则生成批次 
                    if (items == null || items.IsBatch != true)//非批次管理
                    {
                        //批次为空或默认
                        if (data.LotCode.IsNullOrEmpty() || data.LotCode == "LotDefault")
                            data.LotCode = "LotDefault";
                        else
                            throw new ValidationException("不是批次管理批次号只能为空或LotDefault");
                    }
                    else//批次管理
                    {
                        // Batch-managed items need a real lot, never empty and never the default
                        // placeholder.
                        if (data.LotCode.IsNullOrEmpty() || data.LotCode == "LotDefault")
                            throw new ValidationException("批次管理物料必须有批次号且不是LotDefault");

                        var lot = AppRuntime.Service.Resolve<LotController>().GetLot(data.LotCode);
                        if (lot == null)
                            throw new ValidationException("批号不存在!".L10N());

                        // The lot must belong to the same item. The extension property is compared
                        // by name, not by code.
                        if (lot.ItemId != data.ItemId || lot.ItemExtPropName != data.ItemExtPropName)
                            throw new ValidationException("批次[{0}]的物料跟扩展属性跟新增盘盈的不一致".L10nFormat(data.LotCode));
                    }

                    //验证数据
                    pileContro.ValidatePileData(data.Lpn);

                    //生成数据
                    var addDtl = CreateCountDtlData(data);
                 
                    //序列号管理
                    if (items != null && items.IsSerialNumber == true)
                    {
                        // Serial records are built after the detail exists, because they are tied
                        // to it.
                        CreateStockCountSnData(data, addDtl, items, false);
                    }
                    #endregion
                }
                else
                {
                    #region 非新增

                    //获得任务
                    var taskData = RF.GetById<TaskManagement>(data.TaskId);
                    if (taskData == null)
                        throw new ValidationException("提交的任务不存在".L10N());
                    if (taskData.State != TaskState.Executing)
                        throw new ValidationException("盘点任务的状态不是执行中");

                    // Only the user who claimed the task may confirm it. Executing alone is not
                    // enough.
                    if (taskData.GetById != AppRuntime.IdentityId)
                        throw new ValidationException("盘点任务的任务领取人不是当前操作用户");

                    var stockData = RF.GetById<StockCount>(data.BillId, new EagerLoadOptions().LoadWithViewProperty());
                    // The detail must belong to the submitted bill. This also rejects a missing
                    // bill.
                    if (stockData == null || !stockData.StockCountDetailList.Any(p => p.Id == data.BillDtlId))
                        throw new ValidationException("盘点明细不属于提交的盘点单".L10N());

                    if (taskData.TaskGroupId.HasValue)
                    {
                        var taskGroup = RF.GetById<TaskGroup>(taskData.TaskGroupId.Value);
                        // This bill check runs only when the group record is found. If TaskGroupId
                        // points to a missing group, the check is skipped.
                        if (taskGroup != null && taskGroup.BillNo != stockData.No)
                            throw new ValidationException("盘点单不属于提交的盘点任务".L10N());
                    }

                    // The detail is loaded and saved on its own, and the matching line inside
                    // stockData gets the same quantity. SaveStockCount then works from the new
                    // value, so both copies carry the same quantity. ActualCountQty must have a
                    // value here, because Value throws on null.
                    var detail = RF.GetById<StockCountDetail>(data.BillDtlId, new EagerLoadOptions().LoadWithViewProperty());
                    detail.ActualCountQty = data.ActualCountQty.Value;
                    stockData.StockCountDetailList.Where(p => p.Id == data.BillDtlId).ForEach(p => p.ActualCountQty = data.ActualCountQty.Value);

                    RF.Save(detail);

                    AppRuntime.Service.Resolve<StockCountController>().SaveStockCount(stockData);

                    //序列号管理
                    if (items != null && items.IsSerialNumber == true)
                    {
                        CreateStockCountSnData(data, detail, items, false);
                    }
                    #endregion
                }

                // This is reached only when no check failed. Without it the scope rolls back on
                // dispose.
                rep.Complete();
            }
        }


        /// <summary>
        /// 按任务盘点：获取任务组数据
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="keyword">查询关键字</param>
        /// <param name="queryDate">日期</param>
        /// <param name="pageNumber">页号</param>
        /// <param name="pageSize">页码</param>
        /// <returns>返回任务组集合：TaskGroupData</returns>
        [ApiService("按任务盘点：获取任务组数据")]
        [return: ApiReturn("返回任务组集合：List<TaskGroupData>")]
        public virtual List<TaskGroupData> GetReelIdTaskGroupDatas([ApiParameter("仓库Id")]double warehouseId, [ApiParameter("查询关键字")]string keyword, [ApiParameter("日期")]string queryDate, [ApiParameter("页号")]int pageNumber, [ApiParameter("页码")]int pageSize)
        {
            var taskGroupSrv = AppRuntime.Service.Resolve<TaskGroupController>();
            var taskSrv = AppRuntime.Service.Resolve<TaskController>();
            var stockCountSrv = AppRuntime.Service.Resolve<StockCountController>();
            keyword = keyword.ConvertKeyword();
            var results = new List<TaskGroupData>();

            var effectTaskManagers = GetEffectTaskManagers(warehouseId);
            // No open serial-tracked tasks means no groups to show. An empty list is returned
            // before any group query runs.
            if (effectTaskManagers.Count == 0)
                return results;

            // Null TaskGroupId fails the "> 0" test, so Value below never sees null. Tasks with no
            // group are left out.
            var effectTaskGroupIds = effectTaskManagers.Where(p => p.TaskGroupId > 0).Select(p => p.TaskGroupId.Value).ToList();

            // A group qualifies in one of two ways. It has an open task and state 10, 20 or 30, or
            // it is owned by the current user in BatchPick state. It must also be a stock-count
            // operation. Paging applies to groups, not tasks.
            var taskGroups = taskGroupSrv.GetTaskGroupDatas(warehouseId, p =>
            {
                p.Scope(o1 =>
                {
                    o1.Scope(o => o.Contain(TaskGroup.IdProperty, effectTaskGroupIds) &
                                 o.Contain(TaskGroup.StateProperty, new int[] { 10, 20, 30 }));

                    o1.Scope(o => o.Contain(TaskGroup.OwnerIdProperty, AppRuntime.IdentityId) &
                                 o.Equal(TaskGroup.StateProperty, (int)TaskGroupState.BatchPick));
                }).AndStart();
                p.Conditions.And(Q.Op.Eq(TaskGroup.Fields.Operation, (int)OperationType.StockCount));
            }, new PagingInfo(pageNumber, pageSize));

            var taskGroupIds = taskGroups.Select(p => p.Id).Distinct().ToList();
            // Tasks of the paged groups in state 20 or 30 are loaded, along with tasks of any open
            // group in state 10, 20 or 30. Split-source tasks are excluded.
            var tasks = taskSrv.GetTasks(p =>
            {
                p.Scope(o1 =>
                {
                    o1.Scope(o => o.Contain(TaskManagement.TaskGroupIdProperty, taskGroupIds) &
                                 o.Contain(TaskManagement.StateProperty, new int[] { 20, 30 }));

                    o1.Scope(o => o.Contain(TaskManagement.TaskGroupIdProperty, effectTaskGroupIds) &
                                 o.Contain(TaskManagement.StateProperty, new int[] { 10, 20, 30 }));
                }).AndStart();
                p.Conditions.And(Q.Op.Eq(TaskManagement.IsSplitSource, Options.Disabled));
            }, new EagerLoadOptions().LoadWithViewProperty());

            // Bill numbers are the dictionary key, so two stock counts with the same No would
            // throw ArgumentException.
            var counts = stockCountSrv.GetStockCounts(taskGroups.Select(p => p.BillNo).Distinct().ToList()).ToDictionary(p => p.No);
            // This ordering fixes the order of the returned list: creator, then bill, location and
            // area.
            taskGroups.OrderBy(p => p.CreateBy).ThenBy(p => p.BillNo).ThenBy(p => p.StorageLocationId).ThenBy(p => p.StorageAreaId).ForEach(p =>
            {
                CreateTaskGroupData(p, tasks.Where(o => p.Id == o.TaskGroupId).ToList(), results, false, null, counts);
            });
            return results;
        }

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

        private List<TaskManagement> GetEffectTaskManagers(double warehouseId)
        {
            List<TaskManagement> effectTasks = new List<TaskManagement>();
            GetEffectTaskManagers(warehouseId, effectTasks);
            //增加序列号管理的物料
            var itemIds = effectTasks.Where(p => p.ItemId.HasValue).Select(p => p.ItemId.Value).ToList();
            var stockDatas = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIds);
            // Only serial-tracked items using LocationSerialCode are kept. Tasks for other items,
            // and tasks without an ItemId, are dropped from the result.
            var snItemIds = stockDatas.Where(p => p.IsSerialNumber.GetValueOrDefault() && p.SerialModel == SerialModel.LocationSerialCode).Select(p => p.ItemId).Distinct().ToList();
            return effectTasks.Where(p => p.ItemId.HasValue && snItemIds.Contains(p.ItemId.Value)).ToList();
        }

        /// <summary>
        /// 扫描识别
        /// </summary>
        /// <param name="data">数据：CountScanData</param>
        /// <returns>返回数据：CountScanReturnData</returns>
        [ApiService("扫描ReedId：扫描识别")]
        [return: ApiReturn("返回数据：CountScanReturnData")]
        public virtual List<CountScanReturnData> ScanCountReelId(CountScanData data)
        {
            var packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            List<CountScanReturnData> rst = new List<CountScanReturnData>();

            var label = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(data.RID, false);
            if (label == null) throw new ValidationException("标签不存在或已作废！".L10N());

            // The label must carry an ItemId, because Value throws on null.
            var item = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(label.ItemId.Value);
            if (item == null || item.SerialModel != WMS.Common.SerialModel.LocationSerialCode)
                throw new ValidationException("标签关联物料不是位置跟踪序列号管理物料！".L10N());

            var childLabels = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(data.RID);

            PackingLabelSn packingLabelSnModel;

            #region
            // A label with no child labels is itself the lowest level, so it must have its own
            // serial record.
            if (childLabels.Count == 0)
            {
                packingLabelSnModel = AppRuntime.Service.Resolve<PackingLabelSnService>().GetPackingLabelSn(data.RID, new EagerLoadOptions().LoadWithViewProperty());
                if (packingLabelSnModel == null)
                {
                    throw new ValidationException("标签[{0}]没有下级条码而且在序列号状态表不存在!".L10nFormat(data.RID));
                }

                //条码的状态必须是Stock_In，Assigned，Stock_Out
                if (packingLabelSnModel.SNState != CYVIVO.WMS.Common.SNState.Stock_In && packingLabelSnModel.SNState != CYVIVO.WMS.Common.SNState.Stock_Out && packingLabelSnModel.SNState != CYVIVO.WMS.Common.SNState.Assigned)
                    throw new ValidationException("标签[{0}]状态不是“入库、分配、出库”之一".L10nFormat(data.RID));

                rst.Add(new CountScanReturnData
                {
                    ItemCode = packingLabelSnModel.ItemCode,
                    Sn = data.RID,
                    ItemId = packingLabelSnModel.ItemId,
                    ItemName = packingLabelSnModel.ItemName,
                    ItemUnit = packingLabelSnModel.ItemUnitName,
                    Qty = packingLabelSnModel.Qty,
                    LotCode = packingLabelSnModel.Lot,
                    ItemExtProp = label.ItemExtProp,
                    ItemExtPropName = label.ItemExtPropName
                });
            }
            else
            {
                // Scrapped child labels are left out. If all children are scrapped, the lookup
                // finds nothing and the scan is rejected.
                var childLabelIds = childLabels.Where(p => p.IsScrapped == false).Select(p => p.No).ToList();
                var packingSns = packingLabelSnService.GetPackingLabelSns(childLabelIds);
                if (packingSns.Count == 0)
                    throw new ValidationException("ReelID:[{0}]不存在".L10nFormat(data.RID));

                //所有条码的状态必须是Stock_In，Assigned，Stock_Out
                if (packingSns.Any(p => p.SNState != CYVIVO.WMS.Common.SNState.Stock_In && p.SNState != CYVIVO.WMS.Common.SNState.Stock_Out && p.SNState != CYVIVO.WMS.Common.SNState.Assigned))
                {
                    throw new ValidationException("标签[{0}]最下级条码状态不是“入库、分配、出库”之一".L10nFormat(data.RID));
                }

                // The first serial record stands in for the whole reel in the warehouse, range,
                // lot and task checks below. The other records are checked for state only.
                packingLabelSnModel = packingSns.FirstOrDefault();

                packingSns.ForEach(p =>
                {
                    rst.Add(new CountScanReturnData
                    {
                        ItemCode = p.Item.Code,
                        Sn = p.Sn,
                        ItemId = p.ItemId,
                        ItemName = p.Item.Name,
                        ItemUnit = p.Item.Unit.Name,
                        Qty = p.Qty,
                        LotCode = p.Lot,
                        ItemExtProp = p.ItemExtProp,
                        ItemExtPropName = p.ItemExtPropName
                    });
                });
            }

            #endregion

            if (packingLabelSnModel == null) return rst;

            //核对仓库
            if (packingLabelSnModel.WarehouseId != data.WarehouseId)
                throw new ValidationException("最下级条码在序列号状态表关联的仓库不是当前登录的仓库！".L10N());

            var stockCount = AppRuntime.Service.Resolve<StockCountController>().GetStockCount(data.BillNo);
            if (stockCount == null)
                throw new ValidationException("盘点单[{0}]不存在！".L10nFormat(data.BillNo));

            // Finished or closed counts accept no more scans. Every other state passes this check.
            if (stockCount.State == CountState.Finished || stockCount.State == CountState.Close)//已完工/已关闭
                throw new ValidationException("盘点单[{0}]状态已完工或已关闭！".L10nFormat(data.BillNo));

            //获取盘点批的ID
            ValidationCountRange(data, stockCount, packingLabelSnModel, rst);

            // lotId stays null when the serial record has no lot or the lot code is not found.
            double? lotId = null;
            if (packingLabelSnModel.Lot.IsNotEmpty())
                lotId = AppRuntime.Service.Resolve<LotController>().GetLot(packingLabelSnModel.Lot)?.Id;

            ValidReelIdForTaskData(data, stockCount, packingLabelSnModel, lotId);
            return rst;
        }
    }
}
