/*
 * Turns one PDA feed scan into a work-order feed shipping order and drives it straight through to
 * shipment. CreateWorkFeedSO first checks the transaction subtype and the item's stock data.
 * Depending on whether the item is serial-numbered, it then checks either the scanned label's
 * warehouse or the process's lineside warehouse. Inside one WMS transaction it saves an audited,
 * released header with a single line and adds a serial record for serial items. It then calls
 * ShippingOrderController to assign, confirm, pick and move to shipping, in that order, and marks
 * the scanned label removed. AdjustTranDate moves a bill's transaction date in the inventory
 * transactions and in the order header together.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Items;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.Data.Transaction;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.Commom;
using CYVIVO.WMS.Common;
using CYVIVO.Inventory.Task;
using CYVIVO.EventMessages;
using CYVIVO.WMS.Shipment.Shipment.WorkFeedSO.Datas;
using CYVIVO.Inventory.Strategy;
using System.Data;
using CYVIVO.Inventory.Onhands;
using CYVIVO.WMS.InvReservations;
using CYVIVO.WMS.Shipment.ViewModels;
using BusinessType = CYVIVO.LES.LinesideWarehouses.Enums.BusinessType;
namespace CYVIVO.WMS.Shipment.Shipment.WorkFeedSO
{
    public class WorkFeedSOController : DomainController
    {
        /// <summary>
        /// 工单发料
        /// </summary>
        /// <param name="workFeedSOData"></param>
        public virtual void CreateWorkFeedSO(WorkFeedSOData workFeedSOData,string InitProjectNo="")
        {
            if (workFeedSOData == null)
                throw new ValidationException("【工单发料】数据来源为空".L10N());
            // The subtype is looked up by order type and name before anything is written. If it is
            // missing, the method stops without creating an order.
            var transactionData = Resolve<TransactionController>().GetTransaction(OrderType.WorkFeedOrder, "工单发料");
            if (transactionData == null)
            {
                throw new ValidationException("未维护[工单发料]小类，请检查数据".L10N());
            }
            //获取物料库存信息
            var itemStockData = Query<ItemStockData>().Where(p => p.ItemId == workFeedSOData.ItemId).FirstOrDefault();
            // The Item is loaded only to put its code in the message; item?.Code leaves the code
            // empty when the item itself is absent.
            if (itemStockData == null)
            {
                var item = RF.GetById<Item>(workFeedSOData.ItemId);
                throw new ValidationException("物料【{0}】没有【库存资料】，无非确认是否启用了序列号管理".L10nFormat(item?.Code));
            }
            //标签信息
            var itemLabel = Query<PackingLabelSn>().Where(m => m.PackingLabel.No == workFeedSOData.ItemLabelNo).FirstOrDefault(); 
            //获取产线线边仓
            var linesideWarehouse = Query<LinesideWarehouse>().Where(p => p.BusinessType == BusinessType.WorkOrerDelivery &&
               p.ProcessId == workFeedSOData.ProcessId).FirstOrDefault();
            // The label and the lineside warehouse are both queried up front, but only one of them
            // is required. Serial items need the label with a positive warehouse id; other items
            // need the lineside warehouse. A null IsSerialNumber takes the non-serial path.
            if (itemStockData.IsSerialNumber == true)
            {
                if (itemLabel == null)
                {
                    throw new ValidationException("序列号状态表未查询到条码" + workFeedSOData.ItemLabelNo + "，请检查数据".L10N());
                }
                else if (!itemLabel.WarehouseId.HasValue || itemLabel.WarehouseId.Value <= 0)
                {
                    throw new ValidationException("序列号状态表条码" + workFeedSOData.ItemLabelNo + "所属仓库错误，请检查数据".L10N());
                }
            }
            else
            {
                if (linesideWarehouse == null)
                {
                    throw new ValidationException("产线线边仓未维护工单投料对应仓库数据，请检查数据".L10N());
                }
            }
            // The checks above guarantee that the chosen source is non-null. Example: a serial
            // item whose label is in warehouse 5 ships from 5, and a non-serial item ships from
            // the process's lineside warehouse.
            var shippingWarehouseId = itemStockData.IsSerialNumber == true ? itemLabel.WarehouseId : linesideWarehouse.WarehouseId;
            List<double> warehouseIds = new List<double>();
            warehouseIds.Add(workFeedSOData.ItemId);

            // Every write below shares this transaction. An exception before Complete at the end
            // skips it.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                #region 生产出库单
                var shippingOrder = new global::CYVIVO.WMS.Shipment.WorkFeedSO();
                // The id is generated before the line is built, because the line stores it as
                // ShippingOrderId.
                shippingOrder.GenerateId();
                shippingOrder.OrderType = OrderType.WorkFeedOrder;
                shippingOrder.No = Resolve<ShippingOrderService>().GetShippingOrderNoByOrderType(shippingOrder.OrderType);
                // When the current inventory organization value is "1610", the shipper code comes
                // from InvReservationController; otherwise it is "*".
                if (AppRuntime.InvOrg.Value.ToString() == "1610") shippingOrder.ShipperCode = Resolve<InvReservationController>().GetInvReservationStorerCode();
                else shippingOrder.ShipperCode = "*";
                shippingOrder.TransactionId = transactionData.Id; //工单发料

                shippingOrder.DeliveryDate = DateTime.Now;
                shippingOrder.Remark = "上料采集-PDA创建";
                shippingOrder.SourceNo = workFeedSOData.ItemLabelNo;
                shippingOrder.IsPartShipping = false;
                // The header is created directly as Audited and is released now by the current
                // identity; no separate approval happens in this method.
                shippingOrder.OrderState = ShippingOrderState.Audited;
                shippingOrder.ShippingWareHouseId = Convert.ToDouble(shippingWarehouseId);
                shippingOrder.PriorityType = PriorityType.Low;
                shippingOrder.IsRelease = true;
                shippingOrder.ReleaseDate = DateTime.Now;
                shippingOrder.ReleaserId = AppRuntime.IdentityId;
                shippingOrder.WorkOrderId = workFeedSOData.WorkOrderId;
                shippingOrder.SourceType = SourceType.WmsCreate;

                #region 出库单行

                var shippingOrderDetail = new WorkFeedSODetail();
                shippingOrderDetail.GenerateId();
                shippingOrderDetail.ItemId = workFeedSOData.ItemId;
                shippingOrderDetail.OrderState = ShippingOrderState.Audited;
                shippingOrderDetail.ShippingOrderId = shippingOrder.Id;
                shippingOrderDetail.ExpectQty = workFeedSOData.Qty;
                shippingOrderDetail.WoId = workFeedSOData.WorkOrderId;
                shippingOrderDetail.OrderNo = workFeedSOData.WorkOrderNo;
                // The only line is numbered "1", and the serial record reuses that line number.
                shippingOrderDetail.LineNo = "1";
                shippingOrderDetail.ReservationNo = workFeedSOData.ReservationNo;
                shippingOrderDetail.ReservationLineNo = workFeedSOData.ReservationLineNo;

                //分配规则
                var assignRule = Query<AssignRule>().Where(p => p.IsDefault == true).FirstOrDefault();
                if (assignRule != null)
                    shippingOrderDetail.AssignRuleId = assignRule.Id;
                //翻包规则
                var turnOverRule = Query<TurnOverRule>().Where(p => p.IsDefault == true).FirstOrDefault();
                if (turnOverRule != null)
                    shippingOrderDetail.TurnOverRuleId = turnOverRule.Id;
                // An unknown lot code leaves AppointLot null, because FirstOrDefault finds
                // nothing.
                if (!string.IsNullOrEmpty(workFeedSOData.LotCode))
                    shippingOrderDetail.AppointLot = Query<Lot>().Where(t => t.Code == workFeedSOData.LotCode).FirstOrDefault();
                shippingOrderDetail.LotAtt04 = workFeedSOData.ProductLot;
                shippingOrderDetail.AppointStorageLocationId = workFeedSOData.AppointStorageLocationId; //指定储位
                shippingOrder.ShippingOrderDetailList.Add(shippingOrderDetail);
                // The header and its line are saved before the serial record and before the
                // controller calls that act on the order's id.
                RF.Save(shippingOrder);

                if (itemStockData.IsSerialNumber.HasValue && itemStockData.IsSerialNumber.Value == true)
                {
                    //【拿取序列号信息】
                    var shippingOrderSn = new ShippingOrderSn
                    {
                        ShippingOrderId = shippingOrder.Id,
                        IsShipment = true,
                        ItemId = shippingOrderDetail.ItemId,
                        LineNo = shippingOrderDetail.LineNo,
                        AssignId = "D1",
                        Qty = workFeedSOData.Qty,
                        ShipperId = AppRuntime.IdentityId,
                        ShippingOrderDetailId = shippingOrderDetail.Id,
                        SN = workFeedSOData.ItemLabelNo,
                        SourceType = SourceType.WmsCreate
                    };
                    RF.Save(shippingOrderSn);
                }
                #endregion

                #region 审批及分配

                //分配
                Resolve<ShippingOrderController>().AssignShippingOrder(new List<double> { shippingOrder.Id }, false, false, null, InitProjectNo);//分配

                //分配确认
                Resolve<ShippingOrderController>().ConfirmAssignShippingOrder(new List<double> { shippingOrder.Id });

                //挑拣单创建(确认)
                Resolve<ShippingOrderController>().PickingShippingOrder(new List<double> { shippingOrder.Id }, false);//挑拣单创建

                //挑拣确认
                Resolve<ShippingOrderController>().PickingToShip(new List<double> { shippingOrder.Id });//挑拣确认
                #endregion

                // This lookup matches the label text against Sn, whereas the earlier check matched
                // the packing label number. If no record matches, nothing is marked.
                var packSn = Query<PackingLabelSn>().Where(m => m.Sn == workFeedSOData.ItemLabelNo).FirstOrDefault();
                if (packSn != null)
                {
                    packSn.SNState = SNState.Remove;
                    RF.Save(packSn);
                }
                #endregion
                scope.Complete();
            }
        }
        /// <summary>
        /// 调整实际发生日期
        /// </summary>
        /// <param name="billNo"></param>
        /// <param name="tranDate"></param>
        public virtual void AdjustTranDate(string billNo, DateTime tranDate)
        {
            // The inventory transaction dates and the order header date change together or not at
            // all.
            using (var scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                Resolve<InvTransactionController>().AdjustTranDate(billNo, tranDate);

                // Updates TransDate on every WorkFeedSO header whose No equals billNo.
                DB.Update<global::CYVIVO.WMS.Shipment.WorkFeedSO>().Set(p => p.TransDate, tranDate).Where(p => p.No == billNo)
                    .Execute();
                scope.Complete();
            }
        }
    }
}
