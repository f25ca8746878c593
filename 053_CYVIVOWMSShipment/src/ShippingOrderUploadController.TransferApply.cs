/*
 * Drives a shipping order that comes from an ERP transfer application through its ERP upload
 * calls, and also terminates or closes it. SOTransferApplyUploadErp runs in stages. Stage 0 audits
 * the application. Stage 1 pushes unsent assigns into direct transfer bills and records the
 * returned entry keys through DirectSetErpkey. Stage 2 edits each bill and hands it to
 * SOTransferApplySubmit for submit and audit, while stages 3 and 4 submit and audit by the order's
 * stored ErpKey. Each stage moves on only when the parsed ERP response reports success.
 * Termination runs from SOUploadBilClose to ForceSOTransferApply, then to the per-type termination
 * calls, after which the details are flagged as terminated.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Linq;
using System.Transactions;
using CYVIVO.CSM;
using CYVIVO.Inventory;
using CYVIVO.Items;
using CYVIVO.Rbac;
using CYVIVO.Core;
using CYVIVO.Warehouses;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using CYVIVO.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ICSharpCode.SharpZipLib.Zip;
using KSInterface = CYVIVO.ERPInterface.K3.Enums.CloudType;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderUploadController : DomainController
    {

        /// <summary>
        /// Submits the direct transfer bills named in submitParam and returns the raw result;
        /// callers parse ResponseStr themselves to decide whether to continue.
        /// </summary>
        private ErpUpLoadResult SubmitDirectAllocate(ShippingOrder so,SubmitParam submitParam, double? ErpBatchId )
        {
            string jsonKey = "STK_TransferDirect";
            //提交调拨单
            string body = "发运单直接调拨单提交";
            // The log parameter lists the order's detail ids, so details 7 and 8 give "7,8".
            string param = string.Join(",", so.ShippingOrderDetailList.Select(TempN => TempN.Id));
            UploadLog log = new UploadLog(body, jsonKey, so.No, so.Id, param, ErpBatchId);

            var res = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload<SubmitParam>(jsonKey, (int)KSInterface.Submit, log, submitParam);

            return res;
        }

        private ErpUpLoadResult AuditTransferApply(ShippingOrder so, double? ErpBatchId )
        {
            // The application being audited is identified by the order's SourceKey, and no detail
            // ids are logged for it.
            string jsonKey = "STK_TRANSFERAPPLY";
            //审核调拨申请单
            AuditParam auditParam = new AuditParam() { Ids = so.SourceKey };
            UploadLog log = new UploadLog("发运单调拨申请单审核", jsonKey, so.No, so.Id, "", ErpBatchId);

            var res = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload<AuditParam>(jsonKey, (int)KSInterface.Audit, log, auditParam);

            return res;
        }


        /// <summary>
        /// 直接调拨单修改保存-回传erpKey
        /// </summary>
        /// <param name="fromId"></param>
        /// <param name="ResponseCode"></param>
        /// <param name="order"></param>
        /// <param name="keys"></param>
        public virtual Dictionary<double,string> DirectSetErpkey(string fromId, string ResponseCode, ShippingOrder order,Dictionary<string, List<ShippingOrderAssign>> keys)
            {
                // Fetches the saved direct transfer entries for the bill ResponseCode names; when
                // the fetch fails nothing is written, and the returned map only shows the ErpKey
                // values the assigns already had.
                ErpUpLoadResult uploadRes = AppRuntime.Service.Resolve<IErpUpload>().GetReceiveBillRes<DirectRes>(fromId, ResponseCode, new DirectRes());
                if (uploadRes.IsSuccess)
                {
                    List<DirectRes> dirctRes = uploadRes.Result as List<DirectRes>;
                    // All assign updates share one WMS transaction scope. An exception partway
                    // through, for example from the positional indexing below, disposes the scope
                    // without Complete, so none of the updates commit.
                    using (var ts = DbAccesserFactory.TransactionScope("WMS"))
                    {
                        foreach (var dtlPair in keys)
                        {
                            // Keys are the source entry ids of the application lines, and ERP rows
                            // are matched back to them through FBillEntry_Link_FSId.
                            var rr = dirctRes.Where(s => s.FBillEntry_Link_FSId == dtlPair.Key).ToList();
                            // Pairing is positional, so the nth assign in a group takes the nth
                            // ERP row with the same link id. Example: assigns A and B under link
                            // "101" with rows E1 and E2 give A→E1 and B→E2, which needs at least
                            // as many rows as assigns per link.
                            for (int i = 0; i < dtlPair.Value.Count; i++)
                            {
                                // The assign object is updated as well as its row. When keys holds
                                // the order's own assign objects, as stage 1 passes them, the
                                // dictionary returned below sees the new keys.
                                dtlPair.Value[i].ErpKey = rr[i].FBillEntry_Fentryid;
                                // ErpBillKey stores the bill-level ResponseCode, which stage 2
                                // later groups by to send one edit per bill.
                                DB.Update<ShippingOrderAssign>()
                                     .Set(s => s.ErpKey, rr[i].FBillEntry_Fentryid)
                                     .Set(s => s.ErpBillKey, ResponseCode)
                                     .Set(s => s.ErpBillNo, rr[i].FBillNo)
                                    .Where(s => s.Id == dtlPair.Value[i].Id)
                                .Execute();

                            }
                        }
                        ts.Complete();
                    }
                }

            // Covers every assign of the order, not only those in keys, so the others appear with
            // their current ErpKey, which may be null.
            Dictionary<double, string> returnKey = order.ShippingOrderAssignList.ToDictionary(TempN => TempN.Id, TempN => TempN.ErpKey);
            return returnKey;
        }


        /// <summary>
        /// 发运单和调拨申请单生命周期
        /// </summary>
        /// <param name="so"></param>
        /// <param name="orderType"> 0 调拨申请单审核-1 调拨申请单下推直接调拨单-2 直接调拨单修改保存-3提交-4审核</param>
        /// <param name="ErpBatchId"></param>
        public virtual void SOTransferApplyUploadErp(ShippingOrder so, int orderType, double? ErpBatchId = default)
        {
            // Stages chain by recursion on success: starting at 0 can run 0→1→2 in one call, and 3
            // runs on into 4. An orderType outside 0–4 does nothing.
            switch (orderType)
            {
                // Every stage reloads the order by Id, so it works from what earlier stages wrote
                // to the database rather than from the caller's instance.
                case 0:
                    //发运单调拨申请单 → 审核
                    so = RF.GetById<ShippingOrder>(so.Id);//重新获取
                    var auditRes = AuditTransferApply(so, ErpBatchId);
                    ErpResult auditResult = Newtonsoft.Json.JsonConvert.DeserializeObject<ErpResult>(auditRes.ResponseStr);
                    // A failed audit ends the call with nothing else changed.
                    if (auditResult.Result.ResponseStatus.IsSuccess)
                    {
                        SOTransferApplyUploadErp(so, 1, ErpBatchId);//回调自身
                    }
                    break;

                case 1:
                    //发运单调拨申请单下推发运单直接调拨单 
                    so = RF.GetById<ShippingOrder>(so.Id);//重新获取

                    #region
                    string upLoadkey = "STK_TRANSFERAPPLY";//上游单据

                    // Only unpushed assigns with a positive shipped quantity are sent, so
                    // zero-quantity assigns never reach ERP.
                    var notUploadList = so.ShippingOrderAssignList.Where(p => p.IsUploadErp == false && p.ShippingQty > 0).ToList();
                    if( notUploadList.Count() > 0)
                    {
                        // One group per application line, keyed by the detail's SourceKey; this
                        // same dictionary is later given to DirectSetErpkey to match the returned
                        // rows.
                        var items = notUploadList.GroupBy(s => s.ShippingOrderDetail.SourceKey).ToDictionary(s => s.Key, p => p.ToList());
                        PushParam pushParam = AssignCreateDetailPushParam("STK_TransferDirect", items, "evtatro_DJZH_DBSQ-ZJDBD_MOM");
                        List<string> dtlIdList = new List<string>();
                        // The log text lists assign ids per group, with groups split by ';' and
                        // ids by ','. For example, assigns 1 and 2 on one line and 3 on another
                        // give "1,2;3".
                        items.ForEach(p => dtlIdList.Add(string.Join(",", p.Value.Select(s => s.Id))));  //调拨申请单ID

                        UploadLog log = new UploadLog("发运单调拨申请单下推直接调拨单", upLoadkey, so.No, so.Id, string.Join(";", dtlIdList), ErpBatchId);
                        var result = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload<PushParam>(upLoadkey, (int)KSInterface.Push, log, pushParam);
                        var ids = notUploadList.Select(s => s.Id).ToList();

                        // The pushed flag is written before the response is checked, so these
                        // assigns are left out of later stage-1 runs whether or not the push
                        // succeeded.
                        DB.Update<ShippingOrderAssign>().Set(p => p.IsUploadErp, true).Where(p => ids.Contains(p.Id)).Execute();
                        ErpResult repoStatusResult = Newtonsoft.Json.JsonConvert.DeserializeObject<ErpResult>(result.ResponseStr);
                        if (repoStatusResult.Result.ResponseStatus.IsSuccess)
                        {
                            //1-1 保存erp直接调拨单key
                            DirectSetErpkey("STK_TransferDirect", result.ResponseCode,so, items);
                            // This sets only the local instance; stage 2 reloads the order and
                            // reads keys from the assigns instead.
                            so.ErpKey = result.ResponseCode;
                            //1-2
                            SOTransferApplyUploadErp(so, 2, ErpBatchId);//回调自身
                        }
                    }
                    #endregion
                    break;

                case 2:
                    //发运单直接调拨单修改保存 
                    so = RF.GetById<ShippingOrder>(so.Id);
                    // Picks assigns that are already pushed, not yet edited, and given an entry
                    // key by DirectSetErpkey.
                    var list= so.ShippingOrderAssignList.Where(s =>
                         s.IsUploadErp == true
                         && s.IsUploadErpSave == false
                         &&s.ErpKey!=null
                    ).ToList();

                    if (list.Count()>0)
                    {
                        string jsonkey_direct = "STK_TransferDirect";
                        // One group per ERP bill, keyed by ErpBillKey, so each bill gets a single
                        // edit request.
                        var keys = list.GroupBy(p => p.ErpBillKey).ToDictionary(p => p.Key, s => s.ToList());
                        // Serial numbers are grouped by assign id once and passed to
                        // EditDirectUpLoadParam for every bill.
                        var soSnList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderSns(so.Id).GroupBy(p => p.AssignId).ToDictionary(s => s.Key, p => p.ToList());

                        #region 发运单修改
                        foreach (var rr in keys)
                        {
                            UpLoadParam<EditDirectParam> uploadParam = EditDirectUpLoadParam(so, rr.Value, rr.Key, soSnList);
                            UploadLog log = new UploadLog("发运单直接调拨单修改保存", jsonkey_direct, so.No, so.Id, string.Join(",", rr.Value.Select(p => p.Id)), ErpBatchId);
                            var result = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload<UpLoadParam<EditDirectParam>>(jsonkey_direct, (int)KSInterface.Edit, log, uploadParam);

                            var ids = rr.Value.Select(s => s.Id).ToList();

                            // As in stage 1, the saved flag is set whatever the response says.
                            DB.Update<ShippingOrderAssign>().Set(p => p.IsUploadErpSave, true).Where(p => ids.Contains(p.Id)).Execute();

                            ErpResult repoStatusResult = Newtonsoft.Json.JsonConvert.DeserializeObject<ErpResult>(result.ResponseStr);
                            // On success the bill goes to SOTransferApplySubmit instead of stages
                            // 3 and 4, and ErpBatchId is not carried along.
                            if (repoStatusResult.Result.ResponseStatus.IsSuccess)
                            {
                                SetShippingOrderAssignErpNo(rr.Value, rr.Key, jsonkey_direct);

                                //2-1发运单直接调拨单提交
                                SOTransferApplySubmit(so.Id, rr.Key);
                            }
                        }

                        #endregion
                    }

                    break;

                case 3:
                    //发运单直接调拨单提交
                    so = RF.GetById<ShippingOrder>(so.Id);
                    // Stage 3 uses the order's stored ErpKey as the bill id, unlike stage 2, which
                    // works per ErpBillKey.
                    SubmitParam submitParam = new SubmitParam() { Ids = so.ErpKey };

                    var rrr = SubmitDirectAllocate(so, submitParam, ErpBatchId);
                    ErpResult erpResult = Newtonsoft.Json.JsonConvert.DeserializeObject<ErpResult>(rrr.ResponseStr);
                    if (erpResult.Result.ResponseStatus.IsSuccess)
                    {
                        SOTransferApplyUploadErp(so, 4, ErpBatchId);//回调自身
                    }

                    break;

                case 4:
                    //发运单直接调拨单 → 审核


                    so = RF.GetById<ShippingOrder>(so.Id); 

                    // The audit is handed to SoUploadErpAudit with the stored ErpKey, and its
                    // outcome is not checked here.
                    AuditParam auditParam = new AuditParam() { Ids = so.ErpKey };
                    string param = string.Join(",", so.ShippingOrderDetailList.Select(TempN => TempN.Id));

                    SoUploadErpAudit("直接调拨单审核", "STK_TransferDirect", so.No, so.Id, param, auditParam, ErpBatchId);

                    break;


            }
        }

        /// <summary>
        /// 强制上传终止
        /// </summary>
        /// <param name="dtlIds"></param>
        public virtual void ForceSOTransferApply(List<double> dtlIds)
        {
            // Details already terminated are excluded, so repeated calls send no second
            // termination. The order is eager-loaded because it is read for each group below.
            var details = this.Query<ShippingOrderDetail>().Where(p => dtlIds.Contains(p.Id) && p.IsTermination == false).ToList(null, (new EagerLoadOptions()).LoadWith(ShippingOrderDetail.ShippingOrderProperty));
            // Grouped by order so each termination call covers all of that order's selected
            // details. After the loop, every matched detail is marked terminated, whatever the
            // order type or ERP result.
            Dictionary<double, List<ShippingOrderDetail>> soDtlDic = details.GroupBy(p => p.ShippingOrderId).ToDictionary(p => p.Key, s => s.ToList());
            foreach (var dtl in soDtlDic)
            {
                ShippingOrder so = dtl.Value.First().ShippingOrder;
                //更新调拨单终止
                switch (so.OrderType)
                {
                    // Only orders sourced from a transfer application get an ERP call. Other types
                    // or sources are skipped, but their details are still flagged afterwards.
                    case Core.Enums.OrderType.ShippingOrder_5:
                        if (so.SourceType == Inventory.Task.SourceType.调拨申请)
                            AllocateOutTermination(so, dtl.Value);
                        break;

                    case Core.Enums.OrderType.ShippingOrder_6:
                        if (so.SourceType == Inventory.Task.SourceType.调拨申请)
                            OtherOutSOTermination(so, dtl.Value);
                        break;


                }

            }
            //其他出库单：IsTermination = true 售后调拨单: IsTermination = true
            DB.Update<ShippingOrderDetail>().Set(p => p.IsTermination, true).Where(p => dtlIds.Contains(p.Id) && p.IsTermination == false).Execute();

        }



        /// <summary>
        /// 整单关闭
        /// </summary>
        /// <param name="soIds"></param>
        public virtual void SOUploadBilClose(List<double> soIds)
        {
            // Closing an order means terminating all of its details: each qualifying order passes
            // every detail id to ForceSOTransferApply in its own call. Orders of other types or
            // sources are left alone.
            var SOList = this.Query<ShippingOrder>().Where(p => soIds.Contains(p.Id)).ToList();
            foreach (ShippingOrder so in SOList)
            {
                switch (so.OrderType)
                {
                    case Core.Enums.OrderType.ShippingOrder_5:
                        if (so.SourceType == Inventory.Task.SourceType.调拨申请)
                        {
                            var dtlIds = so.ShippingOrderDetailList.Select(p => p.Id).ToList();
                            ForceSOTransferApply(dtlIds);
                        }
                        break;

                    case Core.Enums.OrderType.ShippingOrder_6:
                        if (so.SourceType == Inventory.Task.SourceType.调拨申请)
                        {
                            var dtlIds = so.ShippingOrderDetailList.Select(p => p.Id).ToList();
                            ForceSOTransferApply(dtlIds);
                        }

                        break;


                }

            }

        }

        /// <summary>
        /// 业务终止单据联查
        /// </summary>
        /// <param name="so"></param>
        public virtual void AllocateOutTermination(ShippingOrder so, List<ShippingOrderDetail> dtls)
        {

            string jsonKey = "STK_TRANSFERAPPLY";//上游单据
            // One PKEntryId is built for the application (so.SourceKey) with its distinct line
            // keys. For example, details with SourceKeys 101, 101 and 102 give EntryIds "101,102".
            var items = dtls.GroupBy(s => s.SourceKey).ToDictionary(s => s.Key, p => p.ToList());
            // An empty list produces no request and no log.
            if(dtls.Count()>0)
            {
                List<PKEntryId> pKEntryIds = new List<PKEntryId>();
                pKEntryIds.Add(new PKEntryId()
                {
                    Id = so.SourceKey,
                    EntryIds = string.Join(",", dtls.Select(p => p.SourceKey).Distinct())
                });
                TerminationParam terminationParam = new TerminationParam(pKEntryIds, null,so.SourceKey);
                List<string> dtlIdList = new List<string>();
                items.ForEach(p => dtlIdList.Add(string.Join(",", p.Value.Select(s => s.Id))));  //调拨申请单ID

                // Termination logs record no batch id.
                UploadLog log = new UploadLog("发运单调拨申请单业务终止", jsonKey, so.No, so.Id, string.Join(";", dtlIdList), null);

                var result = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload<TerminationParam>(jsonKey, (int)KSInterface.Termination, log, terminationParam);
            }
            
        }

        /// <summary>
        /// 调拨单上游单据申请联查
        /// </summary>
        /// <param name="so"></param>
        public virtual void AllocateOutBillClose(ShippingOrder so)
        {

            string jsonKey = "STK_TRANSFERAPPLY";//上游单据
            // Skipped when the order has no source application; otherwise the whole application is
            // closed by its id, with no entry list.
            if(so.SourceKey.IsNotEmpty())
            {
                TerminationParam terminationParam = new TerminationParam(null, null, so.SourceKey);

                UploadLog log = new UploadLog("发运单调拨申请单整单关闭", jsonKey, so.No, so.Id, null, null);

                var result = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload<TerminationParam>(jsonKey, (int)KSInterface.CloseBill, log, terminationParam);
            }
            

        }



        /// <summary>
        /// 发运单直接调拨单提交
        /// </summary>
        /// <param name="id"></param>
        /// <param name="erpKey"></param>
        public virtual void SOTransferApplySubmit(double id, string erpKey)
        {
            string jsonKey = "STK_TransferDirect";
            //提交调拨单
            string body = "发运单直接调拨单提交";
            // erpKey is a bill key, such as the ErpBillKey group from stage 2, and serves both as
            // the submit id and as the log parameter.
            ShippingOrder so = RF.GetById<ShippingOrder>(id);
            SubmitParam submitParam = new SubmitParam() { Ids = erpKey };
            UploadLog log = new UploadLog(body, jsonKey, so.No, so.Id, erpKey, null);

            var res = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload<SubmitParam>(jsonKey, (int)KSInterface.Submit, log, submitParam);
            ErpResult repoStatusResult = Newtonsoft.Json.JsonConvert.DeserializeObject<ErpResult>(res.ResponseStr);
            // The audit follows only a successful submit, and no batch id is passed on.
            if (repoStatusResult.Result.ResponseStatus.IsSuccess)
            {
                SOTransferApplyAudit(id,erpKey);//发运单直接调拨单审核
            }
        }





    }
}
