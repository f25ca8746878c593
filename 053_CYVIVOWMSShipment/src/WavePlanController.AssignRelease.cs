/*
 * Assigns stock to a wave plan, confirms the assignment, gives the plan a sow station and releases
 * it as pick tasks. AssignWavePlan fills wavePlan.WavePlanAssignList with one or more rows per
 * plan detail. ConfirmAssignWavePlanByWavePick and CreateConfirmTask then read that list, so
 * assignment has to run before either of them. Confirmation adds the assigned quantities up into
 * the details, marks the shipping orders as waving, sets the plan to Allot and posts ALLOT
 * inventory transactions built by AddAllotInvCollectData. Sow station assignment links the wave's
 * shipping orders to free grids. Release locks the plans, creates move-pick tasks, commits, and
 * only then runs the task allot rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Resources.Employees;
using CYVIVO.Rbac;
using CYVIVO.Services;
using CYVIVO.Threading;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Strategy;
using CYVIVO.Common;


namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 波次计划管理
    /// </summary>
    public partial class WavePlanController : DomainController
    {

        /// <summary>
        /// 分配WavePlan
        /// </summary>
        /// <param name="wavePlan">波次计划</param>
        private void AssignWavePlan(WavePlan wavePlan)
        {
            // Resolved once, then reused for every detail in the loop below.
            InvOnhandController onhandController = AppRuntime.Service.Resolve<InvOnhandController>();
            // 记录波次的实际分配量<InvOnhand主键ID，实际分配量>
            var assignOnhandDic = new Dictionary<double, decimal>();
            // Every automatic assignment row targets this pick-to location of the plan's
            // warehouse.
            var targetStorageLocation = AppRuntime.Service.Resolve<WarehouseController>().GetPickToStorageLocation(wavePlan.WarehouseId);
            if (targetStorageLocation == null)
            {
                // Thrown before any detail is processed, so no assignment rows are created or
                // saved.
                throw new ValidationException("PickTo库位不存在".L10N());
            }
            var wavePlanDetails = GetWavePlanDetails(wavePlan.Id, null, null);
            // The same assignOnhandDic goes to the strategy and onhand calls for every detail, so
            // whatever one detail records in it is still there when later details are assigned.
            wavePlanDetails.ForEach(q =>
            {
                // Each detail becomes exactly one AssignParam. It is wrapped in a list because
                // GetAssignOnhands takes a list.
                var assignParamList = new List<AssignParam>
                {
                    {
                        new AssignParam
                        {
                            ItemId = q.ItemId,
                            WarehouseId = wavePlan.WarehouseId,
                            AssignRuleId = q.AssignRuleId,
                            OrderType = wavePlan.OrderType,
                            TurnOverRuleId = q.TurnOverRuleId,
                            Qty = q.Qty,
                            InvItemExtProp = q.ItemExtProp,
                            StorerCode = wavePlan.ShipperCode,
                        }
                    }
                };
                // The result is passed on to AssignOnhand for this detail's automatic row.
                var onhandListDic = AppRuntime.Service.Resolve<AssignStrategyController>().GetAssignOnhands(assignParamList, assignOnhandDic);
                //在岗不在岗Onhand全部参与良品Lpn的包规分配
                var IsPackOnhand = false;
                // OnhandUseData is read from the same param object after the strategy call. If any
                // entry has IsPack set, AssignOnhand gets true for its pack flag.
                if (assignParamList.FirstOrDefault().OnhandUseData.Any(f => f.IsPack))
                    IsPackOnhand = true;
                // Manual rows of this detail are only stamped as run, with the current time and
                // user. Their quantities stay as they are and are subtracted below.
                wavePlan.WavePlanAssignList.Where(a => a.WavePlanDetailId == q.Id && a.IsManual)
                    .ForEach(p =>
                    {
                        p.IsRun = true;
                        p.RunDate = DateTime.Now;
                        p.RunerId = AppRuntime.IdentityId;
                    });
                // 已经手工指定的算器分配量
                var manualAlreadyAssignQty = wavePlan.WavePlanAssignList.Where(a => a.WavePlanDetailId == q.Id && a.IsManual).Sum(a => a.AssignQty);
                // 需要分配的数量  = 需求数量 - 已经手工指定的算器分配量
                var assignQty = q.Qty - manualAlreadyAssignQty;
                if (assignQty > 0)
                {
                    // Template row. AssignOnhand receives it together with the remaining quantity
                    // and returns the concrete assignment rows.
                    var temp = new WavePlanAssign();
                    temp.WavePlanId = wavePlan.Id;
                    temp.WavePlanDetailId = q.Id;
                    temp.ItemId = q.ItemId;
                    temp.ItemExtPropName = q.ItemExtPropName;
                    temp.ItemExtProp = q.ItemExtProp;
                    temp.IsManual = false;
                    temp.IsRun = true;
                    temp.RunDate = DateTime.Now;
                    temp.RunerId = AppRuntime.IdentityId;
                    temp.IsPicking = false;
                    temp.TargetStorageLocationId = targetStorageLocation.Id;
                    // Automatic rows target the wildcard LPN "*" at the pick-to location.
                    temp.TargetLpn = "*";

                    var waveDetailAssignList = new List<WavePlanAssign>();
                    // The list starts empty, so the returned list holds only the rows for this
                    // detail.
                    waveDetailAssignList = onhandController.AssignOnhand(waveDetailAssignList, temp, onhandListDic, assignQty, assignOnhandDic, null, IsPackOnhand);
                    waveDetailAssignList.ForEach(a =>
                    {
                        //波次中间表为Lot主键，分配默认含包装
                        var maxAssignOrderQty = wavePlan.WavePlanAssignList.Count(f => f.PersistenceStatus != PersistenceStatus.Deleted) > 0 ? wavePlan.WavePlanAssignList.Where(f => f.PersistenceStatus != PersistenceStatus.Deleted).Max(c => int.Parse(c.AssignId.Substring(1, c.AssignId.Length - 1))) : 0;
                        a.AssignId = "D" + (maxAssignOrderQty + 1).ToString().Trim();
                        // Picking fields start out equal to the assignment, so a pick can go ahead
                        // without separate picking data.
                        a.PickingQty = a.AssignQty;
                        a.PickingLotLpnOnhandId = a.LotLpnOnhandId;
                        a.PickingLpn = a.Lpn;
                        a.PickingLotId = a.LotId;
                        a.PickingStorageLocationId = a.SourceStorageLocationId;
                        // Weight and volume scale with the quantity. For example, 4 units at item
                        // weight 2.5 give NetWeight 10.
                        a.NetWeight = a.PickingQty * q.ItemWeight;
                        a.Volume = a.PickingQty * q.ItemVolumn;
                        wavePlan.WavePlanAssignList.Add(a);
                    });
                }
            });
            // Only the assignment rows are saved here. Detail quantities and plan state change
            // later, during confirmation.
            RepositoryFactory.Save(wavePlan.WavePlanAssignList);
        }
        /// <summary>
        /// 确认分配-扫描批拣
        /// </summary>
        /// <param name="wavePlan">波次计划</param>
        private void ConfirmAssignWavePlanByWavePick(WavePlan wavePlan)
        {
            // A detail's AssignQty becomes the total of all its rows, manual and automatic. For
            // example, rows of 30 and 70 give 100.
            wavePlan.WavePlanDetailList.ForEach(q =>
            {
                var allotQty = wavePlan.WavePlanAssignList.Where(a => a.WavePlanDetailId == q.Id).Sum(p => p.AssignQty);
                q.AssignQty = allotQty;
                UpdateWavePlanDetailState(q);
            });
            // Marks the wave's shipping orders as waving before the plan itself becomes Allot.
            UpdateWavePlanShippingOrderState(wavePlan);
            //波次状态改为已分配
            wavePlan.WaveState = WaveState.Allot;
            InvTransactionController invTransactionController = AppRuntime.Service.Resolve<InvTransactionController>();
            var invCollectDataList = new List<InvCollectData>();
            //执行分配
            var assigner = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            wavePlan.WavePlanDetailList.ForEach(q =>
            {
                wavePlan.WavePlanAssignList.Where(a => a.WavePlanDetailId == q.Id).ForEach(a =>
               {
                   // Type 0 produces an ALLOT transaction with a positive quantity for each
                   // assignment row.
                   invCollectDataList.Add(AddAllotInvCollectData(wavePlan, q, a, 0, assigner));
               });
            });
            // All rows of the plan are posted in a single call.
            invTransactionController.AllotInvTransaction(invCollectDataList);
            RepositoryFactory.Save(wavePlan);
        }
        /// <summary>
        /// 增加扫描批拣事务处理数据
        /// </summary>
        /// <param name="wavePlan">波次信息</param>
        /// <param name="wavePlanDetail">波次明细</param>
        /// <param name="wavePlanAssign">波次分配明细</param>
        /// <param name="type">类型:0扣除库存锁定 1增加库存锁定</param>
        /// <returns>事务处理库存信息</returns>
        InvCollectData AddAllotInvCollectData(WavePlan wavePlan, WavePlanDetail wavePlanDetail, WavePlanAssign wavePlanAssign, int type, string empCode)
        {
            // From and To share the same location, LPN and onhand state. The transaction changes
            // only the allotted quantity, not where the stock sits.
            var stockTrans = new StockTrans();
            stockTrans.FromLocationId = wavePlanAssign.SourceStorageLocationId;
            stockTrans.FromLpn = wavePlanAssign.Lpn;
            stockTrans.FromOnhandState = wavePlanAssign.LotLpnOnhand.State;
            stockTrans.ToLocationId = wavePlanAssign.SourceStorageLocationId;
            stockTrans.ToLpn = wavePlanAssign.Lpn;
            stockTrans.ToOnhandState = wavePlanAssign.LotLpnOnhand.State;
            // For example, AssignQty 12 gives 12 for type 0 and -12 for any other type. The
            // transaction type below follows the same switch.
            stockTrans.Qty = type == 0 ? wavePlanAssign.AssignQty : -wavePlanAssign.AssignQty;
            var baseTransactionData = new InvTransactionData()
            {
                StorerCode = wavePlan.ShipperCode,
                BillNo = wavePlan.Code,
                BillId = wavePlan.Id,
                BillDetailNo = wavePlanDetail.LineNo,
                BillDetailId = wavePlanDetail.Id,
                EmployeeNo = empCode,
                Remark = wavePlanAssign.Remark,
                OrderType = wavePlan.OrderType,
                TransactionType = type == 0 ? TransactionType.ALLOT : TransactionType.ALLOT_UNDO,
                TransactionId = wavePlan.TransactionId,
            };

            // The extended properties come from the wave detail rather than the assignment row,
            // and state validation is turned off.
            return new InvCollectData()
            {
                item = wavePlanAssign.Item,
                lot = wavePlanAssign.Lot,
                stockTrans = stockTrans,
                baseTransactionData = baseTransactionData,
                isValidateState = false,
                ItemExtProp = wavePlanDetail.ItemExtProp,
                ItemExtPropName = wavePlanDetail.ItemExtPropName,
            };
        }

        /// <summary>
        /// 更新波次下所有出库单的状态
        /// </summary>
        /// <param name="wavePlan">波次计划</param>
        public virtual void UpdateWavePlanShippingOrderState(WavePlan wavePlan)
        {
            // 波次下的出库单
            var wsodList = wavePlan.WaveShippingOrderDetailList;
            // Every shipping order line in the wave is set to Waving and saved before the order
            // headers are loaded.
            var shippingOrderDetailList = wsodList.Select(p => p.ShippingOrderDetail).AsEntityList();
            var shipOrderIdList = wsodList.Select(p => p.ShippingOrderId).ToList();
            shippingOrderDetailList.ForEach(p => p.OrderState = ShippingOrderState.Waving);
            RepositoryFactory.Save(shippingOrderDetailList);

            // Headers are loaded after that save, so their line lists show the new Waving states
            // together with lines that are outside this wave.
            var shippingOrderList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrders(shipOrderIdList);
            shippingOrderList.ForEach(p =>
            {
                // For example, an order with three lines, of which two are in this wave, becomes
                // PartWaving. An order whose lines are all in waves becomes Waving.
                if (p.ShippingOrderDetailList.Any(e => e.OrderState != ShippingOrderState.Waving))
                {
                    p.OrderState = ShippingOrderState.PartWaving;
                }
                else
                {
                    p.OrderState = ShippingOrderState.Waving;
                }
            });
            RepositoryFactory.Save(shippingOrderList);
        }
        /// <summary>
        /// 创建波次任务
        /// </summary>
        /// <param name="wavePlan"></param>
        /// <param name="employeeNo"></param>
        /// <param name="taskGroupId"></param>
        /// <param name="StoreCode"></param>
        /// <returns></returns>
        List<TaskCollectData> CreateConfirmTask(WavePlan wavePlan, string employeeNo, double? taskGroupId, string StoreCode)
        {
            // Builds one task per assignment row. Details without rows add nothing.
            List<TaskCollectData> taskList = new List<TaskCollectData>();
            wavePlan.WavePlanDetailList.ForEach(q =>
            {
                // One header is built per detail and shared by all of that detail's tasks. An
                // empty StoreCode becomes "*", while null is passed through unchanged.
                var data = new BaseTransactionData
                {
                    StorerCode = StoreCode == "" ? "*" : StoreCode,
                    BillNo = wavePlan.Code,
                    BillId = wavePlan.Id,
                    BillDetailId = q.Id,
                    BillDetailNo = q.LineNo,
                    EmployeeNo = employeeNo,
                    OrderType = wavePlan.OrderType,
                    SowType = wavePlan.SowType,
                    SowStationCode = wavePlan.SowStation?.Code,
                    TransactionId = wavePlan.TransactionId,
                    TransactionType = TransactionType.TASK
                    , TaskLevel = TaskLevel.归类作业
                };
                //任务拣货明细
                wavePlan.WavePlanAssignList.Where(a => a.WavePlanDetailId == q.Id).ForEach(a =>
                {
                    // Each assignment row becomes its own move-pick task.
                    var tc = new TaskCollectData();
                    tc.operationType = OperationType.MOVE_PICK_TASK;
                    tc.Item = a.Item;
                    tc.Lot = a.Lot;
                    var stockTrans = new StockTrans
                    {
                        FromLpn = a.Lpn,
                        FromLocationId = a.SourceStorageLocationId,
                        ToLpn = a.TargetStorageLocationId != null ? a.TargetLpn : a.PickingLpn,
                        ToLocationId = a.TargetStorageLocationId != null ? a.TargetStorageLocationId.Value : a.PickingStorageLocationId.Value,
                        Qty = a.AssignQty
                    };
                    // The stock movement is keyed by the assignment row's Id.
                    tc.StockTransList.Add(a.Id, stockTrans);
                    tc.BaseTransactionData = data;
                    tc.TaskGroupId = taskGroupId;
                    // The extended property comes from the allotted onhand, while the name comes
                    // from the row.
                    tc.ItemExtProp = a.LotLpnOnhand.ItemExtProp;
                    tc.ItemExtPropName = a.ItemExtPropName;
                    // The AssignId, such as "D3", becomes the task's second line number.
                    tc.SecondLineNo = a.AssignId;
                    taskList.Add(tc);
                });
            });
            return taskList;
        }

        #region 获取播种工位
        /// <summary>
        /// 分配播种工位
        /// </summary>
        /// <param name="wavePlan"></param>
        private void AssignSowStation(WavePlan wavePlan)
        {
            // Plans that are not auto-allot are skipped without any message.
            if (wavePlan.IsAutoAllot)
            {
                var sowStationList = AppRuntime.Service.Resolve<SowStationController>().GetSowStations(wavePlan.WarehouseId).ToList();
                if (wavePlan.SowType == SowType.播种墙)
                {
                    sowStationList = sowStationList.Where(p => p.SowStationType == SowStationType.MOVE).ToList();
                }
                // Here an empty station list simply returns. AssignSowStationData loads the same
                // list again and would throw in this case.
                if (sowStationList.Count == 0)
                {
                    return;
                }
                else
                {
                    AssignSowStationData(wavePlan);
                }
            }
        }

        /// <summary>
        /// 手工分配播种工位
        /// </summary>
        /// <param name="wavePlanId"></param>
        public virtual void WavePlanAssignSowStation(double wavePlanId)
        {
            try
            {
                // Everything below, including the check on SowStationId, runs inside one WMS
                // transaction.
                using (var transaction = DbAccesserFactory.TransactionScope("WMS"))
                {
                    // 锁定WavePlan
                    DB.Update<WavePlan>().Where(p => p.Id == wavePlanId).Execute();
                    WavePlan wavePlan = RF.GetById<WavePlan>(wavePlanId);
                    if (wavePlan.SowStationId.HasValue)
                    {
                        throw new ValidationException("波次计划:{0}已分配播种工位,无需再次分配播种工位!".L10nFormat(wavePlan.Code));
                    }
                    // Only plans in Allot, PartPicking or Picked state can get a sow station by
                    // hand.
                    if (wavePlan.WaveState != WaveState.Allot && wavePlan.WaveState != WaveState.PartPicking && wavePlan.WaveState != WaveState.Picked)
                    {
                        throw new ValidationException("波次计划:{0}状态不是分配、部分批拣、已批拣,无需再次分配播种工位!".L10nFormat(wavePlan.Code));
                    }
                    AssignSowStationData(wavePlan);
                    transaction.Complete();
                }
            }
            catch (ValidationException e)
            {
                // Rethrown as a new ValidationException that carries only the message.
                throw new ValidationException(e.Message);
            }
        }

        /// <summary>
        /// 分配播种工位数据
        /// </summary>
        /// <param name="wavePlan"></param>
        private void AssignSowStationData(WavePlan wavePlan)
        {
            var sowStationList = AppRuntime.Service.Resolve<SowStationController>().GetSowStations(wavePlan.WarehouseId).ToList();
            if (wavePlan.SowType == SowType.播种墙)
            {
                sowStationList = sowStationList.Where(p => p.SowStationType == SowStationType.MOVE).ToList();
            }
            if (sowStationList.Count == 0)
            {
                throw new ValidationException("找不到可用的播种工位!".L10N());
            }
            // Maps each station to its free count: SumQty minus the number of Active resources.
            // For example, SumQty 20 with 5 Active gives 15.
            var dic = new Dictionary<SowStation, decimal>();
            sowStationList.ForEach(p =>
            {
                //列表UnManage数量
                var emptyCount = p.SowResourcesList.Count(e => e.State == State.Active);
                //剩余有订单可用格子的数量
                var freeCount = p.SumQty - emptyCount;
                dic.Add(p, freeCount);
            });
            var eager = new EagerLoadOptions();
            eager.LoadWith(WaveShippingOrder.ShippingOrderProperty);
            var waveShippingOrderList = GetWaveShippingOrders(wavePlan.Id, eager);
            // One grid is needed for each shipping order in the wave.
            var shipOrderQty = waveShippingOrderList.Count();
            // Best fit: the smallest free count that still holds every order. For example, free
            // counts 8, 15 and 30 with 10 orders pick 15. If nothing fits, Key is null.
            var assignSowStation = dic.OrderBy(p => p.Value).FirstOrDefault(p => p.Value >= shipOrderQty);
            if (assignSowStation.Key != null)
            {
                // Opened inside whatever transaction the caller already holds, such as the manual
                // assignment path.
                using (var transaction = DbAccesserFactory.TransactionScope("WMS"))
                {
                    var ss = assignSowStation.Key;

                    wavePlan.SowStationId = ss.Id;
                    // Only orders without a grid are placed, in ShippingOrderId order.
                    List<WaveShippingOrder> shipOrdersHasOrder = waveShippingOrderList.Where(f => f.GridNum == null).OrderBy(p => p.ShippingOrderId).ToList();
                    int index = 0;
                    // Unmanage grids are paired with orders by position, in GridNum order. Extra
                    // grids stay unassigned, and orders beyond the number of grids keep a null
                    // GridNum.
                    ss.SowResourcesList.Where(e => e.State == State.Unmanage).OrderBy(p => p.GridNum).ForEach(p =>
                    {
                        if (index < shipOrdersHasOrder.Count())
                        {
                            if (shipOrdersHasOrder[index] != null)
                            {
                                shipOrdersHasOrder[index].GridNum = p.GridNum;
                                p.ShippingOrderId = shipOrdersHasOrder[index].ShippingOrderId;
                                RepositoryFactory.Save(shipOrdersHasOrder[index]);
                            }
                        }
                        index = index + 1;
                    });
                    // The station records the wave code. The station and the plan are saved
                    // together in this scope.
                    ss.WavePlanCode = wavePlan.Code;
                    RepositoryFactory.Save(ss);
                    RepositoryFactory.Save(wavePlan);
                    transaction.Complete();
                }
            }
            else
            {
                throw new ValidationException("找不到合适的播种工位！".L10N());
            }
        }
        #endregion 获取播种工位

        #region 波次计划释放

        /// <summary>
        /// 波次计划释放
        /// 1.修改波次计划已释放
        /// 2.创建拣货任务
        /// </summary>
        /// <param name="wavePlanIdList"></param>
        public virtual void ReleaseWavePlan(List<double> wavePlanIdList)
        {
            // Collected here and run only after the transaction scope is closed.
            var allotActions = new List<Action>();
            using (var transaction = DbAccesserFactory.TransactionScope("WMS"))
            {
                // This update changes nothing. It locks every requested plan row before the plans
                // are loaded and checked.
                DB.Update<WavePlan>().Where(p => wavePlanIdList.Contains(p.Id)).Execute();
                var wavePlanList = GetWavePlans(wavePlanIdList);
                // An empty or unknown id list rejects the whole call.
                if (wavePlanList == null || wavePlanList.Count == 0) throw new ValidationException("未存在波次计划".L10N());
                // Every plan of type 利乐 with 播种墙 needs a sow station. All of them are checked
                // before any plan is marked as released.
                wavePlanList.Where(p => p.OrderType == OrderType.利乐 && p.SowType == SowType.播种墙)
                .ForEach(p =>
                {
                    if (!p.SowStationId.HasValue)
                    {
                        throw new CYVIVO.Domain.Validation.ValidationException("波次计划【{0}】播种工位栏不能为空".L10nFormat(p.Code));
                    }
                });
                //执行人
                var assigner = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
                wavePlanList.ForEach(p =>
                {
                    // If any plan in the list is already released, the exception stops the whole
                    // call. The transaction is never completed, and none of the queued allot
                    // actions run.
                    if (p.IsRelease)
                    {
                        throw new ValidationException("波次计划【{0}】已释放".L10nFormat(p.Code));
                    }
                    p.IsRelease = true;
                    var taskList = CreateConfirmTask(p, assigner, null, p.ShipperCode);
                    // Tasks are created inside the transaction. Their allot rules are deferred.
                    var tasks = AppRuntime.Service.Resolve<WavePlanTaskController>().CreateTask(taskList);
                    // Allot rules run asynchronously after this transaction commits.
                    // Their failures do not roll back the release.
                    allotActions.Add(() =>
                    {
                        AppRuntime.Service.Resolve<CYVIVO.Inventory.Task.TaskController>().ExecuteTaskAllotRule(tasks);
                    });

                });
                // All plans are saved once, after every plan has passed its checks.
                RepositoryFactory.Save(wavePlanList);
                transaction.Complete();
            }
            // This line is reached only when the loop finished without throwing and the
            // transaction was completed.
            allotActions.ForEach(a => AsyncHelper.InvokeSafe(a));
        }
        #endregion 波次计划释放
    }
}
