/*
 * Sends supplier-return shipping orders to the ERP system chosen by a cloud-type code, one order
 * at a time. UploadSupplierReturn handles ASN-based returns. UploadOtherSupplierReturn splits the
 * remaining orders by IsRecBillReturn and hands them to UploadPcSupplierReturn and
 * UploadCreateSupplierReturn. In a typical branch the order is reloaded by id, and a parameter
 * object is built from its details and assignments. The call is logged through an UploadLog that
 * carries the batch id, posted through IErpUpload, and its JSON reply is read as ErpResult. On
 * success, most branches store ERP keys or numbers and then call ShippingOrderUploadErp with a
 * branch-specific step code.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.Inventory.Task;
using static CYVIVO.AppRuntime;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderUploadController : DomainController
    {  private void UploadSupplierReturn(int cloudType, List<ShippingOrder> sos, double? ErpBatchId)
        {
            // Each ERP flavour needs a different call: CYVIVO saves a new return, K3 pushes one
            // down from the receive bill, K3Cloud audits and K3CloudAPISubmit submits the document
            // already saved under the order's ErpKey.
            switch (cloudType)
            {
                case (int)SystemCloudType.CYVIVO:
                    foreach (var so in sos)
                    {
                        const string orderType = "PUR_MRB";
                        // The passed order supplies only Id and No. The full order, with its
                        // detail and assignment lists, is fetched again by id.
                        var shippingOrder = RF.GetById<ShippingOrder>(so.Id);
                        // Only Delivery-state lines with a positive shipped quantity are selected
                        // here, and this selection feeds only the log's id list.
                        var sods = shippingOrder.ShippingOrderDetailList.Where(s =>
                            s.OrderState == ShippingOrderState.Delivery && s.ShippingQty > 0);
                        // Assignments with a null or empty ErpKey are dropped, and the rest are
                        // grouped by key. For example, keys A, A, B give {A: two items, B: one
                        // item}.
                        var detailDic = shippingOrder.ShippingOrderAssignList.Where(p=>p.ErpKey!=null&&p.ErpKey!="").GroupBy(s => s.ErpKey).ToDictionary(s => s.Key, p => p.ToList());
                        // The order's serial numbers are grouped by AssignId and passed with
                        // detailDic to the parameter builder.
                        var snDic = Service.Resolve<ShippingOrderService>()
                        .GetShippingOrderSns(so.Id).GroupBy(p=>p.AssignId).ToDictionary(s => s.Key, p => p.ToList());
                        var parm = FromAsnSupplierReturnCreateUpLoadParam(shippingOrder, detailDic, snDic);
                        // The log stores the selected detail ids joined by commas, together with
                        // the batch id.
                        var resultLog = new UploadLog("采购退料单保存", orderType, so.No, so.Id, string.Join(",", sods.Select(TempN => TempN.Id)), ErpBatchId);
                        var result = Service.Resolve<IErpUpload>().ErpUpload(orderType, cloudType, resultLog, parm);
                        // Only the success flag of the parsed reply decides the next step. A
                        // failed order is left unchanged and the loop moves on to the next one.
                        var resultData = Newtonsoft.Json.JsonConvert.DeserializeObject<ErpResult>(result.ResponseStr);
                        if (resultData.Result.ResponseStatus.IsSuccess)
                        {
                            // On success the order's own ErpKey is recorded through
                            // SetShippingOrderErpNo under this order type.
                            SetShippingOrderErpNo(shippingOrder, shippingOrder.ErpKey, orderType);
                            var ls = new List<ShippingOrder> {so};
                            // The order is passed on to ShippingOrderUploadErp with step code 3.
                            // The step code differs per branch: 3, 0 and 2 appear in this method.
                            ShippingOrderUploadErp(ls, OrderType.ShippingOrder, 3, null, ErpBatchId);
                        }
                    }

                    break;
                case (int)SystemCloudType.K3:
                    foreach (var so in sos)
                    {
                        const  string orderType = "PUR_ReceiveBill";
                        var shippingOrder = RF.GetById<ShippingOrder>(so.Id);
                        var shippingOrderDetails = shippingOrder.ShippingOrderDetailList.Where(s=> s.OrderState == ShippingOrderState.Delivery && s.ShippingQty >0);
                        var sods = shippingOrderDetails.Where(p => p.SourceKey != null); //被退供货通知单明细id字段
                        // An empty selection skips just this order; later orders in this batch
                        // are still processed.
                        if (!sods.Any()) continue;
                        // Details are grouped by SourceKey. Two details that share SourceKey S1
                        // end up in one list under S1.
                        var sodDic = sods.GroupBy(s => s.SourceKey)
                            .ToDictionary(s => s.Key, p => p.ToList());
                        // Assignments are keyed by their detail's SourceKey, so they line up with
                        // the keys of sodDic. The null-conditional drops assignments that have no
                        // detail or whose detail has no SourceKey.
                        var detailDic = shippingOrder.ShippingOrderAssignList.Where(p => p.ShippingOrderDetail?.SourceKey != null).GroupBy(s => s.ShippingOrderDetail.SourceKey)
                            .ToDictionary(s => s.Key, p => p.ToList());

                        var parm = CreateSupplierReturnPushParam(sodDic, detailDic);
                       
                       var dtlIdList =new List<string>();
                       // Each SourceKey group adds its detail ids joined by commas, and the groups
                       // are joined by semicolons in the log. For example, groups [1,2] and [5]
                       // give "1,2;5".
                       sodDic.ForEach(p=>dtlIdList.Add(string.Join(",",p.Value.Select(s=>s.Id))));
                        var resultLog = new UploadLog("收料通知单下推采购退料单", orderType, so.No, so.Id, string.Join(";",dtlIdList),ErpBatchId);
                        var result = Service.Resolve<IErpUpload>().ErpUpload(orderType, cloudType, resultLog, parm);
                        var resultData = Newtonsoft.Json.JsonConvert.DeserializeObject<ErpResult>(result.ResponseStr);

                        if (resultData.Result.ResponseStatus.IsSuccess)
                        {
                            // SetErpkey receives the raw ResponseCode together with the
                            // assignments keyed by SourceKey.
                            var k3Res = SetErpkey(result.ResponseCode, so, detailDic);
                            var ls = new List<ShippingOrder> { so };
                            // This flavour passes step code 0 to the follow-up upload.
                            ShippingOrderUploadErp(ls, OrderType.ShippingOrder, 0, null, ErpBatchId);
                        }
                    }

                    break;
                case (int)SystemCloudType.K3Cloud:
                    foreach (var so in sos)
                    {
                        var shippingOrder = RF.GetById<ShippingOrder>(so.Id);
                        // The audit sends the order's ErpKey as Ids, so the document must already
                        // exist in the ERP under that key.
                        var AuditcloudKeyPara = new AuditParam()
                            {Ids = shippingOrder.ErpKey};
                        const string orderType = "采购退料单审核";
                        // Unlike the save and push-down branches, every detail id is logged here,
                        // with no state filter.
                        var soid = string.Join(",", shippingOrder.ShippingOrderDetailList.Select(TempN => TempN.Id));

                        // SoUploadErpAudit performs the upload itself, and this loop checks no
                        // reply before going on to the next order.
                        SoUploadErpAudit(orderType, "PUR_MRB", shippingOrder.No, shippingOrder.Id, soid,
                            AuditcloudKeyPara, ErpBatchId);
                    }

                    break;
                case (int)SystemCloudType.K3CloudAPISubmit:
                    foreach (var so in sos)
                    {
                        var shippingOrder = RF.GetById<ShippingOrder>(so.Id);
                        // Submission also relies on the order's ErpKey naming a document that was
                        // saved earlier.
                        var SubmitKeyPara = new SubmitParam()
                            {Ids = shippingOrder.ErpKey};
                        const string orderType = "PUR_MRB";
                        const string resultOrderType = "采购退料单提交";
                        var soid = string.Join(",", shippingOrder.ShippingOrderDetailList.Select(TempN => TempN.Id));
                        var resultLog = new UploadLog(resultOrderType, orderType, shippingOrder.No,
                            shippingOrder.Id, soid, ErpBatchId);

                        var resultUpload = Service.Resolve<IErpUpload>().ErpUpload(orderType, cloudType, resultLog,
                            SubmitKeyPara);
                        var resultData = Newtonsoft.Json.JsonConvert.DeserializeObject<ErpResult>(resultUpload.ResponseStr);
                        // On success the reloaded order object, not the passed one, goes on to the
                        // follow-up upload with step code 2.
                        if (resultData.Result.ResponseStatus.IsSuccess)
                        {
                            var ls = new List<ShippingOrder> { shippingOrder };
                            ShippingOrderUploadErp(ls, OrderType.ShippingOrder, 2, null, ErpBatchId);
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// 非asn供应商退料  
        /// </summary>
        private void UploadOtherSupplierReturn(int cloudType, List<ShippingOrder> sos, double? ErpBatchId)
        {
            // Each order lands in exactly one of the two lists, and either list may be empty.
            var pcSos = sos.Where(s => s.IsRecBillReturn).ToList();
            var otherSos =sos.Where(s => !s.IsRecBillReturn).ToList();

            //PC供应商退货单
            UploadPcSupplierReturn(cloudType,pcSos,ErpBatchId);
            //创建供应商退货单
            UploadCreateSupplierReturn(cloudType,otherSos,ErpBatchId);

        }

        /// <summary>
        /// Handles returns flagged IsRecBillReturn. These work from details in Picking state rather
        /// than Delivery.
        /// </summary>
        private void UploadPcSupplierReturn(int cloudType, List<ShippingOrder> sos, double? ErpBatchId)
        {
            switch (cloudType)
            {
                case (int)SystemCloudType.CYVIVO:
                    foreach (var so in sos)
                    {
                        const string orderType = "PUR_MRB";
                        var shippingOrder = RF.GetById<ShippingOrder>(so.Id);
                        // Picking-state details feed only the log's id list in this branch.
                        var sods = shippingOrder.ShippingOrderDetailList.Where(s =>
                            s.OrderState==ShippingOrderState.Picking);
                        // As in the ASN branch, assignments without an ErpKey are dropped and the
                        // rest are grouped by key, together with the serial numbers grouped by
                        // AssignId.
                        var detailDic = shippingOrder.ShippingOrderAssignList.Where(p => p.ErpKey != null && p.ErpKey != "").GroupBy(s => s.ErpKey).ToDictionary(s => s.Key, p => p.ToList());
                        var snDic = Service.Resolve<ShippingOrderService>()
                            .GetShippingOrderSns(so.Id).GroupBy(p => p.AssignId).ToDictionary(s => s.Key, p => p.ToList());
                        // A different builder, SupplierReturnCreateUpLoadParam, forms the save
                        // parameter for these orders.
                        var parm = SupplierReturnCreateUpLoadParam(shippingOrder, detailDic, snDic);
                        var resultLog = new UploadLog("PC采购退料单保存", orderType, so.No, so.Id,
                            string.Join(",", sods.Select(TempN => TempN.Id)), ErpBatchId);
                        var result = Service.Resolve<IErpUpload>().ErpUpload(orderType, cloudType, resultLog, parm);
                        var resultData = Newtonsoft.Json.JsonConvert.DeserializeObject<ErpResult>(result.ResponseStr);
                        // Success only records the ErpNo. No follow-up ShippingOrderUploadErp call
                        // is made in this branch.
                        if (resultData.Result.ResponseStatus.IsSuccess)
                        {
                            SetShippingOrderErpNo(shippingOrder, shippingOrder.ErpKey, orderType);
                        }
                    }

                    break;
                case (int)SystemCloudType.K3:
                    foreach (var so in sos)
                    {
                        const string orderType = "STK_InStock";
                        var shippingOrder = RF.GetById<ShippingOrder>(so.Id);
                        var shippingOrderDetails = shippingOrder.ShippingOrderDetailList.Where(s =>
                            s.OrderState == ShippingOrderState.Picking);
                        var pickingSodDic = shippingOrderDetails.GroupBy(s=>s.AsnNo+s.AsnDtlLineNo)
                            .ToDictionary(s => s.Key, p => p.ToList());
                        // Every assignment is grouped by ShippingOrderDetailId, regardless of its
                        // detail's state.
                        var pickingDetailDic 
                            = shippingOrder.ShippingOrderAssignList.GroupBy(s => s.ShippingOrderDetailId)
                                .ToDictionary(s => s.Key, p => p.ToList());  //采购退料发货通知单明细id

                        var parm = CreatePcSupplierReturnPushParam(pickingSodDic, pickingDetailDic);
                        var dt = new List<string>();
                        // Each group's detail ids are joined by commas, and the groups are joined
                        // by semicolons for the log, the same as in the ASN push-down.
                        pickingSodDic.ForEach(p => dt.Add(string.Join(",", p.Value.Select(s => s.Id))));
                        var resultLog = new UploadLog("PC采购入库单下推采购退料单", orderType, so.No, so.Id, string.Join(";", dt), ErpBatchId);
                        var result = Service.Resolve<IErpUpload>().ErpUpload(orderType, cloudType, resultLog, parm);
                        var resultData = Newtonsoft.Json.JsonConvert.DeserializeObject<ErpResult>(result.ResponseStr);
                        if (resultData.Result.ResponseStatus.IsSuccess)
                        {
                            // PcSetErpkey takes the ResponseCode together with the assignments
                            // keyed by detail id.
                            var k3Res = PcSetErpkey(result.ResponseCode, so, pickingDetailDic);
                            var ls = new List<ShippingOrder>() { so };
                            // Step code 0 is used here, matching the ASN push-down branch.
                            ShippingOrderUploadErp(ls, OrderType.ShippingOrder, 0, null, ErpBatchId);
                        }
                    }

                    break;
                case (int)SystemCloudType.K3Cloud:

                    break;
                case (int)SystemCloudType.K3CloudAPISubmit:
                    foreach (var so in sos)
                    {
                        var shippingOrder = RF.GetById<ShippingOrder>(so.Id);
                        // Ids comes from the order's ErpKey, so an ERP document must already exist
                        // under that key.
                        var SubmitKeyPara = new SubmitParam()
                        { Ids = shippingOrder.ErpKey };
                        const string orderType = "PUR_MRB";
                        const string resultOrderType = "非ASN采购退料单提交";
                        // All detail ids of the order are logged, comma-separated.
                        var soid = string.Join(",", shippingOrder.ShippingOrderDetailList.Select(TempN => TempN.Id));
                        var resultLog = new UploadLog(resultOrderType, orderType, shippingOrder.No,
                            shippingOrder.Id, soid, ErpBatchId);

                        var resultUpload = Service.Resolve<IErpUpload>().ErpUpload(orderType, cloudType, resultLog,
                            SubmitKeyPara);
                    }

                    break;
            }
        }

    }
}
