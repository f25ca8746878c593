/*
 * Picks shipping orders either by detail line ids or by assignment ids, and builds the inventory
 * and task records for one assignment. Both entry points follow the same path. They load the
 * owning orders with view properties, open a transaction on the WMS database and run an update
 * filtered to the given ids. They then gather the matching child rows from the loaded orders and
 * check them. Only after every check passes do they call PickingShippingOrder and complete the
 * transaction. GetAssignTransactionDatas and GetAssignTaskDatas turn a single assignment into
 * inventory collect data and a task-finish record.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Common;
using System.Data;
using System.Linq;
using System.Transactions;
using System.Linq.Expressions;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.AspNetCore;
using CYVIVO.LES;
using CYVIVO.Resources;
using CYVIVO.Rbac;
using CYVIVO.Core;
using CYVIVO.LogEvent;
using CYVIVO.WMS.Shipment.Models;
using CYVIVO.Inventory.Transactions;
using System.Reflection.Emit;
using CYVIVO.ShipPlan;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.MES;
using CYVIVO.Inventory.Task;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Labels;
using CYVIVO.Items;
using CYVIVO.Inventory;
using CYVIVO.Oauth2Request;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController : DomainController
    {
        /// <summary>
        /// 发运单明细拣货
        /// </summary>
        /// <param name="shippingOrderDetailIdList"></param>
        /// <param name="fromUI"></param>
        public virtual PickingToShipData PickingShippingOrderDetail(
            List<double> shippingOrderDetailIdList, bool fromUI = false)
        {
            var locals = new
            {
                shippingOrderDetailIdList
            };
            PickingToShipData pickingToShipData = new PickingToShipData();
            EntityList<ShippingOrder> shippingOrders = AppRuntime.Service.Resolve<ShippingOrderService>().
                GetShippingOrdersByDetail(locals.shippingOrderDetailIdList, new EagerLoadOptions().LoadWithViewProperty());
            using (SingleTransactionScope trans = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                try
                {
                    // The update runs inside the transaction before any state check, so it is part
                    // of whatever the scope later completes or abandons.
                    DB.Update<ShippingOrderDetail>().Where(p => locals.shippingOrderDetailIdList.Contains(p.Id))
                      .Execute();
                    var shippingOrderDetailList = new EntityList<ShippingOrderDetail>();
                    shippingOrders.ForEach(p =>
                    {
                        p.ShippingOrderDetailList.Where(s => locals.shippingOrderDetailIdList.Contains(s.Id))
                           .ForEach(q => shippingOrderDetailList.Add(q));
                    });
                    // Each detail is added once even if its id appears twice in the input. A
                    // duplicated id therefore makes the count fall short and also raises this
                    // error.
                    if (shippingOrderDetailList.Count < locals.shippingOrderDetailIdList.Count)
                    {
                        throw new ValidationException("您想拣货的发运单明细不存在于系统！".L10N());
                    }
                        
                    // Only UI calls are blocked for package-based orders. Calls with fromUI false
                    // skip this check and the label mix check below.
                    if (fromUI && shippingOrders.Any(p => p.IsPickByPackage))
                    {
                        throw new ValidationException("按包装分配单据，只能在移动端拣货".L10N());
                    }


                    //查询发运单是否可以拣货 是否已经释放
                    var strList = shippingOrderDetailList.Where(p => !p.ShippingOrder.IsRelease).Select(p => p.ShippingOrder.No).Distinct().ToList();
                    if (strList.Count > 0)
                    {
                        throw new ValidationException("发运单号为:{0}还没释放，不能拣货！".L10nFormat(string.Join(",", strList)));
                    }

                    //查询发运单是否可以拣货 是否已经确认分配 即是否有状态为分配的未确认的分配消息
                    strList = shippingOrderDetailList.Where(q => q.OrderState == ShippingOrderState.Audited).Select(p => p.LineNo)
                        .ToList();
                    if (strList.Count > 0)
                    {
                        throw new ValidationException("发运单行号为:{0}还没确认分配，不能拣货！".L10nFormat(string.Join(",", strList)));
                    }

                    //查询发运单明细是否可以拣货 是否已经拣货状态状态为分配 部分分配 部分拣货 和部分发运
                    strList = shippingOrderDetailList.Where(q => q.OrderState != ShippingOrderState.Assign
                           && q.OrderState != ShippingOrderState.PartAssign && q.OrderState != ShippingOrderState.PartPicking
                           && q.OrderState != ShippingOrderState.PartDelivery).Select(p => p.LineNo)
                          .ToList();
                    if (strList.Count > 0)
                    {
                        throw new ValidationException("发运单行号为:{0}已经拣货，不能重复操作！".L10nFormat(string.Join(",", strList)));
                    }
                    var shippingOrderAssignIdList = new List<double>();
                    shippingOrders.ForEach(p =>
                    {
                        // An assignment is picked only when both its own state and its detail pick
                        // state are Assign and it belongs to one of the requested details.
                        // AddIfNotExists keeps each assignment id once.
                        p.ShippingOrderAssignList.Where(q => q.OrderState == ShippingOrderState.Assign
                            && q.ShippingOrderDetailPickState == ShippingOrderState.Assign && locals.shippingOrderDetailIdList.Contains(q.ShippingOrderDetailId))
                            .ForEach(s => shippingOrderAssignIdList.AddIfNotExists(s.Id));
                    });
                    if (shippingOrderAssignIdList.Count == 0)
                    {
                        throw new ValidationException("当前没有数据需要拣货！".L10N());
                    }

                    if (fromUI)
                    {
                        var shippingOrderSnNos = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderSnNos(shippingOrders.Select(p => p.Id).ToList());
                        if (shippingOrderSnNos.Any())
                        {
                            var labels = AppRuntime.Service.Resolve<PackingLabelExService>().GetHighestLabelBaseDatas(shippingOrderSnNos.ToList());
                            // Only a mix type of 2 is rejected on this path, whereas picking by
                            // assignment also rejects type 1.
                            if (labels.Any() && GetMixLabelType(labels) == 2) throw new ValidationException("存在混包混物料包装，必须整单拣货！".L10N());
                        }
                    }
                    // All loaded orders are passed together with both id lists, so
                    // PickingShippingOrder receives the requested details and the assignments
                    // selected above.
                    pickingToShipData = PickingShippingOrder(shippingOrders,
                        locals.shippingOrderDetailIdList, shippingOrderAssignIdList);
                }
                catch (Exception e)
                {
                    // Every failure is rethrown as a ValidationException carrying only the
                    // message. Control then leaves the using block without reaching
                    // trans.Complete().
                    throw new ValidationException(e.Message);
                }
                trans.Complete();
                return pickingToShipData;
            }
        }
        /// <summary>
        /// 根据发运单分配消息拣货
        /// </summary>
        /// <param name="shippingOrderAssignIdList"></param>
        /// <param name="fromUI"></param>
        public virtual PickingToShipData PickingShippingOrderAssign(
            List<double> shippingOrderAssignIdList, bool fromUI = false)
        {
            var locals = new
            {
                shippingOrderAssignIdList = shippingOrderAssignIdList,
                shippingOrderDetailIdList = new List<double> { }
            };
            // Orders are loaded from the assignment ids before the transaction opens. Validation
            // failures here are thrown unwrapped, unlike in the detail path.
            EntityList<ShippingOrder> shippingOrders = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrdersByAssign(locals.shippingOrderAssignIdList, new EagerLoadOptions().LoadWithViewProperty());
            using (SingleTransactionScope trans = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                DB.Update<ShippingOrderAssign>().Where(p => locals.shippingOrderAssignIdList.Contains(p.Id))
                    .Execute();
                var shippingOrderAssignList = new EntityList<ShippingOrderAssign>();
                shippingOrders.ForEach(p =>
                {
                    p.ShippingOrderAssignList.Where(s => locals.shippingOrderAssignIdList.Contains(s.Id))
                        .ForEach(q => shippingOrderAssignList.Add(q));
                });

                // On this path the package check runs before the existence check, so a UI call on
                // a package-based order fails with this message even if some ids are missing.
                if (fromUI && shippingOrders.Any(p => p.IsPickByPackage))
                {
                    throw new ValidationException("按包装分配单据，只能在移动端拣货".L10N());
                }

                // Fewer matches than requested ids means an unknown id, or an id repeated in the
                // input.
                if (shippingOrderAssignList.Count < locals.shippingOrderAssignIdList.Count)
                {
                    throw new ValidationException("您想拣货的发运单分配消息不存在于系统！".L10N());
                }

                //查询发运单是否可以拣货 是否已经确认分配 即是否有状态为分配的未确认的分配消息
                var strList = shippingOrderAssignList.Where(p => !p.IsConfirm).Select(p => p.ShippingOrderDetail.LineNo)
                    .Distinct().ToList();
                if (strList.Count > 0)
                {
                    throw new ValidationException("发运单行号为:{0}还没确认分配，不能拣货！".L10nFormat(string.Join(",", strList)));
                }

                // These line numbers are not de-duplicated, so a line with several picked
                // assignments is listed several times.
                strList = shippingOrderAssignList.Where(q => q.IsPicking).Select(p => p.ShippingOrderDetail.LineNo).ToList();
                if (strList.Count > 0)
                {
                    throw new ValidationException("发运单号为:{0}已经拣货，不能重复操作！".L10nFormat(string.Join(",", strList)));
                }

           
                if (fromUI)
                {
                    var shippingOrderSnNos = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderSnNos(shippingOrders.Select(p => p.Id).ToList());
                    if (shippingOrderSnNos.Any())
                    {
                        var labels = AppRuntime.Service.Resolve<PackingLabelExService>().GetHighestLabelBaseDatas(shippingOrderSnNos.ToList());
                        if (labels.Any())
                        {
                            var mixType = GetMixLabelType(labels);
                            // Both mix types 1 and 2 block UI picking by assignment.
                            if (mixType == 1 || mixType == 2) throw new ValidationException("存在混包混物料包装，只能整单拣货！".L10N());
                        }
                    }
                }
                // An empty detail id list is passed, so PickingShippingOrder works only from the
                // assignment ids.
                PickingToShipData pickingToShipData =
                    PickingShippingOrder(shippingOrders, locals.shippingOrderDetailIdList,
                        locals.shippingOrderAssignIdList);
                trans.Complete();
                return pickingToShipData;
            }
        }

        /// <summary>
        /// 获取分配出的数据
        /// </summary>
        /// <param name="so"></param>
        /// <param name="soDtl"></param>
        /// <param name="soAssign"></param>
        /// <param name="pickerCode"></param>
        /// <param name="isAllowOut"></param>
        /// <returns></returns>
        public virtual List<InvCollectData> GetAssignTransactionDatas(ShippingOrder so, ShippingOrderDetail soDtl, ShippingOrderAssign soAssign, string pickerCode, bool isAllowOut)
        {
            // Returns one or two records depending on whether the picked stock is the same onhand
            // row that was assigned.
            List<InvCollectData> collectDatas = new List<InvCollectData> { };
            // 库位相同的话，库存扣除下架库存。下架库存为下架数减去优先出数
            if (soAssign.LotLpnOnhandId == soAssign.PickingLotLpnOnhandId)
            {
                // 下架数多于分配数时
                if (soAssign.PickingQty > soAssign.AssignQty)
                {
                    // Picking more than was assigned from the same onhand row is allowed only when
                    // isAllowOut is true. Example: assigned 10, picked 12 gives one record for 10
                    // and a second for the remaining 2.
                    if (!isAllowOut)
                    {
                        throw new ValidationException("拣货数不能大于分配数".L10N());
                    }
                    // 减去优先出
                    collectDatas.Add(PickingInvTransaction(so, soDtl, soAssign, pickerCode, true, soAssign.AssignQty, false));

                    // 更新原有的库存,剩余就是智能分配数
                    collectDatas.Add(PickingInvTransaction(so, soDtl, soAssign, pickerCode, false, soAssign.PickingQty.Value - soAssign.AssignQty, true));
                }
                else
                {
                    // A null PickingQty also ends up here, because a lifted comparison with null
                    // is false.
                    collectDatas.Add(PickingInvTransaction(so, soDtl, soAssign, pickerCode, true, 0, false));
                }
            }
            else
            {
                // When the picked onhand row differs from the assigned one, the allocation release
                // record is added first, followed by the picking transaction for the picked row.
                collectDatas.Add(ReleaseAllotInvCollectData(so, soDtl, soAssign, pickerCode));
                collectDatas.Add(PickingInvTransaction(so, soDtl, soAssign, pickerCode, false, 0, false));
            }
            return collectDatas;
        }

        /// <summary>
        /// 获取任务数据集合
        /// </summary>
        /// <param name="so"></param>
        /// <param name="soAssign"></param>
        /// <param name="empList"></param>
        /// <returns></returns>
        public virtual List<TaskFinishData> GetAssignTaskDatas(ShippingOrder so, ShippingOrderAssign soAssign, List<double> empList)
        {
            // The list always holds exactly one entry.
            List<TaskFinishData> taskFinishDatas = new List<TaskFinishData>();

            StockTrans stockTrans = new StockTrans();
            // PickingStorageLocationId, TargetStorageLocationId, PickingQty and PickingLotId must
            // all have values. Calling .Value on any of them when it is null throws
            // InvalidOperationException.
            stockTrans.FromLocationId = soAssign.PickingStorageLocationId.Value;
            stockTrans.FromLpn = soAssign.PickingLpn;
            stockTrans.ToLocationId = soAssign.TargetStorageLocationId.Value;
            stockTrans.ToLpn = soAssign.TargetLpn;
            stockTrans.Qty = soAssign.PickingQty.Value;

            // The assignment id serves as the task source, and the detail id as the bill line.
            taskFinishDatas.Add(new TaskFinishData
            {
                OrderType = so.OrderType,
                EmployeeIdList = empList,
                BillDtlId = soAssign.ShippingOrderDetailId,
                TaskSourceId = soAssign.Id,
                LotId = soAssign.PickingLotId.Value,
                StockTrans = stockTrans
            });
            return taskFinishDatas;
        }
    }
}
