/*
 * Validates the serial numbers submitted for a picking task and builds shipping order serial
 * records from them, lists shipping orders that are ready for standard picking, and serves the
 * reverse picking (un-pick) screens. Reverse picking has two read paths: finished or closed
 * bill-based tasks whose shipping order detail is still in a picking state, and picked assignments
 * with zero shipped quantity. In both paths the keyword is first looked up as a packing label
 * barcode; if no label is found, it is matched against order numbers instead. Both paths return
 * paged entity lists that are flattened into data objects for the client. Submitting a reverse
 * pick passes the assignment ids to ShippingOrderController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Core.Enums;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Core.Common;
using CYVIVO.Items;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Services;
using CYVIVO.Utils;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Interfaces.Datas;
using CYVIVO.Rbac.Security;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment.Interfaces;
using CYVIVO.Domain.Validation;
using CYVIVO.Packages;
using CYVIVO.Core.Labels;
using CYVIVO.Inventory.Commom;
using CYVIVO.Warehouses;
using SNState = CYVIVO.WMS.Common.SNState;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 出货服务
    /// </summary>
    public partial class ShipmentController : DomainController, IShipmentService
    {
        #region 出货确认

        /// <summary>
        /// Runs every check on the submitted serial numbers before building any records: there must
        /// be one label per SN, every SN must be in the Instored state, the onhand must match, and
        /// the label quantities must add up to the picked quantity. It then builds one
        /// ShippingOrderSn per submitted entry and validates the detail against all of its labels.
        /// Any failure throws ValidationException, so a partly built list is never returned.
        /// </summary>
        private EntityList<ShippingOrderSn> ValidSubmitSnData(SubmitPickingTaskData submitData, LotLpnOnhand onhand, ShippingOrderDetail shippingOrderDetail, ShippingOrderAssign assign, bool isLocation)
        {
            // Loaded once for the detail so that serial numbers already recorded on it can be
            // reused in the loop below instead of being added again.
            var pcShippingOrderSnlist = ServiceResolver.Resolve<ShippingOrderService>().GetShippingOrderSnByDetail(new List<double>() { submitData.BillDtlId });
            var shippingOrderSnList = new EntityList<ShippingOrderSn>();
            var snList = submitData.SNList.Select(q => q.Sn).ToList();
            var skus = ServiceResolver.Resolve<PackingLabelExService>().GetPackingLabels(snList);
            // If any submitted SN has no label, fewer labels come back than SNs and the whole
            // submission is rejected.
            if (snList.Count != skus.Count)
                throw new ValidationException("序列号不存在或已作废!".L10N());

            //校验数据
            var snDatas = ServiceResolver.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(snList);
            // A single SN in any other state rejects the whole submission.
            if (snDatas.Any(c => c.SNState != SNState.Instored))
                throw new ValidationException("序列号的状态不是入库状态".L10N());

            ValidPickSoSnData(snDatas,onhand);

            // The sum is taken over the label quantities, not over the per-entry quantities in
            // SNList. For example, labels with quantities 2 and 3 pass only when PickingQty is 5.
            if (skus.Sum(s => s.Qty) != submitData.PickingQty)
                throw new ValidationException("序列号汇总的数量:{0}不等于拣货数量:{1}".L10nFormat(skus.Sum(s => s.Qty), submitData.PickingQty));

            //获取序列号对应的标签
            submitData.SNList.ForEach(q =>
            {
                //如果是标签对应的序列号
                if (!q.IsLabelFlag)
                {
                    // In this branch a new record is created every time; existing records in
                    // pcShippingOrderSnlist are not consulted.
                    if (ServiceResolver.Resolve<PackingLabelExService>().CheckLabelExists(q.No) == 0)
                        throw new ValidationException("条码不存在或已作废".L10N());

                    //重新生成序列号
                    shippingOrderSnList.Add(CreateSoSn(shippingOrderDetail, isLocation, assign.AssignId, q.Sn, q.Qty));
                }
                else //单个的序列号
                {
                    //SN是否存在条码中
                    if (ServiceResolver.Resolve<PackingLabelExService>().CheckLabelExists(q.No) == 0)
                        throw new ValidationException("条码不存在或已作废".L10N());

                    //是否存在标签
                    var label = ServiceResolver.Resolve<PackingLabelExService>().GetLabelBaseData(q.Sn);
                    // The label is looked up by the SN itself, while the existence check above
                    // uses the barcode q.No.
                    if (label == null)
                        throw new ValidationException("序列号:{0}不存在或已作废!".L10nFormat(q.Sn));
                    // An empty PackageNo passes. A non-empty one must equal the submitted barcode,
                    // otherwise the label has been repacked since it was scanned.
                    if (label.PackageNo.IsNotEmpty() && label.PackageNo!=q.No)
                        throw new ValidationException("条码:{0}信息已被更改!".L10nFormat(q.No));

                    //第一次出货,没有发货的SN
                    var sneList = pcShippingOrderSnlist.FirstOrDefault(t => t.SN == q.Sn);
                    // The SN has no record on this detail yet, so a new one is created. Otherwise
                    // the existing record is returned, which avoids a duplicate row when the same
                    // SN is submitted again.
                    if (sneList == null)
                    {
                        shippingOrderSnList.Add(CreateSoSn(shippingOrderDetail, isLocation, assign.AssignId, q.Sn, q.Qty));
                    }
                    else
                    {
                        //是否已经发货了
                        shippingOrderSnList.Add(sneList);
                    }
                }
            });

            //合并发运明细上已有的其他序列号标签
            var soSnLabels = ServiceResolver.Resolve<ShippingOrderController>().GetSnLabelsBySoDtlId(shippingOrderDetail.Id);
            // Labels already attached to this detail but not in the current submission are
            // appended to skus, so ValidateSoDtl sees the full set of labels on the detail.
            if (soSnLabels.Any(t => !snList.Contains(t.No)))
            {
                var otherLabels = soSnLabels.Where(t => !snList.Contains(t.No)).ToList();
                skus.AddRange(otherLabels);
            }
            // By this point skus may hold more labels than were submitted. The quantity check
            // above covered only the submitted ones.
            ValidateSoDtl(shippingOrderDetail, skus);
            return shippingOrderSnList;
        }

        /// <summary>
        /// AssignId is set only when isLocation is true; otherwise it keeps its default value.
        /// Every record built here is marked as coming from picking.
        /// </summary>
        private ShippingOrderSn CreateSoSn(ShippingOrderDetail shippingOrderDetail, bool isLocation, string assignId, string sn, decimal qty)
        {
            var shippingOrderSn = new ShippingOrderSn();
            shippingOrderSn.LineNo = shippingOrderDetail.LineNo;
            if (isLocation)
            {
                shippingOrderSn.AssignId = assignId;
            }
            shippingOrderSn.SN = sn;
            shippingOrderSn.ShippingOrderId = shippingOrderDetail.ShippingOrderId;
            shippingOrderSn.SourceType = SourceType.Pick;
            shippingOrderSn.ItemId = shippingOrderDetail.ItemId;
            shippingOrderSn.ShippingOrderDetailId = shippingOrderDetail.Id;
            shippingOrderSn.Qty = qty;
            return shippingOrderSn;
        }

        #endregion

        #region 标准拣货

        /// <summary>
        /// 标准拣货
        /// </summary>
        [ApiService("标准拣货：获取可以标准拣货的汇总的发运单")]
        [ApiReturn("返回发运单列表：List<PickingOrderData>")]
        public virtual List<PickingOrderData> GetStandardPickSo([ApiParameter("仓库Id")]double warehouseId,
            [ApiParameter("关键字（SO单）")]string keyword, [ApiParameter("发货日期")]string shippingDate,
            [ApiParameter("页号")]int pageNumber, [ApiParameter("页码")]int pageSize)
        {
            var pageInfo = new PagingInfo(pageNumber, pageSize);
            // An empty or unparsable date presumably yields null, in which case the query does not
            // filter by date.
            var dshippingDate = shippingDate.StringToDateTime();

            var shippingOrders = GetStandardPickingOrder(warehouseId, keyword, dshippingDate, pageInfo);
            var pickingOrders = new List<PickingOrderData>();
            // Orders are sorted by state in descending order first, then by order number, so
            // orders in the same state appear together.
            foreach (var so in shippingOrders.OrderByDescending(a => a.OrderState).ThenBy(a=> a.No))
            {
                PickingOrderData pickingOrder;
                pickingOrder = new PickingOrderData();
                pickingOrder.ShippingOrderId = so.Id;
                pickingOrder.No = so.No;
                // The name is taken from the supplier first, then the customer, then the
                // enterprise. If none is set, Name stays unset.
                if (so.SupplierId != null)
                {
                    pickingOrder.Name = so.Supplier.Name;
                }
                else if (so.CustomerId != null)
                {
                    pickingOrder.Name = so.Customer.Name;
                }
                else if (so.EnterpriseId != null)
                {
                    pickingOrder.Name = so.Enterprise.Name;
                }
                pickingOrder.CreateDate = so.CreateDate;
                pickingOrder.OrderType = so.OrderType.ToLabel();
                // DetailCount and PickingQty are counts of assignments, not quantities. For
                // example, 4 confirmed assignments with 1 already picked give DetailCount 4 and
                // PickingQty 3.
                pickingOrder.DetailCount = so.ShippingOrderAssignList.Count(q => q.IsConfirm);
                pickingOrder.PickingQty = so.ShippingOrderAssignList.Count(q => q.IsConfirm && !q.IsPicking);
                pickingOrder.OrderState = so.OrderState.ToLabel();
                pickingOrders.Add(pickingOrder);
            }

            return pickingOrders;
        }

        #endregion

        #region 反拣

        /// <summary>
        /// 反拣获取数据
        /// </summary>
        /// <param name="warehouseId">仓库</param>
        /// <param name="keyword">关键字</param>
        /// <param name="shippingDate">发货日期</param>
        /// <param name="pageNumber">页号</param>
        /// <param name="pageSize">页码</param>
        /// <returns></returns>
        [ApiService("反拣：获取可以反拣的任务")]
        [ApiReturn("返回反拣任务列表：List<UnPickingTaskData>")]
        public virtual List<UnPickingTaskData> GetUnPickingTaskData([ApiParameter("仓库Id")]double warehouseId,
            [ApiParameter("关键字（SO单，标签条码）")]string keyword, [ApiParameter("发货日期")]string shippingDate,
            [ApiParameter("页号")]int pageNumber, [ApiParameter("页码")]int pageSize)
        {
            var results = new List<UnPickingTaskData>();
            var orderTypeModelList = EnumViewModel.GetByEnumType(typeof(OrderType));
            var pageInfo = new PagingInfo(pageNumber, pageSize);
            var dshippingDate = shippingDate.StringToDateTime();
            // Only tasks whose shipping order detail is still in a picking state are returned (see
            // GetFinishTaskManagements), so they can still be reversed.
            var tms = GetFinishTaskManagements(warehouseId, keyword, dshippingDate, pageInfo);
            // BillDtlId holds shipping order detail ids. All the details for the page are loaded
            // in one call instead of one query per task.
            var soIds = tms.Select(p => p.BillDtlId).Distinct().ToList();
            var soList = ServiceResolver.Resolve<ShippingOrderService>().GetShippingOrderDetailList(soIds);
            tms.ForEach(e =>
            {
                // ReleaseDate, ItemId and SuggestLot are dereferenced without null checks, so each
                // task returned by the query must have them.
                var data = new UnPickingTaskData
                {
                    TaskId = e.Id,
                    TaskNo = e.No,
                    ReleaseDate = e.ReleaseDate.Value.ToString(CYVIVO.Core.DateTimeFormat.MMddHHmm),
                    ItemId = e.ItemId.Value,
                    ItemCode = e.Item.Code,
                    ItemName = e.Item.Name,
                    SpecificationModel = e.Item.SpecificationModel,
                    UnitCode = e.Item.Unit.Name,
                    Qty = e.Qty,
                    Lot = e.SuggestLot.Code,
                    FromLocCode = e.ActualFromLoc?.Code,
                    FromLpn = e.ActualFromLpn,
                    ToLocCode = e.ActualToLoc?.Code,
                    ToLpn = e.ActualToLpn,
                    Level = (int)e.Level,
                    BillId = e.BillId,
                    BillNo = e.BillNo,
                    BillDtlId = e.BillDtlId,
                    TaskSourceId = e.TaskSourceId
                };

                //获取so详情
                var soDeital = soList.FirstOrDefault(q => q.Id == e.BillDtlId);
                // The detail is expected to be found because the task query inner-joins on
                // BillDtlId. The order type label is then matched through the enum view models.
                var orderType = orderTypeModelList.FirstOrDefault(p => (OrderType)p.EnumValue == soDeital.ShippingOrder.OrderType);
                data.OrderNo = soDeital.OrderNo;
                if (orderType != null)
                {
                    data.OrderType = orderType.Label;
                }
                if (soDeital.ProductType != null)
                {
                    data.ProductType = soDeital.ProductType.ToLabel();
                }
                // The priority here is customer, then supplier, then enterprise, and each id must
                // also be greater than 0. This order differs from the one used in
                // GetStandardPickSo.
                if (soDeital.ShippingOrder.CustomerId != null && soDeital.ShippingOrder.CustomerId > 0)
                {
                    data.Name = soDeital.ShippingOrder.Customer.Name;
                }
                else if (soDeital.ShippingOrder.SupplierId != null && soDeital.ShippingOrder.SupplierId > 0)
                {
                    data.Name = soDeital.ShippingOrder.Supplier.Name;
                }
                else if (soDeital.ShippingOrder.EnterpriseId != null && soDeital.ShippingOrder.EnterpriseId > 0)
                {
                    data.Name = soDeital.ShippingOrder.Enterprise.Name;
                }
                // Only the first recorded operator is shown.
                if (e.ActualOperatorList.Count > 0)
                {
                    data.Operator = e.ActualOperatorList[0].Employee.Name;
                }
                // The pack rule code is always sent as an empty string.
                data.PackRuleCode = "";
                results.Add(data);
            });
            return results;
        }

        /// <summary>
        /// Builds a paged query over bill-based tasks in the Finish or ClosedTask state. The
        /// eager-load options cover the item, its unit, lot, locations and operators read by
        /// GetUnPickingTaskData.
        /// </summary>
        private EntityList<TaskManagement> GetFinishTaskManagements(double? fromWarehouseId, string keyword, DateTime? shippingDate, PagingInfo page = null)
        {
            var options = new EagerLoadOptions();
            options.LoadWith(TaskManagement.ItemProperty);
            options.LoadWith(Item.UnitProperty);
            options.LoadWith(TaskManagement.SuggestFromLocProperty);
            options.LoadWith(TaskManagement.SuggestLotProperty);
            options.LoadWith(TaskManagement.SuggestToLocProperty);
            options.LoadWith(TaskManagement.OperatorListProperty);

            var sql = Query<TaskManagement>().Where(p => p.OperationType == OperationType.BillBase
            && (p.State == TaskState.Finish || p.State == TaskState.ClosedTask));
            //仓库
            if (fromWarehouseId.HasValue)
                sql.Where(p => p.FromWarehouseId == fromWarehouseId.Value);

            // The inner join keeps only tasks whose shipping order detail is in PartPicking or
            // Picking. The header is left-joined so its order type and delivery date can be
            // filtered.
            sql.Join<ShippingOrderDetail>((a, b) => a.BillDtlId == b.Id && (b.OrderState == ShippingOrderState.PartPicking || b.OrderState == ShippingOrderState.Picking))
                .LeftJoin<ShippingOrderDetail, ShippingOrder>((e, f) => e.ShippingOrderId == f.Id)
                .Join<Item>((c, d) => c.ItemId == d.Id);

            //根据标签条码获取
            var packingLabel = ServiceResolver.Resolve<PackingLabelExService>().GetPackingLabel(keyword);

            // If the keyword matches a packing label, tasks are filtered by that label's item,
            // extended property and lot code. Otherwise the keyword is converted and matched as a
            // substring of the bill number.
            if (keyword.IsNotEmpty())
            {
                //找不到相关的标签
                if (packingLabel == null)
                {
                    keyword = ToolController.ConvertKeyword(keyword);
                    sql.Where(p => p.BillNo.Contains(keyword));
                }
                else//找出相关的
                {
                    // The lot is joined on the actual lot, not the suggested one, so the match is
                    // against what was really picked.
                    sql.Join<Lot>((t, l) => t.ActualLotId == l.Id).Where<Lot>((t, l) =>
                    t.ItemId == packingLabel.ItemId
                    && t.ItemExtPropName == packingLabel.ItemExtPropName
                    && t.ActualLotId == l.Id && l.Code == packingLabel.Lot);
                }
            }

            //排除采退
            sql.Where<ShippingOrder>((a, b) => b.OrderType != OrderType.PurchaseReturn || !b.IsRecBillReturn);

            // The delivery date filter covers one whole day, from the given day's start
            // (inclusive) to the next day (exclusive). For example, 2 March covers values from 2
            // March up to but not including 3 March.
            if (shippingDate.HasValue)
            {
                var endTime = shippingDate.Value.AddDays(1);
                sql.Where<ShippingOrderDetail>((a, b) => b.ShippingOrder.DeliveryDate >= shippingDate && b.ShippingOrder.DeliveryDate < endTime);
            }
            

            // Tasks with the highest level come first, then paging is applied.
            return sql.OrderByDescending(p => p.Level)
                        .ToList(page, options);
        }

        /// <summary>
        /// 反拣获取数据
        /// </summary>
        /// <param name="warehouseId">仓库</param>
        /// <param name="keyword">关键字</param>
        /// <param name="selDate">筛选日期</param>
        /// <param name="pageNumber">页号</param>
        /// <param name="pageSize">页码</param>
        /// <returns></returns>
        [ApiService("反拣：获取订单分配明细数据")]
        [ApiReturn("返回订单分配明细列表：List<UnPickingData>")]
        public virtual List<UnPickingData> GetUnPickingDatas([ApiParameter("仓库Id")]double warehouseId,
            [ApiParameter("关键字(发运单号/标签条码)")]string keyword, [ApiParameter("筛选日期")]string selDate,
            [ApiParameter("页号")]int pageNumber, [ApiParameter("页码")]int pageSize)
        {
            var unPickings = new List<UnPickingData>();
            var pageInfo = new PagingInfo(pageNumber, pageSize);
            var dselDate = selDate.StringToDateTime();
            // Each returned assignment is mapped one to one into an UnPickingData entry.
            var assigns = GetUnPickingShippingOrderAssigns(warehouseId, keyword, dselDate, pageInfo);
            assigns.ForEach(assign =>
            {
                // Missing location, lot or onhand ids become 0 through GetValueOrDefault.
                unPickings.Add(new UnPickingData
                {
                    ShippingAssignId = assign.Id,
                    ItemId = assign.ItemId,
                    ItemCode = assign.ItemCode,
                    ItemName = assign.ItemName,
                    PickLocId = assign.PickingStorageLocationId.GetValueOrDefault(),
                    PickLocCode = assign.PickingLocCode,
                    PickLotId = assign.PickingLotId.GetValueOrDefault(),
                    PickLotCode = assign.PickingLotCode,
                    PickOnhandId = assign.PickingLotLpnOnhandId.GetValueOrDefault(),
                    ShippingOrderNo = assign.ShippingOrderNo,
                    ToLocCode = assign.TargetLocCode
                });
            });
            return unPickings;
        }

        /// <summary>
        /// Selects assignments that are picked but have nothing shipped, in the given shipping
        /// warehouse. The keyword and date filters are optional.
        /// </summary>
        private EntityList<ShippingOrderAssign> GetUnPickingShippingOrderAssigns(double warehouseId, string keyword, DateTime? selDate, PagingInfo page = null)
        {
            // A ShippingQty of null does not match this comparison, so only an explicit 0
            // qualifies.
            var sql = Query<ShippingOrderAssign>().Where(p => p.IsPicking && p.ShippingQty == (decimal?)0);
            sql.Join<ShippingOrder>((x, y) => x.ShippingOrderId == y.Id && y.ShippingWareHouseId == warehouseId);

            //根据标签条码获取
            if (keyword.IsNotEmpty())
            {
                // Unlike the task query, the label is looked up only when a keyword is supplied.
                var packingLabel = ServiceResolver.Resolve<PackingLabelExService>().GetPackingLabel(keyword);

                //找不到相关的标签
                if (packingLabel == null)
                {
                    keyword = ToolController.ConvertKeyword(keyword);
                    // When the keyword is not a label, it is matched as a substring of the
                    // shipping order number.
                    sql.Where<ShippingOrder>((x, y) => x.ShippingOrderId == y.Id && y.No.Contains(keyword));
                }
                else//找出相关的
                {
                    // Matching uses the picking lot of the assignment together with the label's
                    // item, extended property and lot code.
                    sql.Join<Lot>((t, l) => t.PickingLotId == l.Id).Where<Lot>((t, l) =>
                    t.ItemId == packingLabel.ItemId
                    && t.ItemExtPropName == packingLabel.ItemExtPropName
                    && t.PickingLotId == l.Id && l.Code == packingLabel.Lot);
                }
            }

            if (selDate.HasValue)
            {
                var endTime = selDate.Value.AddDays(1);
                // The upper bound here is inclusive, so a picking date exactly at the start of the
                // next day also matches.
                sql.Where(p => p.PickingDate >= selDate && p.PickingDate <= endTime);
            }
            // View properties are loaded eagerly because the mapping reads codes and names such as
            // ItemCode and PickingLocCode.
            return sql.ToList(page, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 反拣提交数据
        /// </summary>
        /// <param name="soAssignIdList">订单分配明细Id</param>
        [ApiService("反拣：提交反拣数据")]
        public virtual void UnPickingTask([ApiParameter("订单分配明细Id")]List<double> soAssignIdList)
        {
            // All the reversal work is done by ShippingOrderController, and the ids are passed
            // through unchanged.
            ServiceResolver.Resolve<ShippingOrderController>().UnPickingShippingOrderAssign(soAssignIdList, false);
        }

        #endregion
    }
}
