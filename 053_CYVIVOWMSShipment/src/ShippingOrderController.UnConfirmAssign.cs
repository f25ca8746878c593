/*
 * Reverses confirmed but not yet picked allocations of shipping orders and their detail lines, and
 * builds confirm tasks from allocations that are not yet confirmed. Either public cancel entry
 * point loads and checks the orders, picks the detail lines whose assigned quantity exceeds the
 * picked quantity, and passes them to the private UnConfirmAssignShippingOrder. That method has
 * QueryUnConfirmAssignData change the loaded entities in memory and sort their allocations. Some
 * allocations are reset at once and get an inventory allot record and a closed task. Others are
 * only marked as unconfirming, with their tasks frozen and their LPNs gathered per order. It then
 * posts inventory, updates order state, saves and releases packaging in one transaction, and
 * cancels instructs for the gathered LPNs only after that transaction completes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Interfaces;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController : DomainController
    {
        /// <summary>
        /// 发运单确认录入生成批量确认任务
        /// </summary>
        /// <param name="shippingOrderList"></param>
        /// <param name="shippingOrderDetailList"></param>
        /// <param name="employeeNo"></param>
        /// <returns></returns>
        public virtual List<TaskCollectData> CreateConfirmTask(EntityList<ShippingOrder> shippingOrderList,
            List<double> shippingOrderDetailList, string employeeNo, List<ConfirmAssignLpnData> assignLpnDatas = null)
        {
            // Gives one task per allocation of a selected detail line that is unconfirmed and has
            // a positive quantity, so a line with three such allocations yields three tasks; the
            // list is empty when nothing matches.
            List<TaskCollectData> taskList = new List<TaskCollectData>();

            // Detail ids that belong to none of the given orders are skipped without an error, as
            // are lines whose id is not in the list.
            shippingOrderList.ForEach(p => p.ShippingOrderDetailList
                  .Where(q => shippingOrderDetailList.Contains(q.Id))
                  .ForEach(q =>
                  {
                      // Template for every task built from this detail line: bill and line
                      // identity, source keys, picking transaction type and LPN task level.
                      var transData = new BaseTransactionData()
                      {
                          StorerCode = p.ShipperCode,
                          BillNo = p.No,
                          BillId = p.Id,
                          BillDetailId = q.Id,
                          BillDetailNo = q.LineNo,
                          EmployeeNo = employeeNo,
                          Remark = p.Remark,
                          SourceBillId = p.SourceKey,
                          SourceBillDtlId = q.SourceKey,
                          OrderType = p.OrderType,
                          TransactionId = p.TransactionId,
                          TransactionType = TransactionType.Picking,
                          TaskLevel = TaskLevel.LPN,
                      };
                      // Confirmed allocations and those with zero or negative quantity are left
                      // out.
                      p.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == q.Id && !a.IsConfirm && a.AssignQty > 0.0M)
                          .ForEach(a =>
                          {
                              var task = new TaskCollectData()
                              {
                                  operationType = OperationType.Transaction,
                                  SecondLineNo = a.AssignId,
                                  Item = a.Item,
                                  Lot = a.Lot,
                              };
                              // The destination is the target location and LPN when a target
                              // location is set, otherwise the picking location and LPN; if both
                              // locations are null, the .Value read throws
                              // InvalidOperationException.
                              var stock = new StockTrans
                              {
                                  FromLpn = a.Lpn,
                                  FromLocationId = a.SourceStorageLocationId,
                                  ToLpn = a.TargetStorageLocationId.HasValue ? a.TargetLpn : a.PickingLpn,
                                  ToLocationId = a.TargetStorageLocationId.HasValue ? a.TargetStorageLocationId.Value : a.PickingStorageLocationId.Value,
                                  Qty = a.AssignQty,
                              };
                              // The stock movement is keyed by the allocation id, so each task
                              // holds exactly one movement.
                              task.StockTransList.Add(a.Id, stock);

                              // Each task gets its own copy of the line's transData, with these four
                              // fields taken from its allocation, so a task carries the owner, project,
                              // task number and onhand state of the stock it draws from, not the order's
                              // shipper.
                              var taskTransData = transData.MapTo<BaseTransactionData>();
                              taskTransData.StorerCode = a.LotLpnOnhandStorerCode;
                              taskTransData.ProjectNo = a.LotLpnOnhandProjectNo;
                              taskTransData.TaskNo = a.LotLpnOnhandTaskNo;
                              taskTransData.OnhandState = a.LotLpnOnhandState;

                              task.BaseTransactionData = taskTransData;
                              task.ItemExtProp = q.ItemExtProp;
                              task.ItemExtPropName = q.ItemExtPropName;


                              // Only for allocations on automated locations, and only when LPN
                              // data was passed in, the matching entry (same allocation id and
                              // LPN) decides the station and operation type. With no match, the
                              // station becomes null and the type stays Transaction; IsPick true
                              // gives IFeedPallet.
                              if(a.IsAutomatedLoc && assignLpnDatas!=null && assignLpnDatas.Any())
                              {
                                  var assignLpnData=assignLpnDatas.FirstOrDefault(t => t.BillDtlAssignId==a.Id && t.Lpn == a.Lpn);
                                  task.SuggestToStation = assignLpnData?.ToStation;
                                  task.operationType = assignLpnData?.IsPick == true?OperationType.IFeedPallet:OperationType.Transaction;
                              }

                              taskList.Add(task);

                          });
                  })

            );

            // Tasks come out in order, then detail line, then allocation order.
            return taskList;
        }

        /// <summary>
        /// 发运单确认录入生成批量确认任务
        /// </summary>
        /// <param name="shippingOrderList"></param>
        /// <param name="shippingOrderDetailList"></param>
        /// <param name="employeeNo"></param>
        /// <returns></returns>
        private List<TaskCollectData> CreateConfirmTask(EntityList<ShippingOrder> shippingOrderList, List<double> shippingOrderDetailList, List<double> shippingOrderAssignIdList, string employeeNo)
        {
            // Works like the public overload, but also keeps only allocations whose ids are in
            // shippingOrderAssignIdList, and never applies the automated-location station or
            // operation type.
            List<TaskCollectData> taskList = new List<TaskCollectData>();

            shippingOrderList.ForEach(p => p.ShippingOrderDetailList
                  .Where(q => shippingOrderDetailList.Contains(q.Id))
                  .ForEach(q =>
                  {
                      var transData = new BaseTransactionData()
                      {
                          StorerCode = p.ShipperCode,
                          BillNo = p.No,
                          BillId = p.Id,
                          BillDetailId = q.Id,
                          BillDetailNo = q.LineNo,
                          EmployeeNo = employeeNo,
                          Remark = p.Remark,
                          SourceBillId = p.SourceKey,
                          SourceBillDtlId = q.SourceKey,
                          OrderType = p.OrderType,
                          TransactionId = p.TransactionId,
                          TransactionType = TransactionType.Picking,
                          TaskLevel = TaskLevel.LPN,
                      };
                      // An allocation must pass all four tests: its id is listed, it belongs to
                      // this line, it is unconfirmed, and its quantity is above zero.
                      p.ShippingOrderAssignList.Where(a => shippingOrderAssignIdList.Contains(a.Id) && a.ShippingOrderDetailId == q.Id && !a.IsConfirm && a.AssignQty > 0.0M)
                          .ForEach(a =>
                          {
                              var task = new TaskCollectData()
                              {
                                  operationType = OperationType.Transaction,
                                  SecondLineNo = a.AssignId,
                                  Item = a.Item,
                                  Lot = a.Lot,
                              };
                              var stock = new StockTrans
                              {
                                  FromLpn = a.Lpn,
                                  FromLocationId = a.SourceStorageLocationId,
                                  ToLpn = a.TargetStorageLocationId.HasValue ? a.TargetLpn : a.PickingLpn,
                                  ToLocationId = a.TargetStorageLocationId.HasValue ? a.TargetStorageLocationId.Value : a.PickingStorageLocationId.Value,
                                  Qty = a.AssignQty,
                              };
                              task.StockTransList.Add(a.Id, stock);

                              // Copied per task so that overriding the four stock-owner fields
                              // does not change the template shared by the line's other tasks.
                              var taskTransData = transData.MapTo<BaseTransactionData>();
                              taskTransData.StorerCode = a.LotLpnOnhandStorerCode;
                              taskTransData.ProjectNo = a.LotLpnOnhandProjectNo;
                              taskTransData.TaskNo = a.LotLpnOnhandTaskNo;
                              taskTransData.OnhandState = a.LotLpnOnhandState;

                              task.BaseTransactionData = taskTransData;
                              task.ItemExtProp = q.ItemExtProp;
                              task.ItemExtPropName = q.ItemExtPropName;

                              taskList.Add(task);
                          });
                  })
            );

            return taskList;
        }




        /// <summary>
        /// 取消分配发运单
        /// </summary>
        public virtual void UnConfirmAssignShippingOrder(List<double> shippingOrderIdList)
        {
            // Everything below, including the nested cancel, runs in one WMS scope; any exception
            // before Complete leaves the scope uncompleted.
            using (var transactionScope = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Issues an update over the requested order rows inside the scope before they are
                // read.
                DB.Update<ShippingOrder>().Where(p => shippingOrderIdList.Contains(p.Id)).Execute();

                var shippingOrderList = AppRuntime.Service.Resolve<ShippingOrderService>()
                    .GetShippingOrders(shippingOrderIdList);
                // If any requested id has no order, the whole call stops before anything is
                // changed.
                if (shippingOrderList.Count < shippingOrderIdList.Count)
                {
                    throw new ValidationException("您想取消分配的发运单不存在于系统！".L10N());
                }

                // Open and Audited orders get their own message, before the general state check
                // below.
                var stateErrNoList = shippingOrderList.Where(p => p.OrderState == ShippingOrderState.Open || p.OrderState == ShippingOrderState.Audited).Select(p => p.No).ToList();
                if (stateErrNoList.Count > 0)
                {
                    throw new ValidationException("发运单号为:{0}存在还没有确认分配的明细，不能取消分配".L10nFormat(string.Join(",", stateErrNoList)));
                }

                // Left are orders in none of the four states from which allocation can be undone:
                // Assign, PartAssign, PartPicking and PartDelivery.
                stateErrNoList = shippingOrderList.Where(p => p.OrderState != ShippingOrderState.Assign
                                                           && p.OrderState != ShippingOrderState.PartAssign
                                                           && p.OrderState != ShippingOrderState.PartPicking
                                                           && p.OrderState != ShippingOrderState.PartDelivery).Select(p => p.No).ToList();
                if (stateErrNoList.Count > 0)
                {
                    throw new ValidationException("发运单[{0}]不是分配、部分分配、部分拣货、部分发货之一，不能取消分配".L10nFormat(string.Join(",", stateErrNoList)));
                }

                // A line qualifies when something is assigned and not all of it is picked, and it
                // is in one of the four states; for example assigned 10 and picked 4 qualifies,
                // but assigned 10 and picked 10 does not.
                var soDtlIdList = shippingOrderList
                        .SelectMany(p => p.ShippingOrderDetailList).Where(p => p.AssignQty > 0.0M && p.PickingQty < p.AssignQty
                           && (p.OrderState == ShippingOrderState.Assign || p.OrderState == ShippingOrderState.PartAssign || p.OrderState == ShippingOrderState.PartPicking
                            || p.OrderState == ShippingOrderState.PartDelivery))
                        .Select(p => p.Id)
                    .ToList();
                if (!soDtlIdList.Any()) throw new ValidationException("没有可以取消分配的明细行".L10N());
                // Only the qualifying lines are passed on; other lines of the same orders stay
                // untouched.
                UnConfirmAssignShippingOrder(shippingOrderList, soDtlIdList);

                // Reached only when validation and the cancel both succeeded.
                transactionScope.Complete();
            }
        }

        /// <summary>
        /// 取消分配发运单明细
        /// </summary>
        public virtual void UnConfirmAssignShippingOrderDetail(List<double> soDetailIdList)
        {
            // Same flow as the order-level cancel, but driven by detail ids and checked per detail
            // line.
            using (var transactionScope = DbAccesserFactory.TransactionScope("WMS"))
            {
                try
                {
                    // Issues an update over the requested detail rows inside the scope before
                    // loading their orders.
                    DB.Update<ShippingOrderDetail>().Where(p => soDetailIdList.Contains(p.Id)).Execute();

                    var shippingOrderDetailList = new EntityList<ShippingOrderDetail>();
                    var shippingOrderList = AppRuntime.Service.Resolve<ShippingOrderService>()
                     .GetShippingOrdersByDetail(soDetailIdList);
                    // From each loaded order, only the requested lines are collected, so the count
                    // below can be compared with the requested ids.
                    shippingOrderList.ForEach(p => shippingOrderDetailList.AddRange(p.ShippingOrderDetailList.Where(s => soDetailIdList.Contains(s.Id))));

                    // A requested id with no loaded line makes the collected count fall short and
                    // stops the call.
                    if (shippingOrderDetailList.Count < soDetailIdList.Count)
                    {
                        throw new ValidationException("您想取消分配的发运单明细不存在于系统！".L10N());
                    }

                    // Errors are reported by line number, not by order number.
                    var stateErrNoList = shippingOrderDetailList.Where(p => p.OrderState != ShippingOrderState.Assign
                                                               && p.OrderState != ShippingOrderState.PartAssign
                                                               && p.OrderState != ShippingOrderState.PartPicking
                                                               && p.OrderState != ShippingOrderState.PartDelivery).Select(p => p.LineNo).ToList();

                    if (stateErrNoList.Count > 0)
                    {
                        throw new ValidationException("发运单行[{0}]状态必须为“部分分配、分配、部分拣货、部分发货”之一！".L10nFormat(string.Join(",", stateErrNoList)));
                    }

                    // Same qualifying rule as the order-level cancel: assigned quantity above zero
                    // and above the picked quantity, in one of the four states.
                    var onlyDtlIdList = shippingOrderDetailList
                        .Where(p => p.AssignQty > p.PickingQty && p.AssignQty > 0.0M
                         && (p.OrderState == ShippingOrderState.Assign || p.OrderState == ShippingOrderState.PartAssign || p.OrderState == ShippingOrderState.PartPicking
                          || p.OrderState == ShippingOrderState.PartDelivery)).Select(p => p.Id)
                    .ToList();

                    if (!onlyDtlIdList.Any()) throw new ValidationException("不存在可取消分配的订单明细".L10N());
                    // The full loaded orders are passed along, so state updates and saving cover
                    // the whole orders, not just these lines.
                    UnConfirmAssignShippingOrder(shippingOrderList, onlyDtlIdList);

                }
                catch (Exception ex)
                {
                    // Every failure, including a ValidationException thrown above, is rethrown as
                    // a new ValidationException that carries only the message; the original type
                    // and stack trace are not kept.
                    throw new ValidationException(ex.Message);
                }
                // Skipped when an exception is rethrown, so the scope is not completed.
                transactionScope.Complete();
            }
        }

        /// <summary>
        /// Shared core of both cancel entry points; expects shippingOrderList to hold the loaded
        /// entities that own soDtlIdList, because it changes them and saves them.
        /// </summary>
        private void UnConfirmAssignShippingOrder(EntityList<ShippingOrder> shippingOrderList, List<double> soDtlIdList)
        {
            var packingLabelAssignController = AppRuntime.Service.Resolve<PackingLabelAssignController>();
            // Guards direct callers; both public callers already reject an empty list.
            if (soDtlIdList.Count == 0)
            {
                throw new ValidationException("没有需要取消分配的订单分配明细[是否确认分配=true,是否拣货=false]".L10N());
            }

            // Besides sorting allocations, this call already changes allocation and line fields in
            // memory; they are written only by the save below.
            var flag = QueryUnConfirmAssignData(shippingOrderList, soDtlIdList, out List<double> closeAssigns, out Dictionary<ShippingOrder, List<double>> soAllNotAssignlIdDic, out List<InvCollectData> invCollectDataList, out Dictionary<ShippingOrder, List<string>> sendLpns);
            // False means no allocation was confirmed and unpicked and no serial-controlled line
            // lacked serial records.
            if (!flag)
            {
                throw new ValidationException("没有符合条件的可取消分配的分配明细[确认分配=true,是否拣货=false,正在关闭=false,没有序列号关联]");
            }

            var invTransactionController = AppRuntime.Service.Resolve<InvTransactionController>();
            using (var transaction = DbAccesserFactory.TransactionScope("WMS"))
            {
                //处理任务
                if (soAllNotAssignlIdDic.Count > 0)
                {
                    //部分取消分配，冻结完成任务
                    FrozenConfirmTaskk(soAllNotAssignlIdDic);
                }
                // Allocations in closeAssigns were fully reset above, so their open tasks are
                // closed rather than frozen.
                if (closeAssigns.Count > 0)
                {
                    //关闭任务
                    CloseConfirmTask(shippingOrderList, closeAssigns);
                }

                // Posts the allot inventory records built from each reset allocation.
                invTransactionController.AllotInvTransaction(invCollectDataList);

                // States are recomputed before the save so that the saved orders carry the new
                // state together with the changed allocations.
                AppRuntime.Service.Resolve<ShippingOrderService>().UpdateShippingOrderState(shippingOrderList.ToList());
                RepositoryFactory.Save(shippingOrderList);
                //释放容器包装
                if (shippingOrderList.Any(p=>p.IsPickByPackage))
                {
                    // Packaging is released only for orders picked by package, matched by order
                    // number under the outbound order type.
                    var shippingOrderNoList = shippingOrderList.Where(p=>p.IsPickByPackage).Select(p=>p.No).ToList();
                    packingLabelAssignController.DeletePackingAssign(shippingOrderNoList, typeof(ShippingOrder).FullName, TransType.OutboundOrder);
                }
                transaction.Complete();
            }

            // Runs after the transaction is completed, so a failure here does not undo the saved
            // cancel; each order's LPNs are cancelled for its shipping warehouse.
            var iInstruct = AppRuntime.Service.Resolve<IInstruct>();
            foreach (var item in sendLpns.Keys)
            {
                iInstruct.CancelInstruct(item.ShippingWareHouseId, sendLpns[item]);
            }
        }


        /// <summary>
        /// Returns true when anything was handled. closeAssigns gets the allocations that are fully
        /// reset, soAllNotAssignlIdDic the allocations per order that are only marked as
        /// unconfirming, invCollectDataList one allot record per reset allocation, and sendLpns the
        /// distinct non-"*" LPNs per order for the marked allocations.
        /// </summary>
        private bool QueryUnConfirmAssignData(EntityList<ShippingOrder> shippingOrderList, List<double> soDtlIdList, out List<double> closeAssigns, out Dictionary<ShippingOrder, List<double>> soAllNotAssignlIdDic, out List<InvCollectData> invCollectDataList, out Dictionary<ShippingOrder, List<string>> sendLpns)
        {
            IInstruct iInstruct = AppRuntime.Service.Resolve<IInstruct>();
            // Any detail id returned here that is not among the requested ones makes the whole
            // call fail, so an instruct cannot be cancelled for only some of its lines.
            List<double> instructDtlIdList = iInstruct.GetDtidOneInstruct(soDtlIdList, false);

            //不同数据采集日志的任务： 每个发货单明细必须对应着唯一指示单
            //确保1-N的发货单-指示单关系，如果收集其它指示单的数据，会导致指示数据里的lpn列表错误
            for (int i = 0; i < instructDtlIdList.Count; i++)
            {
                if (!soDtlIdList.Contains(instructDtlIdList[i]))
                {
                    throw new ValidationException("分配的LPN不能部分取消分配");
                }
            }

            // The current user's employee code is stamped on each inventory record built below.
            var employeeCode = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            
            //发货单明细涉及到的商品 首重序列号独立控制
            List<double> itemIdList = shippingOrderList.SelectMany(p => p.ShippingOrderDetailList).Select(t => t.ItemId).Distinct().ToList();
            // ToDictionary throws if two stock data rows share an ItemId; items with no row give
            // null below and count as not serial-controlled.
            Dictionary<double, ItemStockData> itemStocDataDic = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIdList).ToDictionary(t => t.ItemId);

            var shippingOrderIdList = shippingOrderList.Select(p => p.Id).Distinct().ToList();
            // Allocations whose ids are in this list take the mark-only branch; all others are
            // reset in full.
            var soAllNotCancelId = iInstruct.GetNotCancelAssignIdList(shippingOrderIdList, soDtlIdList);

            Dictionary<ShippingOrder, List<double>> pSOAllNotAssignlIdDic = new Dictionary<ShippingOrder, List<double>>();
            Dictionary<ShippingOrder, List<string>> pSendLpnsDic = new Dictionary<ShippingOrder, List<string>>();
            List<double> pCloseAssigns = new List<double>();
            List<InvCollectData> pInvCollectDataList = new List<InvCollectData>();
            // Shared across all orders and lines and never reset, so once one line sets it, every
            // later line also gets its state updated.
            var flag = false;
            var shippingOrderSnList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderSnByDetail(soDtlIdList);
            shippingOrderList.ForEach(p =>
            {
                var lpns = new List<string>();
                var soNotAssignlIdList = new List<double>();

                p.ShippingOrderDetailList.Where(q => soDtlIdList.Contains(q.Id)).ForEach(q =>
                {
                    itemStocDataDic.TryGetValue(q.ItemId, out var isns);
                    // A line of an item with shipment-time serial numbers and no serial rows sets
                    // the flag even when none of its allocations qualify.
                    if (isns != null && isns.IsSerialNumber.HasValue && isns.IsSerialNumber.Value && isns.SerialModel == SerialModel.Shipment)
                    {
                        if (!shippingOrderSnList.Any(t => t.ShippingOrderDetailId == q.Id))
                        {
                            flag = true;
                        }
                    }

                    // Only confirmed, unpicked allocations not already being unconfirmed are
                    // handled, so a second call skips allocations marked by the first.
                    p.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == q.Id && a.IsConfirm && !a.IsPicking && !a.IsUnconfirmAssigning).ForEach(a =>
                    {
                        if (!soAllNotCancelId.Contains(a.Id))
                        {
                            //1,最后一笔分配，都关闭
                            pCloseAssigns.Add(a.Id);
                            // The inventory record is built before the fields below are cleared,
                            // so it reflects the allocation as it was.
                            pInvCollectDataList.Add(AddSoCollectData(p, q, a, (int)OperationType.Allot, employeeCode));

                            a.IsConfirm = false;
                            a.AssignerId = null;
                            a.AssignDate = null;

                            // Clears every picking reference so the allocation no longer points at
                            // a picking location, LPN, lot or onhand.
                            a.PickingQty = null;
                            a.PickingStorageLocationId = null;
                            a.PickingLpn = string.Empty;
                            a.PickingLotId = null;
                            a.PickingLotLpnOnhandId = null;

                            flag = true;
                            // The line's assigned quantity drops by the allocation's, for example
                            // 10 minus 4 leaves 6; the purchase quantity drops only by a positive
                            // allocation value.
                            q.AssignQty = q.AssignQty - a.AssignQty;
                            q.PurchaseAssignQty = q.PurchaseAssignQty - (a.PurchaseAssignQty.GetValueOrDefault() > 0 ? a.PurchaseAssignQty.Value : 0.0M);
                        }
                        else
                        {
                            //2,不是最后分配
                            a.IsUnconfirmAssigning = true;

                            flag = true;
                            // The "*" LPN is never sent for instruct cancellation, and each LPN is
                            // listed once per order.
                            if (a.Lpn != "*" && !lpns.Contains(a.Lpn))
                            {
                                lpns.Add(a.Lpn);
                            }
                            if (!soNotAssignlIdList.Contains(a.Id))
                            {
                                soNotAssignlIdList.Add(a.Id);
                            }

                        }
                    });

                    //订单明细状态
                    if (flag)
                    {
                        // Recomputes the line's state from the quantities and allocation flags
                        // changed above.
                        AppRuntime.Service.Resolve<ShippingOrderService>().UpdateSoDtlState(q);
                    }
                });
                // Each order is added at most once, and only when it has LPNs or marked
                // allocations.
                if (lpns.Count > 0 && !pSendLpnsDic.ContainsKey(p))
                {
                    pSendLpnsDic.Add(p, lpns);
                }
                if (soNotAssignlIdList.Count > 0 && !pSOAllNotAssignlIdDic.ContainsKey(p))
                {
                    pSOAllNotAssignlIdDic.Add(p, soNotAssignlIdList);
                }
            });

            // Out values are assigned only after all orders are processed; an exception thrown
            // earlier leaves them unassigned for the caller.
            closeAssigns = pCloseAssigns;
            soAllNotAssignlIdDic = pSOAllNotAssignlIdDic;
            invCollectDataList = pInvCollectDataList;
            sendLpns = pSendLpnsDic;
            return flag;
        }

        /// <summary>
        /// 关闭未完成的任务列表
        /// </summary>
        /// <param name="shippingOrderList"></param>
        /// <param name="closeAssigns"></param>
        public virtual void CloseConfirmTask(EntityList<ShippingOrder> shippingOrderList, List<double> closeAssigns)
        {
            // Only allocation ids that belong to each order are closed, using that order's type.
            var taskController = AppRuntime.Service.Resolve<TaskController>();
            foreach (var shippingOrder in shippingOrderList)
            {
                var soDtlAssignIdList = shippingOrder.ShippingOrderAssignList.Where(q => closeAssigns.Contains(q.Id)).Select(q => q.Id).ToList();
                if (soDtlAssignIdList != null && soDtlAssignIdList.Count > 0)
                {
                    // Ids are sent in pages of at most 999; for example 2000 ids gives 2000/999 =
                    // 2 with remainder 2, so 3 pages of 999, 999 and 2.
                    var pageCount = soDtlAssignIdList.Count / 999; //oracle的in最多只能999个
                    if ((soDtlAssignIdList.Count % 999) != 0)
                        pageCount = pageCount + 1;

                    for (int i = 0; i < pageCount; i++)
                    {
                        var soDtlIdList = soDtlAssignIdList.Skip(i * 999).Take(999).ToList();
                        taskController.CloseTask(shippingOrder.OrderType, soDtlIdList);
                    }
                }
            }
        }

    }
}
