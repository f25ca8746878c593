/*
 * Uploads outsourced material-picking data for shipping orders to the ERP in two stages, chosen by
 * cloudType. Stage 1 pushes assignments not yet sent, grouped by their detail's SourceKey, into
 * picking bills. It then writes the returned entry id, bill key and bill number back onto each
 * assignment. Stage 0 takes assignments that have an ErpKey but are not yet saved, groups them by
 * ErpBillKey and saves each bill with quantity, warehouse, lot, BOM and serial numbers. On success
 * it records the ERP number, submits the bill, and audits it if the submit succeeds. The
 * IsUploadErp and IsUploadErpSave flags keep each stage from picking up rows it has already sent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using CYVIVO;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Threading;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Exceptions;
using CYVIVO.Inventory.Task;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using CYVIVO.EventMessages.ErpUpdaLoad;
using System.Linq.Expressions;
using System.Collections;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderUploadController
    {
        #region 委外领料物料
        /// <summary>
        /// Runs one stage per call. Case 1 ends by handing each successful order back with
        /// cloudType 0, so a single push is followed by the save, submit and audit chain.
        /// </summary>
        private void UploadOutWorkFeedSO(int cloudType, List<ShippingOrder> sos, double? ErpBatchId)
        {
            switch (cloudType)
            {
                case 0:

                    foreach (var so in sos)
                    {
                        string lowCode = "SUB_PickMtrl";

                        // Reloads each order by Id so the assignment list and its flags reflect
                        // the current stored state rather than the passed-in instance.
                        var order = RF.GetById<ShippingOrder>(so.Id);
                        // Only assignments already pushed (IsUploadErp), given an entry key by
                        // OutWorkFeedSOSetErpkey, and not yet saved qualify. Rows whose key
                        // write-back was skipped keep a null ErpKey and are left out.
                        var AssignList = order.ShippingOrderAssignList.Where(s => s.IsUploadErp && !s.IsUploadErpSave && s.ErpKey != null).ToList();
                        if (!(AssignList.Count() > 0)) continue;
                        // Serial numbers are grouped by AssignId. OutWorkFeedSoCreateUpLoadParam
                        // looks them up with each assignment's AssignId, not its Id.
                        var snDic = Service.Resolve<ShippingOrderService>().GetShippingOrderSns(order.Id).GroupBy(p => p.AssignId).ToDictionary(s => s.Key, p => p.ToList());
                        // One save call is made per ERP bill key, so assignments pushed into the
                        // same bill are saved together.
                        var dic = AssignList.GroupBy(p => p.ErpBillKey).ToDictionary(p => p.Key, s => s.ToList());

                        foreach (var item in dic)
                        {
                            UpLoadParam<OutWorkFeedSOParam> upparam = OutWorkFeedSoCreateUpLoadParam(order, snDic, item.Value, item.Key);
                            var message = new UploadLog("外协委外领料单保存", lowCode, so.No, so.Id, string.Join(",", item.Value.Select(TempN => TempN.Id)), ErpBatchId);
                            ErpUpLoadResult erpres = Service.Resolve<IErpUpload>().ErpUpload(lowCode, cloudType, message, upparam);

                            var ids = item.Value.Select(s => s.Id).ToList();
                            // The saved flag is set for the whole group whatever the response
                            // says. A group whose save fails therefore no longer matches the
                            // filter above on a later run.
                            DB.Update<ShippingOrderAssign>().Set(p => p.IsUploadErpSave, true).Where(p => ids.Contains(p.Id)).Execute();

                            var res = JsonConvert.DeserializeObject<ErpResult>(erpres.ResponseStr);
                            // Only a successful save records the ERP number and starts the submit,
                            // which in turn triggers the audit.
                            if (res.Result.ResponseStatus.IsSuccess)
                            {
                                SetShippingOrderAssignErpNo(item.Value, item.Key, lowCode);
                                //提交
                                OutWorkFeedSoSubmit(order.Id, item.Key);
                            }
                        }


                    }
                    break;

                case 1:

                    // Locks on a key built from fixed text plus the current inventory organization
                    // and holds it across the whole loop over orders.
                    using (SyncLocker.Lock("ZMN委外用料清单下推委外领料单" + AppRuntime.InvOrg.ToString() + "!"))
                    {
                        foreach (var so in sos)
                        {
                            string lowCode = "SUB_PPBOM";

                            var order = RF.GetById<ShippingOrder>(so.Id);

                            // Selects assignments not yet pushed that have a positive shipped
                            // quantity. An order with none is skipped before any ERP call.
                            var AssignList = order.ShippingOrderAssignList.Where(p => !p.IsUploadErp && p.ShippingQty > 0).ToList();
                            if (!(AssignList.Count() > 0)) continue;
                            var dic = AssignList.GroupBy(s => s.ShippingOrderDetail.SourceKey).ToDictionary(s => s.Key, p => p.ToList());

                            var pushParam = CreateOutWorkFeedSOPushParam(dic);
                            List<string> dtlIdList = new List<string>();
                            // The log records each group's assignment ids joined by commas, with
                            // groups separated by semicolons. For example, groups {1,2} and {3}
                            // give "1,2;3".
                            dic.ForEach(p => dtlIdList.Add(string.Join(",", p.Value.Select(s => s.Id))));
                            var message = new UploadLog("委外用料清单下推委外领料单", lowCode, so.No, so.Id, string.Join(";", dtlIdList), ErpBatchId);
                            ErpUpLoadResult erpres = Service.Resolve<IErpUpload>().ErpUpload(lowCode, cloudType, message, pushParam);

                            var ids = AssignList.Select(s => s.Id).ToList();
                            // IsUploadErp is set before the response is checked, so these rows are
                            // not pushed again even if the push failed.
                            DB.Update<ShippingOrderAssign>().Set(p => p.IsUploadErp, true).Where(p => ids.Contains(p.Id)).Execute();
                            var res = JsonConvert.DeserializeObject<ErpResult>(erpres.ResponseStr);
                            if (res.Result.ResponseStatus.IsSuccess)
                            {
                                var setResult = OutWorkFeedSOSetErpkey(erpres.ResponseCode, so, dic);
                                List<ShippingOrder> list = new List<ShippingOrder> { so };
                                // The assignments now carry IsUploadErp and, where write-back
                                // succeeded, an ErpKey, which is what the cloudType 0 path
                                // selects.
                                ShippingOrderUploadErp(list, OrderType.OutboundBarcode, cloudType: 0, sourceType: null, ErpBatchId: ErpBatchId);
                            }
                        }
                    }
                    break;
            }
        }


        //委外领料单提交
        public virtual void OutWorkFeedSoSubmit(double id, string erpKey)
        {
            string lowCode = "SUB_PickMtrl";
            string Title = "委外领料单提交";
            var order = RF.GetById<ShippingOrder>(id);

            SubmitParam param = new SubmitParam();
            param.Ids = erpKey;
            UploadLog message = new UploadLog(Title, lowCode
                , order.No
                , order.Id
                , erpKey);
            // Submit passes 3 as the cloudType argument, while audit passes 2. Audit is attempted
            // only after a successful submit.
            ErpUpLoadResult erpres = Service.Resolve<IErpUpload>().ErpUpload(lowCode, 3, message, param);
            var res = JsonConvert.DeserializeObject<ErpResult>(erpres.ResponseStr);

            if (res.Result.ResponseStatus.IsSuccess)
            {
                OutWorkFeedSoAudit(id, erpKey);
            }

        }

        //委外领料单审核
        public virtual void OutWorkFeedSoAudit(double id, string erpKey)
        {
            string lowCode = "SUB_PickMtrl";
            string Title = "委外领料单审核";
            var order = RF.GetById<ShippingOrder>(id);

            SubmitParam param = new SubmitParam();
            param.Ids = erpKey;
            UploadLog message = new UploadLog(Title, lowCode
                , order.No
                , order.Id
                , erpKey);
            ErpUpLoadResult erpres = Service.Resolve<IErpUpload>().ErpUpload(lowCode, 2, message, param);
        }

        public virtual PushParam CreateOutWorkFeedSOPushParam(Dictionary<string, List<ShippingOrderAssign>> valuePairs)
        {
            var param = new PushParam("SUB_PickMtrl", "");
            // EntryIds lists every group key. CustomParams maps each key to its assignment count
            // minus one. For example, key A with 3 assignments and key B with 1 gives EntryIds
            // "A,B" and values A→"2", B→"0".
            param.EntryIds = string.Join(",", valuePairs.Select(TempN => TempN.Key));
            param.IsEnableDefaultRule = "false";
            param.IsDraftWhenSaveFail = "true";
            param.RuleId = "evtatro_DJZH_WWYLQD-WWLLD_MOM";
            Dictionary<string, string> pairs = new Dictionary<string, string>();

            foreach (var valuePair in valuePairs)
            {
                // The keys come from a dictionary, so Add never meets a duplicate.
                pairs.Add(valuePair.Key, (valuePair.Value.Count() - 1).ToString());
            }
            param.CustomParams = pairs;

            return param;
        }

        public virtual CYVIVO.EventMessages.ErpUpdaLoad.Data.UpLoadParam<OutWorkFeedSOParam> OutWorkFeedSoCreateUpLoadParam(
            ShippingOrder so, Dictionary<string, List<ShippingOrderSn>> snDic, IList<ShippingOrderAssign> AssignList, string erpKey)
        {
            OutWorkFeedSOParam param = new OutWorkFeedSOParam();
            var entity = new List<object>();
            // FID is the bill key shared by the group, and each entry's FEntryID is that
            // assignment's own ErpKey.
            param.FID = erpKey;
            foreach (var assign in AssignList)
            {
                var skuData = Service.Resolve<ItemExtController>().GetItemStockData(assign.ItemId);
                // ShippingQty.Value throws if the quantity is null. Requested and actual quantity
                // are both set to the shipped amount.
                OutWorkFeedSODetailParam item = new OutWorkFeedSODetailParam()
                {
                    FEntryID = assign.ErpKey,
                    FAppQty = assign.ShippingQty.Value,
                    FActualQty = assign.ShippingQty.Value,
                    FStockId = new Number()
                    {
                        FNumber = assign.PickingStorageLocation?.ErpWarehouse?.Code
                    },
                    FLOT = null,
                    FBomId = string.IsNullOrEmpty(assign.LotAtt08) ? null : new Number { FNumber = assign.LotAtt08 }
                };
                // A lot is sent only for batch-managed items, taken from the picking lot's
                // LotAtt04. Otherwise FLOT stays null.
                if (skuData.IsBatch == true)
                    item.FLOT = new Number() { FNumber = assign.PickingLot?.LotAtt04 };

                //序列号设置
                var snList = new List<BaseSerialSubEntity>();
                // Serials are attached only when the item is serial-managed and the group holds
                // serials for this AssignId. Otherwise the entry gets an empty list, not null.
                if (CheckItemIsSnManage(assign.ItemId))
                    if (snDic.TryGetValue(assign.AssignId, out var outList))
                    {
                        foreach (var sn in outList)
                        {
                            var Sn = new BaseSerialSubEntity() { FSerialNo = sn.SN };
                            snList.Add(Sn);
                        }
                    }
                item.FSerialSubEntity = snList;
                entity.Add(item);
            }
            param.FEntity = entity;
            var uploadparam = new CYVIVO.EventMessages.ErpUpdaLoad.Data.UpLoadParam<OutWorkFeedSOParam>(param);
            // Auto submit and audit are turned off because the cloudType 0 path calls
            // OutWorkFeedSoSubmit and then OutWorkFeedSoAudit itself.
            uploadparam.IsAutoSubmitAndAudit = "false";
            return uploadparam;
        }

        public virtual Dictionary<double, string> OutWorkFeedSOSetErpkey(string ResponseCode, ShippingOrder order, Dictionary<string, List<ShippingOrderAssign>> dic)
        {
            // Fetches the rows the ERP created for the bill identified by ResponseCode. If that
            // lookup fails, nothing is written.
            var res = Service.Resolve<IErpUpload>().GetReceiveBillRes<SaveSaleOutRes>("SUB_PickMtrl", ResponseCode, new SaveSaleOutRes());
            if (res.IsSuccess)
            {
                var resultSet = res.Result as List<SaveSaleOutRes>;
                // All assignment updates for this response run in one WMS transaction. They take
                // effect only when Complete is reached.
                using (var Transaction = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
                {
                    foreach (var dtlPair in dic)
                    {

                        // Matches result rows to a group by linked source key. Write-back happens
                        // only when the row count equals the assignment count, pairing them by
                        // position. For example, 2 rows for 2 assignments gives row 0 to
                        // assignment 0 and row 1 to assignment 1. On a count mismatch the group is
                        // skipped and its ErpKeys stay unset.
                        var list = resultSet.Where(s => s.FEntity_Link_FSId == dtlPair.Key).ToList();
                        if (list.Count() == dtlPair.Value.Count())
                            for (int i = 0; i < dtlPair.Value.Count; i++)
                            {
                                dtlPair.Value[i].ErpKey = list[i].FEntity_Fentryid;
                                DB.Update<ShippingOrderAssign>().Set(s => s.ErpKey, list[i].FEntity_Fentryid).Set(s => s.ErpBillKey, ResponseCode).Set(s => s.ErpBillNo, list[i].FBillNo).Where(s => s.Id == dtlPair.Value[i].Id).Execute();
                            }
                    }
                    Transaction.Complete();
                }
            }
            // Builds the returned map of assignment Id to ErpKey from the passed order's
            // assignment list.
            var dicRes = order.ShippingOrderAssignList.ToDictionary(s => s.Id, TempN => TempN.ErpKey);
            return dicRes;
        }

        /// <summary>
        /// 检查物料是否序列号管理
        /// </summary>
        public virtual bool CheckItemIsSnManage(double itemId)
        {
            // Returns true when at least one ItemStockData row for the item has IsSnManage set.
            return this.Query<ItemStockData>().Where(p => p.ItemId == itemId && p.IsSnManage == true).Count() > 0;
        }
        #endregion
    }
}
