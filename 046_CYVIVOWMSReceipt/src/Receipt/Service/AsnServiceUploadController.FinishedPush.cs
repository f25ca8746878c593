/*
 * Sends finished-goods receipts (Asn objects with detail lines) to the ERP through IErpUpload,
 * with the `cloudType` integer choosing which ERP operation runs. Each branch builds a parameter
 * object, logs the call through an UploadLog, and deserializes the response string as an
 * ErpResult. On success it either stores the returned ERP key back on the Asn or forwards the Asn
 * to UploadExternalSystem. FinishedPush never throws on an ERP failure and simply moves on to the
 * next Asn. The first two branches of FinishedINSTOCKPush stop at the first failure, delete the
 * PRD_INSTOCK bills listed by key, and throw a ValidationException.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Core.WorkOrders;
using WorkOrderController = CYVIVO.MES.WorkOrders.WorkOrderController;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using CYVIVO.Inventory.Transactions;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.WMS.Receipt.Receipt.Data;

namespace CYVIVO.WMS.Receipt.Receipt.Service
{
    /// <summary>
    /// AsnServiceUploadController
    /// </summary>
    public partial class AsnServiceUploadController : DomainController
    {
        /// <summary>
        /// FinishedPush
        /// </summary>
        /// <param name="cloudType"></param>
        /// <param name="Asns"></param>
        /// <param name="ErpBatchId"></param>
        public virtual void FinishedPush(int cloudType, List<Asn> Asns, double? ErpBatchId = null)
        {
            // Only the values 0 and 1 are handled; any other cloudType falls through the switch
            // and nothing is sent.
            switch (cloudType)
            {
                case 0://生产回制
                       //批量获取回制绑定条码
                    var asnDetailsSnsList = Asns.SelectMany(TempN => TempN.AsnDetailList);
                    // Detail ids are gathered across every Asn so that serial records are fetched
                    // in a single call rather than one call per Asn.
                    var asnDetailIds = asnDetailsSnsList.Select(TempN => TempN.Id).ToList();
                    var asnSns = AppRuntime.Service.Resolve<AsnController>().GetAsnSnList(asnDetailIds);
                    // Groups the serial rows by AsnDetailId, so a detail with no serials has no
                    // key in the dictionary at all rather than an empty list.
                    var asnSnLst = asnSns.GroupBy(p => p.AsnDetailId).ToDictionary(s => s.Key, p => p.ToList());
                    foreach (Asn asn in Asns)
                    {
                        var method = "PRD_MORPT";
                        // Joins the ids of every detail in the batch, not just this Asn's, so each
                        // log entry records the whole batch.
                        var asnIdsStr = string.Join(",", asnDetailIds);
                        var param = CreatePRDMORPTSaveDataParam(asn, asnSnLst);
                        var uploadLog = new UploadLog("生产汇报单保存", method, asn.No, asn.Id, asnIdsStr, ErpBatchId);
                        var erpUploadResult = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(method, 0, uploadLog, param);

                        var result = Newtonsoft.Json.JsonConvert.DeserializeObject<ErpResult>(erpUploadResult.ResponseStr);
                        // A failed save is neither logged here nor thrown, so later Asns are still
                        // sent and the failed one is simply not forwarded.
                        if (result.Result.ResponseStatus.IsSuccess)
                        {
                            // The key returned by the ERP is stored on the Asn before
                            // UploadExternalSystem runs, so the forwarded Asn already carries it.
                            var ItemCodeKeyDic = SetFinishedErpkey(erpUploadResult.ResponseCode, asn);
                            var GZasns = new List<Asn>() { asn };
                            UploadExternalSystem(GZasns, OrderType.生产入库单, 1, null, null, ErpBatchId);
                        }
                    }
                    break;

                case 1://工序汇报
                    var opReports = Asns.SelectMany(TempN => TempN.AsnDetailList);
                    var opReportIds = opReports.Select(TempN => TempN.Id).ToList();
                    var opReportNos = opReports.Select(TempN => TempN.OrderNo).ToList();
                    var orders = AppRuntime.Service.Resolve<WorkOrderController>().GetWorkOrderDataByNos(opReportNos);
                    // Work orders sharing a No collapse to the first one, so each order number
                    // maps to exactly one work order.
                    var orderDic = orders.GroupBy(TempN => new { TempN.No }).ToDictionary(TempN => TempN.Key.No, TempN => TempN.FirstOrDefault());
                    foreach (Asn asn in Asns)
                    {
                        var errorKey = new List<string>();
                        foreach (var asnDetail in asn.AsnDetailList)
                        {
                            WorkOrder order;
                            // A detail whose OrderNo has no matching work order keeps its current
                            // SourceKey and is left out of the pushed key list.
                            if (orderDic.TryGetValue(asnDetail.OrderNo, out order))
                            {
                                asnDetail.SourceKey = order.SourceKey;
                                errorKey.Add(asnDetail.SourceKey);
                            }
                        }
                        // For example, two matched details with source keys 101 and 102 give
                        // "101,102"; if nothing matches, the string is empty.
                        var pr131Key = string.Join(",", errorKey);

                        var param = new PushParam("PRD_MORPT", pr131Key);
                        var method = "PRD_MO";
                        var asnIdsStr = string.Join(",", asn.AsnDetailList.Select(TempN => TempN.Id));
                        var uploadLog = new UploadLog("生产订单下推生产汇报单", method, asn.No, asn.Id, asnIdsStr, ErpBatchId);
                        // Here the call is made on the work-order method PRD_MO, with the target
                        // PRD_MORPT named inside the PushParam.
                        var erpUploadResult = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(method, 1, uploadLog, param);

                        var result = Newtonsoft.Json.JsonConvert.DeserializeObject<ErpResult>(erpUploadResult.ResponseStr);
                        if (result.Result.ResponseStatus.IsSuccess)
                        {
                            var ItemCodeKeyDic = SetFinishedErpkey(erpUploadResult.ResponseCode, asn);
                            var GZasns = new List<Asn>() { asn };
                            // Unlike branch 0, this branch passes 0 and TransactionType.生产入库 to
                            // UploadExternalSystem.
                            UploadExternalSystem(GZasns, OrderType.生产入库单, 0, TransactionType.生产入库, null, ErpBatchId);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// FinishedINSTOCKPush
        /// </summary>
        /// <param name="cloudType"></param>
        /// <param name="Asns"></param>
        /// <param name="ErpBatchId"></param>
        public virtual void FinishedINSTOCKPush(int cloudType, List<Asn> Asns, double? ErpBatchId = null)
        {
            switch (cloudType)
            {
                case 0://生产回制
                       //批量获取回制绑定条码
                    var isErrorLog = false; var errormesg = string.Empty;
                    var asnDetailsSnsList = Asns.SelectMany(TempN => TempN.AsnDetailList);
                    var asnDetailIds = asnDetailsSnsList.Select(TempN => TempN.Id).ToList();
                    // Same single batched serial lookup as in FinishedPush, keyed by AsnDetailId.
                    var asnSns = AppRuntime.Service.Resolve<AsnController>().GetAsnSnList(asnDetailIds);
                    var asnSnLst = asnSns.GroupBy(p => p.AsnDetailId).ToDictionary(s => s.Key, p => p.ToList());
                    // Keys are taken before any save and each bill saved in this run is added, so a
                    // failure deletes the PRD_INSTOCK bills for every distinct ErpKey in the batch
                    // as well as the ones saved in this run.
                    var errorInFKeys = Asns.Select(p => p.ErpKey).ToList().Distinct().ToList();

                    foreach (Asn asn in Asns)
                    {
                        var method = "PRD_INSTOCK";
                        var asnIdsStr = string.Join(",", asnDetailIds);
                        // This overload takes the serial dictionary; branch 4 calls another
                        // overload that takes the Asn's existing ErpKey instead.
                        var param = CreateInstrockSaveDataParam(asn, asnSnLst);
                        var uploadLog = new UploadLog("生产入库单保存", method, asn.No, asn.Id, asnIdsStr, ErpBatchId);
                        var erpUploadResult = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(method, 0, uploadLog, param);

                        var result = Newtonsoft.Json.JsonConvert.DeserializeObject<ErpResult>(erpUploadResult.ResponseStr);
                        // The first failed save ends the loop, so no later Asn in the batch is
                        // sent.
                        if (!result.Result.ResponseStatus.IsSuccess)
                        {
                            //清空关联单
                            SetEmptyAsnErpNo(asn);
                            isErrorLog = true;
                            // Only the first error message in the response is kept for the
                            // exception.
                            errormesg = result.Result.ResponseStatus.Errors[0].Message;
                            break;
                        }
                        // Saves that succeed add their returned key once, so a failure later in
                        // the batch also removes these bills.
                        if (!errorInFKeys.Contains(erpUploadResult.ResponseCode)) errorInFKeys.Add(erpUploadResult.ResponseCode);
                    }
                    if (isErrorLog)
                    {
                        // Rollback and exception come after the loop, so they run once per call no
                        // matter which Asn failed.
                        DeleteErpBill("PRD_INSTOCK", string.Join(",", errorInFKeys));
                        if (errormesg.IsNullOrEmpty()) errormesg = "生产入库单保存，金蝶接口执行报错";
                        throw new Domain.Validation.ValidationException(errormesg);
                    }
                    break;

                case 1://工序汇报
                    var isErrorLog3 = false; var errormesg3 = string.Empty;
                    var errorIds = new List<string>();
                    var opReports = Asns.SelectMany(TempN => TempN.AsnDetailList);
                    var opReportIds = opReports.Select(TempN => TempN.Id).ToList();
                    var opReportNos = opReports.Select(TempN => TempN.OrderNo).ToList();

                    var orders = AppRuntime.Service.Resolve<ReportController>().GetReportFinalDispatchTask(opReportNos);
                    // Dispatch tasks are grouped by their work order's No, and only the first task
                    // per number is kept.
                    var orderDic = orders.GroupBy(TempN => TempN.WorkOrder.No).ToDictionary(TempN => TempN.Key, TempN => TempN.FirstOrDefault());
                    foreach (Asn asn in Asns)
                    {
                        var errorKey = new List<string>();

                        foreach (var asnDetail in asn.AsnDetailList)
                        {
                            ReportDispatchTask dispatch;
                            if (orderDic.TryGetValue(asnDetail.OrderNo, out dispatch))
                            {
                                // The detail's SourceKey is overwritten with the dispatch task's
                                // ErpKey, so that value is the one pushed and stays on the detail.
                                asnDetail.SourceKey = dispatch.ErpKey;
                                errorKey.Add(asnDetail.SourceKey);
                            }
                        }
                        var pr131Key = string.Join(",", errorKey);

                        var param = new PushParam("PRD_INSTOCK", "", null, pr131Key);

                        // The rule id is set after construction; the PushParam constructor
                        // arguments do not set it.
                        param.RuleId = "SFC_OPTRPT2INSTOCK";

                        var method = "SFC_OperationReport";
                        var asnIdsStr = string.Join(",", asn.AsnDetailList.Select(TempN => TempN.Id));
                        var uploadLog = new UploadLog("工序汇报下推生产入库单", method, asn.No, asn.Id, asnIdsStr);
                        var erpUploadResult = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(method, 1, uploadLog, param);

                        var result = Newtonsoft.Json.JsonConvert.DeserializeObject<ErpResult>(erpUploadResult.ResponseStr);
                        if (result.Result.ResponseStatus.IsSuccess)
                        {
                            // Only keys of bills created in this run are collected, so a failure
                            // deletes just those and nothing from earlier runs.
                            errorIds.Add(erpUploadResult.ResponseCode);
                            var ItemCodeKeyDic = SetFinishedInStockErpkey(erpUploadResult.ResponseCode, asn);
                        }
                        else
                        {
                            isErrorLog3 = true;
                            errormesg3 = result.Result.ResponseStatus.Errors[0].Message;
                            // Stops at the first failure, so the Asns after it are never pushed.
                            break;
                        }
                    }
                    if (isErrorLog3)
                    {
                        DeleteErpBill("PRD_INSTOCK", string.Join(",", errorIds));
                        if (errormesg3.IsNullOrEmpty()) errormesg3 = "工序汇报下推生产入库单，金蝶接口执行报错";
                        // Throwing here means UploadExternalSystem below is skipped for the whole
                        // batch.
                        throw new Domain.Validation.ValidationException(errormesg3);
                    }
                    //发送GZ
                    UploadExternalSystem(Asns, OrderType.生产入库单, 0, null, null, ErpBatchId);
                    break;

                case 2://工单报工
                    foreach (Asn asn in Asns)
                    {
                        var method = "PRD_INSTOCK";
                        var uploadLog = new UploadLog("生产入库单审核", method, asn.No, asn.Id, asn.ErpKey, ErpBatchId);

                        var param = new AuditParam();
                        param.Ids = asn.ErpKey;
                        // The audit response is not read, so a failed audit neither throws nor
                        // stops the loop, and nothing is forwarded.
                        var erpUploadResult = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(method, 2, uploadLog, param);
                    }
                    break;

                case 3://生产入库单提交
                    foreach (Asn asn in Asns)
                    {
                        var idsStr = asn.ErpKey;
                        var method = "PRD_INSTOCK";
                        var uploadLog = new UploadLog("生产入库单提交", method, asn.No, asn.Id, idsStr, ErpBatchId);

                        // The submit parameter is built only from the Asn's stored ErpKey, so an
                        // Asn without a key sends an empty id.
                        var param = CreateSubmitParam(asn.ErpKey);
                        var erpUploadResult = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(method, 3, uploadLog, param);
                        var result = Newtonsoft.Json.JsonConvert.DeserializeObject<ErpResult>(erpUploadResult.ResponseStr);
                        // A failed submit is silently skipped; only Asns that succeed are
                        // forwarded, with the value 2.
                        if (result.Result.ResponseStatus.IsSuccess)
                        {
                            var GZasns = new List<Asn>() { asn };
                            UploadExternalSystem(GZasns, OrderType.生产入库单, 2, null, null, ErpBatchId);
                        }
                    }
                    break;

                case 4:     //修改仓库
                    foreach (Asn asn in Asns)
                    {
                        var method = "PRD_INSTOCK";
                        var asnIdsStr = string.Join(",", asn.AsnDetailList.Select(TempN => TempN.Id).ToList());
                        var uploadLog = new UploadLog("生产入库单修改仓库", method, asn.No, asn.Id, asnIdsStr, ErpBatchId);

                        // Re-saves the existing bill named by ErpKey with the Asn's current data
                        // rather than creating a new one.
                        var param = CreateInstrockSaveDataParam(asn, asn.ErpKey);
                        var erpUploadResult = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(method, 0, uploadLog, param);
                        var result = Newtonsoft.Json.JsonConvert.DeserializeObject<ErpResult>(erpUploadResult.ResponseStr);
                        if (result.Result.ResponseStatus.IsSuccess)
                        {
                            var GZasns = new List<Asn>() { asn };
                            // On success the Asn is forwarded with the value 3; failures are
                            // skipped without an exception.
                            UploadExternalSystem(GZasns, OrderType.生产入库单, 3, null, null, ErpBatchId);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// CreatePRDMORPTSaveDataParam
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="snDic"></param>
        /// <returns></returns>
        public virtual CYVIVO.EventMessages.ErpUpdaLoad.Data.UpLoadParam<PRDMORPTSaveData> CreatePRDMORPTSaveDataParam(Asn asn, Dictionary<double, List<AsnSn>> snDic)
        {
            // Builds a save request whose header takes its FID from the Asn's SourceKey and which
            // has one entry line per detail.
            var prdMORPTSaveData = new PRDMORPTSaveData();
            prdMORPTSaveData.FID = asn.SourceKey;
            var details = new List<PRDMORPTSaveDataDtl>();
            foreach (AsnDetail Detail in asn.AsnDetailList)
            {
                var prdMORPTSaveDataDtl = new PRDMORPTSaveDataDtl();
                // Each entry is matched to its ERP line through the detail's SourceKey, with the
                // material given by its item code.
                prdMORPTSaveDataDtl.FEntryID = Detail.SourceKey;
                prdMORPTSaveDataDtl.FMaterialId = new Number()
                {
                    FNumber = Detail.ItemCode
                };
                details.Add(prdMORPTSaveDataDtl);
            }
            prdMORPTSaveData.pRDMORPTSaveDataDtls = details;

            var param = new CYVIVO.EventMessages.ErpUpdaLoad.Data.UpLoadParam<PRDMORPTSaveData>(prdMORPTSaveData);
            // The flag is set as the string "True", not a boolean, so this save also asks the ERP
            // to submit and audit the report.
            param.IsAutoSubmitAndAudit = "True";
            return param;
        }
    }
}
