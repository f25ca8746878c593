/*
 * Builds a request that pushes a PRD_PPBOM source into a PRD_ReturnMtrl bill using rule
 * PRD_PPBOM2RETURNMTRL, then records the result on the Asn. MakeParamter returns null when an
 * upload log for this bill number and "下推" already exists, or when the Asn has no details. The
 * source keys come straight from the details, or, for source returns, from matching shipping order
 * lines. AfterUpload saves the returned key and bill number and gives each detail an entry ID by
 * matching on source key and position.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ERPInterface.K3.Common.KindeeTrancefer;
using CYVIVO.ERPInterface.K3.Enums;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.Services;
using CYVIVO.WMS.Receipt.Receipt.Data;
using CYVIVO.WMS.Shipment;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.Receipt.Receipt.Service.UploadErp.MaterialReturn
{
    internal class MaterialReturnPushOperation : Operation<Asn>
    {
        public MaterialReturnPushOperation(string operationType, CloudType cloudType) : base(operationType, cloudType)
        { }

        public override string FormId => "PRD_PPBOM";

        protected override string RouteUrl => "Kingdee.BOS.WebApi.ServicesStub.DynamicFormService.Push.common.kdsvc";

        protected override object MakeParamter(Asn data)
        {
            PushParam requestOption = null;

            // Throws if no transaction matches the Asn's transaction ID; .Value itself throws if
            // that ID is null.
            Transaction transaction = RF.GetById<Transaction>(data.TransactionId.Value) ?? throw new ValidationException("请填写单据小类");
            var uploadLogSearching = AppRuntime.Service.Resolve<IErpUpload>();  // ERP日志服务
            var flag = uploadLogSearching.GetExistLogByBillNo(data.No, "下推");
            var details = AppRuntime.Service.Resolve<ShippingOrderDetailDao>().GetShippingOrderDetail(data.AsnDetailList.Select(t => t.SoNo).ToList());
            // Keys join order number and line number; for example order "SO1", line "2" gives
            // "SO12". When several rows share a key, only the first is kept.
            var detailDic = details.GroupBy(t => new { t.ShippingOrderNo, t.LineNo }).ToDictionary(t => t.Key.ShippingOrderNo + t.Key.LineNo, t => t.FirstOrDefault());
            if (!flag)
            {
                var asnDetail = data.AsnDetailList;
                var ppbomNoList=new List<string>();
                if (asnDetail.Any())
                {
                    if (data.IsSourceReturn)
                    { 
                        foreach (var item in asnDetail)
                        {
                             // Details with no matching shipping order line are skipped, so they
                             // add no source key to the push.
                             if(detailDic.TryGetValue(item.SoNo + item.SoDtlLineNo,out ShippingOrderDetail detail))
                             {
                                 // SourceKey is also written onto the detail, and AfterUpload
                                 // groups details by that field.
                                 item.SourceKey = detail.SourceKey;
                                 ppbomNoList.Add(detail.SourceKey);
                             }
                        }
                    }
                    else
                    {
                        ppbomNoList = asnDetail.Select(t => t.SourceKey).ToList();
                    }                    
                    // Duplicate keys are kept in the joined list, one for each detail.
                    requestOption = new PushParam("PRD_ReturnMtrl", string.Join(",", ppbomNoList), null,null);
                    // Maps each distinct key to its count minus one; for example [A, A, B] gives
                    // A→"1" and B→"0".
                    requestOption.CustomParams = ppbomNoList.GroupBy(p=>p).ToDictionary(p=>p.Key,s=>(s.Count()-1).ToString());
                    requestOption.RuleId = "PRD_PPBOM2RETURNMTRL";
                }
                else
                {
                    // requestOption stays null on this path, just as it does when a log already
                    // exists.
                    Break();
                }
            }
            return requestOption;
        }

        public override void AfterUpload(Asn asn, ErpResult result)
        {
            if (result.Result.ResponseStatus.IsSuccess)
            {
                // Only the first success entity's Id is used as the new bill's key.
                var keyResult = result.Result.ResponseStatus.SuccessEntitys.FirstOrDefault().Id;
                var sourceBillRes = AppRuntime.Service.Resolve<IErpUpload>().GetReceiveBillRes("PRD_ReturnMtrl", keyResult, new AsnPurReceiveBillRes.PickMtrlRes());
                if (sourceBillRes.IsSuccess)
                {
                    var billList = sourceBillRes.Result as List<AsnPurReceiveBillRes.PickMtrlRes>;
                    asn.ErpKey = keyResult;
                    // The bill number is taken from the first returned row.
                    asn.ErpNo = billList.First().FBillNo;

                    // Only the ErpKey and ErpNo columns are written to the database.
                    DB.Update<Asn>().Where(t => t.Id == asn.Id).Set(t => t.ErpKey, asn.ErpKey).Set(t => t.ErpNo, asn.ErpNo).Execute();

                    var asnDetailDic = asn.AsnDetailList.GroupBy(p => p.SourceKey).ToDictionary(p => p.Key, s => s.ToList());
                    foreach (var item in asnDetailDic)
                    {
                        var asnDetailList = billList.Where(t => t.FEntrySrcEnteryId == item.Key).ToList();
                        // Entry IDs are assigned by position, and only when the counts match. For
                        // example, two details with key K and two returned rows for K give the
                        // first detail the first row's ID. If the counts differ, those details are
                        // left unchanged.
                        if (asnDetailList.Count == item.Value.Count)
                        {
                            int index = 0;
                            foreach (var asnDtl in item.Value)
                            {
                                asnDtl.ErpKey = asnDetailList[index]?.FEntity_FEntryID;
                                DB.Update<AsnDetail>().Where(t => t.Id == asnDtl.Id).Set(t => t.ErpKey, asnDtl.ErpKey).Execute();
                                index++;
                            }
                        }
                    }
                }
            }
            else
            {
                // The error messages are joined with commas; the text after the prefix is empty if
                // there are none.
                throw new ValidationException("上传失败：" + string.Join(",", result.Result?.ResponseStatus?.Errors?.Select(t => t.Message) ?? Enumerable.Empty<string>()));
            }
        }
    }
}
