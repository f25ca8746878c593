/*
 * Provides shipment-controller operations for direct shipping assignments, packing-label
 * unbinding, merge picking and outgoing quality (OQC) inspection. A shipping order detail can get
 * a manual assignment that is already filled in as picked and shipped, plus a serial-number record
 * when its item is in a given list. Merge picking lists the shipping orders that can be merged,
 * then loads their picking tasks and marks those tasks as executing. OQC requests are built from
 * pages of shipping order details and their latest assignment, and inspection results are written
 * onto the inspection records and then audited in one batch. The methods rely on the current
 * identity from AppRuntime, on RepositoryFactory, and on services resolved through
 * Service.Resolve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.EventMessages.WMS.Labels;
using CYVIVO.Api;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory;
using CYVIVO.Items;
using CYVIVO.Inventory.Task;
using System.Security.Cryptography;
using CYVIVO.EventMessages;
using CYVIVO.Common;
using System.Data;
using CYVIVO.EventMessages.MES;
using CYVIVO.LogEvent;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Domain.Validation;
using SourceType = CYVIVO.Inventory.Task.SourceType;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class ShipmentController : DomainController, IShipmentService
    {
        // 生成待出指示发运单明细
        private void SetSoAssignAndSnData(StockReturnLabelData rtSoDtl, ShippingOrderDetail soDetail, ShippingOrder so, List<LotLpnOnhand> onhands, double? pickToLocId, List<double> stockItemIds)
        {
            var soAssign = new ShippingOrderAssign();
            soAssign.GenerateId();
            // The next sequence number is the largest numeric part of the existing AssignIds, read
            // after dropping their first character. For example, D1 and D3 give 3, so the new id
            // is "D4", and an empty list gives "D1". int.Parse throws if any existing suffix is
            // not numeric.
            var assignSeq = so.ShippingOrderAssignList.Count > 0 ? so.ShippingOrderAssignList.Max(c => int.Parse(c.AssignId.Substring(1, c.AssignId.Length - 1))): 0;
            soAssign.AssignId = "D" + (assignSeq + 1).ToString().Trim();
            soAssign.AssignDate = DateTime.Now;
            soAssign.AssignerId = AppRuntime.IdentityId;
            soAssign.AssignQty = rtSoDtl.Qty;
            soAssign.IsConfirm = false;
            soAssign.IsManual = true;
            soAssign.IsPicking = false;
            soAssign.ItemId = soDetail.ItemId;
            soAssign.SourceStorageLocationId = rtSoDtl.LocationId;
            // An empty LPN becomes "*" before the onhand lookup below, so an onhand row matches
            // only if its Lpn holds that same value.
            soAssign.Lpn = rtSoDtl.Lpn.IsNullOrEmpty() ? "*" : rtSoDtl.Lpn;
            // The onhand row must match on item, extension property, warehouse, location, LPN,
            // lot, storer (compared with the order's ShipperCode), project, task and state, with
            // the state enum compared to OnhandState as an int. The extension property is matched
            // against the label row, but the assignment takes its extension property from the
            // order detail further down.
            var onhand = onhands.FirstOrDefault(q => q.ItemId == soAssign.ItemId && q.ItemExtProp == rtSoDtl.ItemExtProp && q.WarehouseId == so.ShippingWareHouseId && q.StorageLocationId == soAssign.SourceStorageLocationId && q.Lpn == soAssign.Lpn && q.LotCode == rtSoDtl.LotCode && q.StorerCode == so.ShipperCode && q.ProjectNo == rtSoDtl.ProjectNo && q.TaskNo == rtSoDtl.TaskNo && (int)q.State == rtSoDtl.OnhandState);
            // Throws before this call saves anything, so a failed lookup leaves no half-built
            // assignment in the repository.
            if (onhand == null) { throw new ValidationException("没有可用的库存!"); }
            soAssign.LotId = onhand.LotId;
            // The picking fields below copy the source lot, onhand row, LPN and location, so the
            // picked values equal the assigned ones and the picked quantity equals the label
            // quantity.
            soAssign.LotLpnOnhandId = onhand.Id;
            soAssign.PickerId = AppRuntime.IdentityId;
            soAssign.PickingDate = DateTime.Now;
            soAssign.PickingLotId = soAssign.LotId;
            soAssign.PickingLotLpnOnhandId = onhand.Id;
            soAssign.PickingLpn = soAssign.Lpn;
            soAssign.PickingStorageLocationId = soAssign.SourceStorageLocationId;
            soAssign.PickingQty = rtSoDtl.Qty;
            soAssign.ShipperId = AppRuntime.IdentityId;
            soAssign.ShippingDate = DateTime.Now;
            soAssign.TargetLpn = "*";
            soAssign.TargetStorageLocationId = pickToLocId;
            soAssign.ShippingOrderDetailId = soDetail.Id;
            soAssign.ShippingOrderId = so.Id;
            soAssign.ItemExtPropName = soDetail.ItemExtPropName;
            soAssign.ItemExtProp = soDetail.ItemExtProp;
            soAssign.FEvtatroYxqx = soDetail.Item?.FEvtatroYxqx;
            soAssign.FEvtatroZczh1 = soDetail.Item?.FEvtatroZczh1;
            // Adding the assignment to the order's in-memory list lets a later call on the same
            // order see this AssignId and pick the next sequence number.
            so.ShippingOrderAssignList.Add(soAssign);
            RepositoryFactory.Save(soAssign);

            // A serial-number row is saved only for items in stockItemIds. It reuses the
            // assignment's sequence number as its LineNo and links to the assignment through
            // AssignId.
            if (stockItemIds.Contains(soAssign.ItemId))
            {
                var snNo = new ShippingOrderSn();
                snNo.GenerateId();
                snNo.LineNo = (assignSeq + 1).ToString();
                snNo.AssignId = soAssign.AssignId; 
                snNo.SN = rtSoDtl.No;
                snNo.Qty = rtSoDtl.Qty;
                snNo.ShippingOrderId = so.Id;
                snNo.SourceType = SourceType.ByHand;
                snNo.ItemId = soDetail.ItemId;
                snNo.ShippingOrderDetailId = soDetail.Id;
                RepositoryFactory.Save(snNo);
            }
        }

        /// <summary>
        /// 拆发运单的贴标状态
        /// </summary>
        public virtual void UnbindLabels(List<string> snNos, List<string> scanNos)
        {
            // Loads the packing-label extension rows for the given SN numbers through
            // ShipmentService.GetPackingLabelEx.
            var labelEx = snNos.SplitContains(l =>
                Service.Resolve<ShipmentService>().GetPackingLabelEx(l));
            // Keeps only the rows whose Parent is one of the scanned numbers, so labels under
            // other parents stay bound.
            labelEx = labelEx.Where(q => scanNos.Contains(q.Parent)).AsEntityList();
            // Groups the row ids by SourceLabelId. Calling .Value throws if a kept row has no
            // source label.
            var labelExDic = new Dictionary<double, List<double>>();
            labelEx.ForEach(q =>
            {
                if (!labelExDic.ContainsKey(q.SourceLabelId.Value))
                    labelExDic.Add(q.SourceLabelId.Value, new List<double>() { q.Id });
                else
                    labelExDic[q.SourceLabelId.Value].Add(q.Id);
            });
            // Unbinding runs once per source label, with all of that label's row ids passed
            // together and the flag set to false.
            foreach (var ssourceLabelId in labelExDic.Keys)
            {
                AppRuntime.Service.Resolve<ILabel>()
                    .LabelUnBinding(labelExDic[ssourceLabelId], false);
            }
        }

        /// <summary>
        /// 合并拣货:获取可以合并拣货的发运单数据
        /// </summary>
        /// <param name="warehouseId">仓库ID</param>
        /// <param name="keyword">关键字</param>
        /// <param name="pageNumber">页号</param>
        /// <param name="pageSize">页码</param>
        /// <returns>返回Json格式的发运单集合</returns>
        [ApiService("合并拣货：获取可以合并拣货的发运单")]
        [return: ApiReturn("返回发运单列表：List<PickingOrderData>")]
        public virtual List<PickingOrderData> GetMergePickingOrder([ApiParameter("仓库Id")] double warehouseId,
           [ApiParameter("关键字")] string keyword,[ApiParameter("发货日期")] string shippingDate,
          [ApiParameter("页号")] int pageNumber, [ApiParameter("页码")] int pageSize
        )
        {
            // The shipping date comes in as text and is converted here. The resulting nullable
            // date is passed into the paged query.
            DateTime? date = ToolController.StringToDateTime(shippingDate);
            //1 获取发运单
            var datas = GetMergePickingOrder(warehouseId, keyword, date, new PagingInfo(pageNumber, pageSize));
            // Orders are output with higher OrderState first and, within the same state, by order
            // number.
            var rs = new List<PickingOrderData>();
            //2 计算发运单 
            foreach (var p in datas.OrderByDescending(f=>f.OrderState).ThenBy(f=>f.No))
            {
                //2.1 计算领料明细数对应的已分配的拣货数
                List<ShippingOrderAssign> iquery = p.ShippingOrderAssignList.Where(q => q.IsConfirm).ToList();
                //2.2 依据领料明细和拣货的数量，组成PickingOrderData
                var data = new PickingOrderData();
                // The display name is taken from the supplier, then the customer, then the
                // enterprise, using the first id that is set. If none is set, Name stays unset.
                data.ShippingOrderId = p.Id;
                data.No = p.No;
                if (p.SupplierId.HasValue)
                {
                    data.Name = p.Supplier.Name;
                }
                else if (p.CustomerId.HasValue)
                {
                    data.Name = p.Customer.Name;
                }
                else if (p.EnterpriseId.HasValue)
                {
                    data.Name = p.Enterprise.Name;
                }
                data.CreateDate = p.CreateDate;
                data.OrderType = p.OrderType.ToLabel();
                // Both counts use only confirmed assignments. For example, 5 confirmed assignments
                // with 2 already picked give DetailCount 5 and PickingQty 3, so PickingQty holds
                // the number still to pick.
                data.DetailCount = iquery.Count;
                data.PickingQty = iquery.Count(f => !f.IsPicking);
                data.OrderState = p.OrderState.ToLabel();
                rs.Add(data);
            }
            return rs;
        }

        /// <summary>
        /// 合并拣货：获取对应拣货任务
        /// </summary>
        /// <param name="warehouseId">拣货仓库的ID</param>
        /// <param name="soNos">发运单号集合</param>
        /// <returns></returns>
        [ApiService("合并拣货：获取对应拣货任务")]
        [return: ApiReturn("返回拣货任务列表：List<PickingTaskData>")]
        public virtual List<PickingTaskData> GetMergePickingTaskData(
            [ApiParameter("仓库Id")] double warehouseId,
            [ApiParameter("发运单号")] List<string> soNos)
        {
            //1 返回数据
            var datas = GetStandPickTask(warehouseId, "", "", 0, 0, soNos);
            //2 执行任务
            var ids = datas.Select(a => a.TaskId).ToList();
            // This query has a side effect: every returned task is passed to
            // TaskController.ExecutingTasks, so repeated calls run the execute step again on the
            // same tasks.
            Service.Resolve<TaskController>().ExecutingTasks(ids);
            return datas;
        }

        /// <summary>
        /// OQC报检:  获取待报检的发运单明细OQC数据
        /// </summary>
        /// <param name="warehoseId">仓库Id</param>
        /// <param name="keyword">查询关键字</param>
        /// <param name="pickingDate">拣货日期</param>
        /// <param name="pageNumber">页数</param>
        /// <param name="pageSize">页码</param>
        /// <returns>待报检的发运单明细数据</returns>
        [ApiService("OQC报检:获取待报检的发运明细数据")]
        [return: ApiReturn("返回待报检的发运明细数据集合：List<SoOqcInspectionData>")]
        public virtual List<SoOqcInspectionData> GetSoDetailData(
           [ApiParameter("仓库ID")]double warehoseId, [ApiParameter("查询关键字")]string keyword,
                [ApiParameter("拣货日期")]string pickingDate, [ApiParameter("页号")]int pageNumber,
                [ApiParameter("页码")]int pageSize)
        {
            var soService = Service.Resolve<ShippingOrderService>();
            var results = new List<SoOqcInspectionData>();

            #region  获取待OQC检验的发运单明细

            // The keyword is normalized by ToolController before it is used to filter the paged
            // detail query.
            keyword = ToolController.ConvertKeyword(keyword);
            // Paging happens here, in the service query, so the filtering and sorting below apply
            // only to the details on this page.
            var dtls = soService.GetShippingOrderDetailByOqcDatas(warehoseId, keyword, pickingDate, pageNumber, pageSize).ToList();
            var soDtlIds = dtls.Select(p => p.Id).Distinct().ToList();
            // The picker and both storage locations are eager-loaded because they are read for
            // each detail's latest assignment further down.
            var loadOptions = new EagerLoadOptions();
            loadOptions.LoadWith(ShippingOrderAssign.PickerProperty);
            loadOptions.LoadWith(ShippingOrderAssign.TargetStorageLocationProperty);
            loadOptions.LoadWith(ShippingOrderAssign.SourceStorageLocationProperty);
            var soAssigns = soService.GetShippingOrderAssigns(soDtlIds, loadOptions);
            var soIds = dtls.Select(p => p.ShippingOrderId).Distinct().ToList();
            var soLoadoptions = new EagerLoadOptions();
            soLoadoptions.LoadWithViewProperty();
            // Orders are keyed by Id for lookup. The ids are distinct, so ToDictionary cannot fail
            // on duplicate keys.
            var sos = soService.GetShippingOrders(soIds, soLoadoptions).ToDictionary(p => p.Id);

            foreach (var dtl in dtls)
            {
                ShippingOrder so;
                // Details whose order was not loaded, or whose order has a cancel request, are
                // left out of the result.
                if (!sos.TryGetValue(dtl.ShippingOrderId, out so))
                    continue;
                if (so.IsReqCancel) continue;

                // Picks this detail's assignments from the batch loaded once above, which avoids a
                // query for each detail.
                var asgs = soAssigns.Where(q => q.ShippingOrderDetailId == dtl.Id).ToList();

                var data = new SoOqcInspectionData()
                {
                    SoDetailId = dtl.Id,
                    ShippingOrderNo = so.No,
                    LineNo = dtl.LineNo,
                };
                // The customer name is taken from the supplier, then the enterprise, then the
                // customer. This order differs from the one GetMergePickingOrder uses.
                if (so.SupplierId.HasValue)
                {
                    data.CustomerName = so.SupplierName;
                }
                else if (so.EnterpriseId.HasValue)
                {
                    data.CustomerName = so.EnterpriseName;
                }
                else if (so.CustomerId.HasValue)
                {
                    data.CustomerName = so.CustomerName;
                }
                data.ItemCode = dtl.ItemCode;
                data.ItemName = dtl.ItemName;
                data.SpecificationModel = dtl.ItemSpecificationModel;
                data.State = dtl.OrderState.ToLabel();
                data.OrderType = dtl.OrderType.ToLabel();
                data.ItemExtPropName = dtl.ItemExtPropName;
                // ShippingQty is the picked quantity summed over all of this detail's assignments.
                data.ShippingQty = asgs.Sum(q => q.PickingQty) ?? dtl.ExpectQty;
                //拆货卷的情况下
                if (dtl.OrderState == ShippingOrderState.PartPicking ||
                    dtl.OrderState == ShippingOrderState.Picking)
                {
                    // While picking is in progress, the detail's appointed location is the
                    // default. It is replaced by the latest assignment's target location when an
                    // assignment exists.
                    data.Location = dtl.AppointStorageLocation?.Code;
                }
                // Takes the most recently picked assignment. With a descending sort, assignments
                // that have no PickingDate come last.
                var asg = asgs.OrderByDescending(q => q.PickingDate).FirstOrDefault();
                if (asg != null)
                {
                    data.PickingName = asg.Picker?.Name;
                    data.PickingDate = asg.PickingDate?.ToString(DateTimeFormat.MMddHHmm) ?? string.Empty;
                    //1、分拣中的时候库位为推荐到达库位。 数量为分拣数量
                    if (dtl.OrderState == ShippingOrderState.PartPicking || dtl.OrderState == ShippingOrderState.Picking)
                    {
                        data.Location = asg.TargetStorageLocation?.Code;
                        // While picking, Qty is the total picked quantity over all assignments,
                        // not only the latest one.
                        data.Qty = data.ShippingQty;
                    }
                    //2、已分配的时候库位为当前的预期库位， 数量为分配的数量
                    if (dtl.OrderState == ShippingOrderState.Assign)
                    {
                        // In the Assign state, the location and quantity come only from the most
                        // recently picked assignment. SourceStorageLocation is read without a null
                        // check.
                        data.Location = asg.SourceStorageLocation.Code;
                        data.Qty = asg.AssignQty;
                    }
                }
                results.Add(data);
            }
            // Sorting uses the formatted MMddHHmm text, so "03120930" comes before "03111500".
            // Rows with an empty date sort last.
            var results1 = results.OrderByDescending(p => p.PickingDate).ToList();
            return results1;

            #endregion 
        }

        /// <summary>
        /// OQC报检：执行报检操作
        /// </summary>
        /// <param name="soDtlId">发运单ID列表</param>
        [ApiService("OQC报检：执行报检操作")]
        public virtual void SubmitOqcInspection([ApiParameter("发运单明细ID列表")]List<double> soDtlId)
        {
            // Inspection requests are delegated to ShippingOrderController, which handles the
            // whole list of detail ids.
            var soContoller = Service.Resolve<ShippingOrderController>();
            soContoller.OqcInspectShippingOrderDetail(soDtlId);
        }
         

        /// <summary>
        /// OQC质检:获取待质检的OQC数据
        /// </summary>
        /// <param name="warehoseId">仓库Id</param>
        /// <param name="keyword">查询关键字</param>
        /// <param name="pageNumber">页码</param>
        /// <param name="pageSize">页码</param>
        /// <returns>待质检OqcInspectionData集合</returns>
        [ApiService("OQC质检:获取待质检的OQC数据")]
        [return: ApiReturn("返回待质检的OQC数据：List<OqcInspectionData>")]
        public virtual List<OqcInspectionData> GetQqcInspectionData(
            [ApiParameter("仓库ID")]
        double warehoseId,
            [ApiParameter("查询关键字")]
        string keyword,
            [ApiParameter("报检日期")]
        string inspectDate,
            [ApiParameter("页号")]
        int pageNumber,
            [ApiParameter("页码")]
        int pageSize)
        {
            var soService = Service.Resolve<ShippingOrderService>();
            var datas = new List<OqcInspectionData>();

            // The keyword is normalized the same way as in the other OQC queries before the paged
            // lookup of inspection records.
            keyword = ToolController.ConvertKeyword(keyword);
            var results = soService.GetShippingOqcInspectionDatas(warehoseId, keyword, inspectDate, pageNumber, pageSize).ToList();
            results.ForEach(p =>
            {
                string customerName = string.Empty;
                // The customer name is taken from the supplier, then the enterprise, then the
                // customer, and stays empty when the order has none of them.
                if (p.ShippingOrder.SupplierId.HasValue)
                {
                    customerName = p.ShippingOrder.Supplier.Name;
                }
                else if (p.ShippingOrder.EnterpriseId.HasValue)
                {
                    customerName = p.ShippingOrder.Enterprise.Name;
                }
                else if (p.ShippingOrder.CustomerId.HasValue)
                {
                    customerName = p.ShippingOrder.Customer.Name;
                }
                datas.Add(new OqcInspectionData()
                {
                    ShippingOqcInspectionId = p.Id,
                    ShippingOrderNo = p.ShippingOrderNo,
                    CustomerName = customerName,
                    ItemName = p.Item.Name,
                    ShippingQty = p.ShippingOrderDetailExpectQty,
                    OqcInspectName = p.InspecterName,
                    OqcInspectDate = p.InspectDateTime == null ? string.Empty : p.InspectDateTime.Value.ToString(DateTimeFormat.MMddHHmm),
                });
            });
            return datas;
        }

        /// <summary>
        /// OQC质检:执行OQC质检操作
        /// </summary>
        /// <param name="datas">报检的数据集合</param>
        [ApiService("OQC质检:执行OQ质检操作")]
        public virtual void SubmitShippingOqcInspection([ApiParameter("提交的OQC的数据集合:List<SubmitOqcInspectData>")] List<SubmitOqcInspectData> datas)
        {
            var soService = Service.Resolve<ShippingOrderService>();
            // The request is rejected with a localized message when the list is empty or when any
            // entry has an inspection id of 0.
            if (datas.Count == 0 || datas.Any(p => p.ShippingOqcInspectionId == 0))
            {
                throw new ValidationException("提交数据为空".L10N());
            }
            #region 执行质检

            // Duplicate ids are removed before loading. If the same id is submitted more than
            // once, only its first entry's result is applied.
            var ids = datas.Select(p => p.ShippingOqcInspectionId).Distinct().ToList();
            var shippingOqcInspections = soService.GetShippingOqcInspections(ids);
            // Every loaded record gets its result first, and then all records are audited together
            // in a single AuditShippingOqcInspection call.
            shippingOqcInspections.ForEach(p =>
            {
                var data = datas.FirstOrDefault(q => q.ShippingOqcInspectionId == p.Id);
                // The submitted integer is cast straight to the InspectionResult enum, so the
                // caller must send one of its defined values.
                p.InspectionResult = (InspectionResult)data.InspectionResult;
            });
            //批量执行OQC质检
            soService.AuditShippingOqcInspection(shippingOqcInspections);

            #endregion 
        }
    }
}
