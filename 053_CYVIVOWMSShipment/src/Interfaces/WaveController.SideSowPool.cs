/*
 * Validates and records a wave "side sow" submission, and backs the scan endpoints used at sow
 * stations. The submitted data is checked against the task, the wave plan and its assignment, the
 * picked onhand and the target locations. It is then turned into serial-number rows, a sow pool
 * row that is found or created, and move tasks per shipping order detail. An assignment whose
 * confirmed pick is below its assigned quantity is split: the remainder becomes a new assignment
 * with its own pick task, and its allot rule comes back as an action instead of running at once.
 * No state lives in fields; every collaborator is resolved from AppRuntime.Service on each call.
 */
using CYVIVO.Api;

using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Rbac;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Items;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.MES;
using CYVIVO.ShipPlan;

using CYVIVO.WMS.Common;
using CYVIVO.WMS.Interfaces.Datas;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment.Interfaces.Data;
using System.Transactions;

using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment.Interfaces.Data;


using CYVIVO.Api;
using CYVIVO.Threading;
using CYVIVO.Core.Enums;
using AutoScanData = CYVIVO.WMS.Shipment.Interfaces.Data.AutoScanData;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 波次计划Controller
    /// </summary>	
	public partial class WaveController
	{
		/// <summary>
        /// 波次播种验证侧边数据
        /// </summary>
        /// <param name="onhand">库存数据</param>
        /// <returns></returns>
        private void ValidateWaveSideTask(SubmitWavSideData submitData, CYVIVO.Inventory.Task.TaskManagement task,WavePlan wavePlan,WavePlanDetail wavePlanDtl,WavePlanAssign waveAssign,CYVIVO.Inventory.Onhands.LotLpnOnhand onhand,
            EntityList<CYVIVO.Warehouses.StorageLocation> toLocs)
        {
            // Checks run in a fixed order: task state, then each related entity for null, then
            // quantity, then target locations, then LPN pile data. The first failure throws a
            // ValidationException, so later checks are skipped.
            if (task.State != TaskState.Executing)
                throw new ValidationException("任务:{0}状态不是执行中!".L10nFormat(task.No));
            if (wavePlan == null)
                throw new ValidationException("任务:{0}关联的波次计划不存在!".L10nFormat(task.No));
            if (wavePlanDtl == null)
                throw new ValidationException("任务:{0}关联的波次计划明细不存在!".L10nFormat(task.No));
            if (waveAssign == null)
                throw new ValidationException("任务:{0}的来源不是波次分配数据".L10nFormat(task.No));
            if (onhand == null)
                throw new ValidationException("拣货库存不存在,请检查提交的任务:{0}数据!".L10nFormat(task.No));

            // When the picked onhand is the assigned one, only the excess over the task quantity
            // must be available. For example, task.Qty 10 and confirm 12 need AvailableQty >= 2;
            // confirm 8 gives -2, so any non-negative availability passes.
            if (submitData.PickingLotLpnOnhandId == waveAssign.LotLpnOnhandId)
            {
                if (onhand.AvailableQty < submitData.ConfirmPickingQty - task.Qty)
                    throw new ValidationException("拣货库存的可用数:{0}需要大于等于拣货数量-任务数:{1}".L10nFormat(onhand.AvailableQty, submitData.ConfirmPickingQty - task.Qty));
            }
            else
            {
                // A different onhand must cover the whole confirmed quantity by itself.
                if (onhand.AvailableQty < submitData.ConfirmPickingQty)
                    throw new ValidationException("拣货库存的可用数:{0}需要大于等于确认拣货数:{1}".L10nFormat(onhand.AvailableQty, submitData.ConfirmPickingQty));
            }

            // An empty list is rejected here, because the Any check below would pass on it
            // silently.
            if (!toLocs.Any())
            {
                throw new ValidationException("目标库位不存在".L10N());
            }
            // A location fails if it is Invalid, frozen or closed to manual grounding. The same
            // predicate is applied again below to collect the failing codes for the message.
            if (toLocs.Any(t => t.State == CYVIVO.Domain.State.Invalid|| t.IsFrozen || !t.IsAllowManualGrounding))
            {
                var locations = toLocs.Where(t=>t.State==CYVIVO.Domain.State.Invalid||t.IsFrozen || !t.IsAllowManualGrounding).Select(t=>t.Code).ToList();

                throw new ValidationException("播种目标库位:[{0}]存在禁用或已冻结或不允许人工上架数据".L10nFormat(string.Join(",", locations)));

            }
            //验证组盘:临时条码不需要组盘
            var fromlpnList = submitData.DetailList.Where(p => p.ToLpn != "*").Select(p => p.ToLpn).Distinct().ToList();

            // The container result is cast back to PileController before it is used.
            var pileController = AppRuntime.Service.Resolve<PileController>() as PileController;
            // Gets the distinct ToLpn values. This list may be empty when every detail row uses
            // "*".
            pileController.ValidateBatchPileData(fromlpnList); 
        }

        /// <summary>
        /// 验证提交波次播种SN数据
        /// </summary>
        /// <param name="submitData">提交数据</param>
        /// <param name="assign">波次分配</param>
        /// <returns></returns>
        private EntityList<WavePlanSn> ValidateSubmitSnSide(SubmitWavSideData submitData, WavePlanAssign assign)
        {
            // This empty list is replaced by the lookup once serial data is found. wavePlanSnList
            // is the result, and it stays empty when the item has no stock data or IsSerialNumber
            // is null.
            var pcShippingOrderSnlist = new EntityList<WavePlanSn>();
            var wavePlanSnList = new EntityList<WavePlanSn>();
            //获取波次计划明细
            var wavePlanDetail = submitData.BillDtlId.GetById<WavePlanDetail>();
            // Detail and plan are loaded by id with no null check; their ItemId and Id feed every
            // row built below.
            var wavePlan = submitData.BillId.GetById<WavePlan>();
            //获取物品包证属性
            var itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(wavePlanDetail.ItemId);

            //检查是否启用序列号管理
            if (itemStockData == null || !itemStockData.IsSerialNumber.HasValue) return wavePlanSnList;

            //取波次计划列表下波次计划明细序列号表
            pcShippingOrderSnlist = AppRuntime.Service.Resolve<WavePlanController>().GetWavePlanSns(new List<double> { submitData.BillDtlId });

            // Only detail rows with a non-empty SNList add rows; the others add nothing.
            submitData.DetailList.ForEach(p =>
            {
                if (p.SNList != null && p.SNList.Count > 0)
                {
                    var labelNoList = p.SNList.Select(q => q.Sn).ToList();
                    //验证包装标签是否存在
                    var validateLabel = AppRuntime.Service.Resolve<PackingLabelExService>().CheckLabelExists(labelNoList);
                    // CheckLabelExists returns a count. It must equal the number of submitted Sn
                    // values, or the whole submission fails.
                    if (labelNoList.Count != validateLabel)
                    {
                        throw new ValidationException("序列号不存在或已作废!".L10N());
                    }
                    //获取标签数据
                    var sowLabelList = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDatas(labelNoList);

                    //判断物品状态
                    if (sowLabelList.Any(c => c.SNState != SNState.In))
                    {
                        // One label whose SNState is not In rejects the entire submission.
                        throw new ValidationException("序列号的状态不是入库状态".L10N());
                    }
                    //验证数量是否相等序列号数量总和不等于播种数量 
                    if (sowLabelList.Sum(s => s.Qty) != p.Qty)
                    {
                        // Label quantities must add up to the row's Qty. Two labels of 5 pass for
                        // Qty 10; 5 + 4 throws.
                        throw new ValidationException("序列号汇总的数量:{0}不等于本次的播种数量:{1}".L10nFormat(sowLabelList.Sum(s => s.Qty), p.Qty));
                    }

                    #region 验证包装分配
                    // Only for the Multiple serial model: the highest-level labels are resolved,
                    // and their distinct numbers are looked up in packing label assignments. Any
                    // existing assignment rejects the scan.
                    if (itemStockData.SerialModel == SerialModel.Multiple)
                    {
                        var baseLabels = AppRuntime.Service.Resolve<PackingLabelExService>().GetHighestLabelBaseDatas(labelNoList);
                        var labelNumbers = baseLabels.Select(t => t.No).Distinct().ToList();
                        var srialNumberLabels = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingLabelAssigns(labelNumbers);
                        if (srialNumberLabels.Any())
                        {
                            throw new ValidationException("扫描条码在包装分配表存在".L10N());
                        }
                    }
                    #endregion

                    //按列表赋值
                    p.SNList.ForEach(q =>
                    {
                        //不是包装条码，直接添加
                        if (!q.IsLabelFlag)
                        {
                            //检查包装标签是否存在
                            var isLabelNoExists = AppRuntime.Service.Resolve<PackingLabelExService>().CheckLabelExists(q.No);
                            // This per-entry check uses q.No, while the batch check above used the
                            // Sn values.
                            if (isLabelNoExists == 0)
                            {
                                throw new ValidationException("标签不存在或已作废{0}".L10nFormat(q.No));
                            }
                            // AssignId is set only when serial management is explicitly true and
                            // the model is Multiple. ItemId comes from the wave plan detail.
                            var waveSn = new WavePlanSn()
                            {
                                PackageNo = string.Empty,
                                //若启用序列号管理且是集合序列号，波次计划SN列表添加波次分配ID。
                                AssignId = (itemStockData != null && itemStockData.IsSerialNumber.HasValue && itemStockData.IsSerialNumber.Value && itemStockData.SerialModel == SerialModel.Multiple) ? assign.AssignId : null,
                                SN = q.Sn,
                                WavePlanId = wavePlan.Id,
                                SourceType = SourceType.Wave,
                                ItemId = wavePlanDetail.ItemId,
                                WavePlanAssignId = assign.Id,
                                Qty = q.Qty
                            };
                            wavePlanSnList.Add(waveSn);
                        }
                        else
                        {
                            //序列号
                            var pcShippingSn = pcShippingOrderSnlist.FirstOrDefault(t => t.SN == q.Sn);
                            // For label entries, an existing WavePlanSn with the same SN under
                            // this detail is reused. Otherwise a new row is built, taking ItemId
                            // from the assignment.
                            if (pcShippingSn == null)
                            {
                                var waveSn = new WavePlanSn()
                                {
                                    PackageNo = string.Empty,
                                    AssignId = (itemStockData != null && itemStockData.IsSerialNumber.HasValue && itemStockData.IsSerialNumber.Value && itemStockData.SerialModel == SerialModel.Multiple) ? assign.AssignId : null,
                                    SN = q.Sn,
                                    WavePlanId = wavePlan.Id,
                                    SourceType = SourceType.Wave,
                                    ItemId = assign.ItemId,
                                    WavePlanAssignId = assign.Id,
                                    Qty = q.Qty
                                };
                                wavePlanSnList.Add(waveSn);
                            }
                            else
                            {
                                // The existing entity is added as loaded, so the result mixes new
                                // rows with existing ones.
                                wavePlanSnList.Add(pcShippingSn);
                            }
                        }
                    });
                }
            });
            // Nothing is saved here; the caller persists the returned rows.
            return wavePlanSnList;
        }
        /// <summary>
        /// 波次分配查询后如果没有则创建并更新波次播种池
        /// </summary>
        /// <param name="submitData">提交数据集</param>
        /// <param name="wavePlanAssign">播种数据</param>
        /// <returns>波次播种池实体</returns>
        private EntityList<SowPool> CreateAndUpdateForSideSowPoolData(
            SubmitWavSideData submitData,WavePlanAssign wavePlanAssign)
        {
            // Looks for a pool row matching wave code, extended property, LPN, location, task
            // number and the assigned onhand.
            var wavePlanExtController = AppRuntime.Service.Resolve<WavePlanExtController>();
            var sowPools = default(EntityList<SowPool>);
            //波次计划编号
            sowPools = wavePlanExtController.GetSowPools(a =>
            {
                a.Add(p => p.WavePlanCode == submitData.WavePlanCode);
                a.Add(p => p.ItemExtProp == submitData.ItemExtProp);
                a.Add(p => p.Lpn == submitData.FromLpn);
                a.Add(p => p.Lpn == submitData.FromLpn);
                a.Add(p => p.StorageLocationId == submitData.FromStorageLocationId);
                a.Add(p => p.TaskNo == submitData.TaskNo);
                a.Add(p => p.WavePlanAssign.LotLpnOnhandId == submitData.PickingLotLpnOnhandId);
            });
            // With no match, a row is created (CreatedSideSowPoolData saves it itself). With one
            // match, it is updated. With more than one, nothing is changed, but the list is still
            // saved and returned.
            if (sowPools.Count == 0)
            {
                var newSowPool = CreatedSideSowPoolData(submitData, wavePlanAssign);
                sowPools.Add(newSowPool);
            }
            else if (sowPools.Count == 1)
            {
                sowPools.ForEach(t =>
                {
                    // AvailableSowQty is overwritten, and UnSowQty shifts by confirmed minus
                    // assigned. For example, UnSowQty 10, confirm 8 and assign 10 give 8.
                    t.AvailableSowQty = submitData.ConfirmPickingQty;
                    t.UnSowQty = t.UnSowQty + submitData.ConfirmPickingQty - wavePlanAssign.AssignQty;
                });
            }
            // Saves the list, which also covers the row just created.
            sowPools.Save();
            return sowPools;
        }
        /// <summary>
        /// 创建波次播种池数据
        /// </summary>
        /// <param name="submitData">提交数据</param>
        /// <param name="wavePlanAssign">波次分配</param>
        /// <returns>波次播种池数据</returns>
        private SowPool CreatedSideSowPoolData(SubmitWavSideData submitData, WavePlanAssign wavePlanAssign)
        {
            //获取库存
            var onhand = submitData.PickingLotLpnOnhandId.GetById<LotLpnOnhand>();
            // The onhand supplies the location, state, LPN, project, task and storer of the new
            // pool row.
            if (onhand == null) throw new ValidationException("拣货库存不存在!".L10N());

            var wavePlanExtController = AppRuntime.Service.Resolve<WavePlanExtController>();
            //获取播种汇总数据
            var sowDatas = wavePlanExtController.GetSowPoolDatas(submitData.WavePlanCode);
            // LineNo is one more than the highest numeric LineNo in this wave's pool. "1" and "3"
            // give "4", and an empty pool gives "1". int.Parse throws on a non-numeric LineNo.
            var sowPool = new SowPool
            {
                LineNo = sowDatas.Count == 0 ? "1" : (sowDatas.Max(c => int.Parse(c.LineNo)) + 1).ToString(),
                WavePlanCode = submitData.WavePlanCode,
                WavePlanAssignId = wavePlanAssign.Id,
                ItemId = wavePlanAssign.ItemId,
                ItemExtProp = wavePlanAssign.LotLpnOnhandItemExtProp,
                ItemExtPropName = wavePlanAssign.ItemExtPropName,
                LotCode = submitData.ConfirmLot,
                AvailableSowQty = submitData.ConfirmPickingQty,
                SowQty = submitData.DetailList.Sum(p => p.Qty),
                UnSowQty = submitData.ConfirmPickingQty - submitData.DetailList.Sum(p => p.Qty),
                IsSowing = false,
                StorageLocationId = onhand.StorageLocationId,
                OnhandState = onhand.State,
                Lpn = onhand.Lpn,
                ProjectNo = onhand.ProjectNo,
                TaskNo = onhand.TaskNo,
                StorerCode = onhand.StorerCode
            };
            // Saved at once, then saved again when the caller saves the list.
            sowPool.Save();
            return sowPool;
        }
        /// <summary>
        /// 创建任务数据
        /// </summary>
        /// <param name="waveShippingOrderDetails">波次关连的出货单明细</param>
        /// <param name="sowDetails">播种详细数据集</param>
        /// <param name="sowPoolId"> 波次播种池的ID</param>
        /// <param name="employeeNo">报工人</param>
        /// <param name="empList">确认人</param>
        /// <returns>任务数据集</returns>
        private List<TaskCollectData> CreateTaskData(EntityList<WaveShippingOrderDetail> waveShippingOrderDetails, EntityList<SowDetail> sowDetails, double sowPoolId, string employeeNo, List<double> empList)
        {
            // Builds one task for each pair of shipping order detail and sow detail. Two order
            // details and three sow details give six tasks.
            List<TaskCollectData> taskList = new List<TaskCollectData>();
            waveShippingOrderDetails.ForEach(p =>
            {
                // One BaseTransactionData per order detail is shared by reference by all of that
                // detail's tasks.
                var baseTransactionData = new BaseTransactionData();
                var shippingOrder = p.ShippingOrderId.GetById<ShippingOrder>();
                baseTransactionData.StorerCode = shippingOrder.ShipperCode;
                baseTransactionData.BillNo = shippingOrder.No;
                baseTransactionData.BillId = shippingOrder.Id;
                baseTransactionData.BillDetailId = p.ShippingOrderDetailId;
                baseTransactionData.BillDetailNo = p.ShippingOrderDetail.LineNo;
                baseTransactionData.EmployeeNo = employeeNo;
                baseTransactionData.Remark = shippingOrder.Remark;
                baseTransactionData.SourceBillId = shippingOrder.SourceKey;
                baseTransactionData.SourceBillDtlId = p.ShippingOrderDetail.SourceKey;
                baseTransactionData.OrderType = OrderType.Outbound;
                baseTransactionData.TransactionId = shippingOrder.TransactionId;
                baseTransactionData.TransactionType = TransactionType.WaveShip;
                baseTransactionData.TaskLevel = TaskLevel.Picking;

                // Each sow detail becomes a Move holding its own from/to LPN, locations and
                // SowQty.
                sowDetails.ForEach(a =>
                {
                    var taskCollectData = new TaskCollectData();
                    taskCollectData.operationType = Inventory.Task.OperationType.Move;
                    taskCollectData.Item = a.Item;
                    taskCollectData.Lot = a.Lot;

                    var stockTrans = new StockTrans();
                    stockTrans.FromLpn = a.FromLpn;
                    // A location is set only when it has a value; otherwise StockTrans keeps its
                    // default.
                    if (a.FromLocationId.HasValue)
                        stockTrans.FromLocationId = a.FromLocationId.Value;
                    stockTrans.ToLpn = a.ToLpn;
                    if (a.ToLocationId.HasValue)
                        stockTrans.ToLocationId = a.ToLocationId.Value;
                    stockTrans.Qty = a.SowQty;
                    // Every transfer is keyed by the same sowPoolId.
                    taskCollectData.StockTransList.Add(sowPoolId, stockTrans);

                    taskCollectData.BaseTransactionData = baseTransactionData;
                    taskCollectData.EmployeeIdList = empList;
                    // The extended property comes from the shipping order detail, not from the sow
                    // detail.
                    taskCollectData.ItemExtProp = p.ItemExtProp;
                    taskCollectData.ItemExtPropName = p.ItemExtPropName;
                    taskList.Add(taskCollectData);
                });
            });
            return taskList;
        }

        #region  分配作业
        /// <summary>
        /// Splits an assignment. Assigned 10 and confirmed 6 leave the original at 6 and put 4 on a
        /// new copy with PickingQty 0, a fresh AssignId and its own pick task.
        /// </summary>
        private Action CreateAssignDtlAndTask(WavePlan wavePlan, WavePlanAssign wavePlanAssign, decimal ConfirmPickingQty,string empCode)
        {
            //创建一个分配数据并生成task
            WavePlanAssign copyAssign = new WavePlanAssign();
            // After Clone, GenerateId and the Added status make Save insert a new row instead of
            // updating the source.
            copyAssign.Clone(wavePlanAssign);
            copyAssign.GenerateId();
            copyAssign.PersistenceStatus = PersistenceStatus.Added;
            copyAssign.AssignQty = wavePlanAssign.AssignQty - ConfirmPickingQty;
            // Computed before the copy joins the plan's list, so the plan's existing assignments
            // alone set the next number.
            copyAssign.AssignId = GetMaxAssignId(wavePlan);
            copyAssign.PickingQty = 0;


            // The original is changed only in memory here; persisting it is left to the caller.
            wavePlanAssign.AssignQty = ConfirmPickingQty;
            // The task is built from the copy, so it carries the remaining quantity and the copy's
            // id.
            var taskList=CreateConfirmTask(wavePlan, copyAssign, wavePlanAssign.WavePlanDetail,empCode);

            // The task is created now; only the allot rule is deferred.
            var taskData=AppRuntime.Service.Resolve<WavePlanTaskController>().CreateTask(taskList);

            //执行分配规则
            // Returned to the caller, which starts it once its transaction scope has been disposed.
            Action runAllotRule = () => AsyncHelper.InvokeSafe(() =>
            {
                // Runs through AsyncHelper.InvokeSafe when the caller invokes the returned action.
                AppRuntime.Service.Resolve<TaskController>().ExecuteTaskAllotRule(taskData);
            });

            // The copy is saved after task creation, and the task already refers to its generated
            // Id.
            copyAssign.Save();
            return runAllotRule;
        }
        /// <summary>
        /// 获取波次分配最大ID
        /// </summary>
        /// <returns></returns>
        private string GetMaxAssignId(WavePlan wavePlan)
        {
            //获取波次分配最大ID
            double maxCount = 0;
            // Each AssignId is split on 'D', and the second segment is parsed as a number. "D1"
            // and "D3" give "D4", and an empty list gives "D1". An id with no 'D' throws
            // IndexOutOfRangeException, and a non-numeric segment throws FormatException.
            wavePlan.WavePlanAssignList.ForEach(p =>
            {
                string value = p.AssignId.Split('D')[1];
                double ids = Convert.ToDouble(value);
                maxCount = Math.Max(maxCount, ids);
            });
            var assignId = "D" + (maxCount + 1);
            return assignId;
        }
        //创建确认任务
        private List<TaskCollectData> CreateConfirmTask(WavePlan wavePlan, WavePlanAssign wavePlanAssign, WavePlanDetail WavePlanDetail,string empCode)
        {
            List<TaskCollectData> taskList = new List<TaskCollectData>();
            var baseTransactionData = new BaseTransactionData();
            // An empty shipper code becomes "*"; a null one is passed through unchanged.
            baseTransactionData.StorerCode = wavePlan.ShipperCode == "" ? "*" :wavePlan.ShipperCode;
            baseTransactionData.BillNo = wavePlan.Code;
            baseTransactionData.BillId = wavePlan.Id;
            baseTransactionData.BillDetailId = WavePlanDetail.Id;
            baseTransactionData.BillDetailNo = WavePlanDetail.LineNo;
            baseTransactionData.EmployeeNo = empCode;
            baseTransactionData.OrderType = wavePlan.OrderType;
            baseTransactionData.SowType = wavePlan.SowType;
            // A wave with no sow station gives a null station code.
            baseTransactionData.SowStationCode = wavePlan.SowStation?.Code;//播种工位：播种工位表的内码对应编码列
            baseTransactionData.TransactionId = wavePlan.TransactionId;
            baseTransactionData.TransactionType = TransactionType.Pick;
            baseTransactionData.TaskLevel = TaskLevel.Picking;

            var taskCollectData = new TaskCollectData();
            taskCollectData.operationType = OperationType.Pick;
            taskCollectData.Item = wavePlanAssign.Item;
            taskCollectData.Lot = wavePlanAssign.Lot;

            var stockTrans = new StockTrans();
            stockTrans.FromLpn = wavePlanAssign.Lpn;
            stockTrans.FromLocationId = wavePlanAssign.SourceStorageLocationId;
            // With a target location, the target LPN and location are used; otherwise the picking
            // ones are. PickingStorageLocationId.Value throws when both location ids are null.
            stockTrans.ToLpn = wavePlanAssign.TargetStorageLocationId.HasValue ? wavePlanAssign.TargetLpn : wavePlanAssign.PickingLpn;
            stockTrans.ToLocationId = wavePlanAssign.TargetStorageLocationId.HasValue ? wavePlanAssign.TargetStorageLocationId.Value : wavePlanAssign.PickingStorageLocationId.Value;
            // For a split this is the copy's remainder quantity.
            stockTrans.Qty = wavePlanAssign.AssignQty;
            taskCollectData.StockTransList.Add(wavePlanAssign.Id, stockTrans);
            taskCollectData.BaseTransactionData = baseTransactionData;
            // The extended property is read through the LotLpnOnhand navigation, while its name
            // comes from the assignment.
            taskCollectData.ItemExtProp = wavePlanAssign.LotLpnOnhand.ItemExtProp;
            taskCollectData.ItemExtPropName = wavePlanAssign.ItemExtPropName;
            // SecondLineNo carries the D-numbered AssignId.
            taskCollectData.SecondLineNo = wavePlanAssign.AssignId;
            taskList.Add(taskCollectData);
            return taskList;
        }
        #endregion
        #region 播种数据内存优化
        /// <summary>
        /// 波次播种. 扫描识别
        /// </summary>
        /// <param name="keyWord">扫描识别</param>
        /// <returns>扫描识别信息</returns>
        [ApiService("波次播种:扫描识别")]
        [return: ApiReturn("返回扫描识别信息：WaveSowAutoData")]
        public virtual WaveSowAutoData GetAutoScanForWaveSow([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("扫描识别")] AutoScanData keyWord)
        {
            // Tries each interpretation in turn, and the first match wins. Type is 0 label, 1
            // station, 2 wave, 4 grid, 5 item, 6 lot, 7 location, 8 LPN.
            WaveSowAutoData waveSowAuto = new WaveSowAutoData();
            // Packing labels are checked first, so a code that is both a label and anything else
            // is reported as a label.
            var packingLabel = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(keyWord.Code, false, new EagerLoadOptions().LoadWithViewProperty());
            if (packingLabel != null)
            {
                waveSowAuto.ItemCode = packingLabel.ItemCode;
                waveSowAuto.LotCode = packingLabel.Lot;
                waveSowAuto.ItemExtProp = packingLabel.ItemExtProp;
                waveSowAuto.Type = 0;
                return waveSowAuto;
            }
            ////判断扫描内容是否为播种工位
            var sowStation = AppRuntime.Service.Resolve<SowStationController>().GetSowStationByCode(keyWord.Code, warehouseId);
            if (sowStation != null)
            {
                waveSowAuto.Code = sowStation.Code;
                waveSowAuto.Type = 1;
                return waveSowAuto;
            }

            //判断扫描内容是否为波次
            var waveSowStation = AppRuntime.Service.Resolve<SowStationController>().GetSowStationsByWaveCode(warehouseId,keyWord.Code);
            // A wave code matches only through a sow station bound to it in this warehouse.
            if (waveSowStation != null)
            {
                waveSowAuto.Code = waveSowStation.WavePlanCode;
                waveSowAuto.Type = 2;
                return waveSowAuto;
            }
            //判断扫描内容是否为格子号
            var hasInection = int.TryParse(keyWord.Code, out int result);
            // A grid number needs a numeric code and a station code. A numeric code with no
            // matching grid falls through to the sow pool lookups.
            if (keyWord.SowStationCode.IsNotEmpty()&& hasInection)
            {
                //获取播种工位信息
                var sowstation = AppRuntime.Service.Resolve<SowStationController>().GetSowStationByCode(keyWord.SowStationCode, warehouseId);
                // An unknown station yields null resources, so the grid branch is skipped.
                var sowResources = sowstation == null ? null : AppRuntime.Service.Resolve<SowStationController>().GetSowResources(result, sowstation.Id);

                if (sowResources != null)
                {
                    waveSowAuto.Code = sowResources.GridNum.ToString();
                    waveSowAuto.Type = 4;
                    return waveSowAuto;
                }
            }
           
            //判断是否存在于播种池物品
            var sowItem = AppRuntime.Service.Resolve<WavePlanExtController>().GetSowPoolDatasByItemCode(keyWord.Code);
            // The sow pool lookups below use no warehouseId, unlike the station lookups above.
            if (sowItem != null)
            {
                waveSowAuto.Code = sowItem.Item.Code;
                waveSowAuto.Type = 5;
                return waveSowAuto;
            }
            //判断是否是在播种池批号
            var sowLot = AppRuntime.Service.Resolve<WavePlanExtController>().GetSowPoolDatasByLotCode(keyWord.Code);
            if (sowLot != null)
            {
                waveSowAuto.Code = sowLot.LotCode;
                waveSowAuto.Type = 6;
                return waveSowAuto;
            }
            //判断扫描内容是否为储位
            var sowStorage = AppRuntime.Service.Resolve<WavePlanExtController>().GetSowPoolDatasByLoction(keyWord.Code);
            if (sowStorage != null)
            {
                waveSowAuto.Code = sowStorage.StorageLocation.Code;
                waveSowAuto.Type = 7;
                return waveSowAuto;
            }
            //判断扫描内容是否为LPN
            var sowlpn = AppRuntime.Service.Resolve<WavePlanExtController>().GetSowPoolDatasByLpn(keyWord.Code);
            if (sowlpn != null)
            {
                waveSowAuto.Code = sowlpn.Lpn;
                waveSowAuto.Type = 8;
                return waveSowAuto;
            }
            // A code that matches none of the lookups is rejected.
            throw new ValidationException("扫描的内容有误!");
        }
        /// <summary>
        /// 验证播种工位
        /// </summary>
        /// <param name="sowStation">播种工位</param>
        /// <param name="waveCode">波次号</param>
        /// <exception cref="ValidationException"></exception>
        [ApiService("波次播种:验证播种工位")]
        public virtual void ValidateSowStation([ApiParameter("播种工位")]string sowStation, [ApiParameter("波次号")]string waveCode)
        {
            //判断扫描内容是否为播种工位
            var station = AppRuntime.Service.Resolve<SowStationController>().GetSowStationsBySowSationCode(sowStation);
            // Looks up the station by code alone, with no warehouse filter.
            if (station == null)
            {
                throw new ValidationException("播种工位不存在或不可用!");
            }
            // Compared with string.Empty, so a null WavePlanCode does not trigger this message.
            if (station.WavePlanCode == string.Empty)
            {
                throw new ValidationException("播种工位没有绑定波次号!");
            }
            // An empty waveCode skips the comparison; a null waveCode is still compared.
            if ((waveCode != string.Empty) && (station.WavePlanCode != waveCode))
            {
                throw new ValidationException("波次号不一致!");
            }
        }
        /// <summary>
        /// 扫描播种格号
        /// </summary>
        /// <param name="wavePlanCode">波次号</param>
        /// <param name="sowStation">播种工位</param>
        [ApiService("波次播种:扫描播种格号接口")]
        public virtual void ScanWavePlanCode([ApiParameter("仓库Id")] double warehouseId,[ApiParameter("波次号")]string wavePlanCode, [ApiParameter("播种工位")]string sowStationCode)
        {
            //获取播种工位信息
            var sowStation = AppRuntime.Service.Resolve<SowStationController>().GetSowStationByWavePlanCode(wavePlanCode, warehouseId);
            if(sowStation == null) throw new ValidationException("波次号:{0}未存在播种工位中".L10nFormat(wavePlanCode));
            // An empty or null sowStationCode skips the check, so the wave's binding alone is
            // enough.
            if (!sowStationCode.IsNullOrEmpty() && sowStationCode != sowStation.Code) throw new ValidationException("波次号:{0}与绑定的播种工位:{1}和前端扫描的播种工位:{2}不一致!".L10nFormat(wavePlanCode, sowStation.Code, sowStationCode));
        }







        #endregion
    }
}
