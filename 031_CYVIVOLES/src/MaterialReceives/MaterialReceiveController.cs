/*
 * Handles receipt of material labels that were shipped against stock orders. GetItemLabelInfo
 * validates a scanned label and builds a ReceiveLabelInfo; the client then passes a list of these
 * to ReceiveItemLabel. ReceiveItemLabel splits the list by ReceiveType into the requisition path
 * (LLReceiveItemLabel) and the supply path (BLReceiveItemLabel). Both paths group labels by stock
 * order, mark the shipped serial rows as received, and roll receive quantities up to the details
 * and then to the order. Both also create or update item labels through GenerateItemLabelList,
 * push on-hand data and notify the shipping order service. The shared receive time and the result
 * code set by SetReceiveMessage tie these steps together.
 */
using CYVIVO.Api;
using CYVIVO.Common;
using CYVIVO.Core.Logs;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.EventMessages.WMS.Shipment.Data;
using CYVIVO.Inventory.Commom;
using CYVIVO.Items;
using CYVIVO.LES.StockOrders;
using CYVIVO.LES.StockOrders.Service;
using CYVIVO.Logging;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources.Employees;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DbAccesserFactory = CYVIVO.Data.DbAccesserFactory;
using CYVIVO.EventMessages.WMS.Shipment;

namespace CYVIVO.LES.MaterialReceives
{
    public class MaterialReceiveController : DomainController
    {
        #region 接收物料

        /// <summary>
        /// Returns a ReceiveLabelInfo with Result 0 when the label can be received, or Result 1 and
        /// a message when it cannot; it does not throw for business failures.
        /// </summary>
        [ApiService("获取接收标签信息")]
        [return: ApiReturn("接收标签信息。参数类型：ReceiveLabelInfo")]
        public virtual ReceiveLabelInfo GetItemLabelInfo([ApiParameter("标签号")] string label,
            [ApiParameter("备料单号")] string billNo, [ApiParameter("所属资源")] double resourceId)
        {
            // One instance is filled either by SetReceiveMessage for a failure or by
            // CreateReceiveLabelInfo for success.
            ReceiveLabelInfo receive = new ReceiveLabelInfo();
            // An empty label is rejected before anything is logged or queried.
            if (label.IsNullOrEmpty())
                return SetReceiveMessage(receive, "标签号不能为空".L10N());

            // The lookup is logged before the lookup itself runs, so the log entry exists even
            // when the label later turns out to be unknown.
            SaveGetPackingLabelLog(label);

            var service = AppRuntime.Service;
            var stockOrderSnService = service.Resolve<StockOrderSnService>();
            // Eager-loads the stock order and its detail with the serial row, because the checks
            // below and CreateReceiveLabelInfo read both.
            var stockOrderSn = stockOrderSnService.GetStockOrderSnBySn(label,
                new EagerLoadOptions().LoadWithViewProperty().LoadWith(StockOrderSn.StockOrderProperty)
                    .LoadWith(StockOrderSn.StockOrderDetailProperty));
            // No stock-order serial row was found, so the shipping order service is asked for a
            // supply-type label; its result is returned unchanged when present.
            if (stockOrderSn == null)
            {
                var data = service.Resolve<IShippingOrder>().GetBLReceiveLabelInfo(label);
                if (data != null)
                    return data;

                return SetReceiveMessage(receive, "该标签不存在已发运的记录，请检查标签是否有误".L10N());
            }

            // A non-null ReceiveBy means the serial row was already received, which blocks a
            // duplicate receipt.
            if (stockOrderSn.ReceiveBy != null)
                return SetReceiveMessage(receive, "标签已接收成功，请勿重复接收".L10N());

            // An empty billNo turns off this check. For example, billNo "" accepts a label from
            // any stock order, while a non-empty billNo must equal the order's No.
            if (stockOrderSn.StockOrder.No != billNo && billNo.IsNotEmpty())
                return SetReceiveMessage(receive, "该标签备料单号与当前备料单号不一致".L10N());

            // A resourceId of 0 turns off the resource check. Any other value must equal the
            // order's ResourceId, and a null ResourceId never equals a non-zero value.
            if (stockOrderSn.StockOrder.ResourceId != resourceId && resourceId != 0)
                return SetReceiveMessage(receive, "该标签备料单所属资源与当前资源不一致".L10N());

            CreateReceiveLabelInfo(receive, stockOrderSn);

            return receive;
        }

        /// <summary>
        /// 将状况号保存到日志，用于调试
        /// </summary>
        /// <param name="labelNo">标签号</param>
        private void SaveGetPackingLabelLog(string labelNo)
        {
            // The log is written in its own scope and completed at once, so it is saved apart from
            // the caller's work.
            using (var ts = DbAccesserFactory.AutonomousTransactionScope("master", IsolationLevel.Unspecified))
            {
                string value = "标签号:{0}".L10nFormat(labelNo);
                var interfaceLog = new InterfaceLog()
                {
                    Name = "IMaterialReceive",
                    Method = "GetStockOrderSnBySn",
                    ControllerName = "StockOrderSnService",
                    InputValue = value
                };
                RepositoryFactory.Save(interfaceLog);
                ts.Complete();
            }
        }

        /// <summary>
        /// Copies the serial row, stock order, detail and item fields into the info object. It
        /// marks the result as success, with the current identity as the receiver.
        /// </summary>
        private void CreateReceiveLabelInfo(ReceiveLabelInfo receive, StockOrderSn stockOrderSn)
        {
            StockOrder stockOrder = stockOrderSn.StockOrder;
            StockOrderDetail stockOrderDtl = stockOrderSn.StockOrderDetail;
            receive.Label = stockOrderSn.Sn;
            receive.ItemId = stockOrderSn.ItemId;
            receive.ItemCode = stockOrderSn.Item.Code;
            receive.ItemName = stockOrderSn.Item.Name;
            receive.SpecificationModel = stockOrderSn.Item.SpecificationModel;
            receive.FactoryId = stockOrder.FactoryId;
            // A missing work order becomes 0; LLReceiveItemLabel later treats 0 as "use the bill
            // instead".
            receive.WorkOrderId = stockOrder.WorkOrderId.GetValueOrDefault();
            receive.WorkOrderNo = stockOrder.WorkOrder?.No;
            receive.BillId = stockOrder.Id;
            receive.BillNo = stockOrder.No;
            receive.BillDtlId = stockOrderDtl.Id;
            // The receivable quantity is the shipped quantity of the serial row.
            receive.Qty = stockOrderSn.ShipQty;
            receive.BatchNo = stockOrderSn.LotNo;
            receive.ResourceId = stockOrder.ResourceId.GetValueOrDefault();
            receive.ResourceName = stockOrder.Resource?.Name;
            receive.ReceiveWarehouseName = stockOrderDtl.Warehouse?.Name;
            receive.ReceiveStorageLocationName = stockOrderDtl.StorageLocation?.Name;
            receive.SoNo = stockOrderSn.SoNo;
            receive.soLineNo = stockOrderSn.SoLineNo;
            receive.UnitName = stockOrderDtl.Item.Unit?.Name;
            receive.ItemType = stockOrderDtl.Item.Type.ToLabel();
            // ReceiveBy is set here, when the label is scanned, and is later written to the serial
            // row on receipt.
            receive.ReceiveBy = AppRuntime.IdentityId;
            receive.Result = 0;
            receive.Message = "接收成功".L10N();
            // The shipping order's transaction code decides which receive path the label takes.
            // "SCBLD01_SYS" selects 1 (the BL path). "SCLLD01_SYS" and any other or missing code
            // select 0 (the LL path).
            var transaction = AppRuntime.Service.Resolve<IShippingOrder>().GetTransactionByShippingSn(stockOrderSn.Sn);
            if (transaction == "SCLLD01_SYS")
            {
                receive.ReceiveType = 0;
            }
            else if (transaction == "SCBLD01_SYS")
            {
                receive.ReceiveType = 1;
            }
            else
            {
                receive.ReceiveType = 0;
            }
        }

        /// <summary>
        /// The default result of 1 marks a failure; success is signalled by Result 0 in
        /// CreateReceiveLabelInfo.
        /// </summary>
        private ReceiveLabelInfo SetReceiveMessage(ReceiveLabelInfo receive, string message,
            int result = 1)
        {
            receive.Result = result;
            receive.Message = message;
            return receive;
        }

        [ApiService("接收物料标签信息")]
        public virtual void ReceiveItemLabel(
            [ApiParameter("标签信息列表")]List<ReceiveLabelInfo> labelInfos)
        {
            // Labels with ReceiveType 0 are processed first. Labels with a ReceiveType other than
            // 0 or 1 are not processed by either path.
            var lingLiaoLabelInfos = labelInfos.Where(p => p.ReceiveType == 0).ToList();
            if (lingLiaoLabelInfos.Count > 0)
                LLReceiveItemLabel(lingLiaoLabelInfos);

            var buLiaoLabelInfos = labelInfos.Where(p => p.ReceiveType == 1).ToList();
            if (buLiaoLabelInfos.Count > 0)
                BLReceiveItemLabel(buLiaoLabelInfos);
        }

        /// <summary>
        /// Receives labels of type 0. Each stock order's serial rows, details, order state, item
        /// labels and on-hand data are updated in one scope.
        /// </summary>
        private void LLReceiveItemLabel(List<ReceiveLabelInfo> labelInfos)
        {
            // The database time is read once, so every label in this call gets the same receive
            // time.
            var receiveTime = RepositoryFactory.Find<StockOrder>().GetDbTime();
            var stockOrderDtls =
                AppRuntime.Service.Resolve<StockOrderDetailService>()
                    .GetStockOrderDetails(labelInfos.Select(p => p.BillDtlId).ToList());

            // Maps each label to the stock order of its detail (by BillDtlId) and groups the
            // labels by order Id. Labels whose detail is not found are left out. For example,
            // labels A and B on detail 10 of order 1 and label C on detail 20 of order 2 give two
            // groups: order 1 with [A, B] and order 2 with [C].
            var stockOrderGroups = labelInfos.Select(labelInfo => stockOrderDtls.FirstOrDefault(p => p.Id == labelInfo.BillDtlId)?.StockOrder).Where(stockOrder => stockOrder != null).GroupBy(g => g.Id).Select(g => new
            {
                StockOrder = g.First(),
                LabelInfos = labelInfos.Where(labelInfo => stockOrderDtls.FirstOrDefault(p => p.Id == labelInfo.BillDtlId)?.StockOrder?.Id == g.Key).ToList(),
            }).ToList();

            // ts.Complete is reached only after every group has been processed without an
            // exception.
            using (var ts = DbAccesserFactory.AutonomousTransactionScope("master", IsolationLevel.Unspecified))
            {
                stockOrderGroups.ForEach(stockOrderGroup =>
                {
                    var stockOrder = stockOrderGroup.StockOrder;
                    var currentLabelInfos = stockOrderGroup.LabelInfos;
                    var currentStockOrderDtls = stockOrderDtls.Where(p => p.StockOrder?.Id == stockOrder.Id).ToList();
                    var labelDatas = new List<MesLabelData>();
                    var receiveDatas = new List<UpdateSoReciveData>();
                    var labelSnDict = new Dictionary<string, double>();
                    currentLabelInfos.ForEach(labelInfo =>
                    {
                        // The serial row is matched on label, SO number, SO line and stock order
                        // together, not on the label alone.
                        var stockOrderSn =
                                    DB.Query<StockOrderSn>()
                                        .Where(p => p.Sn == labelInfo.Label && p.SoNo == labelInfo.SoNo && p.SoLineNo == labelInfo.soLineNo && p.StockOrderId == stockOrder.Id).FirstOrDefault();
                        stockOrderSn.ReceiveById = labelInfo.ReceiveBy;
                        stockOrderSn.ReceiveTime = receiveTime;
                        stockOrderSn.Qty = labelInfo.Qty;
                        stockOrderSn.State = CYVIVO.LES.StockOrders.ReceiveState.Received;
                        RepositoryFactory.Save(stockOrderSn);
                        LogManager.Logger.Info(labelInfo.Label + "aaa测试数据1stockOrderId" + stockOrderSn.Id);
                        // Records label to serial-row Id, so that GenerateItemLabelList can link
                        // each item label to its serial row.
                        labelSnDict[labelInfo.Label] = stockOrderSn.Id;

                        var stockOrderDtl = currentStockOrderDtls.FirstOrDefault(p => p.Id == labelInfo.BillDtlId);
                        if (stockOrderDtl != null)
                        {
                            // Receive quantities add up across labels. For example, with detail
                            // Qty 100 and ReceiveQty 60, a label of 40 gives 100 and Received,
                            // while a label of 30 gives 90 and PartReceived.
                            stockOrderDtl.ReceiveQty += labelInfo.Qty;
                            stockOrderDtl.StockState = stockOrderDtl.ReceiveQty >= stockOrderDtl.Qty
                                ? CYVIVO.LES.StockOrders.StockState.Received
                                : CYVIVO.LES.StockOrders.StockState.PartReceived;
                            // Only details with a storage location produce on-hand data, so labels
                            // without one skip the on-hand update.
                            if (stockOrderDtl.StorageLocationId.HasValue)
                                labelDatas.Add(new MesLabelData
                                {
                                    LabelNo = labelInfo.Label,
                                    IsFail = false,
                                    StorageLocationId = stockOrderDtl.StorageLocationId,
                                    Qty = labelInfo.Qty
                                });
                        }

                        var receiveData = new UpdateSoReciveData();
                        receiveData.LabelNo = labelInfo.Label;
                        receiveData.SoNo = labelInfo.SoNo;
                        receiveData.LineNo = labelInfo.soLineNo;
                        receiveData.BillNO = stockOrder.No;
                        receiveDatas.Add(receiveData);
                    });

                    // Details are saved before the order state is computed, because the query
                    // below reads them back from the database.
                    RepositoryFactory.Save(currentStockOrderDtls.AsEntityList());

                    // The order is Received only when all of its details, including those not in
                    // this batch, are Received; otherwise it is PartReceived.
                    stockOrder.StockState = this.Query<StockOrderDetail>().Where(o => o.StockOrderId == stockOrder.Id).ToList().All(p => p.StockState == StockState.Received) ? CYVIVO.LES.StockOrders.StockState.Received : CYVIVO.LES.StockOrders.StockState.PartReceived;
                    RepositoryFactory.Save(stockOrder);

                    //创建条码
                    var itemLabels = GenerateItemLabelList(currentLabelInfos, currentStockOrderDtls.AsEntityList(), labelSnDict);
                    RepositoryFactory.Save(itemLabels);
                    if (labelDatas.Any())
                    {
                        // On-hand data uses the first label of the group for work order and
                        // employee. A WorkOrderId of 0 falls back to the bill Id, and an empty
                        // WorkOrderNo falls back to the bill number.
                        var updateOnhandData = new MesUpdateOnhandData
                        {
                            LabelDatas = labelDatas,
                            OpType = 3,
                            WoId = currentLabelInfos[0].WorkOrderId == 0 ? currentLabelInfos[0].BillId : currentLabelInfos[0].WorkOrderId,
                            WoNo = currentLabelInfos[0].WorkOrderNo.IsNullOrEmpty() ? currentLabelInfos[0].BillNo : currentLabelInfos[0].WorkOrderNo,
                            EmpCode = RF.GetById<Employee>(currentLabelInfos[0].ReceiveBy).Code,
                            EnterpriseId = stockOrder?.WorkShopId
                        };
                        AppRuntime.Service.Resolve<ILotLpnOnhand>().MesUpdateOnhand(updateOnhandData);
                    }

                    // The SO receive update and the trace message are sent once per stock order
                    // group, each with that group's receive data only.
                    AppRuntime.Service.Resolve<IShippingOrder>().UpdateSoRecive(receiveDatas);
                    AppRuntime.Service.Resolve<IShippingOrder>().SendDataTraceWorkFeedSOMsg(receiveDatas);
                });
                ts.Complete();
            }
        }

        /// <summary>
        /// Receives labels of type 1. Unlike the LL path, serial rows are updated with a direct
        /// update statement, and the order state is derived from its serial rows.
        /// </summary>
        private void BLReceiveItemLabel(List<ReceiveLabelInfo> labelInfos)
        {
            var receiveTime = RepositoryFactory.Find<StockOrder>().GetDbTime();
            var receiveDatas = new List<UpdateSoReciveData>();
            var stockOrderDtls =
                AppRuntime.Service.Resolve<StockOrderDetailService>()
                    .GetStockOrderDetails(labelInfos.Select(p => p.BillDtlId).ToList());
            // Groups labels by stock order in the same way as LLReceiveItemLabel.
            var stockOrderGroups = labelInfos.Select(labelInfo => stockOrderDtls.FirstOrDefault(p => p.Id == labelInfo.BillDtlId)?.StockOrder).Where(stockOrder => stockOrder != null).GroupBy(g => g.Id).Select(g => new
            {
                StockOrder = g.First(),
                LabelInfos = labelInfos.Where(labelInfo => stockOrderDtls.FirstOrDefault(p => p.Id == labelInfo.BillDtlId)?.StockOrder?.Id == g.Key).ToList(),
            }).ToList();

            using (var ts = DbAccesserFactory.AutonomousTransactionScope("master", IsolationLevel.Unspecified))
            {
                // This receive data covers all labels in the call, and its bill number comes from
                // the label info rather than the stock order.
                labelInfos.ForEach(labelInfo =>
                {
                    var receiveData = new UpdateSoReciveData();
                    receiveData.LabelNo = labelInfo.Label;
                    receiveData.SoNo = labelInfo.SoNo;
                    receiveData.LineNo = labelInfo.soLineNo;
                    receiveData.BillNO = labelInfo.BillNo;
                    receiveDatas.Add(receiveData);
                });
                //创建条码
                var itemLabels = GenerateItemLabelList(labelInfos, new EntityList<StockOrderDetail>());
                RepositoryFactory.Save(itemLabels);
                AppRuntime.Service.Resolve<IShippingOrder>().UpdateSoRecive(receiveDatas);
                stockOrderGroups.ForEach(stockOrderGroup =>
                {
                    var stockOrder = stockOrderGroup.StockOrder;
                    var currentLabelInfos = stockOrderGroup.LabelInfos;
                    var currentStockOrderDtls = stockOrderDtls.Where(p => p.StockOrder?.Id == stockOrder.Id).ToList();
                    var labelDatas = new List<MesLabelData>();
                    currentLabelInfos.ForEach(labelInfo =>
                    {
                        // Updates the matching serial rows in the database without loading them,
                        // using the same four-field match as the LL path.
                        Domain.DB.Update<StockOrderSn>()
                            .Set(p => p.ReceiveById, labelInfo.ReceiveBy)
                            .Set(p => p.ReceiveTime, receiveTime)
                            .Set(p => p.Qty, labelInfo.Qty)
                            .Set(p => p.State, ReceiveState.Received)
                            .Where(p => p.Sn == labelInfo.Label && p.SoNo == labelInfo.SoNo && p.SoLineNo == labelInfo.soLineNo && p.StockOrderId == stockOrder.Id)
                            .Execute();

                        var stockOrderDtl = currentStockOrderDtls.FirstOrDefault(p => p.Id == labelInfo.BillDtlId);
                        if (stockOrderDtl != null)
                        {
                            stockOrderDtl.ReceiveQty += labelInfo.Qty;
                            stockOrderDtl.StockState = stockOrderDtl.ReceiveQty >= stockOrderDtl.Qty
                                ? StockState.Received
                                : StockState.PartReceived;
                            if (stockOrderDtl.StorageLocationId.HasValue)
                                labelDatas.Add(new MesLabelData
                                {
                                    LabelNo = labelInfo.Label,
                                    IsFail = false,
                                    StorageLocationId = stockOrderDtl.StorageLocationId,
                                    Qty = labelInfo.Qty
                                });
                        }
                    });
                    RepositoryFactory.Save(currentStockOrderDtls.AsEntityList());
                    // Serial rows are read after the update above. The order is Received only when
                    // every one of its rows has State Received, and a null State counts as not
                    // received.
                    var stockOrderSns = AppRuntime.Service.Resolve<StockOrderSnService>().GetStockOrderSns(stockOrder.Id);
                    stockOrder.StockState = stockOrderSns.All(o => o.State.GetValueOrDefault() == ReceiveState.Received)
                        ? StockState.Received
                        : StockState.PartReceived;
                    RepositoryFactory.Save(stockOrder);
                    if (labelDatas.Any())
                    {
                        // Built the same way as in the LL path, from the first label of the group.
                        var updateOnhandData = new MesUpdateOnhandData
                        {
                            LabelDatas = labelDatas,
                            OpType = 3,
                            WoId = currentLabelInfos[0].WorkOrderId == 0 ? currentLabelInfos[0].BillId : currentLabelInfos[0].WorkOrderId,
                            WoNo = currentLabelInfos[0].WorkOrderNo.IsNullOrEmpty() ? currentLabelInfos[0].BillNo : currentLabelInfos[0].WorkOrderNo,
                            EmpCode = RF.GetById<Employee>(currentLabelInfos[0].ReceiveBy).Code,
                            EnterpriseId = stockOrder?.WorkShopId
                        };
                        AppRuntime.Service.Resolve<ILotLpnOnhand>().MesUpdateOnhand(updateOnhandData);
                    }

                    AppRuntime.Service.Resolve<IShippingOrder>().UpdateSoRecive(receiveDatas);
                });
                ts.Complete();
            }

            // The supply trace message is sent after the scope ends, and it covers the receive
            // data of all labels.
            AppRuntime.Service.Resolve<IShippingOrder>().SendDataTraceSupplyBillMsg(receiveDatas);
        }

        /// <summary>
        /// Loads existing item labels for the given label numbers, or creates new ones, and fills
        /// them from the label info, item, detail and lot. New labels are added to the returned
        /// list, so one save covers both updated and new labels.
        /// </summary>
        private EntityList<ItemLabel> GenerateItemLabelList(List<ReceiveLabelInfo> labelInfos,
            EntityList<StockOrderDetail> stockOrderDtls, Dictionary<string, double> labelSnDict = null)
        {
            EntityList<ItemLabel> itemLabelList = new EntityList<ItemLabel>();
            // The existing item labels are fetched inside a DataAuths.LoadAll scope that ends
            // right after the fetch.
            using (DataAuths.LoadAll())
            {
                itemLabelList =
                    AppRuntime.Service.Resolve<ItemLabelController>()
                        .GetItemLabelDatas(labelInfos.Select(p => p.Label).ToList());
            }

            var itemList =
                AppRuntime.Service.Resolve<ItemController>()
                    .GetItemList(labelInfos.Select(p => p.ItemId).ToList());
            // Batch numbers are made distinct before the lot lookup, so labels that share a batch
            // are queried once.
            var lotNoDistinct = labelInfos.Select(p => p.BatchNo).Distinct().ToList();
            var lotDic = AppRuntime.Service.Resolve<LotController>().GetLotLotAtt03Dic(lotNoDistinct);

            labelInfos.ForEach(labelInfo =>
            {
                // Reuses the existing label with the same number if there is one; otherwise a new
                // one is created.
                var itemLabel = itemLabelList.FirstOrDefault(p => p.Label == labelInfo.Label) ?? new ItemLabel();
                CYVIVO.Items.Item item = itemList.FirstOrDefault(p => p.Id == labelInfo.ItemId);
                var stockOrderDtl = stockOrderDtls.FirstOrDefault(p => p.Id == labelInfo.BillDtlId);
                itemLabel.Label = labelInfo.Label;
                itemLabel.ItemId = labelInfo.ItemId;
                itemLabel.ItemSourceType = item?.ItemSourceType;
                // When the item is not found, the type defaults to ProductAssemblyAlias.
                itemLabel.ItemType = item?.Type ?? ItemType.ProductAssemblyAlias;
                itemLabel.LabelStatus = LabelStatus.ReceiveIn;
                itemLabel.Qty = labelInfo.Qty;
                // A newly received label starts with its remaining quantity equal to its full
                // quantity.
                itemLabel.RemainQty = labelInfo.Qty;
                itemLabel.SourceType = LabelSource.Plat;
                itemLabel.Specification = item?.SpecificationModel;
                itemLabel.UnitId = item?.UnitId;
                itemLabel.WorkOrderId = labelInfo.WorkOrderId;
                itemLabel.FactoryId = labelInfo.FactoryId.GetValueOrDefault();
                itemLabel.WarehouseId = stockOrderDtl?.WarehouseId;
                itemLabel.StorageLocationId = stockOrderDtl?.StorageLocationId;
                itemLabel.IsQualified = true;
                itemLabel.Lot = labelInfo.BatchNo;
                // The serial-row Id is set only when a label-to-row map is supplied, as in the LL
                // path.
                if (labelSnDict.IsNotEmpty())
                {
                    itemLabel.StockOrderSnId = labelSnDict[labelInfo.Label];
                }
                // ReceiveDate is taken from the lot's LotAtt03 when the batch has a lot entry;
                // otherwise it keeps its current value.
                if (lotDic.TryGetValue(labelInfo.BatchNo, out var lot))
                    itemLabel.ReceiveDate = lot.LotAtt03;
                // Only new labels are appended; existing ones are already in the list from
                // GetItemLabelDatas.
                if (itemLabel.PersistenceStatus == PersistenceStatus.New)
                {
                    itemLabelList.Add(itemLabel);
                }
            });
            return itemLabelList;
        }

        /// <summary>
        /// Saves item labels, pushes on-hand data and updates SO receipt for labels whose details
        /// the caller supplies. It opens no transaction scope of its own.
        /// </summary>
        public virtual void SaveUpdateReceiveItem(List<ReceiveLabelInfo> labelInfos,
            EntityList<StockOrderDetail> stockOrderDtls, Dictionary<string, double> labelSnDict = null)
        {
            var labelDatas = new List<MesLabelData>();
            var receiveDatas = new List<UpdateSoReciveData>();
            var itemLabels = GenerateItemLabelList(labelInfos, stockOrderDtls, labelSnDict);
            labelInfos.ForEach(p =>
            {
                var stockOrderDtl = stockOrderDtls.FirstOrDefault(x => x.Id == p.BillDtlId);
                if (stockOrderDtl != null)
                {
                    labelDatas.Add(new MesLabelData { LabelNo = p.Label, IsFail = false, StorageLocationId = stockOrderDtl.StorageLocationId, Qty = p.Qty });
                }
                var receiveData = new UpdateSoReciveData();
                receiveData.LabelNo = p.Label;
                receiveData.SoNo = p.SoNo;
                receiveData.LineNo = p.soLineNo;
                // The receive data carries only label, SO number and SO line.
                receiveDatas.Add(receiveData);
            });
            RepositoryFactory.Save(itemLabels);
            if (labelDatas.Any())
            {
                // Work order Id and number are taken from the first label as they are, with no
                // fallback to the bill. The enterprise comes from the first detail's stock order.
                var updateOnhandData = new MesUpdateOnhandData
                {
                    LabelDatas = labelDatas.Where(p => p.StorageLocationId.HasValue).ToList(),
                    OpType = 3,
                    WoId = labelInfos[0].WorkOrderId,
                    WoNo = labelInfos[0].WorkOrderNo,
                    EmpCode = RF.GetById<Employee>(labelInfos[0].ReceiveBy).Code,
                    EnterpriseId = stockOrderDtls.FirstOrDefault()?.StockOrder?.WorkShopId
                };
                // The on-hand update is skipped when filtering leaves no label with a storage
                // location.
                if (updateOnhandData.LabelDatas.Count > 0)
                {
                    AppRuntime.Service.Resolve<ILotLpnOnhand>().MesUpdateOnhand(updateOnhandData);
                }
            }
            AppRuntime.Service.Resolve<IShippingOrder>().UpdateSoRecive(receiveDatas);

        }

        /// <summary>
        /// Sets every item label found for the given numbers to InventoryIn and saves them. Numbers
        /// with no matching label are ignored.
        /// </summary>
        public virtual void UpdateItemLabelStatus(List<string> sns)
        {
            var itemLabels =
                AppRuntime.Service.Resolve<ItemLabelController>().GetItemLabelDatas(sns);
            if (itemLabels.Count > 0)
            {
                itemLabels.ForEach(p => p.LabelStatus = LabelStatus.InventoryIn);
            }
            RepositoryFactory.Save(itemLabels);
        }
        #endregion
    }
}
