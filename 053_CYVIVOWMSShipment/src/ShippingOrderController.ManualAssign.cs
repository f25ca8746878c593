/*
 * Assigns stock to shipping-order lines by package. ManualAssignSo loads the packages' on-hand
 * rows and the lot/LPN on-hand rows the chosen lines may draw from, then validates them. It then
 * calls ManualAssign to match each package group to one line in memory, using
 * HandleManualAssignData to add to or create an assignment record and queuing one inventory
 * allocation record per group. HandlePkgAssignSoData then re-totals each line from its assignment
 * records and fills in the picking fields. Only after that does ManualAssignSo open a database
 * transaction to close and create tasks, confirm assignments, post inventory, save the order and
 * record the package assignments.
 */
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Task;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.CSM;
using CYVIVO.Services;
using CYVIVO.Threading;
using CYVIVO.Core;
using CYVIVO.WMS.Common.Datas;
using System.Data;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController : DomainController
    {
        /// <summary>
        /// 手工分配，一个明细只能对应一个包装分配
        /// </summary>
        /// <param name="so"></param>
        /// <param name="assignDtlIds"></param>
        /// <param name="assignPkgNos"></param>
        /// <param name="pkgOnhands"></param>
        /// <param name="onhands"></param>
        /// <param name="invCollectDataList"></param>
        /// <param name="updateSoAssignIds"></param>
        public virtual void ManualAssign(ShippingOrder so, List<double> assignDtlIds, List<string> assignPkgNos, List<PackingOnhandView> pkgOnhands, EntityList<LotLpnOnhand> onhands, List<InvCollectData> invCollectDataList, List<double> updateSoAssignIds)
        {
            // Only lines whose Id is in assignDtlIds take part; other lines of the order and their
            // assignments are left as they are.
            var assignDtls = so.ShippingOrderDetailList.Where(p => assignDtlIds.Contains(p.Id)).ToList();
            // Unconfirmed assignments of the chosen lines are dropped so this run replaces them;
            // confirmed ones stay and keep counting toward their line.
            var updateSoAssigns = so.ShippingOrderAssignList.Where(a => !a.IsConfirm && assignDtlIds.Contains(a.ShippingOrderDetailId)).ToList();
            updateSoAssigns.ForEach((t) =>
            {
                so.ShippingOrderAssignList.Remove(t);
            });
            // Re-totals each chosen line from the assignments that remain, counting only positive
            // quantities, so AssignQty starts from what is already confirmed.
            assignDtls.ForEach(d => d.AssignQty = so.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == d.Id && a.AssignQty > 0).Sum(a => a.AssignQty));
            // Package rows with identical stock keys are merged and their Qty summed; the groups
            // are then handled smallest first.
            var pkgList =
                pkgOnhands.GroupBy(p =>
                        new { WarehouseId = p.WarehouseId, StorageLocationId = p.StorageLocationId, ItemId = p.ItemId, Lot = p.Lot, Lpn = p.Lpn, ItemExtProp = p.ItemExtProp, ItemExtPropName = p.ItemExtPropName, StorerCode = p.StorerCode, ProjectNo = p.ProjectNo, TaskNo = p.TaskNo, OnhandState = p.OnhandState })
                    .Select(p => new { WarehouseId = p.Key.WarehouseId, StorageLocationId = p.Key.StorageLocationId, ItemId = p.Key.ItemId, Lot = p.Key.Lot, Lpn = p.Key.Lpn, ItemExtProp = p.Key.ItemExtProp, ItemExtPropName = p.Key.ItemExtPropName, StorerCode = p.Key.StorerCode, ProjectNo = p.Key.ProjectNo, TaskNo = p.Key.TaskNo, OnhandState = p.Key.OnhandState, Qty = p.Sum(t => t.Qty) }).OrderBy(o => o.Qty).ToList();
            // Used as the operator on every inventory record queued below.
            string employeeCode = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            // Groups whose total is zero or negative are skipped and never reach the checks at the
            // end of this block.
            pkgList.Where(p => p.Qty > 0).ForEach(p =>
            {
                // Warehouse, location, item and lot must be equal; an empty LPN, storer, project
                // or task on the package matches any value on the on-hand row.
                var onhand = onhands.FirstOrDefault(o => o.WarehouseId == p.WarehouseId && o.StorageLocationId == p.StorageLocationId && o.ItemId == p.ItemId && o.LotCode == p.Lot && (string.IsNullOrEmpty(p.Lpn) || o.Lpn == p.Lpn) && (string.IsNullOrEmpty(p.StorerCode) ? true : o.StorerCode == p.StorerCode) && (string.IsNullOrEmpty(p.ProjectNo) ? true : o.ProjectNo == p.ProjectNo) && (string.IsNullOrEmpty(p.TaskNo) ? true : o.TaskNo == p.TaskNo));
                // Lines with more already assigned are tried first; lines that are already full
                // can pass this filter but are skipped by the first check in the loop.
                var dtlList = assignDtls.OrderByDescending(d => d.AssignQty).Where(d => d.AssignQty < d.ExpectQty || (!d.AssignQty.IsNullOrEmpty() && Equals(d.ItemExtProp, p.ItemExtProp))).ToList();   //相同特性的优先分配
                decimal assignQty = 0;
                foreach (var d in dtlList)
                {
                    if (d.AssignQty >= d.ExpectQty) continue;
                    // Only lines that carry a property name require the package property to be
                    // equal; lines without one accept any property.
                    if (!string.IsNullOrEmpty(d.ItemExtPropName) && !d.ItemExtProp.Equals(p.ItemExtProp)) continue; //续启特性必须相同
                    if (d.AppointStorageLocationId > 0 && d.AppointStorageLocationId != p.StorageLocationId) continue;  //当明细有储位指定必须匹配
                    if (d.AppointLotId > 0 && d.AppointLot.Code != p.Lot) continue;  //当明细有批号指定必须匹配
                    if (!string.IsNullOrEmpty(d.AppointLpn) && d.AppointLpn != p.Lpn) continue;  //当明细有指定LPN必须匹配
                    if (!string.IsNullOrEmpty(d.AppointProject) && d.AppointProject != p.ProjectNo) continue;  //当明细有指定项目必须匹配
                    if (!string.IsNullOrEmpty(d.AppointTaskNo) && d.AppointTaskNo != p.TaskNo) continue;  //当明细有指定任务单必须匹配

                    ShippingOrderAssign soAssign = null;
                    decimal transQty = 0;
                    // transQty is the smaller of the group quantity and what the line still needs,
                    // e.g. a group of 8 against a line expecting 10 with 6 assigned gives 4.
                    if (p.Qty > d.ExpectQty - d.AssignQty)
                    {
                        transQty = d.ExpectQty - d.AssignQty;
                    }
                    else
                    {
                        transQty = p.Qty;
                    }
                    assignQty += transQty;
                    // The line's AssignQty is raised here so the next package group sees what is
                    // still open. It is recalculated later in HandlePkgAssignSoData from the assign
                    // records.
                    d.AssignQty += transQty;
                    // Adds to an existing assignment for the same line and on-hand row, or creates
                    // a new one, and returns it for the inventory record.
                    soAssign = HandleManualAssignData(so, d, updateSoAssignIds, onhand, transQty);
                    //分配仓库库存库存commit
                    var soStockTrans = AddSoCollectData(so, d, soAssign, 1, employeeCode);
                    // The queued record is marked as a manual shipping allocation and given this
                    // line's quantity, overwriting whatever quantity it carried.
                    soStockTrans.baseTransactionData.TransactionType = TransactionType.SoManualAlloc;
                    soStockTrans.stockTrans.Qty = transQty;
                    invCollectDataList.Add(soStockTrans);
                    // Stops at the first eligible line, so one package group feeds at most one
                    // line.
                    break;
                }
                // Thrown when no line accepted the group.
                if (assignQty <= 0) throw new ValidationException("明细分配数量小于等于0".L10N());
                // Thrown when the group could not be placed whole. For example, with groups of 5
                // and 8 and a line needing 10, the 5 group takes 5, the 8 group gets only the
                // remaining 5, and this throws, because packages are not split across lines.
                if (p.Qty > assignQty) throw new ValidationException("包装分配数量[{0}]大于明细需求数量[{1}]".L10nFormat(p.Qty, assignQty));
            });

        }
        /// <summary>
        /// 处理出库手工分配数据
        /// </summary>
        /// <param name="so"></param>
        /// <param name="dtl"></param>
        /// <param name="updateSoAssignIds"></param>
        /// <param name="onhand"></param>
        /// <param name="transQty"></param>
        /// <returns></returns>
        private ShippingOrderAssign HandleManualAssignData(ShippingOrder so, ShippingOrderDetail dtl, List<double> updateSoAssignIds, LotLpnOnhand onhand, decimal transQty)
        {
            ShippingOrderAssign soAssign = null;
            // Because ManualAssign removed the line's unconfirmed assignments, a match here is
            // either a confirmed assignment or one created earlier in this same run.
            var tempSoAssign = so.ShippingOrderAssignList.FirstOrDefault(assign => assign.ShippingOrderDetailId == dtl.Id && assign.LotLpnOnhandId == onhand.Id);
            //Solution是否有更新的出库分配明细
            if (tempSoAssign != null)
            {
                soAssign = tempSoAssign;
                soAssign.AssignQty = soAssign.AssignQty + transQty;
                soAssign.IsConfirm = false;
                // The reused assignment's Id is collected; ManualAssignSo passes this list to
                // CloseTask.
                updateSoAssignIds.Add(soAssign.Id);
            }

            //没有新增出库分配
            else
            {
                soAssign = new ShippingOrderAssign();
                soAssign.GenerateId();
                soAssign.ShippingOrderId = dtl.ShippingOrderId;
                soAssign.ShippingOrderDetailId = dtl.Id;
                soAssign.ItemId = dtl.ItemId;
                soAssign.IsManual = false;
                soAssign.IsConfirm = false;
                soAssign.ItemExtPropName = dtl.ItemExtPropName;
                soAssign.ItemExtProp = dtl.ItemExtProp;
                soAssign.SourceStorageLocationId = onhand.StorageLocationId;
                soAssign.LotId = onhand.LotId;
                soAssign.LotLpnOnhandId = onhand.Id;
                soAssign.AssignQty = transQty;
                soAssign.ProjectNo = onhand.ProjectNo;
                soAssign.TaskNo = onhand.TaskNo;
                soAssign.StorerCode = onhand.StorerCode;
                soAssign.OnhandState = onhand.State;
                soAssign.Lpn = onhand.Lpn;
                soAssign.FEvtatroZczh1 = dtl.Item?.FEvtatroZczh1;
                soAssign.FEvtatroYxqx = dtl.Item?.FEvtatroYxqx;

                // AssignId is "D" plus one more than the largest numeric suffix in the list, e.g.
                // D1 and D3 give D4, and an empty list gives D1. Every existing AssignId must be a
                // one-character prefix followed by an integer, or int.Parse throws.
                int maxAssignId = 0;
                if (so.ShippingOrderAssignList.Count > 0)
                {
                    maxAssignId = so.ShippingOrderAssignList.Max(c => int.Parse(c.AssignId.Substring(1, c.AssignId.Length - 1)));
                }
                else
                {
                    maxAssignId = 0;
                }
                soAssign.AssignId = "D" + (maxAssignId + 1).ToString().Trim();
                //- 处理换算数量
                if (dtl.PurchaseOrderDetailId.HasValue && dtl.ConvertFigre > 0)
                {
                    soAssign.PurchaseAssignQty = Math.Round(soAssign.AssignQty / dtl.ConvertFigre, 5);
                }
                // Adding the record to the order's list lets later groups in the same run find it
                // and build the next AssignId from it.
                so.ShippingOrderAssignList.Add(soAssign);
            }
            return soAssign;
        }
        /// <summary>
        /// 按包装分配出库单
        /// </summary>
        /// <param name="so"></param>
        /// <param name="assignDtlIds"></param>
        /// <param name="assignPkgNos"></param>
        /// <returns></returns>
        public virtual ShippingOrder ManualAssignSo(ShippingOrder so, List<double> assignDtlIds, List<string> assignPkgNos)
        {
            var packageService = AppRuntime.Service.Resolve<PackingLabelExController>();
            var packingAssignService = AppRuntime.Service.Resolve<PackingLabelAssignController>();
            var invOnhandService = AppRuntime.Service.Resolve<InvOnhandController>();
            var taskService = AppRuntime.Service.Resolve<TaskController>();
            var transService = AppRuntime.Service.Resolve<InvTransactionController>();
            var assignDtls = so.ShippingOrderDetailList.Where(p => assignDtlIds.Contains(p.Id)).ToList();
            var pkgNos = assignPkgNos;
            // On-hand rows of the given package numbers, which ManualAssign groups and places.
            var pkgOnhands = packageService.GetPackingOnhandView(pkgNos);
            List<double> itemIds = assignDtls.Select(p => p.ItemId).Distinct().ToList();
            // The lines' appointed areas, locations, LPNs, lots and properties narrow the on-hand
            // lookup; zero or empty appointments are left out of the lists.
            List<double> areaIds = assignDtls.Where(p => p.AppointStorageAreaId > 0).Select(p => (double)p.AppointStorageAreaId.Value).Distinct().ToList();
            List<double> locIds = assignDtls.Where(p => p.AppointStorageLocationId > 0).Select(p => (double)p.AppointStorageLocationId.Value).Distinct().ToList();
            var lpns = assignDtls.Where(p => !string.IsNullOrEmpty(p.AppointLpn)).Select(p => p.AppointLpn).Distinct().ToList();
            var lotIds = assignDtls.Where(p => p.AppointLotId > 0).Select(p => (double)p.AppointLotId.Value).Distinct().ToList();
            // A line without an appointed project or task contributes "*" instead of being left
            // out.
            var projectNos = assignDtls.Select(p => string.IsNullOrEmpty(p.AppointProject) ? "*" : p.AppointProject).Distinct().ToList();
            var taskNos = assignDtls.Select(p => string.IsNullOrEmpty(p.AppointTaskNo) ? "*" : p.AppointTaskNo).Distinct().ToList();
            var extProps = assignDtls.Where(p => !string.IsNullOrEmpty(p.ItemExtProp)).Select(p => p.ItemExtProp).Distinct().ToList();

            // The shipper code is passed in the argument named for warehouse ids.
            List<string> warehouseIds = new List<string>
                {
                    so.ShipperCode,
                };
            var onhands = invOnhandService.GetLotLpnOnhands(so.ShippingWareHouseId, itemIds, warehouseIds, areaIds, locIds, lpns, lotIds, projectNos, taskNos, extProps, null);

            List<double> closeTask = new List<double>();
            List<InvCollectData> invCollectDataList = new List<InvCollectData>();
            // Validation runs against the package and on-hand rows before any line is changed.
            ValidateManualAssign(assignPkgNos, pkgOnhands, onhands);
            // closeTask receives the Ids of reused assignments. This call and
            // HandlePkgAssignSoData change only the in-memory order, so their exceptions are
            // raised before the transaction opens.
            ManualAssign(so, assignDtlIds, assignPkgNos, pkgOnhands, onhands, invCollectDataList, closeTask);
            string userId = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            //处理包装数据
            HandlePkgAssignSoData(so, assignDtlIds);

            List<TaskCollectData> taskDatas;
            // All writes below share one transaction scope. Since db.Complete is its last
            // statement, it is reached only if every earlier step returned without throwing.
            using (var db = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                if (closeTask.Any())
                    taskService.CloseTask(so.OrderType, closeTask);
                // Confirmation tasks are built for the chosen lines before their assignments are
                // flagged confirmed below.
                taskDatas = CreateConfirmTask(new EntityList<ShippingOrder>() { so }, assignDtlIds, userId);
                if (taskDatas.Any())
                {
                    var tasks = taskService.CreateTask(taskDatas);
                    // Allot rules run through AsyncHelper.InvokeSafe on the tasks just created.
                    AsyncHelper.InvokeSafe(() => AppRuntime.Service.Resolve<TaskController>().ExecuteTaskAllotRule(tasks));
                }
                AppRuntime.Service.Resolve<ShippingOrderService>().UpdateShippingOrderState(new List<ShippingOrder>() { so });

                // Every still-unconfirmed assignment of the chosen lines is flagged confirmed
                // before the order is saved, so the next manual run keeps it rather than removing
                // it.
                so.ShippingOrderAssignList.Where(a => assignDtlIds.Contains(a.ShippingOrderDetailId) && !a.IsConfirm).ForEach(a =>
                {
                    a.IsConfirm = true;
                });

                //处理库存
                transService.AllotInvTransaction(invCollectDataList);

                RepositoryFactory.Save(so);


                List<PackAssignData> datas = new List<PackAssignData>();
                // Each package number gets a record linking it to this order with state
                // InAppointment, created under transaction type SoAlloc.
                assignPkgNos.ForEach(p =>
                {
                    PackAssignData item = new PackAssignData();
                    item.PackageNo = p;
                    item.OrderNo = so.No;
                    item.EntityType = typeof(ShippingOrder).FullName;
                    item.State = PackageState.InAppointment;
                    datas.Add(item);
                });
                packingAssignService.CreatePackingAssign(datas, TransType.SoAlloc);
                db.Complete();
            }
            return so;
        }
        /// <summary>
        /// 处理包装数据
        /// </summary>
        /// <param name="so"></param>
        /// <param name="assignDtlIds"></param>
        private void HandlePkgAssignSoData(ShippingOrder so, List<double> assignDtlIds)
        {
            var pickTos = AppRuntime.Service.Resolve<WarehouseController>().GetPickToStorageLocation(new List<double>() { so.ShippingWareHouseId });
            // Only the pick-to location of the shipping warehouse is used; if none exists, target
            // locations are left unset.
            var pickTo = pickTos.FirstOrDefault(s => s.WarehouseId == so.ShippingWareHouseId);
            //处理出库单明细是否完全分配、预分配
            so.ShippingOrderDetailList.Where(q => assignDtlIds.Contains(q.Id)).ForEach(q =>
            {
                decimal allQty = 0;
                var assign = so.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == q.Id);
                assign.ForEach(a =>
                {
                    // Assignments with zero or negative quantity are marked deleted and left out
                    // of the line total.
                    if (a.AssignQty <= 0) a.PersistenceStatus = PersistenceStatus.Deleted;
                    else
                    {
                        allQty = allQty + a.AssignQty;
                        // Confirmed assignments keep their picking data; only unconfirmed ones get
                        // the assigner, the time and picking fields copied from their source.
                        if (!a.IsConfirm)
                        {
                            a.AssignerId = AppRuntime.IdentityId;  //分配人
                            a.AssignDate = AppRuntime.Service.Resolve<ToolController>().GetCurrentTime(); //分配时间
                            a.PickingQty = a.AssignQty;  //拣货数量
                            a.PickingStorageLocationId = a.SourceStorageLocationId;  //发货储位
                            a.PickingLpn = a.Lpn;
                            a.PickingLotId = a.LotId;
                            a.PickingLotLpnOnhandId = a.LotLpnOnhandId;
                            // An existing non-zero target location is kept.
                            if (pickTo != null && (!a.TargetStorageLocationId.HasValue || a.TargetStorageLocationId.Value == 0))
                            {
                                a.TargetStorageLocationId = pickTo.Id;
                            }
                        }
                    }
                });
                // The line total is rebuilt from the records, replacing the running value
                // ManualAssign kept.
                q.AssignQty = allQty;
                // For example, expected 10 with assignments of 4 and 3 gives 7 and PartAssign,
                // while 10 or more gives Assign; a total of 0 leaves OrderState unchanged.
                if (q.AssignQty > 0)
                {
                    if (q.AssignQty < q.ExpectQty) q.OrderState = ShippingOrderState.PartAssign;
                    else q.OrderState = ShippingOrderState.Assign;
                }

                // Applies the same five-place purchase-unit conversion as for a new assignment,
                // using the line total.
                if (q.PurchaseOrderDetailId.HasValue && q.ConvertFigre > 0)
                    q.PurchaseAssignQty = Math.Round(q.AssignQty / q.ConvertFigre, 5);
            });
        }
    }
}
