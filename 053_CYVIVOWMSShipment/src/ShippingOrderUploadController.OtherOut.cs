/*
 * Sends other-outbound shipping orders to the ERP through IErpUpload, with an integer cloudType
 * choosing the ERP operation. UploadPcOtherOut builds the outbound bill straight from the order
 * and addresses it by the order number. UploadInterfaceOtherOut reloads each order, either saves
 * the bill or pushes it down from the outbound application, and addresses later steps by the
 * stored ErpKey. After a successful create, save, push-down or submit, ShippingOrderUploadErp
 * records the binding state for that single order. The two public methods terminate chosen
 * application entries or close the whole application bill, both keyed by the order's SourceKey.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Task;
using CYVIVO.Resources;
using CYVIVO.Items;
using CYVIVO.ShipPlan;
using CYVIVO.Domain;
using CloudType = CYVIVO.ERPInterface.K3.Enums.CloudType;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderUploadController : DomainController
    {
        /// <summary>
        /// 其他出库(直发)
        /// </summary>
        /// <param name="cloudType"></param>
        /// <param name="sos"></param>
        /// <param name="ErpBatchId"></param>
        private void UploadPcOtherOut(int cloudType,
                                       List<ShippingOrder> sos,
                                       double? ErpBatchId = null)
        {
            // 0 creates the bill, 3 submits it and 2 audits it; any other value matches no case,
            // and the method returns without sending anything.
            switch (cloudType)
            {
                case 0:
                    // Each order gets its own parameters, log and success check, so a rejected
                    // response for one order does not stop the rest of the list from being sent.
                    foreach (ShippingOrder so in sos)
                    {
                        string subOject = "STK_MisDelivery";
                        string detailProcessCode = "其他出库单创建";
                        // Only detail lines in Delivery state are used, and only for the log's id
                        // list; the parameter builder receives the whole order and every assign
                        // line.
                        var dtls = so.ShippingOrderDetailList.Where(s => s.OrderState == ShippingOrderState.Delivery).ToList();
                        var assigns = so.ShippingOrderAssignList.ToList();
                        // Serial numbers are grouped by assign id so that the builder can look up
                        // each assign line's serials; an assign line with no serials has no key in
                        // the dictionary.
                        var sns = ___Service<ShippingOrderService>().GetShippingOrderSns(so.Id, null)
                                    .GroupBy(p => p.AssignId)
                                    .ToDictionary(s => s.Key, p => p.ToList());
                        //获取上传参数
                        var param = CreateMisDeliveryUpLoadParam(so, assigns, sns);
                        // The log's detail field is the joined ids of the delivered lines, which
                        // ties the ERP call back to those lines.
                        var log = new UploadLog(detailProcessCode, subOject, so.No, so.Id, dtls.Select(TempN => TempN.Id).Join(), ErpBatchId);
                        var result = ___Service<IErpUpload>().ErpUpload(subOject, cloudType, log, param);
                        // The raw response string is parsed as ErpResult, and only an IsSuccess
                        // status leads to the local binding step.
                        var erpResult = JsonConvert.DeserializeObject<ErpResult>(result.ResponseStr);
                        if (erpResult.Result.ResponseStatus.IsSuccess)
                        {
                            var tempSos = new List<ShippingOrder>() { so };
                            // The helper takes a list, so the single order is wrapped; SetBillNo
                            // together with SourceType.OtherOut marks a bill created on the direct
                            // path.
                            ShippingOrderUploadErp(tempSos,
                                                   OrderType.OtherOutboundOrder,
                                                   (int)UploadBindLogType.SetBillNo,
                                                   SourceType.OtherOut,
                                                   ErpBatchId);
                        }
                    }
                    break;
                // Audit addresses the ERP bill by the order's No, the same number the direct path
                // submits by, and its response is not checked.
                case 2:
                    foreach (ShippingOrder so in sos)
                    {
                        string subOject = "STK_MisDelivery";
                        string detailProcessCode = "其他出库单审核";
                        var param = new AuditParam{Numbers = new List<string>{ so.No }};
                        // Audit and submit logs carry an empty detail id string because they act
                        // on the whole bill rather than on lines.
                        var log = new UploadLog(detailProcessCode, subOject, so.No, so.Id, "", ErpBatchId);
                        ___Service<IErpUpload>().ErpUpload(subOject, cloudType, log, param);
                    }
                    break;
                case 3:
                    foreach (ShippingOrder so in sos)
                    {
                        string subOject = "STK_MisDelivery";
                        string detailProcessCode = "PC其他出库单提交";
                        // Submit also addresses the bill by the order number, so it matches the
                        // bill that case 0 created for this order.
                        var param = new SubmitParam{Numbers = new List<string>{ so.No }};
                        var log = new UploadLog(detailProcessCode, subOject, so.No, so.Id, "", ErpBatchId);
                        var result = ___Service<IErpUpload>().ErpUpload(subOject, cloudType, log, param);
                        var erpResult = JsonConvert.DeserializeObject<ErpResult>(result.ResponseStr);
                        if (erpResult.Result.ResponseStatus.IsSuccess)
                        {
                            var tempSos = new List<ShippingOrder>() { so };
                            // On success the order is bound with the Submit tag rather than
                            // SetBillNo, which keeps the recorded step matched to the operation
                            // that succeeded.
                            ShippingOrderUploadErp(tempSos,
                                                   OrderType.OtherOutboundOrder,
                                                   (int)UploadBindLogType.Submit,
                                                   SourceType.OtherOut,
                                                   ErpBatchId);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 其他出库(出库申请单)
        /// 就是个合单
        /// </summary>
        /// <param name="cloudType"></param>
        /// <param name="sos"></param>
        private void UploadInterfaceOtherOut(int cloudType,
                                             List<ShippingOrder> sos,
                                             double? ErpBatchId)
        {
            // 0 saves the bill, 1 pushes it down from the outbound application, 2 audits and 3
            // submits; audit and submit address the bill by the reloaded order's ErpKey, not its
            // number.
            switch (cloudType)
            {
                case 0:
                    foreach (ShippingOrder tempSo in sos)
                    {
                        string subOject = "STK_MisDelivery";
                        string detailProcessCode = "其他出库单保存";
                        // The order is fetched again by id so that the stored state is used, while
                        // tempSo still supplies the number and id written to the log.
                        var so = RF.GetById<ShippingOrder>(tempSo.Id);
                        var dtls = so.ShippingOrderDetailList.Where(s => s.OrderState == ShippingOrderState.Delivery);
                        // Unlike the direct path, assign lines are grouped by their ErpKey before
                        // they reach the save parameter builder.
                        var assigns = so.ShippingOrderAssignList
                                        .GroupBy(p => p.ErpKey)
                                        .ToDictionary(s => s.Key, p => p.ToList());
                        var sns = ___Service<ShippingOrderService>().GetShippingOrderSns(so.Id, null)
                                    .GroupBy(p => p.AssignId)
                                    .ToDictionary(s => s.Key, p => p.ToList());
                        //获取上传参数
                        var param = SaveMisDeliveryUpLoadParam(so, assigns, sns);
                        var log = new UploadLog(detailProcessCode, subOject, tempSo.No, tempSo.Id, dtls.Select(TempN => TempN.Id).Join(), ErpBatchId);
                        var result = ___Service<IErpUpload>().ErpUpload(subOject, cloudType, log, param);
                        var erpResult = JsonConvert.DeserializeObject<ErpResult>(result.ResponseStr);
                        if (erpResult.Result.ResponseStatus.IsSuccess)
                        {
                            // After a successful save, the order's ERP number is set from its own
                            // ErpKey before the binding step runs.
                            SetShippingOrderErpNo(so, so.ErpKey, subOject);
                            var tempSos = new List<ShippingOrder>() { so };
                            ShippingOrderUploadErp(tempSos,
                                                   OrderType.OtherOutboundOrder,
                                                   (int)UploadBindLogType.SetBillNo,
                                                   SourceType.SO,
                                                   ErpBatchId);
                        }
                    }
                    break;
                // Push-down targets the outbound application bill type, and the conversion rule
                // string asks the ERP to produce the misc delivery bill from it.
                case 1:
                    foreach (ShippingOrder tempSo in sos)
                    {
                        string subOject = "STK_OutStockApply";
                        var so = RF.GetById<ShippingOrder>(tempSo.Id);
                        var dtls = so.ShippingOrderDetailList.Where(s => s.OrderState == ShippingOrderState.Delivery);
                        // Delivered lines are grouped by SourceKey, the application entry each
                        // came from; assign lines are grouped by detail id so that each line can
                        // find its assignments.
                        var gDtls = dtls.GroupBy(s => s.SourceKey)
                                        .ToDictionary(s => s.Key, p => p.ToList());
                        var assigns = so.ShippingOrderAssignList
                                        .GroupBy(s => s.ShippingOrderDetailId)
                                        .ToDictionary(s => s.Key, p => p.ToList());
                        var param = CreateDetailPushParam("STK_MisDelivery", gDtls, assigns, "evtatro_DJZH_CKSQD-QTCKD_MOM");
                        List<string> dtlIdList = new List<string>();
                        // The log holds one joined id string per source entry, with entries
                        // separated by a semicolon; for details {1,2} under one entry and {3}
                        // under another, it holds the two groups' joined ids split by ";".
                        gDtls.ForEach(p => dtlIdList.Add(p.Value.Select(s => s.Id).Join()));
                        var log = new UploadLog("出库申请下推其他出库单", subOject, tempSo.No, tempSo.Id, dtlIdList.Join(";"), ErpBatchId);
                        var result = ___Service<IErpUpload>().ErpUpload(subOject, cloudType, log, param);
                        var erpResult = JsonConvert.DeserializeObject<ErpResult>(result.ResponseStr);
                        if (erpResult.Result.ResponseStatus.IsSuccess)
                        {
                            //回写其他出库单ERPKEY
                            var assignDic = MisDeliverySetErpkey(result.ResponseCode, tempSo, assigns);
                            //强制关闭出库申请单
                            ForceSOTransferApply(so.ShippingOrderDetailList.Select(p => p.Id).ToList());
                            // The passed-in instance, not the reloaded one, is bound with the
                            // Creator tag.
                            List<ShippingOrder> tempSos = new List<ShippingOrder>() { tempSo };
                            ShippingOrderUploadErp(tempSos,
                                                   OrderType.OtherOutboundOrder,
                                                   (int)UploadBindLogType.Creator,
                                                   SourceType.SO,
                                                   ErpBatchId);
                        }
                    }
                    break;
                case 2:
                    foreach (ShippingOrder tempSo in sos)
                    {
                        string subOject = "STK_MisDelivery";
                        string detailProcessCode = "其他出库单审核";
                        var so = RF.GetById<ShippingOrder>(tempSo.Id);
                        // Audit needs the reloaded order to already carry the ERP key of the bill
                        // created by save or push-down.
                        var param = new AuditParam{Ids = so.ErpKey};
                        var log = new UploadLog(detailProcessCode, subOject, tempSo.No, tempSo.Id, "", ErpBatchId);
                        ___Service<IErpUpload>().ErpUpload(subOject, cloudType, log, param);
                    }
                    break;
                case 3:
                    foreach (ShippingOrder tempSo in sos)
                    {
                        string subOject = "STK_MisDelivery";
                        string detailProcessCode = "其他出库单提交";
                        var so = RF.GetById<ShippingOrder>(tempSo.Id);
                        // Submit likewise sends the stored ErpKey, and only a successful response
                        // binds the order with the Submit tag.
                        var param = new SubmitParam{Ids = so.ErpKey};
                        var log = new UploadLog(detailProcessCode, subOject, tempSo.No, tempSo.Id, "", ErpBatchId);
                        var result = ___Service<IErpUpload>().ErpUpload(subOject, cloudType, log, param);
                        var erpResult = JsonConvert.DeserializeObject<ErpResult>(result.ResponseStr);
                        if (erpResult.Result.ResponseStatus.IsSuccess)
                        {
                            var tempSos = new List<ShippingOrder>() { tempSo };
                            ShippingOrderUploadErp(tempSos,
                                                   OrderType.OtherOutboundOrder,
                                                   (int)UploadBindLogType.Submit,
                                                   SourceType.SO,
                                                   ErpBatchId);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 出库申请单业务终止
        /// </summary>
        /// <param name="so"></param>
        /// <param name="dtls"></param>
        public virtual void OtherOutSOTermination(ShippingOrder so,
                                                  List<ShippingOrderDetail> dtls)
        {
            // Termination is sent against the outbound application bill that the shipping order
            // came from, not against the misc delivery bill.
            string subOject = "STK_OutStockApply";
            // The grouping is built before the empty check and is used only to form the log's
            // semicolon-separated detail id groups.
            var gDtls = dtls.GroupBy(s => s.SourceKey)
                .ToDictionary(s => s.Key, p => p.ToList());
            // An empty detail list sends nothing, so no termination request can go out without
            // entry ids.
            if (dtls.Count() > 0)
            {
                List<PKEntryId> pkEntryIdList = new List<PKEntryId>();
                // A single header entry is built: Id is the order's SourceKey, and the entry ids
                // are the distinct detail SourceKeys joined, so three details from two entries
                // yield two entry ids.
                pkEntryIdList.Add(new PKEntryId
                {
                    Id = so.SourceKey,
                    EntryIds = dtls.Select(p => p.SourceKey).Distinct().Join()
                });
                var param = new TerminationParam(pkEntryIdList, null, so.SourceKey);
                List<string> dtlIdList = new List<string>();
                gDtls.ForEach(p => dtlIdList.Add(p.Value.Select(s => s.Id).Join()));
                var log = new UploadLog("出库申请单业务终止", subOject, so.No, so.Id, dtlIdList.Join(";"));
                // The result is not inspected, and no local state changes after the termination
                // call.
                var result = ___Service<IErpUpload>().ErpUpload(subOject, (int)CloudType.Termination, log, param);
            }
        }

        /// <summary>
        /// 出库申请单整单关闭
        /// </summary>
        /// <param name="so"></param>
        public virtual void OtherOutBillClose(ShippingOrder so)
        {
            string subOject = "STK_OutStockApply";
            // Orders without a SourceKey have no application bill to close, so nothing is sent for
            // them.
            if (so.SourceKey.IsNotEmpty())
            {
                // No entry list is passed, unlike termination, so the request covers the whole
                // bill named by SourceKey.
                var param = new TerminationParam(null, null, so.SourceKey);
                var log = new UploadLog("出库申请单整单关闭", subOject, so.No, so.Id, null);
                // The BillClose operation code selects whole-bill closing, and the response is not
                // checked.
                var result = ___Service<IErpUpload>().ErpUpload(subOject, (int)CloudType.BillClose, log, param);
            }
        }

    }
}
