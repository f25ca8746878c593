/*
 * Builds and sends ERP calls for production pick and feed shipping orders, with one branch for
 * each of four ERP types chosen by cloudType. Each branch reloads the order by Id, picks a form
 * and description from the transaction name, sends a payload with an UploadLog through IErpUpload,
 * and parses the response as ErpResult. A successful response leads to writing ERP numbers or keys
 * back and passing the order to ShippingOrderUploadErp with a stage marker: WmsSave, ErpDown or
 * ErpAudit. WorkFeedSOSetErpkey copies the ERP entry ids returned by a push-down onto the assigns,
 * and SavePickMtrlUpLoadParam builds the save payload with one entry for each ErpKey group of
 * assigns.
 */
using Newtonsoft.Json;
using CYVIVO.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Task;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Data;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderUploadController : DomainController
    {
        /// <summary>
        /// Orders are handled one at a time, each with its own upload and log, and ErpBatchId is
        /// passed on to every UploadLog.
        /// </summary>
        private void UploadWorkFeedSO(int cloudType, List<ShippingOrder> sos, double? ErpBatchId=null)
        {
            // A cloudType that matches no case sends nothing.
            switch (cloudType)
            {
                case (int)UploadHelp.ErpType.金蝶Erp:
                    foreach (var so in sos)
                    {
                        string billType = string.Empty;
                        string description = string.Empty;
                        // The lists used below come from the order loaded by Id.
                        ShippingOrder shippingOrder = RF.GetById<ShippingOrder>(so.Id);
                        // Only lines in Delivery state are kept, and their Ids are written into
                        // the log.
                        var details = shippingOrder.ShippingOrderDetailList.Where(s => s.OrderState == ShippingOrderState.Delivery);
                        // Assigns are grouped by ErpKey, and each group becomes one entry line of
                        // the save payload. For example, assigns with keys A, A and B give two
                        // entries.
                        var assigns = shippingOrder.ShippingOrderAssignList.GroupBy(p => p.ErpKey).ToDictionary(s => s.Key, p => p.ToList());
                        // Serial numbers are grouped by AssignId and looked up for every assign of
                        // each group, so the line carries the serials of all its assigns.
                        Dictionary<string, List<ShippingOrderSn>> sns = AppRuntime.Service.Resolve<ShippingOrderService>().
                            GetShippingOrderSns(shippingOrder.Id).GroupBy(p => p.AssignId).ToDictionary(s => s.Key, p => p.ToList());
                        ErpUpLoadResult uploadResult = new ErpUpLoadResult();
                        // The transaction name chooses the ERP form: PRD_PickMtrl for picking and
                        // PRD_FeedMtrl for feeding.
                        if (so.Transaction.Name == "普通生产领料")
                        {
                            billType = "PRD_PickMtrl";
                            description = "生产领料单保存";
                            UpLoadParam<PickMtrlSaveParam> upLoadParam = SavePickMtrlUpLoadParam(shippingOrder, assigns, sns);
                            // The log holds the description, the form, the order No and Id, and
                            // the comma-joined Ids of the delivered lines, e.g. "12,13".
                            UploadLog uploadLog = new UploadLog(description, billType, so.No, so.Id, string.Join<double>(",", details.Select(TempN => TempN.Id)),ErpBatchId);
                            uploadResult = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(billType, cloudType, uploadLog, upLoadParam);
                        }
                        else if (so.Transaction.Name == "普通生产补料")
                        {
                            billType = "PRD_FeedMtrl";
                            description = "生产补料单保存";
                            UpLoadParam<FeedMtrlSaveParam> upLoadParam = SaveFeedMtrlUpLoadParam(shippingOrder, assigns, sns);
                            UploadLog uploadLog = new UploadLog(description, billType, so.No, so.Id, string.Join<double>(",", details.Select(TempN => TempN.Id)), ErpBatchId);
                            uploadResult = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(billType, cloudType, uploadLog, upLoadParam);
                        }

                        // Only a success status in the parsed response leads to the write-back and
                        // the next stage.
                        var erpResult = JsonConvert.DeserializeObject<ErpResult>(uploadResult.ResponseStr);
                        if (erpResult.Result.ResponseStatus.IsSuccess)
                        {
                            // The bill number is recorded against the order before it is passed on
                            // as the WmsSave stage.
                            SetShippingOrderErpNo(shippingOrder, shippingOrder.ErpKey, billType);
                            ShippingOrderUploadErp(new List<ShippingOrder> { shippingOrder }, OrderType.OutUp, (int)UploadType.WmsSave,ErpBatchId:ErpBatchId);
                        }
                    }
                    break;
                // In this case the source bill is pushed down into a target form instead of being
                // saved.
                case (int)UploadHelp.ErpType.鼎捷Erp:
                    foreach (var so in sos)
                    {
                        string billType = "PRD_PPBOM";
                        var shippingOrder = RF.GetById<ShippingOrder>(so.Id);
                        var deliveredDetails = shippingOrder.ShippingOrderDetailList.Where(s => s.OrderState == ShippingOrderState.Delivery);
                        // Delivered lines are grouped by SourceKey, so each group stands for one
                        // source row of the push.
                        var d = deliveredDetails.GroupBy(s=>s.SourceKey).ToDictionary(s => s.Key,p=>p.ToList());
                        // Here assigns are keyed by detail Id, because WorkFeedSOSetErpkey looks
                        // them up by detail Id when it matches the returned rows.
                        var assigns = shippingOrder.ShippingOrderAssignList.GroupBy(p => p.ShippingOrderDetailId).ToDictionary(s => s.Key, p => p.ToList());
                        string formId = string.Empty;
                        string description_down=string.Empty;
                        PushParam pushParam = null;
                        if (so.Transaction.Name == "普通生产领料")
                        {
                            formId = "PRD_PickMtrl";
                            description_down = "生产用料清单下推生产领料单";
                            pushParam = CreateDetailPushParam(formId, d, assigns, "evtatro_DJZH_SCYLQD-SCLLD_MOM");
                        }
                        else if (so.Transaction.Name == "普通生产补料")
                        {
                            formId = "PRD_FeedMtrl";
                            description_down = "生产用料清单下推生产补料单";
                            pushParam = CreateFeedDetailPushParam(formId, d, assigns);
                        }
                        List<string> dtlIdList = new List<string>();
                        // Ids are comma-joined within a source group and the groups are joined by
                        // semicolons. For example, {S1:[5,6], S2:[7]} gives "5,6;7".
                        d.ForEach(p=>dtlIdList.Add(string.Join(",", p.Value.Select(s => s.Id))));
                        // The log records the source form PRD_PPBOM, while formId names the target
                        // form.
                        UploadLog pushDownLog = new UploadLog(description_down, billType, so.No, so.Id,string.Join(";",dtlIdList), ErpBatchId);
                        var result = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(billType, cloudType, pushDownLog, pushParam);
                        var erpResult = JsonConvert.DeserializeObject<ErpResult>(result.ResponseStr);
                        if (erpResult.Result.ResponseStatus.IsSuccess)
                        {
                            // On success the response code and the returned entry ids are written
                            // back, and then the order moves on as the ErpDown stage.
                            var keys = WorkFeedSOSetErpkey(formId, result.ResponseCode, so, assigns);
                            List<ShippingOrder> shippingOrders = new List<ShippingOrder>() { so };
                            ShippingOrderUploadErp(shippingOrders, OrderType.OutUp, (int)UploadType.ErpDown,ErpBatchId:ErpBatchId);
                        }
                    }
                    break;
                // This case audits the bill by its ErpKey. The response is not parsed, so no later
                // stage is called.
                case (int)UploadHelp.ErpType.精智Erp:
                    foreach (var so in sos)
                    {
                        string billType = string.Empty;
                        string description = string.Empty;
                        var shippingOrder = RF.GetById<ShippingOrder>(so.Id);
                        if (shippingOrder.Transaction.Name == "普通生产领料")
                        {
                            billType = "PRD_PickMtrl";
                            description = "生产领料单审核";
                        }
                        else if (shippingOrder.Transaction.Name == "普通生产补料")
                        {
                            billType = "PRD_FeedMtrl";
                            description = "生产补料单审核";
                        }
                        AuditParam auditParam = new AuditParam { Ids = shippingOrder.ErpKey };
                        // The detail-Id field is empty because the call covers the whole bill.
                        UploadLog uploadLog = new UploadLog(description, billType, shippingOrder.No, shippingOrder.Id,"", ErpBatchId);
                        AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(billType, cloudType, uploadLog, auditParam);
                    }
                    break;
                // This case submits the bill by its ErpKey, and on success passes the reloaded
                // order on as the ErpAudit stage.
                case (int)UploadHelp.ErpType.鼎捷云Erp:
                    foreach (var so in sos)
                    {
                        string billType = string.Empty;
                        string description = string.Empty;
                        var shippingOrder = RF.GetById<ShippingOrder>(so.Id);
                        if (shippingOrder.Transaction.Name == "普通生产领料")
                        {
                            billType = "PRD_PickMtrl";
                            description = "生产领料单提交";
                        }
                        else if (shippingOrder.Transaction.Name == "普通生产补料")
                        {
                            billType = "PRD_FeedMtrl";
                            description = "生产补料单提交";
                        }
                        SubmitParam submitParam = new SubmitParam { Ids = shippingOrder.ErpKey };
                        UploadLog uploadLog = new UploadLog(description, billType, shippingOrder.No, shippingOrder.Id,"", ErpBatchId);
                        var result = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(billType, cloudType, uploadLog, submitParam);
                        var erpResult = JsonConvert.DeserializeObject<ErpResult>(result.ResponseStr);
                        if (erpResult.Result.ResponseStatus.IsSuccess)
                        {
                            List<ShippingOrder> shippingOrders = new List<ShippingOrder>() { shippingOrder };
                            ShippingOrderUploadErp(shippingOrders, OrderType.OutUp, (int)UploadType.ErpAudit,ErpBatchId:ErpBatchId);
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// 工作循环生产补领料领料单-鼎捷Erp回写ErpKey
        /// </summary>
        /// <param name="fromId">表单ID</param>
        /// <param name="ResponseCode">返回编码</param>
        /// <param name="order">领料单</param>
        /// <param name="keys">拣货任务ID-拣货任务行对应字典</param>
        /// <returns></returns>
        public virtual Dictionary<double, string> WorkFeedSOSetErpkey(string fromId, string ResponseCode, ShippingOrder order, Dictionary<double, List<ShippingOrderAssign>> keys)
        {
            // Reads back the rows of the bill created under ResponseCode. The result is cast to a
            // list of MisDeliveryRes below.
            ErpUpLoadResult erpUpLoadResult = AppRuntime.Service.Resolve<IErpUpload>().GetReceiveBillRes(fromId, ResponseCode, new MisDeliveryRes());
            // When the read fails, nothing is written, and the returned dictionary shows the
            // ErpKeys the order already had.
            if (erpUpLoadResult.IsSuccess)
            {
                var res = erpUpLoadResult.Result as List<MisDeliveryRes>;

                // The header update and the assign updates run in one "WMS" transaction that is
                // completed only at the end.
                using (var ts = DbAccesserFactory.TransactionScope("WMS"))
                {
                   // The header takes ResponseCode as its ErpKey and the first returned row's bill
                   // number as its ErpNo.
                   DB.Update<ShippingOrder>().Set(s => s.ErpKey, ResponseCode).Set(s => s.ErpNo, res.First().FBillNo).Where(s => s.Id == order.Id).Execute();
                    // All detail lines are grouped here, not only the delivered ones, and each
                    // SourceKey is matched against FEntity_Link_FSId.
                    var detailDic = order.ShippingOrderDetailList.GroupBy(p => p.SourceKey).ToDictionary(p => p.Key, s => s.ToList());

                    foreach (var dtlPair in detailDic)
                    {
                        var tempres = res.Where(s => s.FEntity_Link_FSId == dtlPair.Key).ToList();
                        List<ShippingOrderAssign> assigns = new List<ShippingOrderAssign>();
                        // The assigns of every detail line in the source group are collected in
                        // detail order. Detail Ids that are missing from keys add nothing.
                        foreach (var d in dtlPair.Value)
                        {
                            List<ShippingOrderAssign> temp;
                            if (keys.TryGetValue(d.Id, out temp))
                            {
                                assigns.AddRange(temp);
                            }
                        }
                        // Entry ids are given out by position, and only when the counts match. For
                        // example, two rows and two assigns pair row 0 with assign 0. A group
                        // whose counts differ keeps its old keys.
                        if (tempres.Count == assigns.Count)
                        {
                            for (int i = 0; i < assigns.Count; i++)
                            {
                                // The key is set on the in-memory assign and also written to the
                                // database row with the same Id.
                                assigns[i].ErpKey = tempres[i].FEntity_Fentryid;
                                DB.Update<ShippingOrderAssign>().Set(s => s.ErpKey, tempres[i].FEntity_Fentryid).Where(s => s.Id == assigns[i].Id).Execute();
                            }
                        }
                    }
                    ts.Complete();
                }
            }
            // Maps each assign Id of the passed order to its ErpKey.
            return order.ShippingOrderAssignList.ToDictionary(TempN => TempN.Id, TempN => TempN.ErpKey);
        }
        /// <summary>
        /// 生产领料单保存上载参数
        /// </summary>
        /// <param name="so">领料单</param>
        /// <param name="assignDic">拣货任务-拣货任务行字典 key为动态key</param>
        /// <param name="snDic">拣货任务行-gc1Sn字典</param>
        /// <returns></returns>
        public virtual UpLoadParam<PickMtrlSaveParam> SavePickMtrlUpLoadParam(ShippingOrder so, Dictionary<string, List<ShippingOrderAssign>> assignDic, Dictionary<string, List<ShippingOrderSn>> snDic)
        {
            PickMtrlSaveParam pickMtrlSaveParam = new PickMtrlSaveParam();
            List<PickMtrlSaveDtl> pickMtrlSaveDtls = new List<PickMtrlSaveDtl>();
            //redmine 31143下推时FID为erpKey
            pickMtrlSaveParam.FID = so.ErpKey;
            // One entry is produced for each ErpKey group, in the dictionary's enumeration order.
            foreach (var p in assignDic)
            {
                // Item, warehouse, lot and BOM are taken from the first assign of each group; the
                // other assigns add to the quantity and serials.
                var assign = p.Value.First();
                // FEntryID is the group's ErpKey, and FActualQty sums ShippingQty over the group,
                // e.g. 4 and 6 give 10. FBomId is left null when LotAtt08 is empty.
                PickMtrlSaveDtl pickMtrlSaveDtl = new PickMtrlSaveDtl()
                {
                    FEntryID = p.Key,
                    FMaterialId = new Number() { FNumber = assign.Item?.Code },
                    FActualQty = p.Value.Sum(s => s.ShippingQty).Value,
                    FStockId = new Number() { FNumber = assign.PickingStorageLocation?.ErpWarehouse?.Code },
                    FBomId = string.IsNullOrEmpty(assign.LotAtt08) ? null : new Number { FNumber = assign.LotAtt08 }
                };
                // The item's stock settings decide the optional fields: a lot number when the item
                // is batch-managed, and a production date when its shelf life is above zero.
                ItemStockData itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(assign.ItemId);
                if (itemStockData.IsBatch == true)
                    pickMtrlSaveDtl.FLot = new Number { FNumber = assign.PickingLot?.LotAtt04 };

                if (itemStockData.ShelfLife > 0)
                    pickMtrlSaveDtl.FProduceDate = assign.PickingLot?.LotAtt01.ToString();

                List<BaseSerialSubEntity> serialSubEntities = new List<BaseSerialSubEntity>();
                // Serials are added only for serial-managed items, and assigns with no serials add
                // nothing. Otherwise FSerialSubEntity is set to an empty list.
                if (CheckItemIsSnManage(assign.ItemId))
                {
                    foreach (var sn in p.Value.Where(a => snDic.ContainsKey(a.AssignId)).SelectMany(a => snDic[a.AssignId]))
                    {
                        BaseSerialSubEntity baseSerialSubEntity = new BaseSerialSubEntity
                        {
                            FSerialNo = sn.SN
                        };
                        serialSubEntities.Add(baseSerialSubEntity);
                    }
                }
                pickMtrlSaveDtl.FSerialSubEntity = serialSubEntities;
                pickMtrlSaveDtls.Add(pickMtrlSaveDtl);
            }
            pickMtrlSaveParam.FEntity = pickMtrlSaveDtls;
            UpLoadParam<PickMtrlSaveParam> upLoadParam = new UpLoadParam<PickMtrlSaveParam>(pickMtrlSaveParam);
            return upLoadParam;
        }
    }
}
