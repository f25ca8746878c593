/*
 * Handles whole-order shipping and whole-order picking confirmation. DeliverySoData runs delivery
 * for the submitted detail lines inside one WMS transaction. After that it starts background work:
 * inventory adjustment, linking serial numbers to repacking, and an optional ERP upload. It also
 * sends a supply-bill sync message for production-supplement orders. GetWholePickingData builds a
 * paged picking-task query and keeps the tasks the current user may work on, and
 * HandleWholePickTaskData turns them into PickingTaskData rows. SubmitPickingDatas converts the
 * submitted picks, ships them through ShippingOrderController, and then records an API signature
 * for the affected orders.
 */
using CYVIVO.Api;
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.DataTrace;
using CYVIVO.EventMessages.DataTrace.PushMsg.SupplyBill;
using CYVIVO.EventMessages.WMS;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.LES;
using CYVIVO.LogEvent;
using CYVIVO.Packages;
using CYVIVO.PO;
using CYVIVO.Services;
using CYVIVO.Threading;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment.Models;
using CYVIVO.WMS.Shipment.Packings;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class ShipmentController : DomainController, CYVIVO.EventMessages.WMS.Shipment.IShipmentService
    {
        [ApiService("按单发货：提交数据")]
        public virtual void DeliverySoData([ApiParameter("提交数据")] List<SubmitDeliverySoData> submitData, bool tranceferErp = true)
        {
            List<double> soIds = submitData.Select(p => p.SoId).Distinct().ToList();
            List<double> soDtlIds = submitData.Select(p => p.SoDtlId).Distinct().ToList();
            // ToDictionary throws if two submitted rows share a SoDtlId, so each detail line may
            // appear only once per call.
            Dictionary<double, HandlingWay?> soDtlIdHandlingWays = submitData.ToDictionary(p => p.SoDtlId, p => (HandlingWay?)p.HandlingWay);
            // Detail ids are split by whether the caller supplied a handling way, and both lists
            // go to WholeDeliverySoDatas next to the per-line map.
            List<double> submitDataHadHandlingWayIds = submitData.Where(p => p.HandlingWay != null).Select(p => p.SoDtlId).Distinct().ToList();
            List<double> submitDataNoHasHandlingWayIds = submitData.Where(p => p.HandlingWay == null).Select(p => p.SoDtlId).Distinct().ToList();
            var soService = AppRuntime.Service.Resolve<ShippingOrderService>();
            var orders = soService.GetShippingOrders(soIds);
            var shippingOrderController = AppRuntime.Service.Resolve<ShippingOrderController>();
            using (var transcationScope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                // Writes each selected order's UpdateDate back to its own value, so those order
                // rows are written inside the transaction before the delivery itself runs.
                DB.Update<ShippingOrder>().Set(p => p.UpdateDate, s => s.UpdateDate).Where(p => soIds.Contains(p.Id)).Execute();
                shippingOrderController.WholeDeliverySoDatas(orders, soDtlIds, submitDataNoHasHandlingWayIds, submitDataHadHandlingWayIds, soDtlIdHandlingWays);
                // Nothing commits unless WholeDeliverySoDatas returns without throwing. The
                // background work below starts only after this point.
                transcationScope.Complete();
            }
            AsyncHelper.InvokeSafe(() =>
            {
                foreach (var item in orders)
                {
                    // Runs the creation-finished inventory adjustment once per order id, from the
                    // orders loaded before the transaction.
                    AppRuntime.Service.Resolve<EventMessages.IAllocate>().SOCreateFinishInventoryAdjust(item.Id);
                }
            }, null);
            AsyncHelper.InvokeSafe(() =>
            {
            // Orders are reloaded here with their assignment and serial-number lists, which the
            // load done before the delivery did not include.
            var soListTest = soService.GetShippingOrders(soIds,
            new EagerLoadOptions()
            .LoadWith(ShippingOrder.ShippingOrderAssignListProperty)
            .LoadWith(ShippingOrder.ShippingOrderSnListProperty));

            // View properties are loaded so that DeliveryRePackingDetail.DeliveryRePackingList can
            // be read when each serial number is stamped below.
            var deliveryReItemLists = Query<CYVIVO.WMS.Shipment.Packings.DeliveryReItemList>().Where(t => soIds.Contains(t.ShippingOrderId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            var shippingOrderSns = new List<ShippingOrderSn>();
            foreach (var item in deliveryReItemLists)
            {
                var shippingOrder = soListTest.Where(t => t.Id == item.ShippingOrderId).FirstOrDefault();
                if (shippingOrder != null)
                {
                    // Only serial numbers that are both shipped and delivery-packed get the
                    // repacking number.
                    var soSnList = shippingOrder.ShippingOrderSnList.Where(x => x.IsShipment && x.IsDeliveryPacking);
                    foreach (var sn in soSnList)
                    {
                        // A serial number is linked only when its AssignId matches an assignment
                        // of the same order. If several serial numbers match, the item keeps the
                        // ErpBillNo of the last matching assignment.
                        var soAssign = shippingOrder.ShippingOrderAssignList.FirstOrDefault(t => t.AssignId == sn.AssignId);
                        if (soAssign != null)
                        {
                            item.ErpBillNo = soAssign.ErpBillNo;
                            sn.RePackingNo = item.DeliveryRePackingDetail.DeliveryRePackingList.No;
                            shippingOrderSns.Add(sn);
                        }
                    }
                }
            }
            // Each save is skipped when its list is empty.
            if (shippingOrderSns.Any())
                RepositoryFactory.Save(shippingOrderSns.AsEntityList());
            if (deliveryReItemLists.Any())
                RepositoryFactory.Save(deliveryReItemLists);
            }, null);
            // The ERP upload runs only when tranceferErp is true, which is the default.
            if (tranceferErp)
            {
                AsyncHelper.InvokeSafe(() =>
                {
                  // GetValueOrDefault turns a missing handling way into 0, so only rows whose
                  // handling way equals 1 are passed as the detail ids needing that extra
                  // handling.
                  var needDcsSoDtlIds =  submitData.Where(p => p.HandlingWay.GetValueOrDefault() == 1).Select(p => p.SoDtlId).Distinct().ToList();
                  ShippingOrderUploadErp(soIds, needDcsSoDtlIds);
                }, null);
            }
            // Picks orders whose transaction name equals the fixed production-supplement name and
            // that carry a work order. WorkOrderId.Value below relies on that null check.
            var productionSuppliesSoList = orders.Where(p => p.Transaction?.Name == "普通生产补料" && p.WorkOrderId != null).ToList();
            foreach (var item in productionSuppliesSoList)
            {
                // This push runs synchronously on the calling thread after the commit, with one
                // message per matching order.
                AppRuntime.Service.Resolve<DataSyncPushController>().SendDataSyncPushMsg(new SupplyBillMsg
                {
                    WorkOrderId = item.WorkOrderId.Value,
                    SupplyBillId = item.Id
                });
            }
        }

        [ApiService("整单拣货确认：获取对应整单拣货任务数据")]
        [return: ApiReturn("返回整单拣货任务数据列表：List<PickingTaskData>")]
        public virtual List<PickingTaskData> GetWholePickingData([ApiParameter("仓库Id")]double warehouseId, [ApiParameter("关键字(SO单号)")]string keyword, [ApiParameter("发货日期")]string shippingDate, [ApiParameter("页号")]int pageNumber, [ApiParameter("页码")]int pageSize)
        {
            List<PickingTaskData> pickTaskDatas = new List<PickingTaskData>();

            var orderTypeModelList = CYVIVO.Utils.EnumViewModel.GetByEnumType(typeof(OrderType));
            var soIds = new List<double>();
            var ishasJoinSo = false;

            // When the keyword matches an SN exactly, the search uses the orders owning those
            // serial numbers. If no SN matches, ishasJoinSo is set, and that flag decides how the
            // date filter adds its ShippingOrder condition.
            if (keyword.IsNotEmpty())
            {
                var snlist = Query<ShippingOrderSn>().Where(f => f.SN == keyword).ToList();
                if (snlist.Count > 0)
                    soIds = snlist.Select(f => f.ShippingOrderId).ToList();
                else
                    ishasJoinSo = true;

            }
            // The keyword is converted only after the SN lookup, so the SN match above uses the
            // raw text.
            keyword = CYVIVO.WMS.Common.ToolController.ConvertKeyword(keyword);

            //1、获取拣货的任务
            var tasks = AppRuntime.Service.Resolve<CYVIVO.Inventory.Task.TaskController>().GetTaskManagements(CYVIVO.Inventory.Task.OperationType.Picking, warehouseId, e =>
            {
                // The stock join keeps tasks for items that are not serial-number managed, where
                // the flag is null or false.
                e.Join<ItemStockData>((x, y) => x.ItemId == y.ItemId && (y.IsSerialNumber == null || y.IsSerialNumber == false));
                // SN matches take priority. The free-text filter on bill number or task number
                // applies only when no SN matched.
                if (soIds.Count > 0)
                    e.Where(f => soIds.Contains(f.BillId));
                else if (!keyword.IsNullOrEmpty())
                {
                    e.Where(f => f.BillNo.Contains(keyword) || f.No.Contains(keyword));
                }
                if (!shippingDate.IsNullOrEmpty())
                {
                    DateTime date;
                    // A shipping date that does not parse ends the call with a validation error
                    // before the query runs.
                    if (!DateTime.TryParse(shippingDate, out date))
                        throw new ValidationException("日期格式不正确".L10N());

                    if (ishasJoinSo)
                        e.Where<ShippingOrder>((t, s) => s.DeliveryDate >= date.Date && s.DeliveryDate < date.Date.AddDays(1));
                    else
                        e.Join<ShippingOrder>((a, b) => a.BillId == b.Id)
                            .Where<ShippingOrder>((t, s) => s.DeliveryDate >= date.Date && s.DeliveryDate < date.Date.AddDays(1));
                }
                // Tasks that are hanging or expired are fetched for everyone. Executing tasks are
                // fetched only when the current identity holds them.
                e.Where(p => p.State == CYVIVO.Inventory.Task.TaskState.OnHanging || p.State == CYVIVO.Inventory.Task.TaskState.Expire || (p.State == CYVIVO.Inventory.Task.TaskState.Executing && p.GetById == AppRuntime.IdentityId));
                e.Where(p => p.OrderType != OrderType.PackInside);

            }, new PagingInfo(pageNumber, pageSize), true);

            EagerLoadOptions elo = new EagerLoadOptions();
            elo.LoadWithViewProperty();
            List<CYVIVO.Inventory.Task.TaskManagement> effectTasks = new List<CYVIVO.Inventory.Task.TaskManagement>();
            if (tasks.Count > 0)
            {
                // Paging is applied in the query, so the filtering here and in
                // HandleWholePickTaskData can return fewer rows than pageSize.
                effectTasks.AddRange(tasks.Where(p => p.State != CYVIVO.Inventory.Task.TaskState.Expire).ToList());
                var expireTaskIds = tasks.Where(p => p.State == CYVIVO.Inventory.Task.TaskState.Expire).Select(p => p.Id).ToList();
                if (expireTaskIds.Count > 0)
                {
                    // An expired task is kept only when GetOperators returns an operator record
                    // for it for the current identity.
                    var operators = AppRuntime.Service.Resolve<CYVIVO.Inventory.Task.TaskController>().GetOperators(expireTaskIds, AppRuntime.IdentityId);
                    //存在作业人过期
                    if (operators.Count > 0)
                    {
                        var effectTaskIds = operators.Select(p => p.TaskManagementId).ToList();
                        effectTasks.AddRange(tasks.Where(p => effectTaskIds.Contains(p.Id)).ToList());
                    }
                }
            }

            pickTaskDatas.AddRange(HandleWholePickTaskData(warehouseId, effectTasks, orderTypeModelList));
            return pickTaskDatas;
        }

        private List<PickingTaskData> HandleWholePickTaskData(double warehouseId, List<CYVIVO.Inventory.Task.TaskManagement> effectTasks, List<CYVIVO.Utils.EnumViewModel> orderTypeModelList)
        {
            List<PickingTaskData> pickTaskDatas = new List<PickingTaskData>();

            var soDtlIds = effectTasks.Select(p => p.BillDtlId).ToList();
            var soDtlList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderDetailList(soDtlIds);
            var soIds = effectTasks.Select(p => p.BillNo).Distinct().ToList();
            // Orders are keyed by Id, and each task looks its order up by BillId.
            var soList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrders(soIds).ToDictionary(p => p.Id);

            List<double> itemIdList = new List<double>();
            soDtlList.ForEach(p =>
            {
                if (!itemIdList.Contains(p.ItemId))
                {
                    itemIdList.Add(p.ItemId);
                }
            });
            var wareHouseExt = AppRuntime.Service.Resolve<WareHouseExtController>().GetWareHouseExt(warehouseId);
            foreach (var task in effectTasks)
            {
                // Each task runs two location queries by code within the warehouse.
                var fromLocList = Query<CYVIVO.Warehouses.StorageLocation>().Where(p => p.Code == task.SuggestFromLocCode && p.WarehouseId == warehouseId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                var fromLocation = fromLocList.FirstOrDefault();
                var toLocList = Query<CYVIVO.Warehouses.StorageLocation>().Where(p => p.Code == task.SuggestToLocCode && p.WarehouseId == warehouseId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                var toLocation = toLocList.FirstOrDefault();
                // The task is skipped when either suggested location is missing or does not allow
                // manual grounding.
                if (toLocation == null || fromLocation == null || !toLocation.IsAllowManualGrounding || !fromLocation.IsAllowManualGrounding)
                    continue;
                ShippingOrder shippingOrder;
                if (!soList.TryGetValue(task.BillId, out shippingOrder))
                {
                    continue;
                }

                // Orders with a cancellation request are left out of the list.
                if (shippingOrder.IsReqCancel)
                {
                    continue;
                }
                var pickTaskData = new PickingTaskData();
                pickTaskData.TaskId = task.Id;
                pickTaskData.TaskNo = task.No;
                // ReleaseDate is read with .Value and formatted with the MMddHHmm pattern.
                pickTaskData.ReleaseDate = task.ReleaseDate.Value.ToString(CYVIVO.Core.DateTimeFormat.MMddHHmm);
                pickTaskData.ItemId = (double)task.ItemId;
                pickTaskData.ItemCode = task.Item.Code;
                pickTaskData.ItemName = task.Item.Name;
                pickTaskData.SpecificationModel = task.Item.SpecificationModel;
                pickTaskData.UnitCode = task.Item.Unit.Name;
                pickTaskData.Qty = task.Qty;
                pickTaskData.Lot = task.SuggestLot.Code;
                pickTaskData.FromLocCode = task.SuggestFromLoc?.Code;
                pickTaskData.FromLpn = task.SuggestFromLpn;
                // Every row gets the fixed target location PICKTO and the target LPN "*", whatever
                // the task suggests.
                pickTaskData.ToLocCode = "PICKTO";
                pickTaskData.ToLpn = "*";
                pickTaskData.Level = (int)task.Level;
                pickTaskData.BillId = task.BillId;
                pickTaskData.BillNo = task.BillNo;
                pickTaskData.BillDtlId = task.BillDtlId;
                pickTaskData.TaskSourceId = task.TaskSourceId;
                // Both warehouse flags default to false when the warehouse has no extension
                // record.
                pickTaskData.IsSameOnhand = wareHouseExt != null && wareHouseExt.IsSameOnhand;
                pickTaskData.IsSameLpn = wareHouseExt != null && wareHouseExt.IsSameLpn;
                var soDtl = soDtlList.FirstOrDefault(q => q.Id == task.BillDtlId);
                var orderType = orderTypeModelList.FirstOrDefault(p => (OrderType)p.EnumValue == shippingOrder.OrderType);
                pickTaskData.OrderNo = soDtl.OrderNo;
                if (orderType != null)
                {
                    pickTaskData.OrderType = orderType.Label;
                }

                // The party name comes from the customer, else the supplier, else the enterprise,
                // chosen by which id is above 0. When none is set, Name is left unassigned.
                if (shippingOrder.CustomerId > 0)
                {
                    pickTaskData.Name = shippingOrder.Customer.Name;
                }
                else if (soDtl.ShippingOrder.SupplierId > 0)
                {
                    pickTaskData.Name = shippingOrder.Supplier.Name;
                }
                else if (soDtl.ShippingOrder.EnterpriseId > 0)
                {
                    pickTaskData.Name = shippingOrder.Enterprise.Name;
                }
                if (task.OperatorList.Count > 0)
                {
                    // Only the first operator's employee name is shown. A null operator or
                    // employee gives a null name.
                    pickTaskData.Operator = task.OperatorList[0]?.Employee?.Name;
                }
                pickTaskData.PackRuleCode = string.Empty;
                pickTaskDatas.Add(pickTaskData);
            }
            return pickTaskDatas;
        }

        [ApiService("整单拣货确认：提交整单拣货数据")]
        public virtual void SubmitPickingDatas([ApiParameter("拣货任务数据")]List<SubmitPickingTaskData> submitDataList)
        {
            // The steps run in order: convert the submitted tasks, ship the picks, and then sign.
            // The signature is saved only if PickingToShip returns without throwing.
            PickingToShipData pickData = SubmitWholePickingDatas(submitDataList);
            AppRuntime.Service.Resolve<ShippingOrderController>().PickingToShip(pickData);
            SaveAPPSignRecord(pickData);
        }

        private void SaveAPPSignRecord(PickingToShipData pickData)
        {
            var orderType = typeof(ShippingOrder).GetQualifiedName();
            var soList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrders(pickData.SoIds);
            // The id array follows the order of the loaded list, so ids that do not load are left
            // out of the signature.
            var soIdList = new double[soList.Count];
            for (int i = 0; i < soList.Count; i++)
            {
                soIdList[i] = soList[i].Id;
            }
            var signInfo = new CYVIVO.Security.ApiSignatureInfo()
            {
                ModelType = orderType,
                ModelIds = soIdList,
                Models = soList,
                CommandName = "提交",
                CommandClass = "APP",
                ModuleKey = CYVIVO.Security.Modules.WMS.Shipment.Interfaces.ShipmentController.TypeKey,
                ScopeKey = CYVIVO.Security.Modules.WMS.Shipment.Interfaces.ShipmentController.WholePickApp
            };
            // The signature records the submit command under the APP command class and the
            // whole-pick scope, with both the order ids and the loaded order objects.
            AppRuntime.Service.Resolve<CYVIVO.Security.ISignatureService>().SaveByApi(signInfo);
        }


    }
}
