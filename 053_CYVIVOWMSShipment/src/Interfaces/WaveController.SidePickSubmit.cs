/*
 * Supports the wave picking flow where goods are picked and sorted in one step. It lists side-pick
 * task groups, proposes how a confirmed pick quantity is spread over a wave's shipping order
 * lines, and commits a submitted pick. On submit it loads the task, wave plan, assignment, picked
 * on-hand and target locations, validates them, then inside one WMS scope finishes the task,
 * records the pick on the assignment and wave detail, builds sow pools, sow details and sow SNs,
 * posts inventory transactions and an auto-finished sow task, and saves everything.
 * HandleSowSnData reads sow details back by shipping detail, so it is called only after they are
 * saved. When the pick is short, a follow-up allot action runs only after the scope is left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using CYVIVO.Api;
using CYVIVO.Core;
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
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using AppContext = CYVIVO.AppRuntime;
using BillType = CYVIVO.Core.Enums.OrderType;
using Operator = CYVIVO.Inventory.Task.TaskOperator;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class WaveController
    {
        /// <summary>
        /// 创建波次计划Sn明细列表信息
        /// </summary>
        /// <param name="sns"></param>
        /// <param name="assign"></param>
        /// <returns></returns>
        private EntityList<WavePlanSn> CreateWaveSn(EntityList<PackingLabelSn> sns, WavePlanAssign assign)
        {
            // One WavePlanSn is built for each label SN, carrying that SN's item and quantity plus
            // the assignment's ids; an empty input gives an empty list.
            var wavePlanSnList = new EntityList<WavePlanSn>();
            sns.ForEach(q =>
            {
                // PackageNo starts empty, and the source type marks the row as coming from a wave
                // assignment.
                WavePlanSn wavePlanSn = new WavePlanSn
                {
                    PackageNo = string.Empty,
                    AssignId = assign.AssignId,
                    SN = q.Sn,
                    WavePlanId = assign.WavePlanId,
                    SourceType = CYVIVO.Inventory.Task.SourceType.WaveAssign,
                    ItemId = q.ItemId,
                    WavePlanAssignId = assign.Id,
                    Qty = q.Qty
                };
                wavePlanSnList.Add(wavePlanSn);
            });
            return wavePlanSnList;
        }

        /// <remarks>获取波次拣货(边拣边分)信息</remarks>
        /// <param name="warehouseId" >仓库Id</param>
        /// <param name="keyword">关键字(波次计划编码、任务号、物料编码、源库位)</param>
        /// <param name="selectDate">筛选日期</param>
        /// <param name="pageNumber">页号</param>
        /// <param name="pageSize">页码</param>
        /// <returns>返回任务组列表：List<WaveSidePickTaskGroupData></returns>
        [ApiService("波次拣货-边拣边分:根据波次计划编码、任务组号获取任务组信息")]
        [return: ApiReturn("返回任务组列表：List<WaveSidePickTaskGroupData>")]
        public virtual List<WaveSidePickTaskGroupData> GetWaveSidePickTaskGroupDatas(
            [ApiParameter("仓库Id")] double warehouseId,
            [ApiParameter("关键字(波次计划编码、任务号、物料编码、源库位)")] string keyword,
            [ApiParameter("筛选日期")] string selectDate,
            [ApiParameter("页号")] int pageNumber,
            [ApiParameter("页码")] int pageSize)
        {
            var taskCtl = AppContext.Service.Resolve<TaskGroupController>();
            List<WaveSidePickTaskGroupData> results = new List<WaveSidePickTaskGroupData>();
            keyword = keyword.ConvertKeyword();
            var TaskGroups = taskCtl.GetTaskGroupDatas(warehouseId, p =>
            {
                // Only side-pick task groups are listed, and the keyword is matched against the
                // group number and bill number only.
                p.Where(e => e.OrderType == BillType.WaveSidePick);
                if (!keyword.IsNullOrEmpty())
                {
                    p.Where(e=> e.No.Contains(keyword) || e.BillNo.Contains(keyword));
                }

                if (!selectDate.IsNullOrEmpty())
                {
                    DateTime dt;
                    // An unparsable date raises a ValidationException instead of being ignored.
                    if (!DateTime.TryParse(selectDate, out dt))
                        throw new ValidationException("日期[{0}]格式不正确".L10nFormat(selectDate));
                    // Half-open range from midnight of the parsed day up to the next midnight, so
                    // a value with a time part still selects its whole day.
                    p.Where(e => e.ReleaseDate >= dt.Date && e.ReleaseDate < dt.Date.AddDays(1));
                }
            }, new PagingInfo(pageNumber, pageSize));
            // Paging is applied to the groups before the task state check below, so a page can
            // return fewer than pageSize rows.
            TaskGroups.ForEach(p =>
            {
                var tasks = taskCtl.GetTaskDatas(warehouseId, p.Id);
                // A group is shown only if at least one of its tasks is Executed, Released or
                // Closed.
                if (tasks.Any(q => q.State == TaskState.Executed || q.State == TaskState.Released||q.State==TaskState.Closed))
                {
                    WaveSidePickTaskGroupData taskGroupData = new WaveSidePickTaskGroupData();
                    taskGroupData.TaskGroupId = p.Id;
                    taskGroupData.No = p.No;
                    taskGroupData.BillNo = p.BillNo;
                    taskGroupData.OrderType = p.OrderType.ToLabel();
                    taskGroupData.TaskQty = tasks.Count;
                    var unTaskDonetasks = taskCtl.GetTaskDatas(warehouseId, p.Id, e => { e.Where(q => q.State == TaskState.Cancelled || q.State == TaskState.Finished); });
                    // UnTaskQty counts tasks that are neither Cancelled nor Finished; for example,
                    // 5 tasks with 2 finished and 1 cancelled give 3.
                    taskGroupData.UnTaskQty = tasks.Count - unTaskDonetasks.Count;
                    // The group's BillNo is used as the wave plan code, and that plan supplies the
                    // shipping order count and the wave state.
                    var wavePlan = AppContext.Service.Resolve<WavePlanController>().GetWavePlanByCode(p.BillNo);
                    taskGroupData.ShippingOrderQty = wavePlan.WaveShippingOrderList.Count;
                    taskGroupData.WaveState = wavePlan.WaveState.ToLabel();
                    // Operator is the employee code of the first operator on the first task that
                    // has any operator; it stays unset when no task has one.
                    var releTasks = tasks.Where(c =>c.OperatorList.Count > 0).ToList();
                    if (releTasks.Count > 0)
                    {
                        taskGroupData.Operator = releTasks[0].OperatorList[0].Employee.Code;
                    }
                    // ReleaseDate.Value requires every listed group to have a release date.
                    taskGroupData.ReleasDate = p.ReleaseDate.Value.ToString(DateTimeFormat.MMddHHmm);
                    results.Add(taskGroupData);
                }
            });
            return results;
        }

        /// <summary>
        /// 获取波次计划出货单表格数据
        /// </summary>
        /// <param name="waveCode">波次编码</param>
        /// <param name="itemId">物料Id</param>
        /// <param name="itemExtProp">物料扩展</param>
        /// <param name="pickQty">拣货数量</param>
        /// <returns></returns>
        [ApiService("波次拣货-边拣边分:获取波次播种数据")]
        public virtual List<WaveSowData> GetWaveSideShippingOrderDatas(
            [ApiParameter("波次编码")] string waveCode,
            [ApiParameter("物料Id")] double itemId,
            [ApiParameter("物料扩展属性")] string itemExtProp,
            [ApiParameter("确认拣货数")] decimal pickQty)
        {
            var results = new List<WaveSowData>();
            var wavePlan = AppContext.Service.Resolve<WavePlanController>().GetWavePlanByWaveCode(waveCode);
            // Shipping order lines for this item and extended property, in the order the wave plan
            // controller returns them; the pick quantity is filled into them in that order.
            EntityList<WaveShippingOrderDetail> shippingOrderDetails = AppContext.Service.Resolve<WavePlanController>().GetWaveSideSow(wavePlan.Id, itemId, itemExtProp);
            for (int i = 0; i < shippingOrderDetails.Count; i++)
            {
                WaveSowData wave = new WaveSowData();
                wave.LineNo = shippingOrderDetails[i].LineNo;
                wave.SoDetailId = shippingOrderDetails[i].Id;
                wave.ShippingOrderId = shippingOrderDetails[i].ShippingOrderId;
                wave.ShippingOrderNo = shippingOrderDetails[i].ShippingOrderNo;
                // GridNum.Value requires every line to have a grid number.
                wave.GridNum = shippingOrderDetails[i].GridNum.Value;
                wave.ItemCode = shippingOrderDetails[i].ItemCode;
                wave.ItemName = shippingOrderDetails[i].ItemName;
                wave.ItemSpecificationModel = shippingOrderDetails[i].SpecificationModel;
                wave.ItemUnitName = shippingOrderDetails[i].Unit;
                wave.Qty = shippingOrderDetails[i].ExpectQty;
                //不满足条件需要拆分至多行
                if (i + 1 == shippingOrderDetails.Count)
                {
                    // The last line takes everything that remains, even above its expected
                    // quantity: expected quantities 4 and 3 with pickQty 10 give 4, then 6.
                    wave.SowQty = pickQty;
                    results.Add(wave);
                    break;
                }
                else if (pickQty <= shippingOrderDetails[i].ExpectQty)
                {
                    // The remaining quantity fits on this line, so the line takes all of it and
                    // the loop stops.
                    wave.SowQty = pickQty;
                    results.Add(wave);
                    break;
                }
                else
                {
                    // This line is filled to its expected quantity and the remainder moves on;
                    // only rows filled this way get the PICKTO location and the * LPN. For
                    // example, pickQty 10 over expected quantities 4, 3 and 5 gives 4, 3 and 3.
                    wave.SowQty = shippingOrderDetails[i].ExpectQty;
                    pickQty -= shippingOrderDetails[i].ExpectQty;
                    wave.ToLocCode = "PICKTO";
                    wave.ToLpn = "*";
                    results.Add(wave);
                }
            }
            // Rows are sorted by grid and then line number, so the display order can differ from
            // the fill order; an empty line list gives an empty result.
            return results.OrderBy(p => p.GridNum).ThenBy(p => p.LineNo).ToList();
        }


        /// <summary>
        /// 提交任务处理
        /// </summary>
        /// <param name="submitData"></param>
        /// <returns></returns>
        [ApiService("波次拣货-边拣边分:提交任务")]
        public virtual WaveState SubmitWaveSideShippingOrderDatas([ApiParameter("提交信息")]SubmitWavSideData submitData)
        {
            // Public entry point; all of the work is done in SubmitWaveSideTask.
            return SubmitWaveSideTask(submitData);
        }

        /// <summary>
        /// 边拣边分提交数据
        /// </summary>
        /// <param name="submitData"></param>
        /// <returns></returns>
        private WaveState SubmitWaveSideTask(SubmitWavSideData submitData)
        {
            //仓库控制器
            var warehouseCtl = AppContext.Service.Resolve<WarehouseController>();
            // Set only when the pick is short; it is invoked after the using block ends, so the
            // split assignment's allot rule does not run inside this scope.
            Action runAllotRule = null;
            WaveState waveState;
            // scope.Complete is reached only after every save below, so a throw from validation or
            // any earlier step skips it.
            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                //更新任务组成功
                DB.Update<TaskManagement>().Where(p => p.Id == submitData.TaskId).Execute();

                TaskManagement task = RF.GetById<TaskManagement>(submitData.TaskId);
                if (task == null)
                {
                    throw new ValidationException("任务数据不存在!".L10N());
                }
                //波次计划
                WavePlan wavePlan = RF.GetById<WavePlan>(task.BillId, new EagerLoadOptions().LoadWithViewProperty());
                //波次计划指派明细
                WavePlanAssign assign = RF.GetById<WavePlanAssign>(task.TaskSourceId, new EagerLoadOptions().LoadWithViewProperty());

                // The on-hand the operator actually picked from, which may differ from the on-hand
                // the assignment was allotted.
                LotLpnOnhand pickLlOnhand = RF.GetById<LotLpnOnhand>(submitData.PickingLotLpnOnhandId);
                // Target locations are looked up once for all distinct ToLocCodes and reused later
                // when the sow details are built.
                List<string> locCodes = submitData.DetailList.Select(p => p.ToLocCode).Distinct().ToList();
                var toLocs = warehouseCtl.GetStorageLocationByCodes(locCodes, submitData.WarehouseId, new EagerLoadOptions().LoadWithViewProperty());

                //波次计划明细
                WavePlanDetail wavePlanDetail = RF.GetById<WavePlanDetail>(task.BillDtlId);

                //校验边拣边播
                ValidateWaveSideTask(submitData, task, wavePlan, wavePlanDetail, assign, pickLlOnhand, toLocs);

                //校验提交的sn,并创建出货单sn
                var wavePlanSns= ValidateSubmitSnSide(submitData, assign);
                //解绑已装箱数据
                List<string> packNos = submitData.DetailList.SelectMany(t => t.SNList.Where(s => !s.PackageNo.IsNullOrEmpty()).Select(s => s.No).Distinct().ToList()).Distinct().ToList();
                // The numbers of submitted SNs that carry a package number are unbound before the
                // pick is recorded.
                if (packNos.Any())
                {
                   AppContext.Service.Resolve<PackingLabelExService>().UnBindingPackingLabels(packNos, null, true, true);
                }

                //更新任务
                task.State = TaskState.Finished;
                // The task is closed as Finished, the current user is added as an operator, and
                // the end time is stamped.
                task.OperatorList.Add(new Operator() { EmployeeId = AppContext.IdentityId, TaskManagementId = task.Id });
                task.EndDate = DateTime.Now;
                var drs = AppContext.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppContext.IdentityId);
                //创建拆分的新的assign
                if (submitData.ConfirmPickingQty < assign.AssignQty)
                {
                    // A confirmed quantity below the assigned quantity splits off the remainder,
                    // and the returned action is kept until after the commit.
                    runAllotRule = CreateAssignDtlAndTask(wavePlan, assign, submitData.ConfirmPickingQty, drs);
                }
                //更新assign
                assign.PickingStorageLocationId = pickLlOnhand.StorageLocationId;
                // Picking and target location, LPN and lot all come from the picked on-hand and
                // replace the allotted ones on this assignment.
                assign.PickingLpn = pickLlOnhand.Lpn;
                assign.PickingLotId = pickLlOnhand.LotId;
                assign.TargetStorageLocationId = pickLlOnhand.StorageLocationId;
                assign.PickingLotLpnOnhandId = pickLlOnhand.Id;
                assign.TargetLpn = pickLlOnhand.Lpn;
                assign.IsPicking = true;
                assign.PickerId = AppContext.IdentityId;
                assign.PickingDate = DateTime.Now;
                assign.PickingQty = submitData.ConfirmPickingQty;

                List<InvCollectData> invCollectData = new List<InvCollectData>();
                int? pickInvCollectType = null;
                bool isSameHand = true;
                // Choosing the inventory record type: picking from a different on-hand than
                // allotted gives ChangeAlloted and clears isSameHand. Picking from the same
                // on-hand with PickingQty below AssignQty gives TaskPicking. Otherwise no record
                // is added and an empty list is passed on.
                if (assign.LotLpnOnhandId != assign.PickingLotLpnOnhandId)
                {
                    pickInvCollectType =(int) InvCollectOperationType.ChangeAlloted;
                    isSameHand = false;
                }
                // In effect this applies only when the on-hand matches; for example, AssignQty 10
                // with 6 picked from the allotted on-hand gives TaskPicking.
                if (assign.LotLpnOnhandId == assign.PickingLotLpnOnhandId && assign.PickingQty.HasValue && assign.PickingQty.Value < assign.AssignQty)
                {
                    pickInvCollectType = (int)InvCollectOperationType.TaskPicking;
                }
                if (pickInvCollectType.HasValue)
                {
                    invCollectData.Add(AppContext.Service.Resolve<WavePlanController>().AddWaveAllotInvCollectData(wavePlan, wavePlanDetail, assign, drs, pickInvCollectType.Value));
                }
                AppContext.Service.Resolve<InvTransactionController>().AllotInvTransaction(invCollectData);
                // Picking and sowing happen in the same step here, so both detail totals grow by
                // the same confirmed quantity.
                wavePlanDetail.PickingQty += submitData.ConfirmPickingQty;
                wavePlanDetail.SowQty += submitData.ConfirmPickingQty;

                //更新波次状态
                AppContext.Service.Resolve<WavePlanController>().UpdateWavePlanDetailState(wavePlanDetail, assign);

                // The wave plan state is recomputed after the detail state and is passed the
                // detail that was just updated.
                AppContext.Service.Resolve<WavePlanController>().UpdateWavePlanState(wavePlan, wavePlanDetail);

                //添加播种池，播种池明细
                var sowPools = CreateAndUpdateForSideSowPoolData(submitData, assign);
                //添加播种明细
                var sowShippingDetailList = new EntityList<SowDetail>();
                // HandleSowDetailData fills this list with a record for each sow detail whose LPN
                // or location changes; it is posted further down only when it is not empty.
                var invCollectDatas = new List<InvCollectData>();
                sowShippingDetailList.AddRange(HandleSowDetailData(submitData, wavePlan, assign, sowPools, toLocs, invCollectDatas, isSameHand));
                //udpate出货单波次明细
                var waveShippingOrderDetails = AppContext.Service.Resolve<WavePlanController>().GetWaveShippingOrderDetailsByIds(submitData.DetailList.Select(p => p.DtlId).Distinct().ToList());
                //自动创建播种任务
                var employeeIds = new List<double>() { AppContext.IdentityId };
                // FirstOrDefault().Id needs at least one sow pool; the auto-finished sow task is
                // tied to the first pool and to the current user.
                var taskDatas = CreateTaskData(waveShippingOrderDetails, sowShippingDetailList, sowPools.FirstOrDefault().Id, drs, employeeIds);
                AppContext.Service.Resolve<TaskController>().CreateAutoFinishTask(taskDatas);
                EntityList<WaveShippingOrderDetail> details = new EntityList<WaveShippingOrderDetail>();
                submitData.DetailList.ForEach(p =>
                {
                    var wvDetail = RF.GetById<WaveShippingOrderDetail>(p.DtlId);
                    // UnSowQty is recomputed from the shipping line's expected quantity: expected
                    // 10, with 4 sown before and 3 now, gives SowQty 7 and UnSowQty 3.
                    wvDetail.SowQty += p.Qty;
                    wvDetail.UnSowQty = wvDetail.ShippingOrderDetail.ExpectQty - wvDetail.SowQty;
                    details.Add(wvDetail);
                });
                //拣货生成出货单库存事物
                if(invCollectDatas.Any())
                {
                    AppContext.Service.Resolve<InvTransactionController>().InvTransaction(invCollectDatas);
                }
                // Sow details are saved before HandleSowSnData runs, because it looks each one up
                // by shipping detail id to link the SN rows.
                RepositoryFactory.Save(sowShippingDetailList);
                HandleSowSnData(submitData, wavePlan, sowPools, wavePlanDetail, assign);
                // The SNs returned by validation are flagged as sown before they are saved.
                wavePlanSns.ForEach(p => p.IsSow = true);
                RepositoryFactory.Save(task);
                RepositoryFactory.Save(assign);
                RepositoryFactory.Save(wavePlanSns);
                RepositoryFactory.Save(wavePlanDetail);
                RepositoryFactory.Save(details);
                RepositoryFactory.Save(wavePlan);
                // The wave plan is read again after Complete so that the returned state is the
                // stored one, including the update from UpdateWavePlanState.
                scope.Complete();
                wavePlan= RF.GetById<WavePlan>(task.BillId);
                waveState = wavePlan.WaveState;
            }
            // Runs only for a short pick and only after the scope has been completed and disposed,
            // so anything it throws comes after the submit's writes.
            runAllotRule?.Invoke();
            return waveState;
        }

        /// <summary>
        /// 边拣边分生成播种明细
        /// </summary>
        /// <param name="submitData">提交信息</param>
        /// <param name="wavePlan">波次计划</param>
        /// <param name="waveAssign">波次指派明细</param>
        /// <param name="sowPools">播种池</param>
        /// <param name="toLocs">目标库位</param>
        /// <param name="invCollectDataList">库存事务数据</param>
        /// <param name="isSameHand">是否同一库存</param>
        /// <returns></returns>
        private EntityList<SowDetail> HandleSowDetailData(SubmitWavSideData submitData, WavePlan wavePlan, WavePlanAssign waveAssign, EntityList<SowPool> sowPools, EntityList<StorageLocation> toLocs, List<InvCollectData> invCollectDataList, bool isSameHand)
        {
            var sowDtlList = new EntityList<SowDetail>();
            var wavePlanExt = AppContext.Service.Resolve<WavePlanExtController>();
            var empCode = AppContext.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppContext.IdentityId);
            var itemStockData = AppContext.Service.Resolve<ItemExtController>().GetItemStockData(waveAssign.ItemId, null);
            // isLocation, derived from the item's stock data, decides whether SN labels are moved
            // along with the stock.
            var isLocation = AppContext.Service.Resolve<ItemExtController>().CheckIsLocation(itemStockData);
            sowPools.ForEach(sowPool =>
            {
                var lot = AppContext.Service.Resolve<LotController>().GetLot(sowPool.LotCode);
                var sowDetails = wavePlanExt.GetSowDetailDatasBySowPool(sowPool.Id, null);
                var nextLineNo = sowDetails.Count == 0 ? 1 : sowDetails.Max(c => int.Parse(c.LineNo)) + 1;
                // Every submitted detail is added once for each pool, so with two pools each
                // detail yields two sow details.
                submitData.DetailList.ForEach(q =>
                {
                    var toLoc = toLocs.FirstOrDefault(t => t.Code == q.ToLocCode);
                    SowDetail sowDetail = new SowDetail();
                    // The line number continues from the highest existing number for the pool. It
                    // is read once per pool and then counted up for each detail added in this
                    // loop. LineNo must hold integers, or int.Parse throws.
                    sowDetail.LineNo = (nextLineNo++).ToString();
                    sowDetail.WavePlanCode = wavePlan.Code;
                    sowDetail.AssignId = waveAssign.AssignId;
                    sowDetail.SowQty = q.Qty;
                    sowDetail.FromLpn = sowPool.Lpn;
                    sowDetail.SowPoolId = sowPool.Id;
                    sowDetail.FromLocationId = sowPool.StorageLocationId;
                    sowDetail.ToLocationId = sowPool.StorageLocationId;
                    sowDetail.ItemId = sowPool.ItemId;
                    sowDetail.WavePlanDetailId = waveAssign.WavePlanDetailId;
                    sowDetail.WaveShippingOrderDetailId = q.DtlId;
                    sowDetail.State = SowDetailState.Normal;
                    sowDetail.ToLpn = q.ToLpn;
                    // A ToLocCode that is missing from toLocs leaves ToLocationId null, which
                    // overrides the pool location set a few lines above.
                    sowDetail.ToLocationId = toLoc?.Id;
                    // A pool lot code that matches no lot leaves LotId as 0.
                    sowDetail.LotId = lot?.Id ?? 0;
                    sowDetail.ItemExtPropName = q.ItemExtPropName;
                    sowDtlList.Add(sowDetail);
                    var sns = q.SNList.Select(t => t.Sn).Distinct().ToList();
                    //库位或LPN发生变化时生成库存事务
                    if (sowDetail.FromLpn != sowDetail.ToLpn || sowDetail.FromLocationId != sowDetail.ToLocationId)
                    {
                        // Only details whose LPN or location changes get an inventory record; a
                        // detail with the same LPN and location posts nothing.
                        invCollectDataList.Add(AddWaveSowInvCollectData(wavePlan, sowPool, sowDetail, empCode, isSameHand));
                        // SN labels are moved to the new location and LPN only for
                        // location-managed items that have SNs; sns holds each SN once.
                        if (isLocation && q.SNList.Any())
                        {
                            AppContext.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSns(sns, null, sowDetail.ToLocationId, sowDetail.ToLpn, false, null, false);
                        }
                    }
                });
            });
            return sowDtlList;
        }

        /// <summary>
        /// 边拣边分生成播种SN
        /// </summary>
        /// <param name="submitData">提交信息</param>
        /// <param name="wavePlan">波次计划</param>
        /// <param name="sowPools">播种池</param>
        /// <param name="wavePlanDetail">波次计划明细</param>
        /// <param name="waveAssign">波次指派明细</param>
        private void HandleSowSnData(SubmitWavSideData submitData, WavePlan wavePlan, EntityList<SowPool> sowPools, WavePlanDetail wavePlanDetail, WavePlanAssign waveAssign)
        {
            var sowSnList = new EntityList<SowSn>();
            sowPools.ForEach(sowPool =>
            {
                // Every SN of every submitted detail becomes one SowSn per pool, carrying the
                // shipping order number, the shipping line number and the grid number.
                submitData.DetailList.ForEach(p =>
                {
                    // The sow detail is read back by shipping detail id, so the sow details must
                    // already have been saved by the caller.
                    var sowDetail = AppContext.Service.Resolve<WavePlanExtController>().GetSowDetailByShippingDetail(p.DtlId);
                    var detail = RF.GetById<WaveShippingOrderDetail>(p.DtlId);
                    // Details with a null or empty SN list add nothing.
                    if (p.SNList != null && p.SNList.Count > 0)
                    {
                        p.SNList.ForEach(q =>
                        {
                            SowSn sowSn = new SowSn
                            {
                                WavePlanCode = wavePlan.Code,
                                WaveDetailLineNo = wavePlanDetail.LineNo,
                                PackageNo = string.Empty,
                                SN = q.Sn,
                                LotCode = q.Lot,
                                Qty = q.Qty,
                                ShippingOrderNo = detail.WaveShippingOrder.ShippingOrder.No,
                                ShippingOrderDetailLineNo = detail.LineNo,
                                ItemId = detail.ShippingOrderDetail.ItemId,
                                AssignId = waveAssign.AssignId,
                                SowGridNum = detail.WaveShippingOrder.GridNum.ToString(),
                                IsSow = true,
                                SowPoolId = sowPool.Id,
                                SowDetailId = sowDetail.Id
                            };
                            sowSnList.Add(sowSn);
                        });
                    }
                });
            });
            // All SN rows built across the pools and details are saved in a single call at the
            // end.
            RepositoryFactory.Save(sowSnList);
        }
    }
}
