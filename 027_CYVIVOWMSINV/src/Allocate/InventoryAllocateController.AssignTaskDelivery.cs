/*
 * Allocates on-hand stock to the requirements of an inventory-transfer bill and records the result
 * as detail lines. It also rolls finished quantities back into requirement and bill states, and
 * creates, finishes and closes the warehouse tasks tied to those detail lines. AssignDtl asks the
 * assign strategy for on-hand records, first with each requirement's own project and task, then
 * through SelectLotLpnOnhand with "*" for both. It assigns without locking and then with locking,
 * and CreateNewInvDtlData appends every assigned piece with the next line number. The same
 * assignOnhandDic instance is handed to every strategy and AssignOnhand call, so later
 * requirements are looked up with whatever earlier calls left in it. DeliveryInvAllocates runs
 * validation and delivery handling inside one "WMS" transaction scope and reaches Complete only if
 * neither step throws.
 */
#region Using Directives

using Newtonsoft.Json;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data.Transaction;
using CYVIVO.Services;
using CYVIVO.Threading;
using CYVIVO.WMS.INV.Trans;
using CYVIVO.WMS.Strategy;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Packages;
using CYVIVO.ShipPlan;
using CYVIVO.WMS.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CYVIVO.Warehouses;
using System.Data;
using CYVIVO.Data;

#endregion

namespace CYVIVO.WMS.INV.Allocate
{
    public partial class InventoryAllocateController : DomainController
    {
        #region 自定义属性
        WMS.INV.Trans.AllocateTransactionController InvallocateCtl => Resolve<WMS.INV.Trans.AllocateTransactionController>();
        /// <summary>
        /// Resolved again on every access; used below to create, finish and close the tasks keyed
        /// by allocate detail ids.
        /// </summary>
        CYVIVO.Inventory.Task.TaskController TaskCtl => Resolve<CYVIVO.Inventory.Task.TaskController>();
        #endregion

        #region 自定义方法       
        /// <summary>
        /// 根据明细的可占库存,分配商品
        /// </summary>
        /// <param name="invAllocate"></param>
        /// <param name="reqDtls"></param>
        /// <param name="assignOnhandDic"></param>
        /// <param name="isAllowLess">能否少发</param>
        private void AssignDtl(InventoryAllocate invAllocate
            , List<Requirement> reqDtls
            , Dictionary<double, decimal> assignOnhandDic
            , bool isAllowLess)
        {
            // Performs the actual split of a quantity across the given on-hand records, producing
            // one detail per piece taken.
            var ctl = Resolve<CYVIVO.Inventory.Onhands.InvOnhandController>();
              reqDtls.ForEach(p =>
              {
                  List<AssignParam> assignParamList = new List<AssignParam>();
                  // Lines already in Finish state are kept. Every other line of this requirement
                  // is dropped from the in-memory list so its quantity is worked out again from
                  // scratch.
                  List<InventoryAllocateDetail> invAlloDtl = invAllocate.InventoryAllocateDetailList.Where(a => a.RequirementId == p.Id && a.AllocateState != AllocateState.Finish).ToList();
                  invAlloDtl.ForEach(t => invAllocate.InventoryAllocateDetailList.Remove(t)); //移除未完成的数据
                  // Quantity still to allocate, e.g. RequireQty 10, AllottedQty 3, CancelQty 1
                  // gives 6.
                  var qty = p.RequireQty - p.AllottedQty - p.CancelQty;
                  assignParamList.Add(new AssignParam()
                  {
                      ItemId = p.ItemId,
                      WarehouseId = invAllocate.SourceWHId,
                      AppointLotId = p.LotId,
                      AppointStorageLocationId = p.AppointLocationId,
                      AppointStorageAreaId = p.StorageAreaId,
                      CustomerId = p.CustomerId,
                      TransactionId = invAllocate.TransactionId,
                      OrderType = invAllocate.OrderType,
                      AssignRuleId = p.AssignRuleId,
                      TurnOverRuleId = p.TurnOverRuleId,
                      Qty = qty,
                      InvItemExtProp = p.ItemExtProp,
                      StorerCode = invAllocate.ShipperCode,
                      ProjectNo = (p.Project),
                      TaskNo = (p.AppointTaskNo),
                      LotAtt01 = p.LotAtt01,
                      LotAtt02 = p.LotAtt02,
                      LotAtt03 = p.LotAtt03,
                      LotAtt04 = p.LotAtt04,
                      LotAtt05 = p.LotAtt05,
                      LotAtt06 = p.LotAtt06,
                      LotAtt07 = p.LotAtt07,
                      LotAtt08 = p.LotAtt08,
                      LotAtt09 = p.LotAtt09,
                      LotAtt10 = p.LotAtt10,
                      LotAtt11 = p.LotAtt11,
                      LotAtt12 = p.LotAtt12
                  });

                  var isPack = false;
                  // First lookup keeps the requirement's own project and task numbers and the
                  // twelve lot attributes.
                  var availableLotLpnOnhand = Resolve<AssignStrategyController>().GetAssignOnhands(assignParamList, assignOnhandDic, isAllowLess: isAllowLess);
                  // OnhandUseData is read back from the same param object after the strategy call.
                  // If any entry is a pack, both AssignOnhand calls below run with isPack true.
                  if (assignParamList.FirstOrDefault().OnhandUseData.Any(f => f.IsPack)) isPack = true;

                  if (availableLotLpnOnhand.Count <= 0)
                  {
                      // Fallback lookup with project and task set to "*" and no lot attributes.
                      // The caller's assignParamList is replaced by the wildcard param.
                      availableLotLpnOnhand = SelectLotLpnOnhand(invAllocate, p, qty, assignParamList, assignOnhandDic, isAllowLess);
                  }
                  //1.根据分配规则获取可分配的库位
                  if (availableLotLpnOnhand.Count <= 0)
                  {
                      // Throwing here stops the whole ForEach. Requirements handled earlier in the
                      // loop keep their rebuilt lines in the in-memory list. Empty project or task
                      // numbers are shown as "*" in the message.
                      throw new ValidationException("物料:[{0}],货主:[{1}],项目号:[{2}],任务号:[{3}]没有足够库存进行分配".L10nFormat(p.Item.Code, invAllocate.ShipperCode, p.Project.IsNotEmpty() ? p.Project : "*", p.AppointTaskNo.IsNotEmpty() ? p.AppointTaskNo : "*"));
                  }

                  //原来剩余待备数量 = 需求数量(RequireQty) - 已备数量(分配中) - 取消数量
                  //分配后可能会有部分能分配到可出库余量，部分分配不到需要提示并记录日志，可能需要强制分配
                  var allotedQty = invAllocate.InventoryAllocateDetailList.Where(a => a.RequirementId == p.Id && a.AllocateState != AllocateState.Finish).Sum(a => a.AssignQty);
                  // Quantity still needed after counting this requirement's non-finished lines
                  // left in the list, e.g. qty 6 with nothing left gives 6.
                  var containerCapacity = qty - allotedQty;
                 
                  //2.更新库存对象
                  if(availableLotLpnOnhand.Sum(s=>s.AvailableQty) < containerCapacity)
                  {
                     var detail = new InventoryAllocateDetail();
                     detail.AllocateState = AllocateState.Create;
                     detail.RequirementId = p.Id;
                     detail.InventoryAllocateId = invAllocate.Id;
                     detail.ItemId = p.ItemId;
                     detail.ItemExtProp = p.ItemExtProp;
                     detail.ItemExtPropName = p.ItemExtPropName;
                     detail.ToErpWarehouseId = p.ToErpWarehouseId;
                     detail.SourceErpWarehouseId = p.SourceErpWarehouseId;
                     detail.SourceKey = p.SourceKey;
                     var newDtl = new List<InventoryAllocateDetail>();
                     // The detail passed in only carries the requirement fields to copy. The
                     // returned list holds one detail per on-hand piece assigned.
                     newDtl = ctl.AssignOnhand(newDtl, detail, availableLotLpnOnhand, containerCapacity, assignOnhandDic, isLockAssign: false, isPack: isPack);
                     // Each returned piece is copied into a fresh line instead of being added as
                     // is, so it gets a line number and the on-hand's available quantity and
                     // extended properties.
                     newDtl.ForEach(c => CreateNewInvDtlData(invAllocate, c, p));
                     // E.g. need 6 and returned pieces total 4, so capacity drops to 2 and the
                     // wildcard lookup below is asked for 2.
                     containerCapacity -= newDtl.Sum(s => s.AssignQty);
                     //从分配缓存中获取该物料已分配的数据
                     availableLotLpnOnhand = SelectLotLpnOnhand(invAllocate, p, containerCapacity, assignParamList, assignOnhandDic, isAllowLess);
                  }
                  // Forced assignment with isLockAssign true. If the lookup returned nothing, the
                  // remaining capacity stays unallocated and no exception is raised.
                  if (containerCapacity > 0 && availableLotLpnOnhand.Count > 0)
                  {  //可分配的库存已分配完了，则强制分配现有的库存
                     var lastDtl = new InventoryAllocateDetail();
                     lastDtl.AllocateState = AllocateState.Create;
                     lastDtl.RequirementId = p.Id;
                     lastDtl.InventoryAllocateId = invAllocate.Id;
                     lastDtl.ItemId = p.ItemId;
                     lastDtl.ItemExtProp = p.ItemExtProp;
                     lastDtl.ItemExtPropName = p.ItemExtPropName;
                     lastDtl.ToErpWarehouseId = p.ToErpWarehouseId;
                     lastDtl.SourceErpWarehouseId = p.SourceErpWarehouseId;
                     lastDtl.SourceKey = p.SourceKey;
                     var lastDtls = new List<InventoryAllocateDetail>();
                     lastDtls = ctl.AssignOnhand(lastDtls, lastDtl, availableLotLpnOnhand, containerCapacity, assignOnhandDic, isLockAssign: true, isPack: isPack);
                     lastDtls.ForEach(c=>CreateNewInvDtlData(invAllocate, c, p));
                  }

              });
        }

        /// <summary>
        /// Appends one new detail line to the bill, mixing requirement fields with the lot,
        /// container, location and quantity of the assigned piece.
        /// </summary>
        private void CreateNewInvDtlData(InventoryAllocate invAllocate, InventoryAllocateDetail detail, Requirement requirement)
        {
            // Next line number is the highest parsed LineNo plus one, e.g. existing "1", "2", "5"
            // gives "6". Every LineNo must parse as an int. The maximum is taken again on each
            // call, so consecutive calls keep counting up.
            int dtlIndex = invAllocate.InventoryAllocateDetailList.Count > 0 ? invAllocate.InventoryAllocateDetailList.Max(a => int.Parse(a.LineNo)) : 0;
            var invDetail = new InventoryAllocateDetail();
            invDetail.AllocateState = AllocateState.Create;
            invDetail.RequirementId = requirement.Id;
            invDetail.InventoryAllocateId = invAllocate.Id;
            invDetail.ItemId = requirement.ItemId;
            invDetail.LineNo = (++dtlIndex).ToString();//行号
            invDetail.Lpn = detail.Lpn;//容器          
            invDetail.LotId = detail.LotId;//批号/规格
            invDetail.ProjectNo = detail.ProjectNo;//项目号
            invDetail.TaskNo = detail.TaskNo;//任务号
            invDetail.StorerCode = detail.StorerCode;//货主
            invDetail.OnhandState = detail.OnhandState;//库存状态 
            invDetail.AssignQty = detail.AssignQty;//调拨数量
            invDetail.LotLpnOnhandId = detail.LotLpnOnhandId;
            // Available quantity and extended properties come from the detail's LotLpnOnhand,
            // which must be loaded, not from the requirement.
            invDetail.AvailableQty = detail.LotLpnOnhand.AvailableQty;
            invDetail.SourceStorageLocationId = detail.SourceStorageLocationId;
            invDetail.ItemExtProp = detail.LotLpnOnhand.ItemExtProp;
            invDetail.ItemExtPropName = detail.LotLpnOnhand.ItemExtPropName;
            invDetail.ToErpWarehouseId = requirement.ToErpWarehouseId;
            invDetail.SourceErpWarehouseId = requirement.SourceErpWarehouseId;
            invDetail.SourceKey = requirement.SourceKey;
            // Only the in-memory collection changes here; nothing in this method saves it.
            invAllocate.InventoryAllocateDetailList.Add(invDetail);
        }

        /// <summary>
        /// 获取可分配的库存
        /// </summary>
        /// <param name="invallocate"></param>
        /// <param name="requirement"></param>
        /// <param name="qty"></param>
        /// <param name="assignParamList"></param>
        /// <param name="assignOnhandDic"></param>
        /// <param name="isAllowLess"></param>
        /// <param name="isAllowGroup"></param>
        /// <returns></returns>
        public virtual List<LotLpnOnhand> SelectLotLpnOnhand(InventoryAllocate invallocate,
            Requirement requirement, decimal qty, List<AssignParam> assignParamList, Dictionary<double, decimal> assignOnhandDic, bool isAllowLess = false, bool? isAllowGroup = null)
        {
            // OnhandUseData from the previous param is kept before the list is cleared and is
            // handed to the new param, so the strategy sees it again.
            var onhandUseData = assignParamList.FirstOrDefault().OnhandUseData;
            assignParamList.Clear();
            // Unlike the first lookup in AssignDtl, project and task are "*" and no LotAtt values
            // are set, which widens the search. The caller's list now holds this param.
            assignParamList.Add(new AssignParam()
            {
                ItemId = requirement.ItemId,
                WarehouseId = invallocate.SourceWHId,
                AppointLotId = requirement.LotId,
                AppointStorageLocationId = requirement.AppointLocationId,
                AppointStorageAreaId = requirement.StorageAreaId,
                CustomerId = requirement.CustomerId,
                TransactionId = invallocate.TransactionId,
                OrderType = invallocate.OrderType,
                AssignRuleId = requirement.AssignRuleId,
                TurnOverRuleId = requirement.TurnOverRuleId,
                Qty = qty,
                InvItemExtProp = requirement.ItemExtProp,
                StorerCode = invallocate.ShipperCode,
                ProjectNo = "*",
                TaskNo = "*",
                OnhandUseData = onhandUseData
            });

            // isAllowGroup is passed through as given; AssignDtl leaves it null.
            var availableLotLpnOnhand = Resolve<AssignStrategyController>().GetAssignOnhands(assignParamList, assignOnhandDic, isAllowLess: isAllowLess, isAllowGroup: isAllowGroup);
            return availableLotLpnOnhand;
        }
        #region 修改状态
        /// <summary>
        /// 更新单据状态
        /// </summary>
        public virtual void UpdateAllocateState(InventoryAllocate invallocate, List<double> dtlIdList)
        {

            // Collects ids of requirements that reach Finish here, for the follow-up update after
            // saving.
            var reqDtlIds = new List<double>();
            //更新需求数据
            if (invallocate.RequirementList.Count > 0)
            {
                // Closed requirements are skipped even if some of the given details point at them.
                invallocate.RequirementList.Where(p => p.AllocateState != AllocateState.Close).ForEach(require =>
                {
                    //需求对应的明细行
                    var reqDetails = invallocate.InventoryAllocateDetailList.Where(p => dtlIdList.Contains(p.Id) && p.RequirementId == require.Id).ToList();
                    // Only details whose ids are in dtlIdList count. Calling again with the same
                    // ids adds their AssignQty to FinishQty a second time.
                    if (reqDetails.Count > 0)
                    {
                        //已完成数量增加备货数量
                        var tmpQty = reqDetails.Sum(c => c.AssignQty);
                        require.FinishQty += tmpQty;
                        // Source ERP warehouse is taken from the first matching detail only.
                        require.SourceErpWarehouseId = reqDetails.FirstOrDefault()?.SourceErpWarehouseId;
                        // State is recomputed from the new FinishQty before the Finish check below
                        // reads it.
                        UpdateRequirementState(require);
                        if (require.AllocateState == AllocateState.Finish)
                            reqDtlIds.Add(require.Id);
                    }
                });
            }

            //更新备货单数据
            invallocate.AllocateState = UpdateInvAllocateState(invallocate);
            // Bill state is derived only after all requirement states are updated, then the bill
            // is saved before the required-detail data is updated.
            RepositoryFactory.Save(invallocate);
            if (invallocate.RequirementList.Any())
            {
                UpdateAllotReqDtlData(invallocate, reqDtlIds, false);
            }
        }

        #endregion
        #region 任务
        /// <summary>
        /// 创建出入库任务
        /// </summary>
        /// <param name="invdtl"></param>
        /// <param name="empCode"></param>
        /// <param name="assignLpnData"></param>
        public virtual void InvAllocateCreateTask(InventoryAllocateDetail invdtl, string empCode, ConfirmAssignLpnData assignLpnData = null)
        {
            var taskCollectData = new TaskCollectData();
            // When the detail has no target location, the bill's PickToId is used.
            var stockTrans = new StockTrans()
            {
                FromLpn = invdtl.Lpn,
                FromLocationId = invdtl.SourceStorageLocationId,
                ToLpn = invdtl.TargetLpn,
                ToLocationId = invdtl.TargetLocationId ?? invdtl.InventoryAllocate.PickToId,
                Qty = invdtl.AssignQty
            };
            // Stock movement is keyed by the detail id, the same id later used as BillDetailId,
            // TaskSourceId and in CloseTask.
            taskCollectData.StockTransList.Add(invdtl.Id, stockTrans);
            taskCollectData.BaseTransactionData.BillNo = invdtl.InventoryAllocate.No;
            taskCollectData.BaseTransactionData.BillId = invdtl.InventoryAllocateId;
            taskCollectData.BaseTransactionData.BillDetailId = invdtl.Id;
            taskCollectData.BaseTransactionData.BillDetailNo = invdtl.LineNo;
            taskCollectData.BaseTransactionData.StorerCode = invdtl.StorerCode;
            taskCollectData.BaseTransactionData.ProjectNo = invdtl.ProjectNo;
            taskCollectData.BaseTransactionData.TaskNo = invdtl.TaskNo;
            taskCollectData.BaseTransactionData.OnhandState = invdtl.OnhandState;
            taskCollectData.BaseTransactionData.OrderType = invdtl.InventoryAllocate.OrderType;//出入库
            taskCollectData.BaseTransactionData.TransactionId = invdtl.InventoryAllocate.TransactionId;
            taskCollectData.BaseTransactionData.TransactionType = TransactionType.InventoryAllocateAnalyze;
            taskCollectData.BaseTransactionData.TaskLevel = invdtl.InventoryAllocate.TaskLevel;
            taskCollectData.BaseTransactionData.EmployeeNo = empCode;

            // 指定任务执行人
            var empIdList = new List<double>();
            // A fixed operator is assigned only when the bill has one and is not an
            // InstockAllocate.
            if (invdtl.InventoryAllocate.OutboundOperator != null && invdtl.InventoryAllocate.OrderType != OrderType.InstockAllocate)
            {
                var operatorId = invdtl.InventoryAllocate.OutboundOperatorId;
                // The operator id is turned into a double by going through its string form.
                double tOperatorId = double.Parse(operatorId.ToString());
                empIdList.Add(tOperatorId);
            }
            taskCollectData.EmployeeIdList.AddRange(empIdList);


            taskCollectData.operationType = OperationType.FromStorage;
            taskCollectData.Item = invdtl.Item;
            taskCollectData.Lot = invdtl.Lot;
            taskCollectData.ReleaseDate = invdtl.InventoryAllocate.ReleaseDate;
            // StockAllocate bills use the source warehouse as the destination; every other order
            // type uses the target warehouse.
            taskCollectData.ToWarehouseId = invdtl.InventoryAllocate.OrderType != OrderType.StockAllocate ? invdtl.InventoryAllocate.TargetWHId : invdtl.InventoryAllocate.SourceWHId;
            taskCollectData.ItemExtProp = invdtl.ItemExtProp;
            taskCollectData.ItemExtPropName = invdtl.ItemExtPropName;
            taskCollectData.SuggestToStation = assignLpnData?.ToStation;
            // Replaces the value set earlier: Pick only when assignLpnData.IsPick is true,
            // FromStorage otherwise, including when assignLpnData is null.
            taskCollectData.operationType = assignLpnData?.IsPick == true ? OperationType.Pick : OperationType.FromStorage;
            var tasks = TaskCtl.CreateTask(taskCollectData);
            // Allot rules for the created tasks are handed to AsyncHelper.InvokeSafe after
            // CreateTask returns.
            AsyncHelper.InvokeSafe(() => Resolve<TaskController>().ExecuteTaskAllotRule(tasks));
        }

        /// <summary>
        /// 更新出入库任务
        /// </summary>
        /// <param name="invdtlList"></param>
        public virtual void InvAllocateUpdateTask(List<InventoryAllocateDetail> invdtlList)
        {
            // The current identity is recorded as the employee on every finish entry, all sharing
            // one list instance.
            var empIdList = new List<double>() { AppRuntime.IdentityId };
            var taskFinishDataList = new List<TaskFinishData>();
            // Details still marked IsUnconfirmAssigning are left out, so their tasks are not
            // finished here.
            invdtlList.Where(p => p.IsUnconfirmAssigning == false).ForEach(invdtl =>
            {
                var stockTrans = new StockTrans()
                {
                    FromLpn = invdtl.Lpn,
                    FromLocationId = invdtl.SourceStorageLocationId,
                    ToLpn = invdtl.TargetLpn,
                    ToLocationId = invdtl.TargetLocationId ?? invdtl.InventoryAllocate.PickToId,
                    Qty = invdtl.AssignQty
                };
                taskFinishDataList.Add(new TaskFinishData
                {
                    OrderType = invdtl.InventoryAllocate.OrderType,
                    EmployeeIdList = empIdList,
                    BillDtlId = invdtl.Id,
                    TaskSourceId = invdtl.Id,
                    LotId = invdtl.LotId,
                    StockTrans = stockTrans
                });
            });
            // FinishTask is called only when at least one detail qualified.
            if (taskFinishDataList.Count > 0)
            {
                TaskCtl.FinishTask(taskFinishDataList);
            }
        }
        /// <summary>
        /// 取消任务
        /// </summary>
        /// <param name="invallocate"></param>
        /// <param name="invdtlList"></param>
        public virtual void InvAllocateCloseTask(InventoryAllocate invallocate, EntityList<InventoryAllocateDetail> invdtlList)
        {
            // Task ids are the detail ids, matching how tasks were keyed when created.
            var tasksIdList = invdtlList.Select(p => p.Id).ToList();
            TaskCtl.CloseTask(invallocate.OrderType, tasksIdList);
        }
        #endregion

        /// <summary>
        /// 根据单据Id获取需求明细
        /// </summary>
        /// <param name="billIds"></param>
        /// <returns></returns>
        public virtual EntityList<InventoryAllocateRequireDetail> GetInventoryAllocateRequireDetails(List<double> billIds)
        {
            // Duplicate bill ids are removed before SplitContains passes them on as allocateIds
            // batches to the query.
            return billIds.Distinct().SplitContains(allocateIds =>
            {
                return this.Query<InventoryAllocateRequireDetail>()
                    .Where(p => allocateIds.Contains(p.InventoryAllocateId))
                    .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 发货
        /// </summary>
        /// <param name="idList"></param>
        public virtual void DeliveryInvAllocates(List<double> idList)
        {
            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                // 检查锁,防止并发操作
                DB.Update<InventoryAllocate>()
                    .Where(l => idList.Contains(l.Id))
                    .Execute();
                // Bills are read after the update inside the same scope, and validation sees that
                // data.
                var invAllocateList = GetInvAllocateList(idList);
                ValidateDeliveryAllocateData(invAllocateList);
                HandleDeliverAllocateData(invAllocateList);
                // Reached only if validation and delivery handling both finish without throwing.
                scope.Complete();
            }
        }

        /// <summary>
        /// 验证发货相关数据
        /// </summary>
        /// <param name="invAllocateList"></param>
        private void ValidateDeliveryAllocateData(EntityList<InventoryAllocate> invAllocateList)
        {
            // Checks run in order: bills found, all bills Finish, none delivered, then no finished
            // detail being carried.
            if (!invAllocateList.Any())
            {
                throw new ValidationException("未找到单据,不能进行发货操作!".L10N());
            }
            if (!invAllocateList.All(p=> p.AllocateState == AllocateState.Finish))
            {
                throw new ValidationException("所选单据状态不是完工状态,不能进行发货操作!".L10N());
            }
            if (!invAllocateList.All(p => p.IsDelivered == false))
            {
                throw new ValidationException("所选单据的是否已发货不是False,不能进行发货操作!".L10N());
            }
            // Only Finish-state details are checked for IsCarrying; other details are not checked.
            var invAllocateDetailList = invAllocateList.SelectMany(p => p.InventoryAllocateDetailList.Where(t => t.AllocateState == AllocateState.Finish)).ToList();
            if (!invAllocateDetailList.All(p => p.IsCarrying == false))
            {
                throw new ValidationException("所有完工状态的调拨明细的正在搬运不是False,不能进行发货操作!".L10N());
            }
        }
        /// <summary>
        /// 处理发货相关数据
        /// </summary>
        /// <param name="invAllocateList"></param>
        private void HandleDeliverAllocateData(EntityList<InventoryAllocate> invAllocateList)
        {
            invAllocateList.ForEach(invAllocate =>
            {
                // Every bill is flagged delivered, but inbound bill creation and plan updates run
                // only for StockAllocate bills.
                invAllocate.IsDelivered = true;
                if (invAllocate.OrderType == OrderType.StockAllocate)
                {
                    //1检查及更新入库单
                    //调拨入库单[检查是否需要创建入库单]
                    CreateAllocateInBill(invAllocate);

                    //变更发货计划和出库单发货量
                    if ((invAllocate.AllocateState == AllocateState.Finish
                     || invAllocate.AllocateState == AllocateState.Close))
                    {
                        //若指定了发货计划,则调用接口返回发货数量到指定的发货计划上 
                        var invAllotReqDtlList = GetInventoryAllocateRequireDetails(new List<double>() { invAllocate.Id });
                        // Only required details tied to a ship plan count, and each plan is loaded
                        // once.
                        var planIdList = invAllotReqDtlList.Where(p => p.ShipPlanId.HasValue).Select(p => p.ShipPlanId.Value).Distinct().ToList();
                        if (planIdList.Any())
                        {
                            var plans = Resolve<DeliveryPlanController>().GetDeliveryPlans(planIdList);
                            plans.ForEach(p =>
                            {
                                var tempReqDtls = invAllotReqDtlList.Where(t => t.ShipPlanId == p.Id).ToList();
                                // Each plan adds the shipping and cancel quantities of all
                                // required details pointing at it.
                                p.DeliveryQty += tempReqDtls.Sum(t => t.ShippingQty);
                                p.CancelQty += tempReqDtls.Sum(t => t.CancelQty);
                            });
                            // Plans are saved before the stock orders are updated from them.
                            RepositoryFactory.Save(plans);
                            UpdateLesStockOrderByDeliveryPlans(plans);
                        }
                    }
                }
            });
            //库存调拨可发货后的动作
            RepositoryFactory.Save(invAllocateList);

        }

        /// <summary>
        /// 根据仓库Id查询该仓库可用的ErpWarehouse
        /// </summary>
        /// <param name="id"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public virtual EntityList<CYVIVO.Warehouses.ErpWarehouse> GetErpWarehousesByWarehouse(double? id, PagingInfo pagingInfo, string keyword)
        {
            // The list below is filtered by this warehouse's code, so a warehouse is needed to
            // match anything.
            var warehouse = CYVIVO.Domain.RF.GetById<CYVIVO.Warehouses.Warehouse>(id);
            if (warehouse != null)
            {
                // Effective ERP warehouses of this warehouse whose code or name contains the
                // keyword, paged by pagingInfo.
                var list = this.Query<ErpWarehouse>()
                            .Where(p => (p.Code.Contains(keyword) || p.Name.Contains(keyword))
                        && p.WarehouseCode == warehouse.Code
                        && p.State == State.Effective).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());

                return list;
            }

            // When no warehouse is found an empty list is returned rather than null.
            return new EntityList<ErpWarehouse>();
        }
        #endregion
    }
}
