/*
 * Pushes outsourced material pick and feed orders to the ERP, and writes ERP entry keys for
 * purchase returns back onto shipping order assign rows. PcSetErpkey reads the PUR_MRB results for
 * a response code. Inside one WMS transaction it stores the bill key and number on the order, then
 * matches ERP entries to assign rows through their ASN detail keys. UploadOutWorkFeed chooses an
 * ERP action by cloudType and uses the transaction name to pick the pick or feed interface. On a
 * successful save or submit it hands the order to ShippingOrderUploadErp; on an audit it sets or
 * clears the order's ERP number.
 */
using CYVIVO.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.DataSync;
using CYVIVO.Domain;
using CYVIVO.Domain.Enums;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Task;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Rbac;
using CYVIVO.Resources;
using CYVIVO.WMS.Warehouses;
using CYVIVO.Warehouses;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;


namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderUploadController : DomainController
    {
        /// <summary>
        /// 采购退料单保存成功后回填ErpKey
        /// </summary>
        /// <param name="ResponseCode"></param>
        /// <param name="order"></param>
        /// <param name="assignDic"></param>
        /// <returns></returns>
        public virtual Dictionary<double, string> PcSetErpkey(string ResponseCode, ShippingOrder order, Dictionary<double, List<ShippingOrderAssign>> assignDic)
        {
            // The PUR_MRB results for ResponseCode are fetched first, and everything below depends
            // on them, so a failed lookup leaves the database untouched.
            var erpUp = AppRuntime.Service.Resolve<IErpUpload>();
            var erpResult = erpUp.GetReceiveBillRes("PUR_MRB", ResponseCode, new PurMrbRes());
            if (erpResult.IsSuccess)
            {
                List<PurMrbRes> purRes = erpResult.Result as List<PurMrbRes>;
                // asnDtlErp is indexed with DetailDic's keys, so both sides rely on the same AsnNo
                // + AsnDtlLineNo string.
                var asnNos = order.ShippingOrderDetailList.Select(s => s.AsnNo).Distinct().ToList();
                var asnDtlErp = AppRuntime.Service.Resolve<IReceipt>().GetAsnDtlErpKeyByAsnNos(asnNos);
                // The key is plain string concatenation with no separator, so AsnNo "A10" with
                // line "3" gives "A103".
                var DetailDic = order.ShippingOrderDetailList.GroupBy(s => s.AsnNo + s.AsnDtlLineNo).ToDictionary(s => s.Key, p => p.ToList());
                // Every update below runs in one transaction that is committed only by f.Complete,
                // so an exception part way through writes nothing.
                using (var f = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
                {
                    //更新单据erpkey
                    DB.Update<ShippingOrder>().Set(x => x.ErpKey, ResponseCode).Set(x => x.ErpNo, purRes.First().FBillNo).Where(s => s.Id == order.Id).Execute();
                    // One list is reused for each detail group and cleared at the start of every
                    // pass.
                    List<ShippingOrderAssign> assings = new List<ShippingOrderAssign>();
                    foreach (var d in DetailDic)
                    {
                        string erpKey;
                        assings.Clear();
                        if (asnDtlErp.TryGetValue(d.Key, out erpKey))
                        {
                            // These are the ERP return entries linked back to this ASN detail's
                            // ERP key.
                            var asnRes = purRes.Where(s => s.FPURMRBENTRY_Link_FSId == erpKey).ToList();
                            foreach (var assign in d.Value)
                            {
                                // Each element of the group is a detail row, and its Id is the key
                                // into assignDic, which holds that detail's assign rows.
                                if (assignDic.TryGetValue(assign.Id, out var passigns))
                                {
                                    assings.AddRange(passigns);
                                }
                            }
                            // Assigns are grouped by their current ErpKey, and each group will
                            // receive one ERP entry id.
                            var assignErpKeyDic = assings.GroupBy(p => p.ErpKey).ToDictionary(p => p.Key, s => s.ToList());
                            // Keys are written only when the number of ERP entries equals the
                            // number of groups, otherwise this detail is left unchanged. For
                            // example, two entries and assigns keyed A, A, B give groups A and B,
                            // so both A rows get entry 0 and the B row gets entry 1, pairing by
                            // order.
                            if (asnRes.Count == assignErpKeyDic.Count)
                            {
                                int i = 0;
                                foreach (var assList in assignErpKeyDic.Values)
                                {
                                    for (int k = 0; k < assList.Count; k++)
                                    {
                                        // The assign object in memory and its database row both
                                        // receive the same entry id.
                                        assList[k].ErpKey = asnRes[i].FPURMRBENTRY_Fentryid;
                                        DB.Update<ShippingOrderAssign>().Set(s => s.ErpKey, asnRes[i].FPURMRBENTRY_Fentryid).Where(s => s.Id == assList[k].Id).Execute();
                                    }
                                    i++;
                                }
                            }
                        }
                    }
                    f.Complete();
                }
            }
            // The map runs from assign Id to ErpKey over the order's assign list; ToDictionary
            // throws if two assigns share an Id.
            return order.ShippingOrderAssignList.ToDictionary(TempN => TempN.Id, TempN => TempN.ErpKey);
        }


        private void UploadOutWorkFeed(int cloudType, List<ShippingOrder> sos, double? ErpBatchId)
        {
            // Case 0 saves new ERP bills, case 2 audits them, case 3 submits them, and case 1
            // sends nothing.
            switch (cloudType)
            {
                case 0:
                    foreach (var so in sos)
                    {
                        string MyInterface = string.Empty;
                        string MyInterfaceCHName = string.Empty;
                        // Only detail lines in the Delivery state are uploaded.
                        var shippingOrderDetailsForSourceId = so.ShippingOrderDetailList.Where(s => s.OrderState == ShippingOrderState.Delivery);
                        // An order whose delivered lines have no SourceKey at all is skipped, and
                        // the rest of the list is still sent.
                        if (shippingOrderDetailsForSourceId.All(s => s.SourceKey == null)) continue;
                        // Lines with a null SourceKey are left out here, because a null dictionary
                        // key is rejected.
                        var shippingOrderDetails = shippingOrderDetailsForSourceId.Where(s => s.SourceKey != null).GroupBy(s => s.SourceKey).ToDictionary(s => s.Key, p => p.ToList());
                        // Assigns grouped by detail id and SNs grouped by assign id are handed to
                        // the parameter builders along with the details grouped by SourceKey.
                        var shippingOrderAssigns = so.ShippingOrderAssignList.GroupBy(p => p.ShippingOrderDetailId).ToDictionary(s => s.Key, p => p.ToList());
                        var shippingOrderSns = so.ShippingOrderSnList.GroupBy(p => p.AssignId).ToDictionary(s => s.Key, p => p.ToList());

                        var erpUpLoad = new ErpUpLoadResult();
                        // The "领料" check comes first, so a name that contains both words takes the
                        // pick path.
                        if (so.Transaction.Name.Contains("领料"))
                        {
                            UploadLog PickUpLog;
                            MyInterface = "SUB_PickMtrl";
                            MyInterfaceCHName = "委外领料单保存";
                            // The log lists every delivered detail id joined with commas, such as
                            // "11,12", including lines later dropped for a null SourceKey.
                            PickUpLog = new UploadLog(MyInterfaceCHName, MyInterface, so.No, so.Id, string.Join(",", shippingOrderDetailsForSourceId.Select(TempN => TempN.Id)), ErpBatchId);
                            var pickParam = OutWorkFeedCreateUpLoadParam(so, shippingOrderDetails, shippingOrderAssigns, shippingOrderSns);
                            erpUpLoad = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(MyInterface, cloudType, PickUpLog, pickParam);
                        }
                        else if (so.Transaction.Name.Contains("补料"))
                        {
                            UploadLog feedUpLog;
                            MyInterface = "SUB_FEEDMTRL";
                            MyInterfaceCHName = "委外补料单保存";
                            feedUpLog = new UploadLog(MyInterfaceCHName, MyInterface, so.No, so.Id, string.Join(",", shippingOrderDetailsForSourceId.Select(TempN => TempN.Id)), ErpBatchId);
                            var feedParam = FeedMtrlCreateUpLoadParam(so, shippingOrderDetails, shippingOrderAssigns, shippingOrderSns);
                            erpUpLoad = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(MyInterface, cloudType, feedUpLog, feedParam);
                        }
                        // The raw response string is parsed, and its status decides whether the
                        // follow-up upload happens.
                        var erpResult = Newtonsoft.Json.JsonConvert.DeserializeObject<CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult>(erpUpLoad.ResponseStr);
                        if (erpResult.Result.ResponseStatus.IsSuccess)//委外出库单保存成功，回传ERP
                        {
                            var soes = new List<ShippingOrder>() { so };
                            // Only this single order is passed on, as an outsourced pick outbound
                            // order in the SavedSubmitted state, for both the pick and the feed
                            // paths.
                            ShippingOrderUploadErp(soes, OrderType.委外领料出库单, (int)PublicEnum.SubmitState.SavedSubmitted, null, ErpBatchId);
                        }
                    }
                    break;
                case 1:
                    break;
                case 2:
                    foreach (var item in sos)
                    {
                        string MyInterface = string.Empty;
                        string MyInterfaceCHName = string.Empty;
                        if (item.Transaction.Name.Contains("领料"))
                        {
                            MyInterface = "SUB_PickMtrl";
                            MyInterfaceCHName = "委外领料单审核";
                        }
                        else if (item.Transaction.Name.Contains("补料"))
                        {
                            MyInterface = "SUB_FEEDMTRL";
                            MyInterfaceCHName = "委外补料单审核";
                        }
                        // An audit request carries only the order number.
                        var auditParam = new AuditParam() { Numbers = new List<string>() { item.No } };
                        var UploadLog = new UploadLog(MyInterfaceCHName, MyInterface, item.No, item.Id, "", ErpBatchId);
                        var erpUpLoad = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(MyInterface, cloudType, UploadLog, auditParam);
                        var erpResult = Newtonsoft.Json.JsonConvert.DeserializeObject<CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult>(erpUpLoad.ResponseStr);
                        if (erpResult.Result.ResponseStatus.IsSuccess)
                        {
                            // After a successful audit the order's ERP number is set from its
                            // SourceKey for this interface.
                            SetShippingOrderErpNo(item, item.SourceKey, MyInterface);
                        }
                        else
                        {
                            // After a failed audit the empty-number handler runs on the order
                            // instead.
                            SetShippingEmptyOrderErpNo(item);
                        }
                    }
                    break;
                case 3:
                    foreach (var item in sos)
                    {
                        string MyInterface = string.Empty;
                        string MyInterfaceCHName = string.Empty;
                        if (item.Transaction.Name.Contains("领料"))
                        {
                            MyInterface = "SUB_PickMtrl";
                            MyInterfaceCHName = "委外领料单提交";
                        }
                        else if (item.Transaction.Name.Contains("补料"))
                        {
                            MyInterface = "SUB_FEEDMTRL";
                            MyInterfaceCHName = "委外补料单提交";
                        }
                        // A submit request has the same shape as an audit, the order number alone.
                        var param = new SubmitParam() { Numbers = new List<string>() { item.No } };
                        var UploadLog = new UploadLog(MyInterfaceCHName, MyInterface, item.No, item.Id, "", ErpBatchId);
                        var erpUpLoad = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(MyInterface, cloudType, UploadLog, param);
                        var erpResult = Newtonsoft.Json.JsonConvert.DeserializeObject<CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult>(erpUpLoad.ResponseStr);
                        if (erpResult.Result.ResponseStatus.IsSuccess)
                        {
                            var soes = new List<ShippingOrder>() { item };
                            // A successful submit triggers the same follow-up upload as a
                            // successful save in case 0.
                            ShippingOrderUploadErp(soes, OrderType.委外领料出库单, (int)PublicEnum.SubmitState.SavedSubmitted, null, ErpBatchId);
                        }
                    }
                    break;
            }
        }
    }
}
