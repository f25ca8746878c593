/*
 * Handles whole-order picking: loading an order's picking tasks for a scan and committing
 * submitted picks. WholeBillScanSo checks the order against the warehouse and selects the
 * counterpart name by order type. It loads the order's Package and Pick tasks, adds package rows
 * for pick-by-package orders, then calls SetWholePickTaskData. SetWholePickTaskData adds a row per
 * visible task and claims New or Released tasks for the current user by moving them to Picking.
 * SubmitWholePickingDatas runs in one WMS transaction. It requires exact quantities and sends each
 * assign to its warehouse's PICKTO location. It then saves and hands the assign ids to
 * PickingShippingOrderAssign.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.DataSync;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Oauth2Request;
using CYVIVO.Services;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Core.Items;
using CYVIVO.Resources;
using CYVIVO.Data.Transaction;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Warehouses;
using CYVIVO.Packages;
using CYVIVO.Warehouses;

using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment.Models;
using CYVIVO.WMS.Shipment.Interfaces.Data;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.ShipPlan;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Data;
using Operator = CYVIVO.Inventory.Task.TaskOperator;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class ShipmentController : DomainController, IShipmentService
    {

        /// <summary>
        /// Commits whole-order picks for the given submissions, each matched to an assign through
        /// its TaskSourceId, and returns the result of PickingShippingOrderAssign.
        /// </summary>
        private PickingToShipData SubmitWholePickingDatas(List<SubmitPickingTaskData> submitDataList)
        {
            var keyLoad = new EagerLoadOptions();
            keyLoad.LoadWith(ShippingOrderSn.ShippingOrderDetailProperty);
            keyLoad.LoadWith(ShippingOrderSn.ShippingOrderProperty);
            var shippingOrderAssignIdList = submitDataList.Select(p => p.TaskSourceId).ToList();
            var controller = AppRuntime.Service.Resolve<ShippingOrderController>();
            PickingToShipData result;
            // Every check and write below shares this scope; a ValidationException thrown before
            // Complete leaves nothing committed.
            using (var scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                DB.Update<ShippingOrderAssign>().Where(p => shippingOrderAssignIdList.Contains(p.Id)).Execute();
                var ShippingOrderAssigns = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderAssign(shippingOrderAssignIdList, keyLoad);
                var pickingToStorageLocations = new Dictionary<double, CYVIVO.Warehouses.StorageLocation>();

                //--获取物料数据
                var itemIdList = ShippingOrderAssigns.Select(p => p.ItemId).Distinct().ToList();
                var itemDatasDic = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIdList, null).ToDictionary(p => p.ItemId);
                var shippingOrderDetailIdList = ShippingOrderAssigns.Select(p => p.ShippingOrderDetailId).Distinct().ToList();
                var shippingOrderDetails = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderDetailList(shippingOrderDetailIdList, null).ToList();
                // Lot counts are checked across all affected details and assigns before any single
                // assign is changed.
                controller.CheckPickingLotCount(shippingOrderDetails, ShippingOrderAssigns.ToList());
                foreach (var assign in ShippingOrderAssigns)
                {
                    var submitData = submitDataList.FirstOrDefault(p => p.TaskSourceId == assign.Id);
                    // The PICKTO location is resolved once per warehouse and cached, so assigns in
                    // the same warehouse share one lookup.
                    if (!pickingToStorageLocations.ContainsKey(submitData.WarehouseId))
                    {
                        var pickTo = AppRuntime.Service.Resolve<WarehouseController>().GetPickToStorageLocation(submitData.WarehouseId);
                        if (pickTo == null)
                        {
                            throw new ValidationException("当前仓库没有存在PICKTO库位!".L10N());
                        }
                        pickingToStorageLocations.Add(submitData.WarehouseId, pickTo);
                    }

                    // Partial or over picks are rejected; for example, expected 10 and submitted 9
                    // throws and rolls back the whole submission.
                    if (submitData.PickingQty != assign.PickingQty)
                    {
                        throw new ValidationException("实际拣货数必须等于预期拣货数".L10N());
                    }
                    assign.TargetStorageLocationId = pickingToStorageLocations[submitData.WarehouseId].Id;
                    assign.TargetLpn = submitData.ToLpn;
                    ItemStockData itemStock;
                    itemDatasDic.TryGetValue(assign.ItemId, out itemStock);
                    // The serial-record requirement applies only to serial-numbered items in the
                    // 位置跟踪 model; items with no stock data skip it.
                    if (itemStock != null && itemStock.IsSerialNumber.HasValue && itemStock.IsSerialNumber.Value && itemStock.SerialModel == SerialModel.位置跟踪)
                    {
                        var snCount = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderSnListCount(assign.ShippingOrderDetailId);
                        if (snCount == 0)
                            throw new ValidationException("物料序列号管理是位置跟踪模式必须有序列号数据".L10N());
                    }
                }
                // The new targets are saved first; PickingShippingOrderAssign then receives the
                // same ids inside the same transaction.
                RepositoryFactory.Save(ShippingOrderAssigns);
                result = controller.PickingShippingOrderAssign(shippingOrderAssignIdList);
                scope.Complete();
            }
            return result;
        }

        /// <summary>
        /// Returns the pick rows for an order in this warehouse and, as a side effect, claims its
        /// open tasks for the current user through SetWholePickTaskData.
        /// </summary>
        [ApiService("整单拣货：获取对应整单拣货任务数据")]
        [return: ApiReturn("返回整单拣货任务数据：WholeBillPickData")]
        public virtual WholeBillPickData WholeBillScanSo(
            [ApiParameter("仓库Id", false)]double warehouseId,
            [ApiParameter("SO单号", false)]string soNo
            )
        {
            var labelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var result = new WholeBillPickData();
            var shippingOrder = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrder(soNo, new EagerLoadOptions().LoadWithViewProperty());
            if (shippingOrder == null)
            {
                throw new ValidationException("发运单不存在".L10N());
            }
            if (shippingOrder.ShippingWareHouseId != warehouseId)
            {
                throw new ValidationException("发运单发货仓库与当前仓库不一致".L10N());
            }
            // CusInfo holds the customer for 销售出货, the supplier for 外部委外 and 返工工单, and the
            // enterprise for every other order type.
            if (shippingOrder.OrderType == OrderType.销售出货)
            {
                result.CusInfo = shippingOrder.CustomerName;
            }
            else if (shippingOrder.OrderType == OrderType.外部委外 || shippingOrder.OrderType == OrderType.返工工单)
            {
                result.CusInfo = shippingOrder.SupplierName;
            }
            else
            {
                result.CusInfo = shippingOrder.EnterpriseName;
            }
            result.IsPickByPackage = shippingOrder.IsPickByPackage;
            // Only Package and Pick tasks in this warehouse whose BillNo equals the order number
            // are loaded.
            var tasks = AppRuntime.Service.Resolve<TaskController>().GetTaskManagements(
                new List<OperationType>() { OperationType.Package, OperationType.Pick }, warehouseId, (joiner) =>
                {
                    joiner.Where(p => p.BillNo == soNo);
                }, null, false);
            var loadOption = new EagerLoadOptions();
            loadOption.LoadWithViewProperty();

            // Pick-by-package orders first get one row per package found in the order's onhand
            // packing view.
            if (result.IsPickByPackage)
            {
                //--获取所有完全拣货下的箱子数据
                var shippingOrderAssignPackViews = AppRuntime.Service.Resolve<PackingLabelExController>().GetPackingOnhandViewByOrderNo(soNo, typeof(ShippingOrder).FullName);
                //--获取箱子标签数据
                var packingAssigns = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingLabelAssigns(shippingOrderAssignPackViews.Select(f => f.PackageNo).ToList(), null);
                //物料集合
                var items = AppRuntime.Service.Resolve<ItemController>().GetItemList(shippingOrderAssignPackViews.Select(f => f.ItemId).Distinct().ToList(), null);

                //--扫描拣货
                shippingOrderAssignPackViews.ForEach(f =>
                {
                    // A package flagged IsReplace never matches a task and gets no row; otherwise
                    // the first task on the same order detail is used.
                    var task = tasks.Where(w => w.BillDtlId == f.ShippingOrderDetailId && !f.IsReplace).FirstOrDefault();
                    if (task != null)
                    {
                        var item = items.Where(i => i.Id == f.ItemId).FirstOrDefault();
                        result.TaskDatas.Add(new PickingTaskData
                        {
                            IsPicking=task.State == TaskState.Picking,
                            IsPackage=task.OperationType==OperationType.Package,
                            TaskId =task.Id,
                            TaskNo = task.No,
                            ItemId = f.ItemId,
                            ItemCode = item.Code,
                            ItemName = item.Name,
                            StorerCode = f.StorerCode,
                            ToLocCode = task.SuggestFromLocCode,
                            ToLpn = task.SuggestFromLpn,
                            PackingTypeId = item.PackingTypeId,
                            PackLabel = f.PackageNo,
                            IsLPN = false,
                            Lot = f.LotCode,
                            Qty = f.Qty,
                        });
                    }
                });
                var packageNos = shippingOrderAssignPackViews.Select(f => f.PackageNo).Distinct().ToList();
                var dicLocs = new Dictionary<double, string>();
                packageNos.ForEach(packageNo =>
                {
                });
            }
            // With no tasks the result is returned as is, which for pick-by-package orders still
            // carries the package rows.
            if (tasks.Count <= 0)
            {
                return result;
            }
            // Task rows are appended after any package rows in the same TaskDatas list.
            SetWholePickTaskData(warehouseId, tasks, result);
            return result;
        }

        /// <summary>
        /// Builds one PickingTaskData per visible task and moves New or Released tasks to Picking,
        /// saving each one.
        /// </summary>
        private void SetWholePickTaskData(double warehouseId, EntityList<TaskManagement> tasks, WholeBillPickData result)
        {

            var taskList = new List<TaskManagement>();
            // Tasks in any state other than Released are always shown; a Released task is shown
            // only when GetOperators returns it for the current identity.
            taskList.AddRange(tasks.Where(p => p.State != TaskState.Released).ToList());
            var taskIds = tasks.Where(p => p.State == TaskState.Released).Select(p => p.Id).ToList();
            if (taskIds.Count > 0)
            {
                var operators = AppRuntime.Service.Resolve<TaskController>().GetOperators(taskIds, AppRuntime.IdentityId);
                if (operators.Count > 0)
                {
                    var effectTaskIds = operators.Select(p => p.TaskManagementId).ToList();
                    taskList.AddRange(tasks.Where(p => effectTaskIds.Contains(p.Id)).ToList());
                }
            }
            // The warehouse extension supplies IsSameOnhand and IsSameLpn; both default to false
            // when it is missing.
            var magInfo = AppRuntime.Service.Resolve<WareHouseExtController>().GetWareHouseExt(warehouseId);

            //--进行中的任务不是当前人员审核通过，就获取不到任务
            var now = DateTime.Now;

            var sourceLoadOps = new EagerLoadOptions();
            sourceLoadOps.LoadWith<ShippingOrderAssign>(a => a.LotLpnOnhand);
            var taskSouceIds = taskList.Select(f => f.TaskSourceId).ToList();
            // Assigns are loaded with their LotLpnOnhand so onhand details can be copied without a
            // query per task.
            var taskSources = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderAssignByIds(taskSouceIds, sourceLoadOps);

            foreach (var task in taskList)
            {
                var pickingTaskData = new PickingTaskData
                {
                    TaskId = task.Id,
                    TaskNo = task.No,
                    ReleaseDate = task.ReleaseDate.Value.ToString(DateTimeFormat.MMddHHmm),
                    ItemId = task.ItemId.Value,
                    ItemCode = task.ItemCode,
                    ItemName = task.ItemName,
                    SpecificationModel = task.ItemSpecificationModel,
                    UnitCode = task.ItemUnitName,
                    Lot = task.SuggestLotCode,
                    FromLocCode = task.SuggestFromLoc?.Code,
                    FromLpn = task.SuggestFromLpn,
                    ToLocCode = task.SuggestFromLocCode,
                    ToLpn = "*",
                    Level = (int)task.Level,
                    BillId = task.BillId,
                    BillNo = task.BillNo,
                    BillDtlId = task.BillDtlId,
                    BillDtlLineNo = task.BillDtlNo,
                    SecondBillDtlNo = task.SecondBillDtlNo,
                    TaskSourceId = task.TaskSourceId,
                    ItemExtPropName = task.ItemExtPropName
                };
                var tempTask = taskSources.FirstOrDefault(f => f.Id == task.TaskSourceId);
                if (tempTask != null)
                {
                    pickingTaskData.PickOnhandId = tempTask.PickingLotLpnOnhandId;
                    // When the assign is found, the row's TaskNo is replaced by the onhand's
                    // TaskNo.
                    pickingTaskData.TaskNo = tempTask.LotLpnOnhand.TaskNo;
                    pickingTaskData.ProjectNo = tempTask.LotLpnOnhand.ProjectNo;
                    pickingTaskData.StorerCode = tempTask.LotLpnOnhand.StorerCode;
                    pickingTaskData.OnhandStateStr = tempTask.LotLpnOnhand.State.ToLabel();
                }
                pickingTaskData.IsSameOnhand = magInfo != null ? magInfo.IsSameOnhand : false;
                pickingTaskData.IsSameLpn = magInfo != null ? magInfo.IsSameLpn : false;

                // Complete and Finished tasks report ActualQty and are flagged finished; all
                // others report the planned Qty.
                if (task.State == TaskState.Complete || task.State == TaskState.Finished)
                {
                    pickingTaskData.IsFinishTask = true;
                    pickingTaskData.Qty = task.ActualQty.Value;
                }
                else
                    pickingTaskData.Qty = task.Qty;
                result.TaskDatas.Add(pickingTaskData);
                // Claiming sets Picking state, the begin time, the taker and a master operator
                // entry. A later scan sees Picking and does not add another operator.
                if (task.State == TaskState.New || task.State == TaskState.Released)
                {
                    task.State = TaskState.Picking;
                    task.BeginDate = now;
                    task.GetById = AppRuntime.IdentityId;
                    task.OperatorList.Add(new Operator { EmployeeId = AppRuntime.IdentityId, IsMaster = true });
                    RepositoryFactory.Save(task);
                }
            }
        }
    }
}
