/*
 * Sends shipping-order allocations to the ERP as sales-outbound documents, in one of two stages
 * chosen by the cloud type. In stage 1, delivery-notice entries are pushed down into
 * sales-outbound bills under a per-organisation lock. The returned entry and bill keys are written
 * back onto the allocations, and the order is then handed to ShippingOrderUploadErp. In stage 0,
 * each ERP bill's allocations are saved with quantities, warehouse, lot, BOM and serial numbers,
 * and the bill is then submitted and, on success, audited. Every ERP call goes through IErpUpload
 * with an UploadLog, and its ResponseStr is deserialized into ErpResult to decide whether the next
 * step runs.
 */
namespace CYVIVO.WMS.Shipment
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using CYVIVO.Core;
    using CYVIVO.Core.Enums;
    using CYVIVO.Data;
    using CYVIVO.Data.Transaction;
    using CYVIVO.Domain;
    using CYVIVO.EventMessages;
    using CYVIVO.EventMessages.ErpUpdaLoad;
    using CYVIVO.EventMessages.ErpUpdaLoad.Data;
    using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
    using CYVIVO.Inventory.Task;
    using CYVIVO.ShipPlan.DeliveryPlans;
    using CYVIVO.Threading;
    using CYVIVO.WMS.Common;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UploadMethod = CYVIVO.ERPInterface.K3.Enums.CloudType;
    public partial class ShippingOrderUploadController : DomainController
    {
        /// <summary>
        /// Any cloudType other than 0 or 1 does nothing. Each order in sos is reloaded by Id, so
        /// the allocation filters see the current database flags rather than the passed-in objects.
        /// </summary>
        private void UploadInterfaceSaleOut(int cloudType, List<ShippingOrder> sos, double? ErpBatchId)
        {
            switch (cloudType)
            {
                case 0:
                    foreach (ShippingOrder dst in sos)
                    {
                        string fType = "SAL_OUTSTOCK";
                        //待上传数据查询
                        ShippingOrder order=RF.GetById<ShippingOrder>(dst.Id);
                        // Save stage: an allocation is sent only if it was already pushed, has an
                        // ERP entry key and has not yet been saved.
                        var waitUploadList = order.ShippingOrderAssignList.Where(s => s.IsUploadErp && !s.IsUploadErpSave && s.ErpKey != null).ToList();
                        if (waitUploadList.Count <= 0)
                            continue;
                        // Serial numbers for the whole order are grouped by allocation id, so
                        // SaleOutCreateUpLoadParam can look them up per allocation.
                        var dic = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderSns(order.Id).GroupBy(p => p.AssignId).ToDictionary(s => s.Key, p => p.ToList());
                        // Allocations that the push placed in the same ERP bill share an
                        // ErpBillKey, so each bill gets exactly one save call.
                        Dictionary<string, List<ShippingOrderAssign>> dtlIdDic = waitUploadList.GroupBy(p => p.ErpBillKey).ToDictionary(s => s.Key, p => p.ToList());
                        foreach (KeyValuePair<string, List<ShippingOrderAssign>> dtlPair in dtlIdDic)
                        {
                            UpLoadParam<SaveSaleOutParam> upLoadParam = SaleOutCreateUpLoadParam(order, dic, dtlPair.Value, dtlPair.Key);
                            UploadLog uploadLog = new UploadLog("销售出库单保存", fType, dst.No, dst.Id, string.Join(",", dtlPair.Value.Select(TempN => TempN.Id)), ErpBatchId);
                            ErpUpLoadResult loadResult = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(fType, (int)cloudType, uploadLog, upLoadParam);
                            var aIds = dtlPair.Value.Select(s => s.Id).ToList();
                            // The saved flag is written before the response is checked, so a
                            // failed save is also excluded by the filter on the next run.
                            DB.Update<ShippingOrderAssign>().Set(p => p.IsUploadErpSave, true).Where(p => aIds.Contains(p.Id)).Execute();
                            ErpResult erpResult = JsonConvert.DeserializeObject<ErpResult>(loadResult.ResponseStr);
                            // Only a successful save records the ERP numbers and starts the submit
                            // step, which in turn triggers the audit.
                            if (erpResult.Result.ResponseStatus.IsSuccess)
                            {
                                this.SetShippingOrderAssignErpNo(dtlPair.Value, dtlPair.Key, fType);
                                SaleOutSoSubmit(order.Id, dtlPair.Key);
                            }
                        }
                    }
                    break;
                case 1:
                    // The lock name contains InvOrg, so push runs for the same inventory
                    // organisation do not overlap. The finally block releases the lock even if an
                    // upload throws.
                    IDisposable x = SyncLocker.Lock("ZMN发货通知单下推销售出库单" + AppRuntime.InvOrg + "!");
                    try
                    {
                        foreach (ShippingOrder baseOrder in sos)
                        {
                            string fTyp = "SAL_DELIVERYNOTICE";
                            //待上传数据查询
                            var order = RF.GetById<ShippingOrder>(baseOrder.Id);
                            // Push stage: allocations that were not yet pushed and have a positive
                            // shipping quantity.
                            var waitUploadList = order.ShippingOrderAssignList.Where(p => !p.IsUploadErp && p.ShippingQty > 0).ToList();
                            if (waitUploadList.Count <= 0)
                                continue;
                            // Keys are the source delivery-notice entry keys. Each key becomes one
                            // entry id in the push request.
                            Dictionary<string, List<ShippingOrderAssign>> dtlNoDic = waitUploadList.GroupBy(s => s.ShippingOrderDetail.SourceKey).ToDictionary(s => s.Key, p => p.ToList());
                            //配套件组合下推
                            if (order.MarkVal == Shipment.MarkVal.Suite)
                            {
                                var suiteMain = order.ShippingOrderDetailList.FirstOrDefault(TempN => TempN.ProductType == ProductType.Suite);
                                if (suiteMain != null)
                                {
                                    // A suite order also pushes the suite parent's source entry.
                                    // It carries a single empty allocation, so
                                    // CreateSaleOutPushParam sends "0" for it.
                                    dtlNoDic.Add(suiteMain.SourceKey, new List<ShippingOrderAssign> { new ShippingOrderAssign() });
                                }
                            }
                            PushParam pushParam = CreateSaleOutPushParam(dtlNoDic);
                            List<string> dtlIdList = new List<string>();
                            // Builds the log detail with allocation ids comma-joined within an
                            // entry and entries separated by semicolons. For example, entries
                            // holding ids 5,6 and 9 give "5,6;9".
                            dtlNoDic.ForEach(p => dtlIdList.Add(string.Join(",", p.Value.Select(s => s.Id))));
                            UploadLog uploadLog = new UploadLog("发货通知单下推销售出库单", fTyp, baseOrder.No, baseOrder.Id, string.Join(";", dtlIdList), ErpBatchId);
                            ErpUpLoadResult loadResult = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(fTyp, (int)cloudType, uploadLog, pushParam);
                            #region 回写错误处理
                            var ids = waitUploadList.Select(s => s.Id).ToList();
                            // Pushed is flagged for all waiting allocations before the response is
                            // checked, matching the save stage.
                            DB.Update<ShippingOrderAssign>().Set(p => p.IsUploadErp, true).Where(p => ids.Contains(p.Id)).Execute();
                            #endregion

                            ErpResult erpResult = JsonConvert.DeserializeObject<ErpResult>(loadResult.ResponseStr);
                            if (erpResult.Result.ResponseStatus.IsSuccess)
                            {
                                // ResponseCode is passed on as the bill key written to each
                                // allocation. The returned dictionary is not used here.
                                Dictionary<double, string> dtlIdErpkeyDic = SaleOutSetErpkey(loadResult.ResponseCode, baseOrder, dtlNoDic);
                                List<ShippingOrder> soLst = new List<ShippingOrder>
                                    {
                                        baseOrder
                                    };
                                // Only this order is handed on, right after its entry keys were
                                // written, with 0 as the third argument.
                                ShippingOrderUploadErp(soLst, OrderType.Shipment, 0, null, ErpBatchId);
                            }
                        }
                    }
                    finally
                    {
                        if (x != null)
                            x.Dispose();
                    }
                    break;
            }
        }
        #region 销售出库单
        /// <summary>
        /// Submits the ERP bill identified by erpKey and audits it only if the submit response
        /// reports success.
        /// </summary>
        public virtual void SaleOutSoSubmit(double id, string erpKey)
        {
            string fType = "SAL_OUTSTOCK";
            string Text = "销售出库单提交";
            ShippingOrder order = RF.GetById<ShippingOrder>(id);
            SubmitParam submitParam = new SubmitParam { Ids = erpKey };
            UploadLog uploadLog = new UploadLog(Text, fType, order.No, order.Id, erpKey);
            ErpUpLoadResult loadResult = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(fType, (int)UploadMethod.Submit, uploadLog, submitParam);
            ErpResult erpResult = JsonConvert.DeserializeObject<ErpResult>(loadResult.ResponseStr);
            if (erpResult.Result.ResponseStatus.IsSuccess)
            {
                SaleOutSoAudit(id, erpKey);
            }
        }
        public virtual void SaleOutSoAudit(double id, string erpKey)
        {
            string fType = "SAL_OUTSTOCK";
            string Text = "销售出库单审核";
            ShippingOrder order = RF.GetById<ShippingOrder>(id);
            SubmitParam submitParam = new SubmitParam { Ids = erpKey };
            UploadLog uploadLog = new UploadLog(Text, fType, order.No, order.Id, erpKey);
            // The audit result is recorded through the upload log but not inspected.
            ErpUpLoadResult loadResult = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(fType, (int)UploadMethod.Audit, uploadLog, submitParam);
        }

        /// <summary>
        /// Builds the push request using the named conversion rule instead of the default rule, and
        /// keeps a draft if the save fails. Each entry key maps to its allocation count minus one;
        /// for example, an entry with 3 allocations gives "2".
        /// </summary>
        public virtual PushParam CreateSaleOutPushParam(Dictionary<string, List<ShippingOrderAssign>> valuePairs)
        {
            PushParam pushParam = new PushParam("SAL_OUTSTOCK", "", null);
            pushParam.EntryIds = string.Join(",", valuePairs.Select(TempN => TempN.Key));
            pushParam.IsEnableDefaultRule = "false";
            pushParam.IsDraftWhenSaveFail = "true";
            pushParam.RuleId = "evtatro_DJZH_FHTZD-XSCKD_MOM";
            Dictionary<string, string> dindingCustomParams = new Dictionary<string, string>();
            foreach (KeyValuePair<string, List<ShippingOrderAssign>> pair in valuePairs)
            {
                dindingCustomParams.Add(pair.Key, (pair.Value.Count() - 1).ToString());
            }
            pushParam.CustomParams = dindingCustomParams;
            return pushParam;
        }
        /// <summary>
        /// FID carries the ERP bill key, so the save updates the bill the push created rather than
        /// creating a new one. AssignList must not be empty on a suite order, because the parent
        /// line reads element 0.
        /// </summary>
        public virtual UpLoadParam<SaveSaleOutParam> SaleOutCreateUpLoadParam(ShippingOrder so, Dictionary<string, List<ShippingOrderSn>> snDic, IList<ShippingOrderAssign> AssignList, string erpKey)
        {
            SaveSaleOutParam param = new SaveSaleOutParam();
            List<SaveSaleOutDtl> items = new List<SaveSaleOutDtl>();
            param.FID = erpKey; //单据编码，用来更新
            //一件配套父件预扣
            if (so.MarkVal == Shipment.MarkVal.Suite)
            {
                var suiteMain = so.ShippingOrderDetailList.FirstOrDefault(TempN => TempN.ProductType == ProductType.Suite);
                if (suiteMain != null)
                {
                    // The suite parent line comes first, using the entry key that SaleOutSetErpkey
                    // stored as SuiteErpKey, and the detail's shipping quantity as both required
                    // and actual quantity.
                    SaveSaleOutDtl suite = new SaveSaleOutDtl()
                    {
                        FEntryID = AssignList[0].SuiteErpKey,
                        FMustQty = suiteMain.ShippingQty,
                        FRealQty = suiteMain.ShippingQty,
                        FIsFree = suiteMain.IsGift ?? false,
                    };
                    // A non-empty LotAtt08 is sent as the BOM number, on the parent line here and
                    // on the child lines below.
                    if (suiteMain.LotAtt08.IsNotEmpty())
                        suite.FBomID = new Number
                        {
                            FNumber = suiteMain.LotAtt08
                        };
                    items.Add(suite);
                }
            }

            foreach (ShippingOrderAssign assn in AssignList)
            {
                // Required and actual quantity are both the picked quantity, so PickingQty must
                // have a value. A missing location or warehouse leaves the stock number null
                // through the null-conditional chain.
                SaveSaleOutDtl saveOut = new SaveSaleOutDtl()
                {
                    FStockId = new Number() { FNumber = assn.SourceStorageLocation?.ErpWarehouse?.Code },
                    FEntryID = assn.ErpKey,
                    FMustQty = assn.PickingQty.Value,
                    FRealQty = assn.PickingQty.Value,
                    FIsFree = assn.ShippingOrderDetail.IsGift ?? false,
                    FLot = null,
                    FBomID = null
                };
                if (assn.ShippingOrderDetail.LotAtt08.IsNotEmpty())
                    saveOut.FBomID = new Number
                    {
                        FNumber = assn.ShippingOrderDetail.LotAtt08
                    };
                ItemStockData data = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(assn.ItemId);
                // A lot number, taken from LotAtt04, is sent only for batch-managed items.
                if (data != null && data.IsBatch == true)
                    saveOut.FLot = new Number() { FNumber = assn.Lot?.LotAtt04 };
                List<BaseSerialSubEntity> sns = new List<BaseSerialSubEntity>();
                // Serial numbers are sent only for serial-managed items that have records under
                // their AssignId. Otherwise an empty list is sent.
                if (CheckItemIsSnManage(assn.ItemId) && snDic.TryGetValue(assn.AssignId, out List<ShippingOrderSn> list))
                {
                    foreach (ShippingOrderSn sn in list)
                    {
                        BaseSerialSubEntity serial = new BaseSerialSubEntity() { FSerialNo = sn.SN };
                        sns.Add(serial);
                    }
                }
                saveOut.FSerialSubEntity = sns;
                items.Add(saveOut);
            }
            param.FEntity = items;
            UpLoadParam<SaveSaleOutParam> upLoadParam = new UpLoadParam<SaveSaleOutParam>(param);
            // Automatic submit and audit stay off because SaleOutSoSubmit performs both steps
            // afterwards.
            upLoadParam.IsAutoSubmitAndAudit = "false";
            return upLoadParam;
        }
        /// <summary>
        /// Fetches the bill entries created by the push identified by ResponseCode, and writes
        /// their keys back inside one WMS transaction.
        /// </summary>
        public virtual Dictionary<double, string> SaleOutSetErpkey(string ResponseCode, ShippingOrder order, Dictionary<string, List<ShippingOrderAssign>> dic)
        {
            var loadResult = AppRuntime.Service.Resolve<IErpUpload>().GetReceiveBillRes<SaveSaleOutRes>("SAL_OUTSTOCK", ResponseCode, new SaveSaleOutRes());
            if (loadResult.IsSuccess)
            {
                var resList = loadResult.Result as List<SaveSaleOutRes>;
                using (SingleTransactionScope transactionScope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
                {
                    foreach (KeyValuePair<string, List<ShippingOrderAssign>> dtlPair in dic)
                    {
                        #region 回写错误处理
                        var resList1 = resList.Where(s => s.FEntity_Link_FSId == dtlPair.Key).ToList();
                        // Results for an entry are matched to allocations by position, and only
                        // when the counts agree; otherwise that entry's allocations keep their old
                        // keys. For example, 2 results for 2 allocations assign result 0 to
                        // allocation 0 and result 1 to allocation 1.
                        if (resList1.Count == dtlPair.Value.Count)
                        {
                            for (int i = 0; i < dtlPair.Value.Count; i++)
                            {
                                // Both the in-memory allocation and its row are updated with the
                                // entry id, the bill key and the bill number.
                                dtlPair.Value[i].ErpKey = resList1[i].FEntity_Fentryid;
                                DB.Update<ShippingOrderAssign>().Set(s => s.ErpKey, resList1[i].FEntity_Fentryid).Set(s => s.ErpBillKey, ResponseCode).Set(s => s.ErpBillNo, resList1[i].FBillNo).Where(s => s.Id == dtlPair.Value[i].Id).Execute();
                            }
                        }
                        #endregion
                    }
                    #region 配套件组合回写
                    if (order.MarkVal == Shipment.MarkVal.Suite)
                    {
                        var parentSuite = order.ShippingOrderDetailList.FirstOrDefault(TempN => TempN.ProductType == ProductType.Suite);
                        if (parentSuite != null)
                        {
                            var suiteModel = resList.Where(TempN => TempN.FEntity_Link_FSId == parentSuite.SourceKey).FirstOrDefault();
                            if (suiteModel != null)
                            {
                                // Every allocation in the push, including the suite placeholder,
                                // gets the suite parent's entry id. The save later uses it as the
                                // parent line's FEntryID.
                                var ids = dic.SelectMany(p => p.Value).Select(p => p.Id).ToList();
                                DB.Update<ShippingOrderAssign>()
                                 .Set(s => s.SuiteErpKey, suiteModel.FEntity_Fentryid)
                                 .Where(s => ids.Contains(s.Id))
                                 .Execute();
                            }
                        }
                    }
                    #endregion
                    // The transaction is completed only after all write-backs, and only when the
                    // fetch succeeded.
                    transactionScope.Complete();
                }
            }
                // Returns allocation id to ERP key taken from the order's own allocation list,
                // even when the fetch failed.
                return order.ShippingOrderAssignList.ToDictionary(TempN => TempN.Id, TempN => TempN.ErpKey);
        }
        #endregion
    }
}
