/*
 * Serves the standard picking flow: it lists outbound pick tasks the current user may work on,
 * claims a task, reads lot/LPN onhand stock for lot confirmation, returns shortage reasons, runs a
 * FIFO check and turns scanned serial numbers into shipping-order serial rows. GetPickingTaskData
 * calls GetStandPickTask, which loads tasks through GetStandPickTaskData. It then batch-loads the
 * related order details, orders, warehouse extension and item stock data, and works out allowed
 * outbound quantities per order type before mapping each task. ValidateSubmitSOSn also writes
 * label location data back onto appData.SnLabels. GetPickingTaskExtData is an empty virtual hook
 * that runs for every mapped task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Interfaces;
using CYVIVO.WMS.Shipment.Interfaces.Data;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Common;
using CYVIVO.Utils;
using CYVIVO.Core.Enums;
using SourceType = CYVIVO.Inventory.Task.SourceType;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class ShipmentController : DomainController, IShipmentService
    {
        /// <summary>
        /// Returns an empty list when appData.Sns is null or empty. Otherwise it flattens every
        /// SonSn into one serial list; for example, two entries with 3 and 2 sons give 5 serials,
        /// and the label service must return exactly 5 label rows or the call throws.
        /// </summary>
        private EntityList<ShippingOrderSn> ValidateSubmitSOSn(ShippingOrder shippingOrder, ShippingOrderDetail shippingOrderDetail, CYVIVO.Inventory.Onhands.LotLpnOnhand onhand, AppPickData appData)
        {
            var result = new EntityList<ShippingOrderSn>();

            if (appData.Sns != null && appData.Sns.Count > 0)
            {
                //获取序列号标签信息
                var sns = appData.Sns.SelectMany(q => q.SonSn).ToList();
                var packingLabels = Service.Resolve<PackingLabelExService>().GetLabelBaseDatas(sns); ;
                // A count mismatch means at least one serial has no usable label data, so the
                // whole submission is rejected before any state or quantity checks.
                if (sns.Count != packingLabels.Count) throw new ValidationException("序列号不存在或已作废!".L10N());

                //获取序列号扩展信息
                var lnlotLabels = Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(sns);

                //验证序列号状态，创建序列号出库单明细数据
                if (lnlotLabels.Any(c => c.SNState != Common.SNState.IN)) throw new ValidationException("序列号的状态不是入库状态".L10N());

                //验证序列号库存和序列号是否相符合
                ValidPickSoSnData(lnlotLabels, onhand);

                //验证序列号数量匹配
                if (packingLabels.Sum(s => s.Qty) != appData.PickQty) throw new ValidationException("序列号汇总的数量:{0}不等于拣货数量:{1}".L10nFormat(packingLabels.Sum(s => s.Qty), appData.PickQty));

                // Rows are built only after every check has passed. Each label yields one
                // ShippingOrderSn that carries the label's own Qty and is tied to the order and to
                // the detail's Id and LineNo.
                packingLabels.ForEach(q =>
                {
                    var new_SNOut = new ShippingOrderSn();
                    new_SNOut.LineNo = shippingOrderDetail.LineNo;
                    new_SNOut.SN = q.No;
                    new_SNOut.ShippingOrderId = shippingOrder.Id;
                    new_SNOut.SourceType = SourceType.ORIGINORDER;
                    new_SNOut.ItemId = shippingOrderDetail.ItemId;
                    new_SNOut.ShippingOrderDetailId = shippingOrderDetail.Id;
                    new_SNOut.Qty = q.Qty;
                    result.Add(new_SNOut);
                });
                // Side effect: the caller's appData keeps the label location data, so later steps
                // can reuse it without querying again.
                appData.SnLabels = lnlotLabels;
            }
            return result;
        }

        [ApiService("标准拣货：获取缺货原因")]
        [ApiReturn("返回缺货原因集合：List<ReasonData>")]
        public virtual List<ReasonData> GetImperfectReasonDatas()
        {
            // Only reasons of the SHORTAGE type are returned.
            return Service.Resolve<ReasonController>().GetReasonDatas(CYVIVO.Warehouses.ReasonType.SHORTAGE);
        }

        [ApiService("标准拣货：获取对应拣货任务")]
        [ApiReturn("返回拣货任务列表：List<PickingTaskData>")]
        public virtual List<PickingTaskData> GetPickingTaskData([ApiParameter("仓库Id")]double warehouseId, [ApiParameter("关键字（SO单，相关单号，物料编号）")]string keyword, [ApiParameter("发货日期")]string shippingDate, [ApiParameter("页号")] int pageNumber, [ApiParameter("页码")] int pageSize)
        {
            // Passing null for soNos selects the keyword/date search branch in
            // GetStandPickTaskData.
            return GetStandPickTask(warehouseId, keyword, shippingDate, pageNumber, pageSize,null);
        }

        private List<PickingTaskData> GetStandPickTask(double warehouseId, string keyword, string shippingDate, int pageNumber, int pageSize, List<string> soNos)
        {         
            // When this yields null, GetStandPickTaskData applies no delivery-date filter.
            DateTime? dtShippingDate = ToolController.StringToDateTime(shippingDate);   //发货日期
            List<PickingTaskData> result = new List<PickingTaskData>();

            //获取SO类型集合
            var taskTypes = EnumViewModel.GetByEnumType(typeof(OrderType));

            //获取所有待执行拣货任务数据
            var taskList = new List<TaskManagement>();
            taskList.AddRange(GetStandPickTaskData(warehouseId, keyword, dtShippingDate, pageNumber, pageSize, soNos));
            //根据拣货任务获取相关需求单明细和物料信息
            var billDtlIds = taskList.Select(p => p.BillDtlId).Distinct().ToList();
            var resultShippingOrderDetails = Service.Resolve<ShippingOrderService>().GetShippingOrderDetailList(billDtlIds);
            //根据任务获取对应的shippingOrder信息
            var shippingOrderNos = taskList.Select(p => p.BillNo).Distinct().ToList();
            // The orders are keyed by Id, because the loop below looks them up by task.BillId.
            // ToDictionary throws if two returned orders share an Id.
            var resultShippingOrderById = Service.Resolve<ShippingOrderService>().GetShippingOrders(shippingOrderNos).ToDictionary(p => p.Id);
            var itemIdList = new List<double>();
            resultShippingOrderDetails.ForEach(p =>
            {
                // Builds a distinct item id list for the single batch stock query.
                if (!itemIdList.Contains(p.ItemId)) itemIdList.Add(p.ItemId);
            });
            var wareHouseExt = Service.Resolve<WareHouseExtController>().GetWareHouseExt(warehouseId);
            var items = Service.Resolve<ItemExtController>().GetItemStockData(itemIdList);
            //批量获取配比数据
            var allowOutQtyDatasAll = new List<AllowOutQtyData>();
            //按订单类型分组批量获取
            resultShippingOrderById.Select(f => f.Value).GroupBy(f => f.OrderType).ForEach(f =>
            {
                var allowOutQtyDatas = new List<AllowOutQtyData>();
                var soIds = f.Select(a => a.Id).ToList();
                resultShippingOrderDetails.Where(a => soIds.Contains(a.ShippingOrderId)).ForEach(p =>
                {
                    // SourceId is the detail Id, and the loop matches it against task.BillDtlId.
                    // The requested quantity is the detail's ExpectQty.
                    var item = new AllowOutQtyData()
                    {
                        ItemId = p.ItemId,
                        SourceId = p.Id,
                        Qty = p.ExpectQty
                    };
                    allowOutQtyDatas.Add(item);
                });
                Service.Resolve<ShippingOrderService>().GetAllowOutQtys(f.Key, warehouseId, allowOutQtyDatas);
                allowOutQtyDatasAll.AddRange(allowOutQtyDatas);
            });


            foreach (var task in taskList)
            {
                //shippingOrder已经取消则拣货任务也不返回
                ShippingOrder shippingOrder;
                // Skips a task when its order was not loaded or has a cancel request, so such
                // tasks never reach the client.
                if (!resultShippingOrderById.TryGetValue(task.BillId, out shippingOrder) || shippingOrder.IsReqCancel) continue;
                var toPacking = new PickingTaskData();
                toPacking.TaskId = task.Id;
                toPacking.TaskNo = task.No;
                // These lines dereference ReleaseDate.Value, ItemId.Value, Item and SuggestLot
                // directly, so each task must have these set or the mapping throws.
                toPacking.ReleaseDate = task.ReleaseDate.Value.ToString(Core.DateTimeFormat.MMddHHmm);
                toPacking.ItemId = task.ItemId.Value;
                toPacking.ItemCode = task.Item.Code;
                toPacking.ItemName = task.Item.Name;
                toPacking.SpecificationModel = task.Item.SpecificationModel;
                toPacking.UnitCode = task.Item.Unit?.Name;
                toPacking.Qty = task.Qty;
                toPacking.Lot = task.SuggestLot.Code;
                toPacking.FromLocCode = task.SuggestFromLoc?.Code;
                toPacking.FromLpn = task.SuggestFromLpn;
                toPacking.ToLocCode = task.SuggestToLoc?.Code;
                toPacking.ToLpn = task.SuggestToLpn;
                toPacking.Level = (int)task.Level;
                toPacking.BillId = task.BillId;
                toPacking.BillNo = task.BillNo;
                toPacking.BillDtlId = task.BillDtlId;
                toPacking.TaskSourceId = task.TaskSourceId;
                // Both flags come from the warehouse extension and default to false when the
                // warehouse has none.
                toPacking.IsSameOnhand = wareHouseExt != null && wareHouseExt.IsSameOnhand;
                toPacking.IsSameLpn = wareHouseExt != null && wareHouseExt.IsSameLpn;
                toPacking.StorerCode = task.StorerCode;
                toPacking.ProjectNo = task.ProjectNo;
                toPacking.Task_No = task.TaskNo;
                toPacking.OnhandState = task.OnhandState;
                toPacking.IsPickByPackage = shippingOrder.IsPickByPackage;
                // Takes the first allowed-quantity row for this detail and falls back to 0 when
                // none was produced.
                toPacking.AllowOutQty = allowOutQtyDatasAll.FirstOrDefault(a => a.SourceId == task.BillDtlId)?.OutQty ?? 0;
                //订单相关信息
                var detail = resultShippingOrderDetails.FirstOrDefault(q => q.Id == task.BillDtlId);
                if (detail != null)
                {
                    // Finds the display label of the order's type; an unmatched type leaves
                    // OrderType as an empty string.
                    var taskType = taskTypes.FirstOrDefault(p => (OrderType)p.EnumValue == shippingOrder.OrderType);
                    toPacking.OrderNo = detail.OrderNo;
                    toPacking.OrderType = taskType != null ? taskType.Label : string.Empty;
                    toPacking.ItemExtProp = detail.ItemExtProp;
                    toPacking.ItemExtPropName = detail.ItemExtPropName;
                    // The party name is chosen in order: customer, then supplier, then enterprise.
                    // If none of the three ids is positive, Name stays unset.
                    if (shippingOrder.CustomerId > 0)
                    {
                        toPacking.Name = shippingOrder.CustomerName;
                    }
                    else if (shippingOrder.SupplierId > 0)
                    {
                        toPacking.Name = shippingOrder.SupplierName;
                    }
                    else if (shippingOrder.EnterpriseId > 0)
                    {
                        toPacking.Name = shippingOrder.EnterpriseName;
                    }
                    toPacking.AssignQty = detail.AssignQty;
                }
                // 拣货人
                if (task.OperatorList.Count > 0)
                {
                    // Only the first listed operator is shown, even when several are assigned.
                    toPacking.Operator = task.OperatorList[0].Employee.Name;
                }                
                toPacking.PackRuleCode = string.Empty;
                var itemStockData = items.FirstOrDefault(q => q.ItemId == task.ItemId);
                // When no detail was found, both the order and detail arguments passed to the hook
                // are null.
                GetPickingTaskExtData(detail?.ShippingOrder,detail, itemStockData, ref toPacking);
                // itemStockData is dereferenced without a null check, so every task's item must
                // appear in the batch stock result.
                toPacking.IsAllowSplit = !itemStockData.NoSplit;
                toPacking.IsSerialNumber = itemStockData.CheckIsSerialNumber();
                result.Add(toPacking);
            }

            return result;
        }

        /// <summary>
        /// Paging is applied in the serial-order branch only when pageNumber is positive. The
        /// keyword branch always builds a PagingInfo.
        /// </summary>
        private List<TaskManagement> GetStandPickTaskData(double warehouseId, string keyword, DateTime? searchShippingDate, int pageNumber, int pageSize, List<string> SoNos)
        {
            // 分页对象
            PagingInfo paging = null;
            if (pageNumber > 0)
            { paging = new PagingInfo(pageNumber, pageSize); }
            var Ordtkms = new EntityList<TaskManagement>();
            if (SoNos != null && SoNos.Count > 0)
            {
                Ordtkms = Service.Resolve<TaskController>().GetTaskManagements(OperationType.OUTBOUND, warehouseId, e =>
                {
                    e.Where(p => SoNos.Contains(p.BillNo));
                    // Keeps tasks that are waiting or executing, plus finished tasks got by the
                    // current user.
                    e.Where(p => p.State == TaskState.WAIT || p.State == TaskState.EXECUTING || (p.State == TaskState.FINISH && p.GetById == AppRuntime.IdentityId));
                    // Tasks whose order type has the numeric value 240 are excluded here and in
                    // the keyword branch.
                    e.Where(p => (int)p.OrderType != 240);
                }, paging, true);
            }
            else
            {
                //验证是否是序列写入的关键字需要转换下
                keyword = ToolController.ConvertKeyword(keyword);
                // A keyword that matches a shipping-order serial adds its detail id as one more
                // match condition. With no match, dtlId is null and that condition matches
                // nothing.
                var sn = Service.Resolve<ShippingOrderService>().GetShippingOrderSn(keyword);
                var dtlId = sn?.ShippingOrderDetailId;
                Ordtkms = Service.Resolve<TaskController>().GetTaskManagements(OperationType.OUTBOUND, warehouseId, e =>
                {
                    if (searchShippingDate.HasValue)
                    {
                        // The delivery-date window runs from the parsed value, inclusive, up to
                        // exactly one day later, exclusive.
                        var endTime = searchShippingDate.Value.AddDays(1);
                        e.Join<ShippingOrder>((t, s) => t.BillId == s.Id).Where<ShippingOrder>((t, s) => s.DeliveryDate >= searchShippingDate && s.DeliveryDate < endTime);
                    }
                    if (!keyword.IsNullOrEmpty())
                    {
                        // The keyword matches any of these: task number, bill number, item code,
                        // the detail's order number, or the detail found by serial.
                        e.Join<ShippingOrderDetail>((a, b) => a.BillDtlId == b.Id)
                                    .Where<ShippingOrderDetail>((p, b) => p.No.Contains(keyword) || p.BillNo.Contains(keyword) || p.Item.Code.Contains(keyword) || b.OrderNo.Contains(keyword) || b.Id == dtlId);
                    }
                    //待执行、暂停，相应的执行人为自己的可执行，非本人暂停的不让操作
                    e.Where(p => p.State == TaskState.WAIT || p.State == TaskState.EXECUTING || (p.State == TaskState.FINISH && p.GetById == AppRuntime.IdentityId));
                    e.Where(p => (int)p.OrderType != 240);
                }, new PagingInfo(pageNumber, pageSize), true);
            }
            var result = new List<TaskManagement>();
            if (Ordtkms.Any())
            {
                // Non-executing tasks are kept as they are. Executing tasks are kept only if the
                // current user is one of their operators. For example, 5 tasks with 2 executing,
                // where the user operates 1 of them, give 4 results. Executing tasks are appended
                // after the others, so the query's order is not preserved.
                result.AddRange(Ordtkms.Where(p => p.State != TaskState.EXECUTING).ToList());
                //拿所有已执行的关联的执行人是否当前登录人，且状态待执行
                var taskIds = Ordtkms.Where(p => p.State == TaskState.EXECUTING).Select(p => p.Id).ToList();
                if (taskIds.Count > 0)
                {
                    var oprList = Service.Resolve<TaskController>().GetOperators(taskIds, AppRuntime.IdentityId);
                    if (oprList.Any())
                    {
                        var effectTaskIds = oprList.Select(p => p.TaskManagementId).ToList();
                        result.AddRange(Ordtkms.Where(p => effectTaskIds.Contains(p.Id)).ToList());
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Does nothing here; a subclass can override it to fill extra fields on the task's
        /// PickingTaskData.
        /// </summary>
        public virtual void GetPickingTaskExtData(ShippingOrder so, ShippingOrderDetail soDtl, ItemStockData itemStockData, ref PickingTaskData result)
        {
        }

        [ApiService("领取任务")]
        [ApiReturn("返回分配的库存列表：List<double>")]
        public virtual List<double> ExecutingTask([ApiParameter("任务Id")]double taskId,[ApiParameter("任务Id")]bool IsCheckSecond)
        {
            // The task is claimed before its operation type is checked, so a non-outbound task is
            // rejected only after TaskController.ExecutingTask has run.
            var task = Service.Resolve<TaskController>().ExecutingTask(taskId,IsCheckSecond);
            if (task.OperationType != OperationType.OUTBOUND) { throw new ValidationException("不是拣货任务".L10N()); }
            var DtlIds = new List<double>() { task.BillDtlId };
            var soDtlDatas = Service.Resolve<ShippingOrderService>().GetShippingOrderAssigns(DtlIds);
            // Returns the onhand ids of all assignments on the task's single detail.
            return soDtlDatas.Select(f=>f.LotLpnOnhandId).ToList();
        }

        [ApiService("标准拣货：获取确认批次库存数据")]
        [ApiReturn("返回确认批次库存数据：LotAndOnhandData")]
        public virtual LotAndOnhandData GetLotAndLpnOnhandData([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("确认批次")]string confirmLot, [ApiParameter("物料Id")]double itemId, [ApiParameter("确认源库位")]string locCode, [ApiParameter("确认源LPN")]string lpn, [ApiParameter("物料扩展属性")]string itemExtProp)
        {
            //获取标签信息
            var result = new LotAndOnhandData();
            // A scanned packing label resolves to its lot. Any other input is used directly as the
            // lot code.
            if (!confirmLot.IsNullOrEmpty())
            {
                var labelData = Service.Resolve<PackingLabelExService>().GetPackingLabel(confirmLot);
                if (labelData != null) { result.ConfrimLot = labelData.Lot; } else { result.ConfrimLot = confirmLot; }
            }
            // 为空代表拣货时不需要选批次则直接返回
            if (locCode.IsNullOrEmpty()) return result;

            //需要选择批次则读取库存
            var eagerLoadOptions = new EagerLoadOptions();
            // Eager-loads the storage location, item and item unit, because the mapping below
            // reads their Code, Name and Unit.
            eagerLoadOptions.LoadWith(BaseOnhand.StorageLocationProperty);
            eagerLoadOptions.LoadWith(BaseOnhand.ItemProperty);
            eagerLoadOptions.LoadWith(CYVIVO.Items.Item.UnitProperty);
            var onhandList = Service.Resolve<InvOnhandController>().GetLotLpnOnhands(warehouseId, osn =>
             {
                 // Keeps onhand with available quantity above zero for this item. The row must
                 // also be at the location or on the given LPN, and must match the extension
                 // property or the confirmed lot code. For example, OnhandQty 10 with
                 // OutAllocateQty 10 is excluded.
                 osn.Where(w => w.OnhandQty - w.OutAllocateQty > 0 && w.ItemId == itemId &&
                     (w.StorageLocation.Code == locCode || (!lpn.IsNullOrEmpty() && w.Lpn == lpn)) &&
                     (w.ItemExtProp == itemExtProp || (!confirmLot.IsNullOrEmpty() && w.LotCode == confirmLot)));
             }, queryCount: false, eagerLoadOptions: eagerLoadOptions);
            result.OnhandDatas = new List<LpnOnHandData>();
            onhandList.ForEach(onhand =>
            {
                var lpnOnhandData = new LpnOnHandData();
                lpnOnhandData.LotId = onhand.LotId;
                lpnOnhandData.LocationId = onhand.StorageLocationId;
                lpnOnhandData.SupplierOnhandCode = onhand.SupplierOnhandCode;
                lpnOnhandData.LocationCode = onhand.StorageLocation.Code;
                lpnOnhandData.LotCode = onhand.LotCode;
                lpnOnhandData.LotMaker = onhand.LotMaker;
                lpnOnhandData.LotDate = onhand.LotDate;
                lpnOnhandData.Lpn = onhand.Lpn;
                lpnOnhandData.QCNo = onhand.QCNo;
                lpnOnhandData.LpnQty = onhand.OnhandQty;
                // Despite its name, LpnAllocateQty holds the quantity still available: OnhandQty
                // 10 with OutAllocateQty 4 gives 6.
                lpnOnhandData.LpnAllocateQty = onhand.OnhandQty - onhand.OutAllocateQty;
                lpnOnhandData.ItemId = onhand.ItemId;
                lpnOnhandData.ItemCode = onhand.Item.Code;
                lpnOnhandData.ItemName = onhand.Item.Name;
                lpnOnhandData.ItemModel = onhand.Item.SpecificationModel;
                lpnOnhandData.ItemUnitCode = onhand.Item.Unit?.Name;
                lpnOnhandData.ItemId = onhand.ItemId;
                lpnOnhandData.SupplierOnhandCode = onhand.SupplierOnhandCode;
                lpnOnhandData.OnhandState = onhand.State.ToLabel();
                lpnOnhandData.State = onhand.State;
                result.OnhandDatas.Add(lpnOnhandData);
            });
            return result;
        }

        [ApiService("标准拣货：检查FIFO天数")]
        public virtual void CheckFifo(double lotlpnonhandId)
        {
            // Wraps the single id so the list-based FIFO check can be reused.
            CheckOnhandFifo(new List<double> { lotlpnonhandId });
        }
    }
}
