/*
 * Serves the handheld API for wave sowing and the pick-then-sort wave picking flow. The sowing
 * endpoints read a wave plan's shipping orders into per-order bind rows, and one of them first has
 * WavePlanController assign a sow station. The picking endpoints list paged picking tasks joined
 * to their wave plan and add stock, operator and receiver data. They then validate a chosen task
 * and return its allocated onhand, filter onhand rows against the expiry-warning period, and
 * summarise wave plans still to pick. A scanned code is resolved in a fixed order: storage
 * location, LPN, lot data, then packing label. A task with imported serial numbers is rejected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Core.Warehouses;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.MES;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.PO;
using CYVIVO.Utilities;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Common.Datas;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment;
using CYVIVO.Warehouses;
using CYVIVO.WMS;
using CYVIVO.Services;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class WaveController : DomainController
    {
        #region 分播
        /// <summary>
        /// 根据波次计划ID获取波次计划明细信息
        /// </summary>
        /// <param name="wavePlanId"></param>
        /// <returns></returns>
        [ApiService("分配播种资源-获取发运单明细")]
        [return: ApiReturn("返回绑定信息：List<BindData>")]
        public virtual List<BindData> GetOrderDetailByWaveSow(
            [ApiParameter("波次计划ID")]
            double wavePlanId)
        {
            // One BindData is built per WaveShippingOrder of the plan, so a plan with no shipping
            // orders gives an empty list.
            List<BindData> results = new List<BindData>();
            // The eager load options ask for view properties along with the plan, because
            // SowStation, Customer and each shipping order's detail list are read below.
            WavePlan plan = RF.GetById<WavePlan>(wavePlanId, new EagerLoadOptions().LoadWithViewProperty());
            foreach (WaveShippingOrder sowDetail in plan.WaveShippingOrderList)
            {
                // ItemQty counts distinct item ids and Qty sums ExpectQty over the order's lines.
                // For example, lines for items A, A and B expecting 2, 3 and 4 give ItemQty 2 and
                // Qty 9.
                var detailList = sowDetail.ShippingOrder.ShippingOrderDetailList;
                // A missing grid number or sow station id becomes 0, and SowStationCode stays null
                // when the plan has no station.
                BindData bindData = new BindData()
                {
                    ShippingOrderId = sowDetail.ShippingOrderId,
                    WaveShippingOrderId = sowDetail.Id,
                    ShippingOrderNo = sowDetail.ShippingOrder.No,
                    Customer = sowDetail.Customer,
                    ItemQty = detailList.Select(p => p.ItemId).Distinct().ToList().Count,
                    Qty = detailList.Sum(p => p.ExpectQty),
                    GridNo = sowDetail.GridNum ?? 0,
                    WavePlanId = plan.Id,
                    WavePlanCode = plan.Code,
                    SowStationId = plan.SowStationId ?? 0,
                    SowStationCode = plan.SowStation?.Code,
                };

                results.Add(bindData);
            }
            return results;
        }
        [ApiService("分配播种资源:分配工位")]
        [return: ApiReturn("返回绑定信息：List<BindData>")]
        public virtual List<BindData> AssignSowStation(
            [ApiParameter("波次计划ID")]
            double wavePlanId)
        {
            // The station assignment runs before the plan is read. The rows built below therefore
            // carry the grid and station values as they stand after that call.
            var sowStationController = AppRuntime.Service.Resolve<WavePlanController>();
            sowStationController.WavePlanAssignSowStation(wavePlanId);
            List<BindData> results = new List<BindData>();
            // The plan is loaded again here rather than reused, so that values written by the
            // assignment are read back.
            WavePlan plan = RF.GetById<WavePlan>(wavePlanId, new EagerLoadOptions().LoadWithViewProperty());
            foreach (WaveShippingOrder sowDetail in plan.WaveShippingOrderList)
            {
                var detailList = sowDetail.ShippingOrder.ShippingOrderDetailList;
                // The fields are filled the same way as in GetOrderDetailByWaveSow: distinct item
                // count, summed ExpectQty, and 0 for a missing grid or station id.
                BindData bindData = new BindData()
                {
                    ShippingOrderId = sowDetail.ShippingOrderId,
                    WaveShippingOrderId = sowDetail.Id,
                    ShippingOrderNo = sowDetail.ShippingOrder.No,
                    Customer = sowDetail.Customer,
                    ItemQty = detailList.Select(p => p.ItemId).Distinct().ToList().Count,
                    Qty = detailList.Sum(p => p.ExpectQty),
                    GridNo = sowDetail.GridNum ?? 0,
                    WavePlanId = plan.Id,
                    WavePlanCode = plan.Code,
                    SowStationId = plan.SowStationId ?? 0,
                    SowStationCode = plan.SowStation?.Code,
                };

                results.Add(bindData);
            }
            return results;
        }
        #endregion
        #region 标准波次拣货

        /// <summary>
        /// 获取波次所有任务
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="labelToItemData"></param>
        /// <returns></returns>
        [ApiService("波次拣货-先拣后分:根据波次计划编码、任务号、物料编码、源库位获取任务信息")]
        [return: ApiReturn("返回拣货任务列表：List<WavePickingTaskData>")]
        public virtual List<WavePickingTaskData> GetWavePickingTaskDatas(
            [ApiParameter("仓库Id")]
            double warehouseId,
            [ApiParameter("关键字(波次计划编码、任务号)")]
            string keyword,
            [ApiParameter("标签转物料的信息，物料编码，扩展属性，批次号")]
            LabelToItemData labelToItemData,
            [ApiParameter("筛选日期")]
            string selectDate,
            [ApiParameter("播种方式")]
            int type,
            [ApiParameter("页号")]
            int pageNumber,
            [ApiParameter("页码")]
            int pageSize)
        {
            // A date that cannot be parsed gives null, and then the creation-day filter below is
            // skipped.
            DateTime? searchDate = ToolController.StringToDateTime(selectDate);
            List<WavePickingTaskData> results = new List<WavePickingTaskData>();
            keyword = ToolController.ConvertKeyword(keyword);
            // Picking-type tasks of the warehouse are fetched with the join and filters added in
            // the lambda. Paging is applied in that query, so the ordering done further down only
            // sorts the rows of the requested page.
            var tasks = AppRuntime.Service.Resolve<TaskController>().GetTaskManagements(OperationType.Picking, warehouseId, p =>
              {
                  //这里不根据产品档案设置波次拣货是否按单拣货来控制波次拣货按单拣货或按库位拣货，
                  //而是根据发运单的单个原因是这个发运单要使用单独的库位拣货，所以加入了左链接发运单和波次发运单的可用性（IsRun）
                  // A wave pick task's bill is its wave plan (BillId, BillNo = the wave's id and code).
                  p.Join<WavePlan>((x, y) => x.BillId == y.Id && x.BillNo == y.Code);
                  // Only tasks on a wave that is not cancelled are listed. They must also be in
                  // Release, Execute, Assign or AssignExe state. The keyword (a prefix pattern, see
                  // ConvertKeyword) matches the wave code or the task number; the date is the wave's
                  // creation day.
                  p.Where<WavePlan>((q, w) =>
                        w.WaveState != WaveState.Cancel &&
                        (q.State == TaskState.Release || q.State == TaskState.Execute || q.State == TaskState.Assign || q.State == TaskState.AssignExe) &&
                        (w.Code.Contains(keyword) || q.Code.Contains(keyword)));
                  // The range is half-open, [day, day + 1), so every creation time on the chosen
                  // day matches and nothing from the next day does.
                  if (searchDate.HasValue)
                      p.Where<WavePlan>((q, w) => w.CreateDate >= searchDate && w.CreateDate < searchDate.Value.AddDays(1));
              }, new PagingInfo(pageNumber, pageSize));

            // Only tasks in Assign state are checked for operators. IsPutLoc is true only for
            // those whose id appears in the operator rows returned for the current identity.
            var pickingTasks = tasks.Where(f => f.State == TaskState.Assign).Select(a => a.Id).ToList();
            var opTasks = AppRuntime.Service.Resolve<TaskController>().GetOperators(pickingTasks, AppRuntime.IdentityId)
                .Select(a => a.TaskManagementId).Distinct().ToList();

            // Stock figures are fetched once for the distinct positive item ids on the page.
            // AvailableQty takes the first matching item's value and falls back to 0.
            var itemStocks = AppRuntime.Service.Resolve<CYVIVO.WMS.Common.ItemExtController>().GetItemStockData(
                tasks.Where(f => f.ItemId > 0).Select(p => p.ItemId.Value).Distinct().ToList());
            // Tasks at ReferenceDoc level are kept only when they have no bill line; tasks at
            // every other level are kept. Rows are ordered by level and state, both descending,
            // then by task number ascending.
            tasks.Where(p => (p.Level == TaskLevel.ReferenceDoc && p.BillDtlId == null) || p.Level != TaskLevel.ReferenceDoc)
                .OrderByDescending(p => p.Level).ThenByDescending(p => p.State).ThenBy(p => p.No).ForEach(taskData =>
            {
                #region 根据发运单行号获取发运单数据
                //找不到发运单行数据设置空,
                WavePlanDetail shippingDtl = null;

                // The task's bill line is its wave plan line (BillDtlId). If it is not found,
                // shippingDtl stays null and the item fields come out null.
                shippingDtl = RF.GetById<WavePlanDetail>(taskData.BillDtlId);
                #endregion

                // BillNo comes from the task's reference document, and WaveNo comes from its
                // BillNo, which the join ties to the wave plan code. RequireSn is always sent as
                // false.
                results.Add(new WavePickingTaskData()
                {
                    TaskId = taskData.Id,
                    No = taskData.No,
                    Type = type,
                    BillNo = taskData.ReferenceDocNo,
                    BillDtlNo = shippingDtl?.LineNo,
                    WaveNo = taskData.BillNo,
                    ItemCode = shippingDtl?.ItemCode,
                    ItemExtPropName = shippingDtl?.ItemExtProp,
                    FromLotCode = taskData.FromLotCode,
                    AvailableQty = itemStocks.FirstOrDefault(a => a.ItemId == taskData.ItemId)?.AvailableQty ?? 0,
                    FromWarehouseExactCode = taskData.FromWarehouseExactCode,
                    FromAreaBinCode = taskData.FromAreaBinCode,
                    FromStorageLocationCode = taskData.FromStorageLocationCode,
                    ToWarehouseExactCode = taskData.ToWarehouseExactCode,
                    ToAreaBinCode = taskData.ToAreaBinCode,
                    ToStorageLocationCode = taskData.ToStorageLocationCode,
                    FromWarehouseExactId = taskData.FromWarehouseExactId,
                    FromStorageLocationId = taskData.FromStorageLocationId,
                    FromLpn = taskData.FromLpn,
                    OperationType = taskData.OperationType,
                    ToLpn = taskData.ToLpn,
                    CommandQty = taskData.CommandQty,
                    OperationQty = taskData.OperationQty,
                    StateLabel = taskData.State.ToLabel(),
                    QueueState = taskData.QueueState,
                    AssignedByList = taskData.TaskOperatorList.Select(T => T.EmployeeName).ToList() ?? new List<string>(),
                    ReceiveByName = AppRuntime.Service.Resolve<TaskFlowBaseController>().GetReceiveBys(taskData).ReceiveByName ?? "",
                    ReceiveBys = AppRuntime.Service.Resolve<TaskFlowBaseController>().GetReceiveBys(taskData).ReceiveBys ?? new List<string>(),
                    ReceiveBy = taskData.ReceiveBy,
                    State = taskData.State,
                    ExpectCompleteTime = taskData.ExpectCompleteTime,
                    Level = (int)taskData.Level,
                    IsPutLoc = opTasks.Contains(taskData.Id),
                    RequireSn = false,
                    HasExcelImportLog = taskData.HasExcelImportLog,
                    RequireTagFlag = taskData.RequireTagFlag,
                });
            });

            return results;
        }

        /// <summary>
        /// 波次拣货-先拣后分:检查任务返回库存信息
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        [ApiService("波次拣货-先拣后分:检查任务返回库存信息")]
        [return: ApiReturn("返回库存信息：AssignOnhandData")]
        public virtual AssignOnhandData CheckTaskAndGetOnhands(
            [ApiParameter("任务Id")]
            double taskId)
        {
            // A missing task and a task outside Release, AssignExe or Assign get the same message.
            // Execute tasks, which the list does show, are therefore refused here.
            TaskManagement task = RF.GetById<TaskManagement>(taskId);
            if (task == null || (task.State != TaskState.Release && task.State != TaskState.AssignExe && task.State != TaskState.Assign))
                throw new ValidationException("任务状态不是释放、执行中或指定".L10N());
            else if (task.State == TaskState.Assign && !task.OperatorList.Any(f => f.EmployeeId == AppRuntime.IdentityId))
                throw new ValidationException("任务指定操作人中没有当前用户".L10N());
            // The allocation row is matched on two keys: its AssignId must equal the task's
            // SecondBillDtlNo and its wave detail id the task's BillDtlId.
            WavePlanAssign wavePlanAssign = this.Query<WavePlanAssign>()
                 .Where(p => p.AssignId == task.SecondBillDtlNo && p.WavePlanDetailId == task.BillDtlId).FirstOrDefault();
            // The message shows the allocation line number and the task's BillDtlNo so the
            // operator can find the line that is missing.
            if (wavePlanAssign == null) throw new ValidationException("找不到波次分配明细分配行号{0},波次明细行号{1}".L10nFormat(task.SecondBillDtlNo,task.BillDtlNo));
            AssignOnhandData result = new AssignOnhandData(); 
            result.LotLpnOnhandId = wavePlanAssign.LotLpnOnhandId;
            // The same-onhand flag is read from the extension record of the task's source
            // warehouse. It is false when no such record exists.
            result.IsSameOnhand = AppRuntime.Service.Resolve<WareHouseExtController>().GetWareHouseExt(task.FromWarehouseId.Value)?.IsSameOnhand ?? false;
            return result;
        }
        /// <summary>
        /// 根据条件获取相关条件的库存
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        [ApiService("波次拣货：获取库存数据")]
        [return: ApiReturn("返回库存数据：List<OnhandData>")]
        public virtual List<OnhandData> GetLotLpnOnhandDatas(SearchOnhandParam param)
        {
            // Onhand rows must match every given parameter exactly, including LPN and extended
            // property. Their state must not be False, and available plus allotted quantity must
            // be above zero. Item stock data is left-joined to add the batch, serial and
            // warning-period fields.
            var onhandDatas = this.Query<LotLpnOnhand>().LeftJoin<ItemStockData>((x, y) => x.ItemId == y.ItemId)
                .Where(p => p.StorerCode == param.StorerCode && p.WarehouseId == param.WarehouseId &&
                     p.StorageLocationId == param.StorageLocationId && p.ItemId == param.ItemId &&
                    p.ItemExtProp == param.ItemExtProp && p.Lpn == param.Lpn &&
                    (int)p.State != (int)BoolState.False && p.AvailableQty + p.AllottedQty > 0)
              .Select((p, q) => new
              {
                  Id = p.Id,
                  AvailableQty = p.AvailableQty,
                  AllottedQty = p.AllottedQty,
                  LotAtt02 = p.Lot.LotAtt02,
                  IsBatch = q.IsBatch,
                  IsSerialNumber = q.IsSerialNumber,
                  EarlyWarnPeriod = q.EarlyWarnPeriod,
                  SerialModel = q.SerialModel,
                  ItemId = p.ItemId,
                  ItemExtProp = p.ItemExtProp,
                  ItemExtPropName = p.ItemExtPropName,
                  StorerCode = p.StorerCode,
                  ProjectNo = p.ProjectNo,
                  TaskNo = p.TaskNo,
                  LotCode = p.LotCode,
                  State = p.State,
              }).ToList<OnhandData>();
            List<OnhandData> results = new List<OnhandData>();
            // The expiry check runs when any row is a batch item with a warning period. The
            // threshold uses the first row's period, which need not belong to that batch row.
            if (onhandDatas.Any(p => p.IsBatch && p.EarlyWarnPeriod.HasValue))
            {
                DateTime time = DateTime.Now;
                // For example, a 30-day period sets the cutoff at now plus 30 days. Any row whose
                // LotAtt02 is on or before that cutoff fails the whole call.
                DateTime date = time.AddDays((double)onhandDatas.First().EarlyWarnPeriod.Value);
                if (onhandDatas.Any(f => f.LotAtt02 <= date))
                {
                    throw new ValidationException("物料的失效日期不能大于当前服务器日期+物料在物料模块库存资料页签的失效预警提前期".L10N());
                }
                // The throw above has already removed every case with an early row, so this keeps
                // the rows whose LotAtt02 is after the cutoff.
                results.AddRange(onhandDatas.Where(f => f.LotAtt02 > date).ToList());
            }
            else
                results = onhandDatas.ToList(); ;
            // An empty result is an error and not an empty list. Otherwise each row gets its state
            // label for display.
            if (results.Count == 0)
            {
                throw new ValidationException("找不到一笔符合的库存".L10N());
            }
            else
                results.ForEach(p => p.StateStr = p.State.ToLabel());
            return results;
        }
        /// <summary>
        /// 获取自动波次拣货的待处理列表
        /// </summary>
        /// <param name="warehouseId">仓位id</param>
        /// <param name="keyword">查询关键字</param>
        /// <param name="shippingDate">发运日期</param>
        /// <param name="pageNumber">页号</param>
        /// <param name="pageSize">页码</param>
        /// <returns>返回类型集合</returns>
        [ApiService("波次拣货：获取可以波次拣货的汇总的单据")]
        [return: ApiReturn("返回单据列表：List<PickingOrderData>")]
        public virtual List<PickingOrderData> GetStandardPickWave(
         [ApiParameter("仓库Id")]
            double warehouseId,
            [ApiParameter("关键字（SO单）")]
            string keyword,
            [ApiParameter("发货日期")]
            string shippingDate,
            [ApiParameter("播种方式")]
            int type,
            [ApiParameter("页号")]
            int pageNumber,
            [ApiParameter("页码")]
            int pageSize)
        {
            DateTime? searchDate = ToolController.StringToDateTime(shippingDate);
            // The warehouse, keyword, sowing type, parsed date and paging are passed on, and the
            // filtering itself happens in GetStandardPickingOrder.
            EntityList<WavePlan> orders = GetStandardPickingOrder(warehouseId, keyword, type, searchDate, new PagingInfo(pageNumber, pageSize));
            List<PickingOrderData> results = new List<PickingOrderData>();


            // Waves are listed by state descending, then by code. ShippingOrderId carries the wave
            // plan's id, not a shipping order id.
            foreach (WavePlan order in orders.OrderByDescending(a => a.WaveState).ThenBy(a => a.Code))
            {
                PickingOrderData data = new PickingOrderData();
                data.ShippingOrderId = order.Id;
                data.No = order.Code;
                data.CreateDate = order.CreateDate;
                data.OrderType = order.OrderType.ToLabel();
                // Only running allocation rows are counted, and PickingQty is those still
                // unpicked. For example, 5 rows with 4 running and 1 of them picked give
                // DetailCount 4 and PickingQty 3.
                data.DetailCount = order.WavePlanAssignList.Count(p => p.IsRun == true);
                data.PickingQty = order.WavePlanAssignList.Count(q => q.IsRun == true && q.IsPicking == false);
                data.OrderState = order.WaveState.ToLabel();
                results.Add(data);
            }

            return results;
        }
        #endregion

        #region 波次拣货先拣后分
        /// <summary>
        /// 波次拣货-先拣后分:扫描识别接口
        /// </summary>
        /// <param name="scanCode"></param>
        /// <returns></returns>
        [ApiService("波次拣货-先拣后分:扫描识别接口")]
        [return: ApiReturn("返回识别数据：ScanData")]
        public virtual ScanData ScanRecognition(
            [ApiParameter("仓库Id")]
            double warehouseId,
            [ApiParameter("扫描数据")]
            string scanCode,
            [ApiParameter("是否只找标签")]
            bool IsFindSn = false)
        {
            // The checks run in order, and the first match returns. If nothing matches, an empty
            // ScanData comes back rather than an error.
            var result = new ScanData();
            var invOnController = AppRuntime.Service.Resolve<InvOnhandController>();
            // With IsFindSn set, the location and LPN checks are skipped, and only lot data and
            // packing labels are tried.
            if (!IsFindSn)
            {
                //找库位
                var locCount = invOnController.GetLocOnhandCount(p => p.Where(q => q.WarehouseId == warehouseId
                   && q.StorageLocation.Code == scanCode));
                if (locCount > 0)
                {
                    result.IdentifyCode = scanCode;
                    result.Type = (int)ScanRecognitionType.StorageLocationCode;
                    result.LocationCode = scanCode;
                    // "*" is returned as the LPN for a location scan instead of a real LPN.
                    result.Lpn = "*";
                    return result;
                }
                //找lpn
                var lotlpns = invOnController.GetLotLpnOnhands(warehouseId, p => p.Where(q => q.Lpn == scanCode), true);
                if (lotlpns.Count > 0)
                {
                    result.IdentifyCode = scanCode;
                    result.Type = (int)ScanRecognitionType.LPNCode;
                    result.LocationCode = lotlpns.First().StorageLocation.Code;
                    result.Lpn = scanCode;
                    return result;
                }
            }
            // The code is compared with the extended property, the lot code and the project number
            // of lot onhand rows in the warehouse.
            var elseCount = invOnController.GetLotOnhandCount(p => p.Where(q => q.WarehouseId == warehouseId &&
                                     (q.ItemExtProp == scanCode || q.LotCode == scanCode || q.ProjectNo == scanCode)));
            //找序列号批次号批次
            if (elseCount > 0)
            {
                result.IdentifyCode = scanCode;
                result.Type = (int)ScanRecognitionType.SnOrLotCode;
                return result;
            }
            else if (elseCount == 0)
            {
                //解析标签
                var packController = AppRuntime.Service.Resolve<PackingLabelExService>();
                // A packing label is tried last. Mixed-pack labels are refused, and a single-item
                // label reports its lot as both IdentifyCode and LotCode, along with its item code
                // and extended property name.
                var packing = packController.GetPackingLabel(scanCode);
                if (packing != null && packing.IsMixPacking)
                    throw new ValidationException("扫描的标签不能是混包标签".L10N());
                if (packing != null)
                {
                    result.IdentifyCode = packing.Lot;
                    result.Type = (int)ScanRecognitionType.SnOrLotCode;
                    result.ItemCode = packing.Item.Code;
                    result.ItemExtPropName = packing.ItemExtPropName;
                    result.LotCode = packing.Lot;
                    return result;
                }
            }
            return result;
        }
        /// <summary>
        /// 波次拣货-先拣后分:检查导入序列号
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        [ApiService("波次拣货-先拣后分:检查导入序列号")]
        public virtual void CheckTaskHasSn(
            [ApiParameter("任务Id")]
            double taskId)
        {
            //拣货档导入Sn后，确认按钮不能点击。
            var task = RF.GetById<TaskManagement>(taskId);
            // Serial rows are matched with the same two keys CheckTaskAndGetOnhands uses for the
            // allocation. Any serial row for the task rejects it.
            var count = this.Query<WavePlanSn>().Where(p => p.AssignId == task.SecondBillDtlNo && p.WavePlanAssign.WavePlanDetailId == task.BillDtlId).Count();
            if (count > 0)
                throw new ValidationException("任务已经导入序列号".L10N());
        }
        #endregion
    }
}
