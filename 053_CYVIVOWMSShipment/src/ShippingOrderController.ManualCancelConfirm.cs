/*
 * Manually cancels a shipping order's package allocations, and confirms allocation for whole
 * orders or for order lines. ManualCancelAssignSo drives the cancel. It loads the order and the
 * packages' on-hand rows, then runs ValidateManualCancel and then ManualCancelAssign, which lowers
 * matching assignment rows and fills lists supplied by the caller. It then rebuilds line
 * quantities and states from the assignments that remain. Inside one "WMS" transaction scope it
 * closes and recreates tasks, posts inventory transactions, saves the order and removes the
 * package assignments. The ConfirmAssign methods open a scope, load orders, check release and line
 * states, and pass the eligible line ids on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Services;
using CYVIVO.Threading;
using CYVIVO.WMS.Common;

using CYVIVO.Rbac;
using CYVIVO.Resources.Employees;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Data.Transaction;
using TransactionType = CYVIVO.Inventory.Transactions.TransactionType;
using CYVIVO.Inventory.Task;
using CYVIVO.Data;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 发运单 SI060501
    /// </summary>
    public partial class ShippingOrderController : DomainController
    {
        /// <summary>
        /// Rejects a cancel before anything changes. Every package must be in the on-hand view and
        /// still be pre-assigned, and no on-hand group may exceed what the order's confirmed,
        /// unpicked assignments hold. The package checks run only when pkgOnhands has rows.
        /// </summary>
        public virtual void ValidateManualCancel(
            ShippingOrder so,
            List<string> cancelPkgNos,
            List<PackingOnhandView> pkgOnhands)
        {
            var packLabelAssignController = AppRuntime.Service.Resolve<PackingLabelAssignController>();
            if (pkgOnhands.Any())
            {
                // Package numbers missing from the on-hand view are collected and reported
                // together, comma-joined, in one message.
                if (cancelPkgNos.Any(p => !pkgOnhands.Select(t => t.PackageNo).Contains(p)))
                {
                    var notAssignPkgNo = cancelPkgNos.Where(p => !pkgOnhands.Select(t => t.PackageNo).Contains(p))
                        .ToList();
                    throw new ValidationException("包装[{0}]不存在库存中".FormatArgs(string.Join(",", notAssignPkgNo)));
                }

                var packAssignList = packLabelAssignController.GetPackingLabelAssigns(cancelPkgNos);
                // One assignment record for a cancelled package in any state other than PreAssign
                // blocks the whole request; repeated package numbers are listed once.
                if (packAssignList.Any(
                    p => cancelPkgNos.Contains(p.PackageNo) && p.PackageState != PackageState.PreAssign))
                {
                    var noPreAssignPkgNo =
                        packAssignList.Where(p => cancelPkgNos.Contains(p.PackageNo) &&
                                                  p.PackageState != PackageState.PreAssign)
                            .Select(p => p.PackageNo)
                            .Distinct()
                            .ToList();
                    throw new ValidationException("包装[{0}]不是预分配，无法取消".L10nFormat(string.Join(",", noPreAssignPkgNo)));
                }
            }

            var assignList = so.ShippingOrderAssignList.Where(p => p.IsConfirm && !p.IsPicking).ToList();
            // Only rows of the cancelled packages are grouped, on the same ten fields used to
            // match assignment rows below. Qty is the negated sum, so on-hand rows of 2 and 3 in
            // one group give -5.
            var packOnhands = pkgOnhands.Where(p => cancelPkgNos.Contains(p.PackageNo)).GroupBy(p => new
            {
                p.WarehouseId,
                p.StorageLocationId,
                p.ItemId,
                p.Lot,
                p.Lpn,
                p.ItemExtPropName,
                p.StorerCode,
                p.ProjectNo,
                p.TaskNo,
                p.OnhandState
            }).Select(p => new
            {
                p.Key.WarehouseId,
                p.Key.StorageLocationId,
                p.Key.ItemId,
                p.Key.Lot,
                p.Key.Lpn,
                p.Key.ItemExtPropName,
                p.Key.StorerCode,
                p.Key.ProjectNo,
                p.Key.TaskNo,
                p.Key.OnhandState,
                Qty = p.Sum(t => t.Qty) * -1
            }).ToList();
            packOnhands.ForEach(p =>
            {
                var assigns = assignList.Where(a =>
                    a.WarehouseId == p.WarehouseId
                    && a.SourceStorageLocationId == p.StorageLocationId
                    && a.ItemId == p.ItemId
                    && a.LotCode == p.Lot
                    && a.Lpn == p.Lpn
                    && a.ItemExtPropName == p.ItemExtPropName
                    && a.StorerCode == p.StorerCode
                    && a.ProjectNo == p.ProjectNo
                    && a.TaskNo == p.TaskNo
                    && a.OnhandState == p.OnhandState).ToList();
                // Compares magnitudes because Qty is negative. A group of -5 against matching
                // assignments of 3 and 1 (total 4) fails; a total of 5 or more passes. A group
                // with no matching assignment compares against 0 and fails whenever it is nonzero.
                if (Math.Abs(p.Qty) > assigns.Sum(a => a.AssignQty))
                {
                    throw new ValidationException("取消预分配包装汇总值[{0}]大于订单分配明细的分配数汇总值[{1}]".L10nFormat(p.Qty, assigns.Sum(a => a.AssignQty)));
                }
            });

            // Tests all assignment rows on the order, confirmed or not, so this fires only when
            // the order has none at all.
            if (!so.ShippingOrderAssignList.Any() && cancelPkgNos.Any())
            {
                throw new ValidationException("没有可取消分配的分配明细".L10N());
            }
        }
        
        /// <summary>
        /// Takes each on-hand group's quantity away from its matching assignments, smallest
        /// AssignQty first, lowering the order line by the same amount. Results go back through the
        /// caller's lists: invCollectDataList gets a LaoutCancel record for each nonzero reduction,
        /// updateSoAssignIds gets every assignment id touched, and assignDtlIds gets lines left
        /// below ExpectQty.
        /// </summary>
        public virtual void ManualCancelAssign(
            ShippingOrder so,
            List<double> assignDtlIds,
            List<string> cancelPkgNos,
            List<PackingOnhandView> pkgOnhands,
            List<InvCollectData> invCollectDataList,
            List<double> updateSoAssignIds)
        {
            EntityList<ShippingOrderDetail> assignDtls = so.ShippingOrderDetailList;
            List<ShippingOrderAssign> assignList = so.ShippingOrderAssignList.Where(p => p.IsConfirm && !p.IsPicking).ToList();
            // Unlike the validation, every row of pkgOnhands is grouped here, not only rows for
            // cancelPkgNos. Each row is negated before summing, and groups are ordered from the
            // most negative up.
            var packOnhands = pkgOnhands.GroupBy(p => new
            {
                p.WarehouseId,
                p.StorageLocationId,
                p.ItemId,
                p.Lot,
                p.Lpn,
                p.ItemExtPropName,
                p.StorerCode,
                p.ProjectNo,
                p.TaskNo,
                p.OnhandState
            }).Select(p => new
            {
                p.Key.WarehouseId,
                p.Key.StorageLocationId,
                p.Key.ItemId,
                p.Key.Lot,
                p.Key.Lpn,
                p.Key.ItemExtPropName,
                p.Key.StorerCode,
                p.Key.ProjectNo,
                p.Key.TaskNo,
                p.Key.OnhandState,
                Qty = p.Sum(t => t.Qty * -1)
            }).OrderBy(o => o.Qty).ToList();

            var employeeCode = AppRuntime.Service.Resolve<EmployeeController>()
                .GetEmployeeCodeById(AppRuntime.IdentityId);

            // Only groups with negative Qty, that is positive on-hand, are consumed; groups at
            // zero or with negative stock are skipped.
            packOnhands.Where(p => p.Qty < 0).ForEach(p =>
            {
                List<ShippingOrderAssign> assigns =
                    assignList.Where(
                        a =>
                            a.WarehouseId == p.WarehouseId
                            && a.SourceStorageLocationId == p.StorageLocationId
                            && a.ItemId == p.ItemId
                            && a.LotCode == p.Lot
                            && a.Lpn == p.Lpn
                            && a.ItemExtPropName == p.ItemExtPropName
                            && a.StorerCode == p.StorerCode
                            && a.ProjectNo == p.ProjectNo
                            && a.TaskNo == p.TaskNo
                            && a.OnhandState == p.OnhandState)
                        .OrderBy(o => o.AssignQty).ToList();
                
                // Example: a remaining 5 against assignments of 3 and 4. The first is emptied
                // (transaction -3, remaining 2), the second drops to 2 (transaction -2), and the
                // loop stops.
                var packAssignQty = Math.Abs(p.Qty);
                foreach (var t in assigns)
                {
                    var soDtl = assignDtls.FirstOrDefault(d => d.Id == t.ShippingOrderDetailId);
                    var soCollectData = AddSoCollectData(so, soDtl, t, 1, employeeCode);
                    soCollectData.baseTransactionData.TransactionType = TransactionType.LaoutCancel;

                    // Either branch lowers the assignment and the line by the same amount and sets
                    // the stock transaction to its negative.
                    if (packAssignQty <= t.AssignQty)
                    {
                        t.AssignQty -= packAssignQty;
                        soCollectData.stockTrans.Qty = -packAssignQty;
                        soDtl.AssignQty -= packAssignQty;
                        // Clearing IsConfirm marks the row as changed. ManualCancelAssignSo uses
                        // that flag to refresh picking fields and confirms the row again before
                        // saving.
                        t.IsConfirm = false;
                        packAssignQty = 0;
                    }
                    else
                    {
                        packAssignQty -= t.AssignQty;
                        soCollectData.stockTrans.Qty = -t.AssignQty;
                        soDtl.AssignQty -= t.AssignQty;
                        t.IsConfirm = false;
                        t.AssignQty = 0;
                    }

                    // An assignment already at zero gives a zero transaction and is left out of
                    // inventory posting, but its id is still recorded below.
                    if (soCollectData.stockTrans.Qty != 0)
                        invCollectDataList.Add(soCollectData);

                    updateSoAssignIds.Add(t.Id);
                    // The line id is added only once, and only while the line stays below its
                    // expected quantity.
                    if (soDtl.AssignQty < soDtl.ExpectQty && assignDtlIds.All(a => a != soDtl.Id))
                        assignDtlIds.Add(soDtl.Id);
                    // If the matching assignments run out first, the leftover quantity is dropped.
                    // ValidateManualCancel rejects that case for the cancelled packages
                    // beforehand.
                    if (packAssignQty == 0)
                    {
                        break;
                    }
                }
            });
        }

        /// <summary>
        /// Cancels allocation for the given packages on order soNo and returns the saved order.
        /// </summary>
        public virtual ShippingOrder ManualCancelAssignSo(string soNo, List<string> cancelPkgNos)
        {
            var packingLabelExController = AppRuntime.Service.Resolve<PackingLabelExController>();
            var packingLabelAssignController = AppRuntime.Service.Resolve<PackingLabelAssignController>();
            var taskController = AppRuntime.Service.Resolve<TaskController>();
            var invTransactionController = AppRuntime.Service.Resolve<InvTransactionController>();

            EntityList<ShippingOrderDetail> serialOrderDetail =
                AppRuntime.Service.Resolve<ShippingOrderService>().GetSerialOrderDetail(soNo);
            // The order comes from the first loaded line, so soNo must yield at least one line.
            ShippingOrder so = serialOrderDetail.FirstOrDefault().ShippingOrder;

            // These ids serve as assignDtlIds and later feed CreateConfirmTask, so
            // ManualCancelAssign appends only lines not already listed.
            var shippingOrderDetailIdList = serialOrderDetail.Select(p => p.Id).ToList();
            List<PackingOnhandView> packOnhands = packingLabelExController.GetPackingOnhandView(cancelPkgNos);

            var updateSoAssignIds = new List<double>();
            var invCollectDataList = new List<InvCollectData>();
            ValidateManualCancel(so, cancelPkgNos, packOnhands);

            ManualCancelAssign(so, shippingOrderDetailIdList, cancelPkgNos, packOnhands, invCollectDataList, updateSoAssignIds);

            // Nothing is saved when no assignment row matched the packages.
            if (!updateSoAssignIds.Any())
                throw new ValidationException("没有可取消分配的订单分配明细行".L10N());

            var employeeCode = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);

            // Only lines owning a touched assignment are recalculated; their AssignQty is rebuilt
            // from all of their remaining assignments.
            var updateDtlIds = so.ShippingOrderAssignList
                .Where(p => updateSoAssignIds.Contains(p.Id))
                .Select(p => p.ShippingOrderDetailId).Distinct().ToList();
            so.ShippingOrderDetailList.Where(q => updateDtlIds.Contains(q.Id)).ForEach(q =>
            {
                decimal allQty = 0;
                so.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == q.Id).ForEach(a =>
                {
                    // Rows reduced to zero or below are deleted and left out of the line total.
                    if (a.AssignQty <= 0) a.SetDeleted();
                    else
                    {
                        allQty += a.AssignQty;
                        // Rows cleared during the cancel get a new assigner and time, and their
                        // picking quantity and picking on-hand id are reset to the reduced
                        // assignment.
                        if (!a.IsConfirm)
                        {
                            a.AssignerId = AppRuntime.IdentityId;
                            a.AssignDate = AppRuntime.Service.Resolve<ToolController>().GetCurrentTime();
                            a.PickingQty = a.AssignQty;
                            a.PickingLotLpnOnhandId = a.LotLpnOnhandId;
                        }
                    }
                });
                q.AssignQty = allQty;
                // For a line expecting 10: total 0 returns it to Audited, 6 gives PartAssign, and
                // 10 or more gives Assign.
                if (q.AssignQty == 0) q.OrderState = ShippingOrderState.Audited;
                else if (q.AssignQty < q.ExpectQty) q.OrderState = ShippingOrderState.PartAssign;
                else q.OrderState = ShippingOrderState.Assign;
                // Only for lines tied to a purchase line with a positive factor. For example, 12 /
                // 4 gives 3, and 10 / 3 gives 3.33333.
                if (q.PurchaseOrderDetailId.HasValue && q.ConvertFigre > 0)
                {
                    q.PurchaseAssignQty = Math.Round(q.AssignQty / q.ConvertFigre, 5);
                }
            });
            List<TaskCollectData> taskCollectDataList;

            // Every step up to trans.Complete() runs in the same "WMS" scope.
            using (var trans = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Tasks for the touched assignments are closed before new tasks are built from the
                // reduced quantities.
                if(updateSoAssignIds.Any())
                    taskController.CloseTask(so.OrderType, updateSoAssignIds);
                
                //取消分配生成任务
                taskCollectDataList = CreateConfirmTask(new EntityList<ShippingOrder> { so }, shippingOrderDetailIdList, updateSoAssignIds, employeeCode);
                if (taskCollectDataList.Any())
                {
                    EntityList<TaskManagement> tasks = taskController.CreateTask(taskCollectDataList);
                    // Allot rules for the new tasks are handed to AsyncHelper.InvokeSafe instead
                    // of running inline here.
                    AsyncHelper.InvokeSafe(() =>
                    {
                        AppRuntime.Service.Resolve<TaskController>().ExecuteTaskAllotRule(tasks);
                    });
                }

                AppRuntime.Service.Resolve<ShippingOrderService>().UpdateShippingOrderState(new List<ShippingOrder> { so });
                // Changed rows are confirmed again only after the tasks are created and the order
                // state is updated.
                so.ShippingOrderAssignList.Where(a => updateSoAssignIds.Contains(a.Id) && !a.IsConfirm).ForEach(a => { a.IsConfirm = true; });
                invTransactionController.AllotInvTransaction(invCollectDataList);
                RepositoryFactory.Save(so);
                // Package assignment records are removed with AssignCancel after inventory is
                // posted and the order is saved.
                if (cancelPkgNos.Any())
                    packingLabelAssignController.DeletePackingAssign(cancelPkgNos, TransType.AssignCancel);

                trans.Complete();
            }
            return so;
        }

        /// <summary>
        /// 按单确认分配 SI060502
        /// </summary>
        /// <param name="shippingOrderIdList">发运单Id</param>
        public virtual void ConfirmAssignShippingOrder(List<double> shippingOrderIdList, bool? isNotCreateTask = null)
        {
            using (var trans = DbAccesserFactory.TransactionScope("WMS"))
            {
                // An update with no set clauses runs on the chosen orders inside the scope before
                // they are read.
                DB.Update<ShippingOrder>()
                    .Where(p => shippingOrderIdList.Contains(p.Id))
                        .Execute();

                EntityList<ShippingOrder> shippingOrderList =
                    AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrders(shippingOrderIdList);
                ConfirmAssignShippingOrder(shippingOrderIdList, shippingOrderList, isNotCreateTask);

                trans.Complete();
            }
        }

        public virtual void ConfirmAssignShippingOrder(
            List<double> shippingOrderIdList,
            EntityList<ShippingOrder> shippingOrderList,
            bool? isNotCreateTask = null)
        {
            // Fewer loaded orders than requested ids means at least one id matched nothing, and
            // the whole batch is rejected.
            if (shippingOrderList.Count < shippingOrderIdList.Count)
            {
                throw new ValidationException("您想确认分配的发运单不存在于系统！".L10N());
            }

            // Every order must be released; all unreleased order numbers are reported together.
            var orderNos = shippingOrderList.Where(p => !p.IsRelease).Select(p => p.No).ToList();
            if (orderNos.Count > 0)
            {
                throw new ValidationException("发运单号为:{0}还没释放，不能确认分配！".L10nFormat(string.Join(",", orderNos)));
            }

            // An order passes if at least one of its lines is Audited, PartAssign, PartPicking or
            // PartDelivery.
            orderNos = shippingOrderList
                .Where(p => !p.ShippingOrderDetailList.Any(q =>
                    q.OrderState == ShippingOrderState.Audited
                    || q.OrderState == ShippingOrderState.PartAssign
                    || q.OrderState == ShippingOrderState.PartPicking
                    || q.OrderState == ShippingOrderState.PartDelivery))
                .Select(p => p.No)
                .ToList();
            if (orderNos.Count > 0)
            {
                throw new ValidationException("发运单[{0}]行状态不是审核、部分分配、部分拣货、部分发货之一，不能分配！".L10nFormat(string.Join(",", orderNos)));
            }

            // Audited lines qualify only while under-assigned, and the three partial states
            // qualify regardless. For example, an Audited line expecting 10 with 10 assigned is
            // skipped.
            var detailIds = shippingOrderList
                .SelectMany(p => p.ShippingOrderDetailList)
                .Where(p => (p.ExpectQty > p.AssignQty && p.OrderState == ShippingOrderState.Audited)
                            || p.OrderState == ShippingOrderState.PartAssign
                            || p.OrderState == ShippingOrderState.PartPicking
                            || p.OrderState == ShippingOrderState.PartDelivery)
                .Select(p => p.Id)
                .ToList();
            ConfirmAssignShippingOrder(shippingOrderList, detailIds, isNotCreateTask);
        }

        /// <summary>
        /// Line-level version of the order confirm: it runs the same update-then-load step on the
        /// lines and loads their orders by line id.
        /// </summary>
        public virtual void ConfirmAssignShippingOrderDetail(List<double> shippingOrderDetailIdList, bool? isNotCreateTask = null)
        {
            using (var trans = DbAccesserFactory.TransactionScope("WMS"))
            {
                DB.Update<ShippingOrderDetail>()
                    .Where(p => shippingOrderDetailIdList.Contains(p.Id))
                        .Execute();

                EntityList<ShippingOrder> shippingOrderList =
                    AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrdersByDetail(shippingOrderDetailIdList, null);
                ConfirmAssignShippingOrderDetail(shippingOrderDetailIdList, shippingOrderList, isNotCreateTask);

                trans.Complete();
            }
        }
    }
}
