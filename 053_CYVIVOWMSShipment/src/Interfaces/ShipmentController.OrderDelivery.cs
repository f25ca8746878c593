/*
 * Supports order-based delivery in the shipment controller. It lists shipping orders that are
 * ready to ship and lists the undelivered lines of one order with their serial-scan status. It
 * also expands a scanned barcode into serial-number rows and commits the delivery. GetDeliveryData
 * filters paged orders by cancel request and by line states, depending on whether the warehouse
 * picks by wave. GetDeliveryDetailData drills into one order, and GetPackingLabelSnDatas resolves
 * a label down to its lowest-level labels. DeliveryShippingOrder validates the submitted serial
 * numbers, then updates label states, inserts serial records and delivers the orders inside one
 * WMS transaction scope.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Interfaces;
using CYVIVO.WMS.Interfaces.Datas;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 发运控制器
    /// </summary>
    public partial class ShipmentController : DomainController, IShipmentService
    {
        /// <summary>
        /// 按单发货：获取可以按单发货的数据
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="keyword">关键字（SO单，相关单号，客户名称）</param>
        /// <param name="shippingDate">发货日期</param>
        /// <param name="pageNumber">页号</param>
        /// <param name="pageSize">页码</param>
        /// <returns>返回SO单信息：List&lt;DeliveryData&gt;</returns>
        [ApiService("按单发货：获取可以按单发货的信息")]
        [return: ApiReturn("返回SO单信息：List<DeliveryData>")]
        public virtual List<DeliveryData> GetDeliveryData([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("关键字（SO单，相关单号，客户名称）")] string keyword, [ApiParameter("发货日期")] string shippingDate, [ApiParameter("页号")] int pageNumber, [ApiParameter("页码")] int pageSize)
        {
            // The date string is converted first so the query overload receives a nullable
            // DateTime. Paging is applied in that query, before the filters below, so a page can
            // come back with fewer than pageSize rows.
            DateTime? shippingDateTime = ToolController.StringToDateTime(shippingDate);
            var datas = new List<DeliveryData>();
            keyword = ToolController.ConvertKeyword(keyword);
            var shippingOrders = this.GetDeliveryData(warehouseId, keyword, shippingDateTime, new PagingInfo(pageNumber, pageSize));

            var itemIdList = new List<double>();
            shippingOrders.ForEach(p =>
            {
                p.ShippingOrderDetailList.ForEach(q =>
                {
                    if (!itemIdList.Contains(q.ItemId))
                    {
                        itemIdList.Add(q.ItemId);
                    }
                });
            });

            foreach (var shippingOrder in shippingOrders)
            {
                // Orders with a pending cancellation request are never offered for delivery.
                if (shippingOrder.IsReqCancel)
                {
                    continue;
                }

                // Orders without lines are dropped, so every returned order has at least one line.
                if (shippingOrder.ShippingOrderDetailList.Count <= 0)
                {
                    continue;
                }

                WareHouseExt wareHouseExt = this.Resolve<WareHouseExtController>().GetWareHouseExt(shippingOrder.ShippingWareHouseId);
                // If no warehouse extension is found, no line-state check is made and the order is
                // listed whatever its line states are. Delivered lines are always ignored. With
                // wave picking, lines in Delivery and Picking pass, while a remaining Assign line
                // skips the order. Without wave picking, Delivery and Assign lines pass.
                if (wareHouseExt != null)
                {
                    //是否按波次拣货
                    if (wareHouseExt.IsPicking)
                    {
                        //全部的明细必须是已发货或已拣货
                        //有1行不符合就跳过
                        if (shippingOrder.ShippingOrderDetailList.Where(c => c.OrderState != ShippingOrderState.Delivery).Any(c => c.OrderState != ShippingOrderState.Picking))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        //全部的明细必须是已发货或已分配或已拣货
                        //有1行不符合就跳过
                        if (shippingOrder.ShippingOrderDetailList.Where(c => c.OrderState != ShippingOrderState.Delivery).Any(c => c.OrderState != ShippingOrderState.Assign && c.OrderState != ShippingOrderState.Picking))
                        {
                            continue;
                        }
                    }
                    
                }


                var data = new DeliveryData();
                data.Id = shippingOrder.Id;
                data.No = shippingOrder.No;
                // The display name is the customer, else the supplier, else the enterprise; if all
                // three ids are null, Name keeps its default.
                if (shippingOrder.CustomerId != null)
                {
                    data.Name = shippingOrder.CustomerName;
                }
                else if (shippingOrder.SupplierId != null)
                {
                    data.Name = shippingOrder.SupplierName;
                }
                else if (shippingOrder.EnterpriseId != null)
                {
                    data.Name = shippingOrder.EnterpriseName;
                }

                // Counts only lines not yet delivered, for example five lines with two delivered
                // gives 3.
                data.DetailCount = shippingOrder.ShippingOrderDetailList.Where(c => c.OrderState != ShippingOrderState.Delivery).ToList().Count;

                // Only assignments with no ShipperId count. Picked ones add PickingQty, which must
                // have a value when IsPicking is set, and others add AssignQty. For example, a
                // picked row of 4 plus an unpicked row assigned 3 gives 7.
                data.DeliveryQty = shippingOrder.ShippingOrderAssignList.Where(c => c.ShipperId == null).Sum(
                    q => q.IsPicking ? q.PickingQty.Value : q.AssignQty);
                data.OrderType = shippingOrder.OrderType.ToLabel();
                // A missing mark value yields a null label instead of calling ToLabel.
                data.MarkVal = shippingOrder.MarkVal == null ? (string)null : shippingOrder.MarkVal.Value.ToLabel();
                datas.Add(data);

            }
            return datas;
          
        }

        /// <summary>
        /// 标准拣货：逐件扫获取序列号数据
        /// </summary>
        /// <param name="no">条码</param>
        /// <param name="itemCode">物料编码</param>
        /// <returns>返回序列号集合。参数类型：List&lt;PackingLabelSnData&gt;</returns>
        [ApiService("标准拣货：逐件扫获取序列号数据")]
        [return: ApiReturn("返回序列号集合。参数类型：List<PackingLabelSnData>")]
        public virtual List<PackingLabelSnData> GetPackingLabelSnDatas(
            [ApiParameter("条码")] string no, 
            [ApiParameter("物料编码")] string itemCode)
        {
            List<PackingLabelSnData> datas = new List<PackingLabelSnData>();
            // Loads the scanned label together with its view properties, because PackingType.Name
            // and the item code are read below.
            PackingLabelEx packageLabel = Resolve<PackingLabelExService>().GetPackingLabel(no, true, new EagerLoadOptions().LoadWithViewProperty());
            if (packageLabel != null)
            {
                // Only an unscrapped, top-level label of the requested item is accepted; each
                // failure throws a ValidationException with a localized message naming the
                // barcode.
                if (packageLabel.IsScrapped)
                    throw new ValidationException("条码:{0}已经报废！".L10nFormat(packageLabel.No));
                if(!packageLabel.PackageNo.IsNullOrEmpty())
                    throw new ValidationException("条码:{0}有上级条码:{1}!".L10nFormat(packageLabel.No, packageLabel.PackageNo));
                if (packageLabel.ItemCode != itemCode)
                    throw new ValidationException("条码:{0}的物料{1}与标签表的不一致!".L10nFormat(no, itemCode));
                // The item is loaded only for its unit name, which is copied into every returned
                // row.
                Item item = RF.GetById<Item>(packageLabel.ItemId, null);
                // Collects the distinct numbers of the lowest-level labels under the scanned label
                // and loads those labels.
                List<string> noList = Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(packageLabel.No).Select(p => p.No).Distinct().ToList();
                EntityList<PackingLabelEx> labelList = Resolve<PackingLabelExService>().GetPackingLabels(noList, null);
                // When nothing lies below, the scanned label itself is the serial unit. If it has
                // no location data the method returns an empty list. Unlike the other branch, the
                // serial state is not checked here.
                if (noList.Count == 0 || labelList.Count == 0)
                {
                    //从序列号预创建表单 wms_label_sn
                    this.ValidateSequenceLabel(packageLabel);
                    LabelSnLocationData labelSnLocationData = Resolve<PackingLabelSnService>().GetLabelSnLocationDataByLabelId(packageLabel.Id);
                    if (labelSnLocationData != null)
                    {
                        // The first argument is always the scanned barcode and the second the
                        // label's own number. ItemPackageRuleId and PackingTypeId must have values
                        // or .Value throws.
                        datas.Add(CreatedPackingLabeSnData(
                            no,
                            packageLabel.No,
                            itemCode,
                            item.Unit.Name,
                            packageLabel.Lot,
                            packageLabel.ItemPackageRuleId.Value,
                            packageLabel.PackingTypeId.Value,
                            packageLabel.PackingType.Name,
                            packageLabel.Qty,
                            true,
                            labelSnLocationData.StorerCode,
                            labelSnLocationData.ProjectNo,
                            labelSnLocationData.TaskNo,
                            labelSnLocationData.OnhandState));
                    }
                }
                else 
                {
                    // Every lowest label is validated. Labels without location data are left out,
                    // but a single label whose serial state is not 入库 aborts the whole call.
                    labelList.ForEach(p =>
                    {
                        //从序列号预创建表单 wms_label_sn
                        this.ValidateSequenceLabel(p);

                        LabelSnLocationData labelSnLocationData = Resolve<PackingLabelSnService>().GetLabelSnLocationDataByLabelId(p.Id);
                        if (labelSnLocationData != null)
                        {
                            if (labelSnLocationData.SNState != SNState.入库)
                                throw new ValidationException("序列号:{0}的序列状态不是入库状态!".L10nFormat(p.No));
                            datas.Add(CreatedPackingLabeSnData(
                                no,
                                p.No,
                                itemCode,
                                item.Unit.Name,
                                p.Lot,
                                p.ItemPackageRuleId.Value,
                                p.PackingTypeId.Value,
                                p.PackingType.Name,
                                p.Qty,
                                true,
                                labelSnLocationData.StorerCode,
                                labelSnLocationData.ProjectNo,
                                labelSnLocationData.TaskNo,
                                labelSnLocationData.OnhandState));
                        }
                    });
                }
            }
            else
                throw new ValidationException("条码:{0}不存在标签表中".L10nFormat(no));

            return datas;
        }

        /// <summary>
        /// 按单发货：获取发货明细数据
        /// </summary>
        /// <param name="shippingOrderId">发运单Id</param>
        /// <returns>返回发货明细数据：List&lt;DeliveryDetailData&gt;</returns>
        [ApiService("按单发货：获取发货明细数据")]
        [return: ApiReturn("返回发货明细数据：List<DeliveryDetailData>")]
        public virtual List<DeliveryDetailData> GetDeliveryDetailData([ApiParameter("发运单Id")] double shippingOrderId)
        {
            var results = new List<DeliveryDetailData>();
            // Eager-loads items and the detail and assignment lists so that reading p.Item for
            // each line needs no separate load.
            EagerLoadOptions options = new EagerLoadOptions();
            options.LoadWith(ShippingOrderDetail.ItemProperty);
            options.LoadWith(ShippingOrder.ShippingOrderDetailListProperty);
            options.LoadWith(ShippingOrder.ShippingOrderAssignListProperty);
            var shippingOrder = Resolve<ShippingOrderService>().GetShippingOrder(shippingOrderId, options);
            // Delivered lines are excluded, matching the DetailCount shown in GetDeliveryData.
            var shippingOrderDetails =
                shippingOrder.ShippingOrderDetailList.Where(p => p.OrderState != ShippingOrderState.Delivery)
                    .ToList();
            // Stock data is fetched once for all distinct items and then matched per line by
            // ItemId.
            var itemIds = shippingOrderDetails.Select(p => p.ItemId).Distinct().ToList();
            //获取物料库存信息
            var itemStockDataList = Resolve<ItemExtController>().GetItemStockData(itemIds, null);
            shippingOrderDetails.ForEach(p =>
            {
                var detail = new DeliveryDetailData();
                detail.ShippingOrderDetailId = p.Id;
                detail.LineNo = p.LineNo;
                detail.OrderNo = p.OrderNo;
                detail.ItemCode = p.Item.Code;
                detail.ItemName = p.Item.Name;
                detail.ItemId = p.ItemId;
                detail.OrderState = p.OrderState.ToLabel();
                // Qty comes from the field for the line's state, picked or assigned; any other
                // state leaves Qty at its default.
                if (p.OrderState == ShippingOrderState.Picking)
                {
                    detail.Qty = p.PickingQty;
                }
                else if (p.OrderState == ShippingOrderState.Assign)
                {
                    detail.Qty = p.AssignQty;
                }

                // A line is serial-tracked when any stock record for its item has IsSerialNumber
                // set to true.
                detail.IsSerialNumber =
                    itemStockDataList.Any(
                        s => s.IsSerialNumber.HasValue && s.IsSerialNumber.Value && s.ItemId == p.ItemId);

                //当事务发货类型为“标准拣货”时，按单发货页面“已采集”和“未采集”标识不实时变动的问题。
                if (detail.IsSerialNumber == false)
                {
                    detail.ScanState = "无需扫描".L10N();
                }
                else
                {
                    // The status is recounted from stored serial rows on each call, one query per
                    // serial line, so it follows scans made since the last request.
                    var snListCount = Resolve<ShippingOrderService>().GetShippingOrderSnListCount(p.Id);
                    if (snListCount > 0)
                        detail.ScanState = "已采集".L10N();
                    else
                        detail.ScanState = "未采集".L10N();
                }
                results.Add(detail);
            });

            return results;
        }

        /// <summary>
        /// 按单发货：提交需要按单发货的数据
        /// </summary>
        /// <param name="submitData">发货数据</param>
        [ApiService("按单发货：提交需要按单发货的数据")]
        public virtual void DeliveryShippingOrder([ApiParameter("发货数据")] List<SubmitDeliveryData> submitData)
        {
            // Validation runs before the transaction opens; the ShippingOrderSn entities it
            // returns are inserted inside the scope below.
            EntityList<ShippingOrderSn> shippingOrderSns = ValidateDeliverySn(submitData);
            List<double> shippingOrderIds = submitData.Select(p => p.Id).ToList();
            using (var scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {

                //当发运单关Sn时，发运单产生的所有标签状态更新为出库
                List<string> updateLabelNos = new List<string>();
                submitData.ForEach(p =>
                {
                    p.DetailList.ForEach(q =>
                    {
                        if (q.IsSerialNumber && q.SnDataList != null && q.SnDataList.Count > 0)
                        {
                            updateLabelNos.AddRange(q.SnDataList.Select(c => c.Sn).ToList());
                        }
                    });
                });
                // The state update is skipped when no serial numbers were submitted.
                if (updateLabelNos.Count > 0)
                {
                    Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(updateLabelNos, SNState.出库, null);
                }

                // The serial records are saved and then the orders delivered. Complete is reached
                // only if every step in the scope succeeds, so an exception leaves the scope
                // uncompleted.
                Resolve<CommonController>().BatchInsertSave(shippingOrderSns, true);
                Resolve<ShippingOrderController>().DeliverShippingOrder(shippingOrderIds, null);
                scope.Complete();
            }
        }

    }
}
