/*
 * Sends local warehouse and production documents to the ERP and keeps a SysUploadTransLog row for
 * each call. That row drives later retries and the steps that follow. ErpUpload and ErpUploadData
 * post a new request through K3Helper.UpLoadToErp and write the outcome into the log. ReErpUpload,
 * RetryUploadTransaction and RetryUploadTaskReport load stored logs, rebuild the request with
 * ReGenerateRequestStr where a case exists, and resend it through ReUploadErpData. When a resend
 * succeeds, ExecuteUploadErpByCode switches on the log's interface code to write returned ERP keys
 * back onto the bill and start the next stage. The other members query the ERP, check for earlier
 * successful logs, write batch logs and hand notifications to helper classes.
 */
using Newtonsoft.Json;
using CYVIVO.ERPInterface.Common.Configs;
using CYVIVO.ERPInterface.Common.Controller;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.K3Logs;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.ERPInterface.Common.UploadTransactionRules;
using CYVIVO.ERPInterface.K3.Connection;
using CYVIVO.ERPInterface.K3.Data;
using AuditParam = CYVIVO.ERPInterface.K3.Data.AuditParam;
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.Shipment;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.WorkParams;
using CYVIVO.ERPInterface.K3.Enums;
using CYVIVO.Inventory.Transactions;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Receipt.Receipt.Configs;
using CYVIVO.WMS.Receipt.Receipt.Service;
using CYVIVO.WMS.Shipment.Configs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Core.Enums;
using CYVIVO.Common.Organizations;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Resources.Employees;
using static CYVIVO.EventMessages.ErpUpdaLoad.Data.UploadLog;
using Newtonsoft.Json.Linq;
using CYVIVO.WMS.INV.Adjust;
using CYVIVO.WMS.INV.Frozen;
using CYVIVO.Common.Configs;
using CYVIVO.Core.SynchronousUploadConfigs;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.WMS.Receipt.Receipt;
using CYVIVO.WMS.Common;

namespace CYVIVO.ERPInterface.K3.Controller
{
    /// <summary>
    /// Implements IErpUpload. Sibling upload controllers, and this controller itself in the retry
    /// loops, are resolved from AppRuntime.Service instead of being created with new.
    /// </summary>
    public class UpLoadController : UploadBaseController, IErpUpload
    {
        /// <summary>
        /// Casts the index to CloudType, sends and logs the call through ErpUploadData, then wraps
        /// the SapResult. The wrapped IsSuccess comes from GetErpUpLoadResult, which sets it to
        /// true whatever the ERP answered. Callers that need the real outcome must parse
        /// ResponseStr, as the "直接调拨单创建保存" follow-up does.
        /// </summary>
        public virtual ErpUpLoadResult ErpUpload<T>(string FromId, int cloudTypeIndex,
            UploadLog uploadLog, T upLoadParam)
        {
            // An int-to-enum cast does not check the range, so an index with no matching CloudType
            // member passes through as an unnamed value.
            var cloudType = (CloudType)cloudTypeIndex;
            var result = ErpUploadData(FromId, cloudType, uploadLog, upLoadParam);
            return GetErpUpLoadResult(result);
        }

        /// <summary>
        /// Records a failed request without calling the ERP. It reuses the log whose Id equals
        /// uploadLog.LogId when one exists; otherwise it builds a new log from the UploadLog's
        /// identity fields.
        /// </summary>
        public virtual void UpdateFailSysUploadTransLog(UploadLog uploadLog, int cloudTypeIndex,
            string errorMessage, string requestStr,bool isReUpload)
        {
            // The stored request text is the output of K3Helper.IfToNextMonth, not the caller's
            // original string.
            requestStr = K3Helper.IfToNextMonth(requestStr);
            var cloudType = (CloudType)cloudTypeIndex;
            // When LogId matches no row, for example because it was never set, the branch below
            // creates a fresh log instead of failing.
            var log = Query<SysUploadTransLog>().Where(p => p.Id == uploadLog.LogId).FirstOrDefault();
            if (log == null)
            {
                log = new SysUploadTransLog();
                // Identity fields are filled only for a new log; an existing log keeps its
                // interface code, bill number, detail ids and operation label.
                log.GenerateId();
                log.InterfaceCode = uploadLog.InterfaceCode;
                log.InterfaceName = uploadLog.InterfaceName;
                log.BillNo = uploadLog.BillNo;
                log.BillId = uploadLog.BillId;
                log.BillDtlIds = uploadLog.BillDtlIds;
                log.OperationType = cloudType.ToLabel();
            }

            // These four fields are overwritten on both paths. ResponseCode, ResponseStr and MBLNR
            // are left as they were.
            log.ResponseMessage = errorMessage;
            log.RequestStr = requestStr;
            log.RequestDate = DateTime.Now;
            log.RequestState = RequestState.Fail;
            log.Save();
        }

        /// <summary>
        /// Posts one request to the ERP, then inserts or updates the matching SysUploadTransLog and
        /// passes it to UpdateUploadTransactionState. The raw SapResult is returned unchanged to
        /// the caller.
        /// </summary>
        public virtual SapResult ErpUploadData<Post>(string FromId, CloudType cloudType,
            UploadLog uploadLog,Post postQueryParam)
        {
            var erpBatchId = uploadLog.ErpBatchId;
            var k3Helper = new K3Helper();
            // The ERP call runs before any log lookup, so an exception thrown here propagates and
            // no log row is written for the attempt.
            var result = k3Helper.UpLoadToErp(FromId, cloudType, postQueryParam);
            SysUploadTransLog sysUploadTransLog = null;
            var operationType = cloudType.ToLabel();
            // With save type One, repeat uploads of the same bill, interface name and operation
            // label overwrite a single row. With any other save type the lookup is skipped, so
            // every call adds a new row.
            if (uploadLog.LogSaveType == UploadLog.UploadLogSaveType.One)
            {
                sysUploadTransLog = DB.Query<SysUploadTransLog>().Where(t => t.BillId == uploadLog.BillId)
                    .Where(t => t.InterfaceName == uploadLog.InterfaceName).Where(t => t.OperationType == operationType)
                    .FirstOrDefault();
            }

            if (sysUploadTransLog == null)
            {
                sysUploadTransLog = new SysUploadTransLog();
                sysUploadTransLog.GenerateId();
            }

            // Every field is reassigned, including the identity fields of a reused row. The ERP
            // document number (ResponseNo) is stored in MBLNR.
            sysUploadTransLog.ErpBatchId = erpBatchId;
            sysUploadTransLog.InterfaceCode = uploadLog.InterfaceCode;
            sysUploadTransLog.InterfaceName = uploadLog.InterfaceName;
            sysUploadTransLog.BillNo = uploadLog.BillNo;
            sysUploadTransLog.BillId = uploadLog.BillId;
            sysUploadTransLog.BillDtlIds = uploadLog.BillDtlIds;
            sysUploadTransLog.OperationType = operationType;
            sysUploadTransLog.ResponseCode = result.ResponseCode;
            sysUploadTransLog.MBLNR = result.ResponseNo;
            sysUploadTransLog.ResponseMessage = result.Message;
            sysUploadTransLog.RequestStr = result.RequestStr;
            sysUploadTransLog.RequestDate = result.RequestDate;
            sysUploadTransLog.ResponseDate = result.ResponseDate;
            sysUploadTransLog.ResponseStr = result.ResponseStr;
            // The boolean RequestState of the result becomes Success or Fail; this method does not
            // set Running or Error.
            if (result.RequestState)
            {
                sysUploadTransLog.RequestState = RequestState.Success;
            }
            else
            {
                sysUploadTransLog.RequestState = RequestState.Fail;
            }

            sysUploadTransLog.Save();
            // Report logs with code "任务单报工" are kept out of UpdateUploadTransactionState; logs
            // with every other code pass their new state on through it.
            if (sysUploadTransLog.InterfaceCode != "任务单报工")
            {
                UpdateUploadTransactionState(sysUploadTransLog);
            }
            
            return result;
        }

        /// <summary>
        /// Turns each upload rule detail into an (OrderType, TransactionType) pair and hands the
        /// pairs, with no extra filter, to UploadErpInvTransactionsToInf for the given bill number.
        /// Returns the ErpBatchId of the first result, or null when no result comes back.
        /// </summary>
        public virtual double? SaveUploadInvTransactionsToInf(string BillNo)
        {
            List<Tuple<OrderType, TransactionType>> tuples =
                new List<Tuple<OrderType, TransactionType>>();
            foreach (var item in GetUploadTransactionRuleDtls())
            {
                tuples.Add(new Tuple<OrderType, TransactionType>(item.OrderType, item.TransactionType));
            }
            var result = UploadErpInvTransactionsToInf(tuples, null, BillNo);
            return result.FirstOrDefault()?.ErpBatchId;
        }

        /// <summary>
        /// Resends a stored log's RequestStr unchanged and updates the log from the answer. On
        /// success it runs the follow-up step for the log's interface code through
        /// ExecuteUploadErpByCode. The return value is the RequestState that was saved.
        /// </summary>
        public virtual RequestState ReUploadErpData(SysUploadTransLog log)
        {
            UploadLog uploadLog = new UploadLog();
            uploadLog.InterfaceCode = log.InterfaceCode;
            uploadLog.BillDtlIds = log.BillDtlIds;
            uploadLog.BillId = log.BillId;
            var k3Helper = new K3Helper();
            // InterfaceName is used as the ERP form id. OperationType, a stored label, is mapped
            // back to CloudType; an unknown label throws ValidationException before anything is
            // sent.
            var result = k3Helper.UpLoadToErp(log.InterfaceName, ConvertOperationType(log.OperationType),
                log.RequestStr);
            // The code is cleared first and set again only on success, so a failed resend leaves
            // ResponseCode empty.
            log.ResponseCode = string.Empty;
            log.ResponseMessage = result.Message;
            log.ResponseStr = result.ResponseStr;
            log.ResponseDate = result.ResponseDate;
            // Report uploads are judged by result.RequestState. When they fail, this branch
            // changes neither RequestState nor RetryCount, so the log keeps its earlier state and
            // only the response fields change.
            if (log.OperationType == "报工")
            {
                if (result.RequestState)
                {
                    log.RequestState = RequestState.Success;
                    log.ResponseCode = result.ResponseCode;
                    log.MBLNR = result.ResponseNo;
                    ExecuteUploadErpByCode(log.InterfaceCode, log, result);
                }
            }
            else
            {
                // Every other operation is judged by the ERP's JSON ResponseStatus.IsSuccess
                // instead of result.RequestState. A ResponseStr that is not valid ErpResult JSON
                // throws here; the batch retry loops catch that and mark the log Error.
                var responseStr = JsonConvert.DeserializeObject<ErpResult>(result.ResponseStr);
                if (responseStr.Result.ResponseStatus.IsSuccess)
                {
                    log.RequestState = RequestState.Success;
                    log.ResponseCode = result.ResponseCode;
                    log.MBLNR = result.ResponseNo;
                    ExecuteUploadErpByCode(log.InterfaceCode, log, result);
                }
                else
                {
                    var uploadBaseValue = ConfigService.GetConfig<UploadBaseValue>(new UploadBaseConfig());
                    // The retry counter grows on every failed resend. With MaxRetyrCount 3,
                    // failures 1 to 3 leave the log Running so it stays eligible for retry, and
                    // the 4th failure sets Error.
                    log.RetryCount += 1;
                    if (log.RetryCount <= uploadBaseValue.MaxRetyrCount)
                    {
                        log.RequestState = RequestState.Running;
                    }

                    // This test is the complement of the one above, so one of the two states is
                    // always assigned.
                    if (log.RetryCount > uploadBaseValue.MaxRetyrCount)
                    {
                        log.RequestState = RequestState.Error;
                    }
                    // Builds the stored message from the ERP error code followed by the
                    // comma-joined error messages. ErrorCode 500 with messages "a" and "b" gives
                    // "错误码：500 a,b".
                    var error = responseStr.Result.ResponseStatus.Errors.Select(TempN => TempN.Message);
                    log.ResponseMessage = "错误码：" + responseStr.Result.ResponseStatus.ErrorCode + " " +
                                          string.Join(",", error);
                }
            }

            // The log is saved before it is passed to UpdateUploadTransactionState. The caller
            // receives the state that was just stored.
            log.Save();
            UpdateUploadTransactionState(log);
            return log.RequestState;
        }

        /// <summary>
        /// Runs the follow-up step for a log without resending anything. InterfaceName is used as
        /// the switch key and result is null, so the matching case must not read result.
        /// </summary>
        public virtual void ReportRecordUploadErpData(SysUploadTransLog log)
        {
            ExecuteUploadErpByCode(log.InterfaceName, log, null);
        }

        /// <summary>
        /// Maps the operation labels stored in SysUploadTransLog.OperationType back to CloudType
        /// values. A label not listed here throws ValidationException with the label in the
        /// message.
        /// </summary>
        public virtual CloudType ConvertOperationType(string OperationType)
        {
            switch (OperationType)
            {
                case "保存": return CloudType.Save;
                case "下推": return CloudType.Push;
                case "审核": return CloudType.Audit;
                case "提交": return CloudType.Submit;
                case "报工": return CloudType.ReportOrder;
                case "强制结案": return CloudType.ForceClose;
                case "业务终止": return CloudType.Terminate;
                case "整单关闭": return CloudType.BillClose;
                case "业务结束": return CloudType.BusinessEnd;
                default: throw new ValidationException("操作类型{0}不存在枚举中，请联系人员查看维护".L10nFormat(OperationType));
            }
        }

        /// <summary>
        /// Returns the shipping orders whose Id equals billId as a list; the list is empty when
        /// none exists. Callers that use FirstOrDefault then get null, and callers that use First
        /// then throw.
        /// </summary>
        private List<CYVIVO.WMS.Shipment.ShippingOrder> QueryShippingOrderByBillId(double billId)
        {
            return Query<CYVIVO.WMS.Shipment.ShippingOrder>().Where(s => s.Id == billId).ToList().ToList();
        }

        /// <summary>
        /// Runs the step that follows a successful upload, chosen by interface code; codes that
        /// match no case do nothing. Push ("下推") cases take result.ResponseCode as the new ERP
        /// document key and write it onto the bill's lines before starting the next upload stage.
        /// Save cases record the ERP number and move the bill on. The integer stage arguments are
        /// passed unchanged to the target controllers. log.BillId.Value throws
        /// InvalidOperationException when BillId is null.
        /// </summary>
        private void ExecuteUploadErpByCode(string interfaceCode, SysUploadTransLog log, SapResult result)
        {
            switch (interfaceCode)
            {
                // Only assigns that have a detail with a non-null SourceKey are grouped, so that
                // key can be used as the dictionary key for SetErpkey.
                case "收料通知单下推采购退料单":
                    var purReturnOrders = QueryShippingOrderByBillId(log.BillId.Value);
                    var purReturnOrder = purReturnOrders.FirstOrDefault();
                    var purReturnGroup = purReturnOrder.ShippingOrderAssignList
                        .Where(p => p.ShippingOrderDetail?.SourceKey != null)
                        .GroupBy(s => s.ShippingOrderDetail.SourceKey)
                        .ToDictionary(s => s.Key, p => p.ToList());
                    // The keys from this push response are applied before ShippingOrderUploadErp
                    // runs, so the next stage starts from a bill that already carries them.
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .SetErpkey(result.ResponseCode, purReturnOrder, purReturnGroup);
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .ShippingOrderUploadErp(purReturnOrders, OrderType.PurchaseReturn, 0, null, log.ErpBatchId);
                    break;
                // Each order's own ErpKey is recorded as its "PUR_MRB" number. Then all the orders
                // go to the next stage with stage argument 3 and no batch id.
                case "采购退料单保存":
                    var purMrbOrders = QueryShippingOrderByBillId(log.BillId.Value);
                    foreach (var item in purMrbOrders)
                    {
                        AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                            .SetShippingOrderErpNo(item, item.ErpKey, "PUR_MRB");
                    }

                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .ShippingOrderUploadErp(purMrbOrders, OrderType.PurchaseReturn, 3, null, null);
                    break;
                case "采购退料单提交":
                    var purMrSubmitOrders = QueryShippingOrderByBillId(log.BillId.Value);
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .ShippingOrderUploadErp(purMrSubmitOrders, OrderType.PurchaseReturn, 2, null, log.ErpBatchId);
                    break;
                case "PC采购入库单下推采购退料单":
                    var pcPurReturnOrders = QueryShippingOrderByBillId(log.BillId.Value);
                    var pcPurReturnOrder = pcPurReturnOrders.FirstOrDefault();
                    // Unlike the non-PC push above, every assign is grouped, keyed by
                    // ShippingOrderDetailId, and the keys are written by PcSetErpkey.
                    var pcPurReturnGroup = pcPurReturnOrder.ShippingOrderAssignList
                        .GroupBy(s => s.ShippingOrderDetailId)
                        .ToDictionary(s => s.Key, p => p.ToList());
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .PcSetErpkey(result.ResponseCode, pcPurReturnOrder, pcPurReturnGroup);
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .ShippingOrderUploadErp(pcPurReturnOrders, OrderType.PurchaseReturn, 0, null, log.ErpBatchId);
                    break;
                // log.ResponseCode was copied from result.ResponseCode in ReUploadErpData just
                // before this call, so it holds the new ERP code.
                case "退料申请单创建":
                    var purMrApp = QueryShippingOrderByBillId(log.BillId.Value).FirstOrDefault();
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .SetShippingOrderErpNo(purMrApp, log.ResponseCode, "PUR_MRAPP");
                    break;
                case "PC采购退料单保存":
                    // Records each order's ErpKey as its "PUR_MRB" number; no further upload is
                    // started for this code.
                    foreach (var item in QueryShippingOrderByBillId(log.BillId.Value))
                    {
                        AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                            .SetShippingOrderErpNo(item, item.ErpKey, "PUR_MRB");
                    }

                    break;
                // Both allocation save codes continue with stage 3 of the allocation upload for
                // the whole bill.
                case "库存调拨直接调拨单修改保存":
                case "库存调拨直接调拨单创建保存":
                    var allocate = RF.GetById<InventoryAllocate>(log.BillId);
                    AppRuntime.Service.Resolve<InventoryAllocateUploadController>()
                        .InventoryAllocateUploadErp(allocate, 3, log.ErpBatchId);
                    break;
                case "库存调拨直接调拨单按明细修改保存":
                    List<double> dtlIds = new List<double>();
                    log.BillDtlIds.Split(',').ForEach(p => dtlIds.Add(Convert.ToDouble(p)));
                    var allocateDetail = RF.GetById<InventoryAllocate>(log.BillId);
                    AppRuntime.Service.Resolve<InventoryAllocateUploadController>()
                        .ExtinterFaceDirectInvUploadErp(allocateDetail, 3,
                            dtlIds, log.ErpBatchId);
                    break;
                case "库存调拨直接调拨单提交":
                    var allocateSubmit = RF.GetById<InventoryAllocate>(log.BillId);
                    AppRuntime.Service.Resolve<InventoryAllocateUploadController>()
                        .InventoryAllocateUploadErp(allocateSubmit, 2, log.ErpBatchId);
                    break;
                // This is the per-detail form of the submit above: only the listed detail ids go
                // to ExtinterFaceDirectInvUploadErp with stage 2.
                case "库存调拨直接调拨单按明细提交":
                    List<double> postLSubMitdtlIds = new List<double>();
                    log.BillDtlIds.Split(',').ForEach(p => postLSubMitdtlIds.Add(Convert.ToDouble(p)));
                    var allocateDetailSubmit = RF.GetById<InventoryAllocate>(log.BillId);
                    AppRuntime.Service.Resolve<InventoryAllocateUploadController>()
                        .ExtinterFaceDirectInvUploadErp(allocateDetailSubmit, 2,
                            postLSubMitdtlIds, log.ErpBatchId);
                    break;
                case "直接调拨单提交":
                    var shippingOrderDirectSubmit = QueryShippingOrderByBillId(log.BillId.Value).FirstOrDefault();
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .SOTransferApplyUploadErp(shippingOrderDirectSubmit, 4, log.ErpBatchId);
                    break;
                // The push response code becomes the "STK_TransferDirect" key of the allocation
                // before stage 8 of the upload is started.
                case "库存调拨申请单下推直接调拨单":
                    var supSettleDateDir = RF.GetById<InventoryAllocate>(log.BillId);
                    AppRuntime.Service.Resolve<InventoryAllocateUploadController>()
                        .DirectSetErpkey("STK_TransferDirect",
                            result.ResponseCode, supSettleDateDir);
                    AppRuntime.Service.Resolve<InventoryAllocateUploadController>()
                        .InventoryAllocateUploadErp(supSettleDateDir, 8, log.ErpBatchId);
                    break;
                case "库存调拨申请单按明细下推直接调拨单":
                    List<double> postLAppointdtlIds = new List<double>();
                    // For this code the detail ids are separated by ';' instead of ','. The
                    // separator must match the one used when the log was written, or parsing
                    // fails.
                    log.BillDtlIds.Split(';').ForEach(p => postLAppointdtlIds.Add(Convert.ToDouble(p)));
                    var supSettleDateAppointDir = RF.GetById<InventoryAllocate>(log.BillId);
                    AppRuntime.Service.Resolve<InventoryAllocateUploadController>()
                        .AppointDtlDirectSetErpkey("STK_TransferDirect",
                            result.ResponseCode, supSettleDateAppointDir,
                            postLAppointdtlIds);
                    AppRuntime.Service.Resolve<InventoryAllocateUploadController>()
                        .ExtinterFaceDirectInvUploadErp(supSettleDateAppointDir, 0,
                            postLAppointdtlIds, log.ErpBatchId);
                    break;
                // A business termination and the audit below each start one stage of the
                // allocation upload with the whole bill.
                case "调拨申请单业务终止":
                    var allocateBT = RF.GetById<InventoryAllocate>(log.BillId);
                    AppRuntime.Service.Resolve<InventoryAllocateUploadController>()
                        .InventoryAllocateUploadErp(allocateBT, 0, log.ErpBatchId);
                    break;
                case "库存调拨申请单审核":
                    var allocateAudit = RF.GetById<InventoryAllocate>(log.BillId);
                    AppRuntime.Service.Resolve<InventoryAllocateUploadController>()
                        .InventoryAllocateUploadErp(allocateAudit, 1, log.ErpBatchId);
                    break;
                case "ASN直接调拨单修改保存":
                    Asn asnDirect = RF.GetById<Asn>(log.BillId);
                    List<double> dtlIdList = new List<double>();
                    log.BillDtlIds.Split(',').ForEach(p => dtlIdList.Add(Convert.ToDouble(p)));
                    // Only the ASN details listed in BillDtlIds are kept, grouped by ErpBillKey.
                    // SubmitAllocateAsn runs once per distinct key: ids 1, 2 and 3 with keys A, A
                    // and B give two calls.
                    var group = asnDirect.AsnDetailList
                        .Where(p => dtlIdList.Contains(p.Id)).ToList().GroupBy(p => p.ErpBillKey)
                        .ToDictionary(p => p.Key, s => s.ToList());
                    foreach (var item in group)
                    {
                        AppRuntime.Service.Resolve<AsnUploadController>().SubmitAllocateAsn(asnDirect.Id, item.Key);
                    }

                    break;
                case "ASN调拨申请单下推直接调拨单":
                    List<double> o2oDtlIdList = new List<double>();
                    // Groups split by ';' are split again by ',', so "1,2;3" becomes [1, 2, 3].
                    log.BillDtlIds.Split(';').ForEach(p =>
                        p.Split(',').ForEach(s => o2oDtlIdList.Add(Convert.ToDouble(s))));
                    // The details are loaded by id from the database instead of through the ASN,
                    // and grouped by SourceKey to match each source line to the new ERP key.
                    var directgroup = Query<AsnDetail>()
                        .Where(p => o2oDtlIdList.Contains(p.Id)).ToList().GroupBy(s => s.SourceKey)
                        .ToDictionary(s => s.Key, p => p.ToList());
                    var asn2 = RF.GetById<Asn>(log.BillId);
                    AppRuntime.Service.Resolve<AsnUploadController>()
                        .DirectSetErpkey("STK_TransferDirect",
                            result.ResponseCode, asn2, directgroup);
                    AppRuntime.Service.Resolve<AsnUploadController>()
                        .AsnUploadErp(asn2, 0, log.ErpBatchId);
                    break;
                case "ASN直接调拨单提交":
                    var asn3 = RF.GetById<Asn>(log.BillId);
                    // The raw BillDtlIds string is passed as it is, with no parsing here.
                    AppRuntime.Service.Resolve<AsnUploadController>().AuditAllocateAsn(asn3.Id,
                        log.BillDtlIds);
                    break;
                // Freeze and unfreeze saves share this branch and both go on to stage 3 of the
                // frozen-inventory upload.
                case "库存状态转换冻结保存":
                case "库存状态转换解冻保存":
                    var frozen = RF.GetById<InventoryFrozen>(log.BillId);
                    AppRuntime.Service.Resolve<InventoryFrozenUploadController>()
                        .InventoryFrozenUploadErp(frozen, 3,
                            log.ErpBatchId);
                    break;
                case "库存状态转换单提交":
                    var frozenSubmit = RF.GetById<InventoryFrozen>(log.BillId);
                    AppRuntime.Service.Resolve<InventoryFrozenUploadController>()
                        .InventoryFrozenUploadErp(frozenSubmit, 2,
                            log.ErpBatchId);
                    break;
                case "批号调整单创建保存":
                    var sumit = RF.GetById<LotAdjust>(log.BillId);
                    // The lot adjustment upload receives no ErpBatchId, unlike most other cases.
                    AppRuntime.Service.Resolve<LotAdjustUploadController>().LotAdjustUploadErp(sumit, 3);
                    break;
                case "批号调整单提交":
                    var submit = RF.GetById<LotAdjust>(log.BillId);
                    AppRuntime.Service.Resolve<LotAdjustUploadController>().LotAdjustUploadErp(submit, 2);
                    break;
                case "发运单调拨申请单审核":
                    var shippingOrderSOAudit = QueryShippingOrderByBillId(log.BillId.Value).FirstOrDefault();
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .SOTransferApplyUploadErp(shippingOrderSOAudit, 1, log.ErpBatchId);
                    break;
                case "发运单直接调拨单修改保存":
                    var shippingOrder = QueryShippingOrderByBillId(log.BillId.Value).FirstOrDefault();
                    List<double> assignIdList = new List<double>();
                    log.BillDtlIds.Split(',').ForEach(p => assignIdList.Add(Convert.ToDouble(p)));
                    // Selected assigns are grouped by ErpBillKey. For each key, the
                    // "STK_TransferDirect" number is written before that key is submitted, so each
                    // ERP document is submitted after its number is recorded.
                    var shippingOrderAssigns =
                        shippingOrder.ShippingOrderAssignList.Where(s => assignIdList.Contains(s.Id)).ToList()
                            .GroupBy(p => p.ErpBillKey)
                            .ToDictionary(p => p.Key, s => s.ToList());

                    foreach (var item in shippingOrderAssigns)
                    {
                        AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                            .SetShippingOrderAssignErpNo(item.Value, item.Key, "STK_TransferDirect");
                        AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                            .SOTransferApplySubmit(shippingOrder.Id, item.Key);
                    }

                    break;
                case "发运单调拨申请单下推直接调拨单":
                    List<double> assignIdDirectUpList = new List<double>();
                    log.BillDtlIds.Split(';').ForEach(p =>
                        p.Split(',').ForEach(s => assignIdDirectUpList.Add(Convert.ToDouble(s))));
                    // The assigns are loaded by id and grouped by their detail's SourceKey. An
                    // assign without a loaded ShippingOrderDetail would throw
                    // NullReferenceException here.
                    var sOrderDetailGroup = Query<ShippingOrderAssign>().Where(p => assignIdDirectUpList.Contains(p.Id))
                        .ToList().GroupBy(s => s.ShippingOrderDetail.SourceKey).ToDictionary(s => s.Key, p => p.ToList());
                    var shippingOrderSODirectUpdate = QueryShippingOrderByBillId(log.BillId.Value).FirstOrDefault();
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .DirectSetErpkey("STK_TransferDirect",
                            result.ResponseCode, shippingOrderSODirectUpdate,
                            sOrderDetailGroup);
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .SOTransferApplyUploadErp(
                            shippingOrderSODirectUpdate, 2,
                            log.ErpBatchId);
                    break;
                case "发运单直接调拨单提交":
                    var shippingOrderSODirectAudit = QueryShippingOrderByBillId(log.BillId.Value).FirstOrDefault();
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .SOTransferApplyAudit(shippingOrderSODirectAudit.Id, log.BillDtlIds);
                    break;
                // Sends the submit and then the audit straight to the ERP through IErpUpload. Each
                // call writes its own log through the new UploadLog objects built below.
                case "直接调拨单创建保存":
                    var shippingOrderSODirectSubmit = QueryShippingOrderByBillId(log.BillId.Value).FirstOrDefault();
                    SubmitParam param = new SubmitParam();

                    // The ERP document is identified by ErpKey when one is set, and otherwise by
                    // the local bill number.
                    if (shippingOrderSODirectSubmit.ErpKey.IsNotEmpty())
                    {
                        param.Ids = shippingOrderSODirectSubmit.ErpKey;
                    }
                    else
                    {
                        param.Numbers = new List<string>()
                        {
                            shippingOrderSODirectSubmit.No
                        };
                    }

                    // The submit log copies the bill number, id, detail ids and batch id from the
                    // log being processed.
                    UploadLog uploadLogSubmit = new UploadLog("直接调拨单提交", "STK_TransferDirect",
                        log.BillNo, log.BillId, log.BillDtlIds, log.ErpBatchId);
                    var responseStr = AppRuntime.Service.Resolve<IErpUpload>()
                        .ErpUpload("STK_TransferDirect", (int) CloudType.Submit,
                            uploadLogSubmit, param);
                    // The ErpUpload wrapper reports IsSuccess as true in every case, so the submit
                    // outcome is read from the parsed ResponseStr instead.
                    var responseStrSubmer = JsonConvert.DeserializeObject<ErpResult>(responseStr.ResponseStr);
                    if (!responseStrSubmer.Result.ResponseStatus.IsSuccess)
                    {
                        // When the submit fails, the audit is not attempted.
                        break;
                    }

                    AuditParam auditParam = new AuditParam();
                    if (shippingOrderSODirectSubmit.ErpKey.IsNotEmpty())
                    {
                        auditParam.Ids = shippingOrderSODirectSubmit.ErpKey;
                    }
                    else
                    {
                        auditParam.Numbers =
                            new List<string>()
                            {
                                shippingOrderSODirectSubmit.No
                            };
                    }

                    // The outcome of the audit call is not checked here; it is recorded only
                    // through the log that ErpUpload writes.
                    UploadLog uploadLogAudit = new UploadLog("直接调拨单审核", "STK_TransferDirect",
                        log.BillNo, log.BillId, log.BillDtlIds, log.ErpBatchId);
                    AppRuntime.Service.Resolve<IErpUpload>()
                        .ErpUpload("STK_TransferDirect", (int) CloudType.Audit,
                            uploadLogAudit, auditParam);
                    break;
                case "发货通知单下推销售出库单":
                    List<double> assignIdListSaleOut = new List<double>();
                    // Sale-out push ids use the nested ';' then ',' format. First throws
                    // InvalidOperationException when no shipping order matches BillId.
                    log.BillDtlIds.Split(';').ForEach(p =>
                        p.Split(',').ForEach(s => assignIdListSaleOut.Add(Convert.ToDouble(s))));
                    var saleOutOrders = QueryShippingOrderByBillId(log.BillId.Value);
                    var saleOutGroup = Query<ShippingOrderAssign>().Where(p => assignIdListSaleOut.Contains(p.Id))
                        .ToList().GroupBy(s => s.ShippingOrderDetail.SourceKey)
                        .ToDictionary(s => s.Key, p => p.ToList());
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .SaleOutSetErpkey(result.ResponseCode, saleOutOrders.First(), saleOutGroup);
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .ShippingOrderUploadErp(saleOutOrders, OrderType.SaleOut, 0, null, log.ErpBatchId);
                    break;
                case "销售出库单保存":
                    var shippingOrderSaleOutPut = QueryShippingOrderByBillId(log.BillId.Value).FirstOrDefault();
                    List<double> assignIdListSaleOutPut = new List<double>();
                    log.BillDtlIds.Split(',').ForEach(p => assignIdListSaleOutPut.Add(Convert.ToDouble(p)));
                    // For each distinct ErpBillKey among the selected assigns, the "SAL_OUTSTOCK"
                    // number is recorded and then that key is submitted.
                    var shippingSaleOutPut = shippingOrderSaleOutPut.ShippingOrderAssignList
                        .Where(s => assignIdListSaleOutPut.Contains(s.Id)).ToList()
                        .GroupBy(p => p.ErpBillKey)
                        .ToDictionary(p => p.Key, s => s.ToList());
                    foreach (var item in shippingSaleOutPut)
                    {
                        AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                            .SetShippingOrderAssignErpNo(item.Value, item.Key, "SAL_OUTSTOCK");
                        AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                            .SaleOutSoSubmit(shippingOrderSaleOutPut.Id, item.Key);
                    }

                    break;
                case "销售出库单提交":
                    var shippingOrderSaleOutPutSubmit = QueryShippingOrderByBillId(log.BillId.Value).FirstOrDefault();
                    // The audit receives the raw BillDtlIds string for the bill's Id.
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .SaleOutSoAudit(shippingOrderSaleOutPutSubmit.Id, log.BillDtlIds);
                    break;
                case "委外用料清单下推委外领料单":
                    List<double> assignIdListPost = new List<double>();
                    // Outsourcing pushes parse ids the same way as the sale-out push: groups split
                    // by ';', items split by ','.
                    log.BillDtlIds.Split(';').ForEach(p =>
                        p.Split(',').ForEach(s => assignIdListPost.Add(Convert.ToDouble(s))));
                    var shipPost = QueryShippingOrderByBillId(log.BillId.Value);
                    var dicPost = Query<ShippingOrderAssign>().Where(p => assignIdListPost.Contains(p.Id)).ToList()
                        .GroupBy(s => s.ShippingOrderDetail.SourceKey)
                        .ToDictionary(s => s.Key, p => p.ToList());
                    // OutWorkFeedSOSetErpkey writes the new keys before stage 0 of the outsourcing
                    // upload is started.
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .OutWorkFeedSOSetErpkey(result.ResponseCode, shipPost.First(), dicPost);
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .ShippingOrderUploadErp(shipPost, OrderType.OutSourcing, 0, null, log.ErpBatchId);
                    break;
                case "外协委外领料单保存":
                    var outSourceOrder = QueryShippingOrderByBillId(log.BillId.Value).FirstOrDefault();
                    List<double> assignIdListOutSource = new List<double>();
                    log.BillDtlIds.Split(',').ForEach(p => assignIdListOutSource.Add(Convert.ToDouble(p)));
                    // Selected assigns are grouped by ErpBillKey. For each key, the "SUB_PickMtrl"
                    // number is recorded and that key is submitted.
                    var outSourceGroup = outSourceOrder.ShippingOrderAssignList
                        .Where(s => assignIdListOutSource.Contains(s.Id)).ToList()
                        .GroupBy(p => p.ErpBillKey)
                        .ToDictionary(p => p.Key, s => s.ToList());
                    foreach (var item in outSourceGroup)
                    {
                        AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                            .SetShippingOrderAssignErpNo(item.Value, item.Key, "SUB_PickMtrl");
                        AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                            .OutWorkFeedSoSubmit(outSourceOrder.Id, item.Key);
                    }

                    break;
                case "委外领料单提交":
                    var outSourceAudit = QueryShippingOrderByBillId(log.BillId.Value).FirstOrDefault();
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .OutWorkFeedSoAudit(outSourceAudit.Id, log.BillDtlIds);
                    break;
                case "委外领料单保存":
                    // This save records each order's SourceKey, not its ErpKey, as the
                    // "SUB_PickMtrl" number, then starts stage 2.
                    var ship = QueryShippingOrderByBillId(log.BillId.Value);
                    foreach (var item in ship)
                    {
                        AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                            .SetShippingOrderErpNo(item, item.SourceKey, "SUB_PickMtrl");
                    }

                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .ShippingOrderUploadErp(ship, OrderType.OutSourcing, 2, null, log.ErpBatchId);
                    break;
                case "委外补料单保存":
                    // The feed save likewise uses SourceKey, recorded as the "SUB_FEEDMTRL"
                    // number.
                    var postFeed = QueryShippingOrderByBillId(log.BillId.Value);
                    foreach (var item in postFeed)
                    {
                        AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                            .SetShippingOrderErpNo(item, item.SourceKey, "SUB_FEEDMTRL");
                    }

                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .ShippingOrderUploadErp(postFeed, OrderType.OutSourcing, 2, null, log.ErpBatchId);
                    break;
                case "其他出库单创建":
                    var postCreateOtherOut = QueryShippingOrderByBillId(log.BillId.Value);
                    // PC-created other-out orders go to stage 3 with SourceType.Pc and no number
                    // is recorded first.
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>().ShippingOrderUploadErp(
                        postCreateOtherOut, OrderType.OtherOut, 3,
                        SourceType.Pc, log.ErpBatchId);
                    break;
                case "其他出库单保存":
                    // Each order's ErpKey is recorded as its "STK_MisDelivery" number before stage
                    // 3 with SourceType.Erp.
                    var postOtherOut = QueryShippingOrderByBillId(log.BillId.Value);
                    foreach (var item in postOtherOut)
                    {
                        AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                            .SetShippingOrderErpNo(item, item.ErpKey, "STK_MisDelivery");
                    }

                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .ShippingOrderUploadErp(postOtherOut, OrderType.OtherOut,
                            3, SourceType.Erp, log.ErpBatchId);
                    break;
                case "出库申请下推其他出库单":
                    var postSubmitOut = QueryShippingOrderByBillId(log.BillId.Value);
                    var othOut = postSubmitOut.FirstOrDefault();
                    // Every assign of the first order is grouped by detail id for
                    // MisDeliverySetErpkey.
                    var shippingOrderAssignsOthOut =
                        othOut.ShippingOrderAssignList.GroupBy(x => x.ShippingOrderDetailId)
                            .ToDictionary(x => x.Key, p => p.ToList());
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>().MisDeliverySetErpkey(
                        result.ResponseCode, othOut, shippingOrderAssignsOthOut);
                    // All detail ids of the order are passed to ForceSOTransferApply between
                    // writing the keys and starting stage 0.
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>().ForceSOTransferApply(
                        othOut.ShippingOrderDetailList.Select(p => p.Id).ToList());
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .ShippingOrderUploadErp(postSubmitOut,
                            OrderType.OtherOut, 0,
                            SourceType.Erp,
                            log.ErpBatchId);
                    break;
                case "其他出库单提交":
                    // The ERP-sourced and PC-sourced submits differ only in the SourceType they
                    // pass.
                    var postOtherOutSubmit = QueryShippingOrderByBillId(log.BillId.Value);
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>().ShippingOrderUploadErp(
                        postOtherOutSubmit, OrderType.OtherOut, 2,
                        SourceType.Erp, log.ErpBatchId);
                    break;
                case "PC其他出库单提交":
                    var postPcOutSubmit = QueryShippingOrderByBillId(log.BillId.Value);
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>().ShippingOrderUploadErp(
                        postPcOutSubmit, OrderType.OtherOut, 2,
                        SourceType.Pc, log.ErpBatchId);
                    break;
                case "生产领料单保存":
                    // Production pick saves record each ErpKey as the "PRD_PickMtrl" number; feed
                    // saves below use "PRD_FeedMtrl". Both then start stage 3.
                    var ProPost = QueryShippingOrderByBillId(log.BillId.Value);
                    foreach (var item in ProPost)
                    {
                        AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                            .SetShippingOrderErpNo(item, item.ErpKey, "PRD_PickMtrl");
                    }

                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .ShippingOrderUploadErp(ProPost, OrderType.Production,
                            3, null, log.ErpBatchId);
                    break;
                case "生产补料单保存":
                    var ProFeed = QueryShippingOrderByBillId(log.BillId.Value);
                    foreach (var item in ProFeed)
                    {
                        AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                            .SetShippingOrderErpNo(item, item.ErpKey, "PRD_FeedMtrl");
                    }

                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .ShippingOrderUploadErp(ProFeed, OrderType.Production,
                            3, null, log.ErpBatchId);

                    break;
                case "生产用料清单下推生产领料单":
                    var prodMn = QueryShippingOrderByBillId(log.BillId.Value);
                    var productionOrder = prodMn.FirstOrDefault();
                    // Every assign is grouped by detail id, and the keys are written under form
                    // "PRD_PickMtrl" before stage 0 is started. The feed push below does the same
                    // with "PRD_FeedMtrl".
                    var shippingOrderAssigns1 = productionOrder.ShippingOrderAssignList
                        .GroupBy(x => x.ShippingOrderDetailId)
                        .ToDictionary(x => x.Key, p => p.ToList());
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .WorkFeedSOSetErpkey("PRD_PickMtrl", result.ResponseCode, productionOrder,
                            shippingOrderAssigns1);
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .ShippingOrderUploadErp(prodMn, OrderType.Production,
                            0, null, log.ErpBatchId);
                    break;
                case "生产用料清单下推生产补料单":
                    var prodLoad = QueryShippingOrderByBillId(log.BillId.Value);
                    var productionLoad = prodLoad.FirstOrDefault();
                    var shippingOrderAssignsProdLoad = productionLoad.ShippingOrderAssignList
                        .GroupBy(x => x.ShippingOrderDetailId).ToDictionary(x => x.Key, p => p.ToList());
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .WorkFeedSOSetErpkey("PRD_FeedMtrl", result.ResponseCode, productionLoad,
                            shippingOrderAssignsProdLoad);
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .ShippingOrderUploadErp(prodLoad, OrderType.Production,
                            0, null, log.ErpBatchId);

                    break;
                case "生产领料单提交":
                case "生产补料单提交":
                    // Pick and feed submits share the stage 2 production upload.
                    var prodPay = QueryShippingOrderByBillId(log.BillId.Value);
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>().ShippingOrderUploadErp(prodPay,
                        OrderType.Production, 2, null, log.ErpBatchId);
                    break;
                case "工单补料单创建上传保存":
                    // Each order is uploaded alone in a one-item list, with its SourceKey recorded
                    // as the "PRD_FeedMtrl" number just before.
                    foreach (var item in QueryShippingOrderByBillId(log.BillId.Value))
                    {
                        AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                            .SetShippingOrderErpNo(item, item.SourceKey, "PRD_FeedMtrl");
                        var feedOrders = new List<CYVIVO.WMS.Shipment.ShippingOrder>() {item};
                        AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                            .ShippingOrderUploadErp(feedOrders, OrderType.Production, 2,
                                SourceType.Erp, log.ErpBatchId);
                    }

                    break;
                case "生产退料单反审核":
                    var asnPr = RF.GetById<Asn>(log.BillId);
                    List<Asn> prAsns = new List<Asn>() {asnPr};
                    // The ASN is wrapped in a one-item list and passed with stage argument 11 for
                    // the reverse upload.
                    AppRuntime.Service.Resolve<AsnServiceUploadController>().UploadMaterialReturnReverse(11, prAsns);
                    break;
                case "委外退料单保存":
                    var purMrSubmit = RF.GetById<Asn>(log.BillId);
                    // The audit parameter identifies the ERP document by the ASN's SourceKey. The
                    // new response code is recorded as the "SUB_RETURNMTRL" number.
                    var purSubParam = new EventMessages.ErpUpdaLoad.Data.AuditParam();
                    purSubParam.Ids = purMrSubmit.SourceKey;
                    AppRuntime.Service.Resolve<AsnUploadController>().SetAsnErpNo(purMrSubmit,
                        result.ResponseCode, "SUB_RETURNMTRL");
                    // All detail ids of the ASN are joined with ',' and passed to the audit
                    // upload.
                    var asnDetailIdsAuthor = string.Join(",", purMrSubmit.AsnDetailList.Select(p => p.Id));
                    AppRuntime.Service.Resolve<AsnUploadController>().AsnUploadErpAudit("委外退料单审核",
                        "SUB_RETURNMTRL",
                        purMrSubmit.No, purMrSubmit.Id, asnDetailIdsAuthor, purSubParam, log.ErpBatchId);
                    break;
                case "生产用料清单下推生产退料单":
                    var asnDetail = RF.GetById<Asn>(log.BillId);
                    List<Asn> asnL = new List<Asn>() {asnDetail};
                    // The push response code is written onto the ASN before stage 0 of the
                    // back-of-feed upload.
                    AppRuntime.Service.Resolve<AsnServiceUploadController>()
                        .SetPickMtrlErpkey(result.ResponseCode, asnDetail);
                    AppRuntime.Service.Resolve<AsnServiceUploadController>()
                        .UploadExternalSystem(asnL, OrderType.BackOfFeed,
                            0,
                            null, null, log.ErpBatchId);
                    break;
                case "工序汇报下推生产入库单":
                    var finshWorkUploaded = RF.GetById<Asn>(log.BillId);
                    List<Asn> finshWorkInASN = new List<Asn>() {finshWorkUploaded};
                    // Finished-in-stock keys are set first, then stage 0 runs with
                    // TransactionType.InvFinishedIn.
                    AppRuntime.Service.Resolve<AsnServiceUploadController>()
                        .SetFinishedInStockErpkey(result.ResponseCode, finshWorkUploaded);
                    AppRuntime.Service.Resolve<AsnServiceUploadController>().UploadExternalSystem(finshWorkInASN,
                        OrderType.FinishedInStock, 0,
                        TransactionType.InvFinishedIn, null, log.ErpBatchId);
                    break;
                case "生产入库单提交":
                    // The submit (stage 2) and the warehouse change (stage 3) below each resend a
                    // single ASN.
                    var asnDetailSub = RF.GetById<Asn>(log.BillId);
                    List<Asn> asnDetailSubList = new List<Asn>() {asnDetailSub};
                    AppRuntime.Service.Resolve<AsnServiceUploadController>().UploadExternalSystem(
                        asnDetailSubList,
                        OrderType.FinishedInStock, 2, null, null,
                        log.ErpBatchId);
                    break;
                case "生产入库单修改仓库":
                    var asnDetailUpdata = RF.GetById<Asn>(log.BillId);
                    List<Asn> asnListUpdate = new List<Asn>() {asnDetailUpdata};
                    AppRuntime.Service.Resolve<AsnServiceUploadController>().UploadExternalSystem(
                        asnListUpdate,
                        OrderType.FinishedInStock, 3, null, null,
                        log.ErpBatchId);
                    break;
                case "生产入库单上传保存":
                    var finishedInStock = RF.GetById<Asn>(log.BillId);
                    List<Asn> finishedInStockList = new List<Asn>() {finishedInStock};
                    // The response code is recorded as the "PRD_INSTOCK" number before the same
                    // ASN is submitted with stage 2.
                    AppRuntime.Service.Resolve<AsnServiceUploadController>().SetAsnErpNo(finishedInStock,
                        result.ResponseCode, "PRD_INSTOCK");
                    AppRuntime.Service.Resolve<AsnServiceUploadController>().UploadExternalSystem(
                        finishedInStockList,
                        OrderType.FinishedInStock, 2, null, null,
                        log.ErpBatchId);
                    break;
                case "采购订单下推收料通知单":
                    var asn = RF.GetById<Asn>(log.BillId);
                    // The ERP key from the purchase order push is written onto the ASN, then stage
                    // 0 of the purchase receipt upload runs.
                    AppRuntime.Service.Resolve<AsnServiceUploadController>()
                        .SetErpkey(result.ResponseCode, asn);
                    List<Asn> AsnL = new List<Asn>() {asn};
                    AppRuntime.Service.Resolve<AsnServiceUploadController>().UploadExternalSystem(
                        AsnL.ToList(),
                        OrderType.PurchaseReceipt, 0, null, null, log.ErpBatchId);
                    break;
                case "收料通知单保存":
                    var jitaAsn = new List<Asn>();
                    jitaAsn.Add(RF.GetById<Asn>(log.BillId));
                    AppRuntime.Service.Resolve<AsnServiceUploadController>().UploadExternalSystem(
                        jitaAsn.ToList(),
                        OrderType.PurchaseReceipt, 3,
                        null, null, log.ErpBatchId);
                    break;
                case "收料通知单审核":
                    // On audit success only the "PUR_ReceiveBill" number is recorded; no further
                    // upload follows.
                    var auditasn = RF.GetById<Asn>(log.BillId);
                    AppRuntime.Service.Resolve<AsnServiceUploadController>()
                        .SetAsnErpNo(auditasn, result.ResponseCode, "PUR_ReceiveBill");
                    break;
                case "收料通知单下推采购入库单":
                    List<double> asnIds = new List<double>();
                    // double.Parse throws FormatException on an empty or non-numeric item.
                    foreach (var id in log.BillDtlIds.Split(','))
                    {
                        asnIds.Add(double.Parse(id));
                    }

                    var invTransactionController = AppRuntime.Service.Resolve<InvTransactionController>();
                    AsnService asnService = AppRuntime.Service.Resolve<AsnService>();
                    // The parsed ids select inventory transactions. Their BillDtlId values, which
                    // must all be non-null, select the ASN details loaded with view properties.
                    var invTransactions = invTransactionController.GetInvTransactions(asnIds).ToList();
                    var asnDetailIds = invTransactions.Select(p => p.BillDtlId.Value).ToList();
                    EntityList<AsnDetail> asnDetails =
                        asnService.GetAsnDetailList(asnDetailIds, new EagerLoadOptions().LoadWithViewProperty());
                    // Only the first loaded ASN detail is passed, together with every matching
                    // transaction. After that, the upload continues with stage 0 for the parsed
                    // ids.
                    AppRuntime.Service.Resolve<AsnServiceUploadController>().SetAsnDetaiErpkey(
                        result.ResponseCode, asnDetails.FirstOrDefault(), invTransactions);
                    AppRuntime.Service.Resolve<IAsnErpUpload>()
                        .UploadExternalSystem(0, asnIds, true, log.ErpBatchId);
                    break;
                case "采购入库单保存":
                    List<double> asnDetilIds = new List<double>();
                    foreach (var id in log.BillDtlIds.Split(','))
                    {
                        asnDetilIds.Add(double.Parse(id));
                    }

                    var invTransactionControllerpost =
                        AppRuntime.Service.Resolve<InvTransactionController>();
                    AsnService asnServicepost = AppRuntime.Service.Resolve<AsnService>();
                    var invTransactionspost =
                        invTransactionControllerpost.GetInvTransactions(asnDetilIds).ToList();
                    var asnDetailIdspost = invTransactionspost.Select(p => p.BillDtlId.Value)
                        .ToList();
                    EntityList<AsnDetail> asnDetailspost =
                        asnServicepost.GetAsnDetailList(asnDetailIdspost,
                            new EagerLoadOptions().LoadWithViewProperty());
                    // This save sets the detail keys the same way as the push above, but starts no
                    // further upload.
                    AppRuntime.Service.Resolve<AsnServiceUploadController>().SetAsnDetaiErpkey(
                        result.ResponseCode, asnDetailspost.FirstOrDefault(), invTransactionspost);
                    break;
                case "其他入库单审核":
                    var modelAsnAudit = RF.GetById<Asn>(log.BillId);
                    AppRuntime.Service.Resolve<AsnServiceUploadController>().SetAsnErpNo(modelAsnAudit,
                        result.ResponseCode, "STK_MISCELLANEOUS");
                    break;
                case "其他入库单保存":
                    var pcReturnReverse = RF.GetById<Asn>(log.BillId);
                    List<Asn> asnEntities = new List<Asn>() {pcReturnReverse};
                    // The response code is recorded as the "STK_MISCELLANEOUS" number, then the
                    // audit upload is started under code "其他入库单审核".
                    AppRuntime.Service.Resolve<AsnServiceUploadController>().SetAsnErpNo(pcReturnReverse,
                        result.ResponseCode, "STK_MISCELLANEOUS");
                    AppRuntime.Service.Resolve<AsnServiceUploadController>().AsnUplogadAudit(
                        asnEntities, "其他入库单审核",
                        "STK_MISCELLANEOUS", null, log.ErpBatchId);
                    break;

                case "任务单报工":
                    CYVIVO.MES.TaskManagement.Dispatchs.DispatchTask dispatchTask = RF.GetById<CYVIVO.MES.TaskManagement.Dispatchs.DispatchTask>(log.BillId);
                    // The stored request is read back as WorkProcessPushParam. The quantity passed
                    // on is the sum of QuaQty over every DetailIds entry of every Datas item:
                    // entries of 2, 3 and 5 give 10.
                    var requestModel = JsonConvert.DeserializeObject<WorkProcessPushParam>(log.RequestStr);
                    AppRuntime.Service.Resolve<ReportController>().UpdateTaskErpResponse(dispatchTask,result.ResponseCode,result.ResponseNo, requestModel.Datas.SelectMany(TempN => TempN.DetailIds).Sum(TempN => TempN.QuaQty));
                    break;
                case "销售退货上传审核":
                    var reverseAsn = RF.GetById<Asn>(log.BillId);
                    // On a successful sales-return audit only the "SAL_RETURNSTOCK" number is
                    // recorded.
                    AppRuntime.Service.Resolve<AsnServiceUploadController>().SetAsnErpNo(reverseAsn,
                        result.ResponseCode, "SAL_RETURNSTOCK");
                    break;
                case "委外用料清单下推委外退料单":
                    var asnOut = RF.GetById<Asn>(log.BillId);
                    // The push and the PC save differ only in stage argument, 0 against 3. Both
                    // write the returned key before uploading.
                    AppRuntime.Service.Resolve<AsnServiceUploadController>()
                        .SetOutMaterialReturnErpkey(result.ResponseCode, asnOut);
                    List<Asn> asnLsOut = new List<Asn>() {asnOut};
                    AppRuntime.Service.Resolve<AsnServiceUploadController>().UploadExternalSystem(asnLsOut,
                        OrderType.Subreq, 0, null, null,
                        log.ErpBatchId);
                    break;
                case "PC委外退料单保存":
                    var asnOutPc = RF.GetById<Asn>(log.BillId);
                    AppRuntime.Service.Resolve<AsnServiceUploadController>()
                        .SetOutMaterialReturnErpkey(result.ResponseCode, asnOutPc);
                    List<Asn> asnLsOutPc = new List<Asn>() {asnOutPc};
                    AppRuntime.Service.Resolve<AsnServiceUploadController>().UploadExternalSystem(asnLsOutPc,
                        OrderType.Subreq, 3, null, null,
                        log.ErpBatchId);
                    break;
                case "委外退料单提交":
                    var asnOutSubmit = RF.GetById<Asn>(log.BillId);
                    List<Asn> asnLsOutSubmit = new List<Asn>() {asnOutSubmit};
                    AppRuntime.Service.Resolve<AsnServiceUploadController>().UploadExternalSystem(asnLsOutSubmit,
                        OrderType.Subreq, 2, null, null,
                        log.ErpBatchId);
                    break;
                case "销售退货单保存":
                    var saleReturn = RF.GetById<Asn>(log.BillId);
                    // The response code is recorded as the "SAL_RETURNSTOCK" number, then the
                    // audit upload starts under code "销售退货上传审核".
                    AppRuntime.Service.Resolve<AsnServiceUploadController>().SetAsnErpNo(saleReturn,
                        result.ResponseCode, "SAL_RETURNSTOCK");
                    List<Asn> returnAsn = new List<Asn> {saleReturn};
                    AppRuntime.Service.Resolve<AsnServiceUploadController>()
                        .AsnUplogadAudit(returnAsn, "销售退货上传审核",
                            "SAL_RETURNSTOCK", null, log.ErpBatchId);
                    break;
            }
        }

        /// <summary>
        /// Copies the response fields of the SapResult into the event-message result. IsSuccess is
        /// set to true whatever the ERP answered, and Message and RequestStr are not copied.
        /// </summary>
        public virtual ErpUpLoadResult GetErpUpLoadResult(SapResult sapResult)
        {
            ErpUpLoadResult erpUpLowdResult = new ErpUpLoadResult();
            erpUpLowdResult.ResponseStr = sapResult.ResponseStr;
            erpUpLowdResult.IsSuccess = true;
            erpUpLowdResult.Result = sapResult.Result;
            erpUpLowdResult.ResponseCode = sapResult.ResponseCode;
            erpUpLowdResult.ResponseNo = sapResult.ResponseNo;
            return erpUpLowdResult;
        }

        /// <summary>
        /// Reloads the given logs, rebuilds each request where ReGenerateRequestStr has a case, and
        /// resends it. An exception from one log propagates and ends the loop, unlike
        /// RetryUploadTransaction, which counts the failure and goes on.
        /// </summary>
        public virtual void ReErpUpload(List<double> ids)
        {
            var uploadTransLogList =
                AppRuntime.Service.Resolve<UploadBaseController>().GetSystemUploadTransactionLogById(ids);
            foreach (var log in uploadTransLogList)
            {
                ReGenerateRequestStr(log);
                AppRuntime.Service.Resolve<UpLoadController>().ReUploadErpData(log);
            }
        }

        /// <summary>
        /// Builds a BillId-to-ERP-response-code map for bill numbers that have a failed
        /// "PUR_ReceiveBill" log.
        /// </summary>
        public virtual Dictionary<double?, string> SetErpKey()
        {
            var sysUploadTransLogs = DB.Query<SysUploadTransLog>().Where(TempN =>
                    TempN.RequestState == RequestState.Fail && TempN.InterfaceName == "PUR_ReceiveBill")
                .Select(TempN => TempN.BillNo).ToList();
            List<string> BillNoList = sysUploadTransLogs.Select(TempN => TempN.BillNo).Distinct()
                .ToList();
            // The second query filters only by bill number, non-empty code and non-null BillId, so
            // codes logged under any interface for those bill numbers can be chosen. With no
            // OrderBy, the first row the database returns for a BillId wins.
            var dic = DB.Query<SysUploadTransLog>()
                .Where(TempN => BillNoList.Contains(TempN.BillNo) && TempN.ResponseCode != "" && TempN.BillId != null)
                .ToList()
                .GroupBy(TempN => TempN.BillId).ToDictionary(TempN => TempN.Key,
                    TempN => TempN.FirstOrDefault()?.ResponseCode);


            return dic;
        }

        /// <summary>
        /// Rebuilds the request string of an ASN receipt log from the current ASN data. This
        /// happens only when the ASN upload config is SynchronousUpload; otherwise the log is left
        /// untouched. Throws ValidationException when the ASN no longer exists.
        /// </summary>
        public virtual void ErpUpload(SysUploadTransLog log)
        {
            var receiptAndPutawayWayControllerConfig =
                ConfigService.GetConfig<AsnUploapConfigConfigValue>(new AsnUploapConfig(), typeof(Asn));
            if (receiptAndPutawayWayControllerConfig.AsnUploap == AsnUploapType.SynchronousUpload)
            {
                var asn = RF.GetById<Asn>(log.BillId);
                if (asn == null)
                {
                    throw new ValidationException("ASN{0}不存在。".L10nFormat(log.BillId));
                }

                List<Asn> asns = new List<Asn>() {asn};
                // The stage starts at 0, which is also the value used for "收料通知单保存" and for any
                // code not listed below.
                var operationType = 0;
                TransactionType? postT = default(TransactionType?);
                switch (log.InterfaceCode)
                {
                    case "采购订单下推收料通知单":
                        operationType = 1;
                        break;
                    case "收料通知单保存":
                        operationType = 0;
                        break;
                    case "收料通知单审核":
                        operationType = 2;
                        break;
                    case "收料通知单提交":
                        operationType = 3;
                        break;
                    case "收料通知单下推采购入库单":
                        operationType = 1;
                        postT = TransactionType.PurchaseIn;
                        break;
                    default:
                        break;
                }

                // The push to purchase inbound takes its own route through IAsnErpUpload with the
                // parsed detail ids. The ASN loaded above then serves only as an existence check.
                if (log.InterfaceCode == "收料通知单下推采购入库单")
                {
                    List<double> asnIds = new List<double>();
                    foreach (var id in log.BillDtlIds.Split(','))
                    {
                        asnIds.Add(double.Parse(id));
                    }

                    log.RequestStr =
                        AppRuntime.Service.Resolve<IAsnErpUpload>().UploadExternalSystem(1, asnIds, true, null);
                }
                else
                {
                    // The new request text replaces the stored one and is saved, so a later
                    // ReUploadErpData sends this regenerated text.
                    log.RequestStr = AppRuntime.Service.Resolve<AsnServiceUploadController>().UploadExternalSystem(
                        asns.ToList(),
                        OrderType.PurchaseReceipt, operationType, postT, true, null, log.Id);
                }

                log.Save();
            }
        }

        /// <summary>
        /// Rebuilds log.RequestStr from current bill data for the interface codes listed here. Logs
        /// with other codes keep their stored request. Called before ReUploadErpData by ReErpUpload
        /// and RetryUploadTransaction, but not by RetryUploadTaskReport.
        /// </summary>
        public virtual void ReGenerateRequestStr(SysUploadTransLog log)
        {
            switch (log.InterfaceCode)
            {
                case "退料申请单创建":
                    // Only details still in state Unpost, and their assigns, go into the rebuilt
                    // return application request.
                    var shippingOrder = RF.GetById<CYVIVO.WMS.Shipment.ShippingOrder>(log.BillId);
                    List<double> shippingIdList =
                        shippingOrder.ShippingOrderDetailList.Where(s =>
                            s.OrderState == ShippingOrderState.Unpost).Select(p => p.Id).ToList();
                    var shippingOrderAssigns =
                        AppRuntime.Service.Resolve<ShippingOrderController>().GetShippingOrderAssigns(shippingIdList)
                            .ToList();
                    var appParam = AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .CreatePurMrAppUpLoadParam(shippingOrder, shippingOrderAssigns);
                    log.RequestStr = JsonConvert.SerializeObject(appParam);
                    break;
                case "收料通知单保存":
                case "收料通知单审核":
                case "收料通知单提交":
                case "采购订单下推收料通知单":
                case "收料通知单下推采购入库单":
                    ErpUpload(log);
                    break;
                case "工单补料单创建上传保存":
                    var feedSo = RF.GetById<CYVIVO.WMS.Shipment.ShippingOrder>(log.BillId);
                    var shippingOrderDetailList = feedSo.ShippingOrderDetailList.Where(s =>
                        s.OrderState == ShippingOrderState.Unpost);
                    // All() returns true on an empty sequence, so this breaks and keeps the old
                    // request both when no Unpost detail is left and when none of them has a
                    // SourceKey.
                    if (shippingOrderDetailList.All(s => s.SourceKey == null))
                    {
                        break;
                    }

                    // Three lookups are built for the parameter builder: Unpost details by
                    // SourceKey, assigns by detail id, and serial numbers by assign id.
                    var assignGroup = shippingOrderDetailList.GroupBy(s => s.SourceKey)
                        .ToDictionary(s => s.Key, p => p.ToList());
                    var idGroup = feedSo.ShippingOrderAssignList.GroupBy(p => p.ShippingOrderDetailId)
                        .ToDictionary(s => s.Key, p => p.ToList());
                    var snListGroup = feedSo.ShippingOrderSnList.GroupBy(p => p.AssignId)
                        .ToDictionary(s => s.Key, p => p.ToList());
                    var workParam = AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .WorkFeedMtrlCreateUpLoadParam(feedSo, assignGroup, idGroup, snListGroup);
                    log.RequestStr = JsonConvert.SerializeObject(workParam);
                    break;
                case "销售出库单保存":
                    List<double> assignIdListSaleOutPut = new List<double>();
                    var shippingSaleOut = RF.GetById<CYVIVO.WMS.Shipment.ShippingOrder>(log.BillId);
                    // BillDtlIds holds comma-separated assign ids here; they select which assigns
                    // of the shipping order are rebuilt.
                    log.BillDtlIds.Split(',').ForEach(p => assignIdListSaleOutPut.Add(Convert.ToDouble(p)));
                    var shippingOrderAssignSos = shippingSaleOut.ShippingOrderAssignList.ToList()
                        .Where(s => assignIdListSaleOutPut.Contains(s.Id))
                        .ToList();
                    var shippingOrderSnGroup = AppRuntime.Service.Resolve<ShippingOrderService>()
                        .GetShippingOrderSns(shippingSaleOut.Id)
                        .ToList()
                        .GroupBy(p => p.AssignId)
                        .ToDictionary(s => s.Key, p => p.ToList());
                    // The ERP bill key is taken from the first selected assign, so indexing throws
                    // ArgumentOutOfRangeException when none of the listed ids match.
                    var saveParam = AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                        .SaleOutCreateUpLoadParam(shippingSaleOut, shippingOrderSnGroup, shippingOrderAssignSos,
                            shippingOrderAssignSos[0].ErpBillKey);
                    log.RequestStr = JsonConvert.SerializeObject(saveParam);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Queries the ERP form for the record whose FID equals ResponseCode. Single quotes are
        /// doubled before the value goes into the filter text, so "12'3" becomes "and FID =
        /// '12''3'".
        /// </summary>
        public EventMessages.ErpUpdaLoad.Data.ErpUpLoadResult GetReceiveBillRes<T>(string FromId, string ResponseCode, T Model)
        {
            PostQueryParam<T> postDown = new PostQueryParam<T>(Model, null, false, false,
                "and FID = '{0}'".L10nFormat(ResponseCode?.Replace("'", "''")), "")
            {
                FormId = FromId
            };
            var res = new QueryController().ErpDownloadItems(postDown, Model);
            return new EventMessages.ErpUpdaLoad.Data.ErpUpLoadResult()
            {
                Result = res.Result,
                IsSuccess = res.IsSuccess,
                ResponseCode = res.ResponseCode
            };
        }

        /// <summary>
        /// Runs an ERP query with caller-supplied filter text and logs it through SaveERPInfLog
        /// whether it succeeds or fails. Exceptions are caught, so a failed query returns the empty
        /// list created at the start. If Result is not a List&lt;T&gt;, the cast gives null and
        /// null is returned.
        /// </summary>
        public List<T> GetErpParamList<T>(string FromId, string criteria, T Model)
        {
            List<T> list = new List<T>();
            // The start and end times come from the database clock through ErpInterfaceLog, not
            // from DateTime.Now.
            DateTime startTime = RF.Find<ErpInterfaceLog>().GetDbTime();
            string requestStr = string.Empty;
            string ResponseStr = string.Empty;
            string ErrorMessage = string.Empty;
            var desc = TranslationFromId(FromId);
            PostQueryParam<T> postDown = new PostQueryParam<T>(Model, null, false, false,
                "{0}".L10nFormat(criteria), "")
            {
                FormId = FromId
            };
            requestStr = JsonConvert.SerializeObject(postDown);
            try
            {
                var res = new QueryController().ErpDownloadItems(postDown, Model);
                list = res.Result as List<T>;
                ResponseStr = JsonConvert.SerializeObject(list);
            }
            catch (Exception ex)
            {
                // The innermost exception's message is logged, and ResponseStr stays empty on this
                // path.
                ErrorMessage = ex.GetBaseException().Message;
            }
            finally
            {
                // This runs after both success and failure, so every query attempt leaves one
                // interface log.
                DateTime endTime = RF.Find<ErpInterfaceLog>().GetDbTime();
                AppRuntime.Service.Resolve<UploadBaseController>().SaveERPInfLog(desc,
                    JobDirection.MomQueryK3,
                    startTime, endTime, ErrorMessage, requestStr, ResponseStr, "UploadController.GetErpParamList");
            }

            return list;
        }

        /// <summary>
        /// Supplies the description stored in the query log: "SUB_SUBREQORDER" has its own text,
        /// and every other form id shares one generic description.
        /// </summary>
        public virtual string TranslationFromId(string fromId)
        {
            if (fromId == "SUB_SUBREQORDER")
            {
                return "委外齐套查询";
            }

            return "查询ERP单据";
        }

        /// <summary>
        /// Returns the IsUpLoad flag read from SynchronousUploadConfig.
        /// </summary>
        public bool GetErpIsUpLoad()
        {
            var receiptAndPutawayWayControllerConfig =
                ConfigService.GetConfig<IsUpLoadlConfigValue>(new SynchronousUploadConfig());
            return receiptAndPutawayWayControllerConfig.IsUpLoad;
        }

        /// <summary>
        /// Builds (OrderType, TransactionType) pairs from the upload rule details and retries their
        /// pending transactions. A null or empty id list means no id filter is applied.
        /// </summary>
        public virtual string TransactionRetryUploadTransaction(List<double> UploadTransactionIds = null)
        {
            List<Tuple<OrderType, TransactionType>> tuples = new List<Tuple<OrderType, TransactionType>>();
            foreach (var item in GetUploadTransactionRuleDtls())
            {
                tuples.Add(new Tuple<OrderType, TransactionType>(item.OrderType, item.TransactionType));
            }

            return RetryUploadTransaction(tuples, UploadTransactionIds);
        }


        public virtual string RetryUploadTransaction(List<Tuple<OrderType, TransactionType>> tuples,
            List<double> UploadTransactionIds = null)
        {
            Expression<Func<UploadTransaction, bool>> where = null;
            // where stays null for a null or empty list, so GetUnUploadTransactions receives no id
            // restriction.
            if (UploadTransactionIds != null && UploadTransactionIds.Count > 0)
            {
                where = p => UploadTransactionIds.Contains(p.Id);
            }

            var uploadTransactions = GetUnUploadTransactions(tuples, where);
            // Distinct batch ids of the pending transactions select the system logs to retry, so
            // transactions that share a batch lead to the same logs.
            var erbBatchIds = uploadTransactions.Select(TempN => TempN.ErpBatchId).Distinct().ToList();

            var unUploadTransactions =
                AppRuntime.Service.Resolve<UploadBaseController>().GetSystemUploadTransactionLogByState(erbBatchIds);

            // Nothing to retry returns the zero-count summary without touching any log.
            if (unUploadTransactions.Count <= 0)
            {
                return "执行总记录[0]条";
            }

            var successNum = 0;
            var errorNum = 0;

            // Each log is retried on its own. An exception is counted as a failure and marks that
            // log Error with the message in Remark, and the loop continues. Any state other than
            // Success, including Running, counts as failed: 5 logs with 3 successes, 1 still
            // Running and 1 exception give "执行总记录[5]条，成功[3]条，失败[2]条。"
            foreach (var system in unUploadTransactions)
            {
                try
                {
                    var res = RetryUploadTransaction(system);
                    if (res == RequestState.Success)
                    {
                        successNum++;
                    }
                    else
                    {
                        errorNum++;
                    }
                }
                catch (Exception e)
                {
                    errorNum++;
                    system.RequestState = RequestState.Error;
                    system.Remark = e.Message;
                    system.Save();
                }
            }

            return "执行总记录[{0}]条，成功[{1}]条，失败[{2}]条。".L10nFormat(unUploadTransactions.Count, successNum, errorNum);
        }

        /// <summary>
        /// Rebuilds the log's request where possible, then resends it through the
        /// container-resolved UpLoadController.
        /// </summary>
        public virtual RequestState RetryUploadTransaction(SysUploadTransLog sysUploadTransLog)
        {
            ReGenerateRequestStr(sysUploadTransLog);
            return AppRuntime.Service.Resolve<UpLoadController>()
                .ReUploadErpData(sysUploadTransLog);
        }

        /// <summary>
        /// Writes an interface log in the K3ToMom direction with no error message.
        /// </summary>
        public void SaveErpToMomLog(string dec, DateTime start, DateTime end,
            string requestContent, string responseContent, string programePath)
        {
            SaveERPInfLog(dec, JobDirection.K3ToMom, start, end, null, requestContent, responseContent,
                programePath);
        }

        /// <summary>
        /// 批量写上传日志
        /// </summary>
        public virtual void WriteLogs(IEnumerable<ErpUploadModel> logs)
        {
            // A null sequence is treated as empty. Each model becomes a new SysUploadTransLog
            // saved at once; its integer RequestState is cast to the enum, and ErpBatchId and
            // RetryCount are not copied.
            foreach (var item in logs ?? Enumerable.Empty<ErpUploadModel>())
            {
                var log = new SysUploadTransLog
                {
                    InterfaceCode = item.InterfaceCode, InterfaceName = item.InterfaceName, OperationType = item.OperationType,
                    MBLNR = item.MBLNR, BillNo = item.BillNo, BillId = item.BillId, BillDtlIds = item.BillDtlIds, Remark = item.Remark,
                    RequestState = (RequestState)item.RequestState, ResponseCode = item.ResponseCode, ResponseMessage = item.ResponseMessage,
                    RequestStr = item.RequestStr, ResponseStr = item.ResponseStr, RequestDate = item.RequestDate, ResponseDate = item.ResponseDate
                };
                log.Save();
            }
        }

        /// <summary>
        /// 给定单号中已有该操作类型（cloudTypeIndex）成功上传日志的单号
        /// </summary>
        public virtual List<string> GetExistLogByBillIds(List<string> billNos, int cloudTypeIndex)
        {
            // Null or empty input returns an empty list without querying. Otherwise the result
            // holds distinct bill numbers that already have a Success log for the operation label
            // of cloudTypeIndex.
            if (billNos == null || billNos.Count == 0) return new List<string>();
            var operationType = ((CloudType)cloudTypeIndex).ToLabel();
            return Query<SysUploadTransLog>()
                .Where(p => billNos.Contains(p.BillNo) && p.OperationType == operationType && p.RequestState == RequestState.Success)
                .ToList().Select(p => p.BillNo).Distinct().ToList();
        }

        /// <summary>
        /// 单号是否已有该操作（如"下推"）的成功上传日志
        /// </summary>
        public virtual bool GetExistLogByBillNo(string billNo, string operationType)
        {
            // operationType must be the stored label text, such as "下推"; the result is true when
            // at least one Success log matches the bill number.
            return Query<SysUploadTransLog>()
                .Where(p => p.BillNo == billNo && p.OperationType == operationType && p.RequestState == RequestState.Success)
                .FirstOrDefault() != null;
        }

        /// <summary>
        /// 上传报工到ERP
        /// </summary>
        public virtual string RetryUploadTaskReport()
        {
            // Retries report logs that are Running or Fail, ordered by BillId. The stored
            // RequestStr is resent without ReGenerateRequestStr.
            var list = Query<SysUploadTransLog>()
                .Where(p => p.InterfaceCode == "任务单报工" && (p.RequestState == RequestState.Running || p.RequestState==RequestState.Fail)).OrderBy(p=>p.BillId).ToList();

            if (list.Count <= 0)
            {
                return "执行总记录[0]条";
            }

            var successNum = 0;
            var errorNum = 0;

            // Counting and error handling follow RetryUploadTransaction: an exception marks the
            // log Error, stores the message in Remark, and the loop continues.
            foreach (var system in list)
            {
                try
                {
                    var res = AppRuntime.Service.Resolve<UpLoadController>().ReUploadErpData(system);
                    if (res == RequestState.Success)
                    {
                        successNum++;
                    }
                    else
                    {
                        errorNum++;
                    }
                }
                catch (Exception e)
                {
                    errorNum++;
                    system.RequestState = RequestState.Error;
                    system.Remark = e.Message;
                    system.Save();
                }
            }

            return "执行总记录[{0}]条，成功[{1}]条，失败[{2}]条。".L10nFormat(list.Count, successNum, errorNum);
        }

        /// <summary>
        /// 飞书发送通知
        /// </summary>
        public virtual void FeiShuBatchSendMsg(List<string> mobiles, string msg, string address)
        {
            // Delegates directly to FeiShuHelper.FeiShuBatchSendMsg with the same arguments.
            FeiShuHelper.FeiShuBatchSendMsg(mobiles, msg, address);
        }

        public virtual void FeiShuBatchSendMsgByOrg(List<string> orgList, string msg, string address)
        {
            // Collects the phone numbers of employees linked through Org2Employee to organizations
            // whose name is in orgList, skipping null phones. Distinct means an employee in
            // several listed organizations gets one entry, and an empty orgList matches no one.
            var list = DB.Query<Employee>()
                .Join<Org2Employee>((a, b) => a.Id == b.EmployeeId)
                .Join<Org2Employee,Organization>((c,d)=>c.OrganizationId==d.Id)
                .Where<Organization>((e , f) => orgList.Contains(f.Name)&&e.Phone!=null)
                .Select(p=>p.Phone)
                .ToList().Distinct()
                .ToList();

            FeiShuBatchSendMsg(list, msg, address);
        }
        /// <summary>
        /// The "OA.CreateFlowUrl" config value and ApiUrl are joined with no separator added, so
        /// any slash between them must already be present in one of the two.
        /// </summary>
        public string HttpSendOA(string ApiUrl , string no,byte[] content, string fileName)
        {
            SRMHttpHelper helper = new SRMHttpHelper();
            var url = CYVIVO.Core.Common.AppConfiguration.GetConfig<string>("OA.CreateFlowUrl");
            url = url + ApiUrl;
            return helper.HttpSendOACreateFlow(url, no,content, fileName);

        }
    }


}
