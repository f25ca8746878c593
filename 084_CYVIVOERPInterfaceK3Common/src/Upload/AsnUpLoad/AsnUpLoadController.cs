/*
 * Sends inbound inventory transactions for goods-receipt notices (Asn) to an external ERP, and
 * writes the keys the ERP returns back onto the local records. UploadExternalSystem loads the
 * transactions by id, rejects unknown ids and drops internal-use ones. It then narrows them by
 * order type, transaction type and bill, and hands the first matching bill to
 * UploadPurchaseInStorage. That method builds either save payloads (CreateInStockSaveParam or
 * CreateTransactionInStockSaveParam) or push payloads and sends them through IErpUpload. On a
 * successful response, SetAsnDetaiErpkey reads the created bill back from the ERP and stores its
 * key and number on the Asn, the AsnDetail and the matching transactions. A successful push then
 * calls the save path again. The remaining members are small queries: an upload-behaviour config
 * lookup, batch auditing of unfinished ASNs for a work order, a check for open return notices, and
 * a serial-number-management check.
 */
using Newtonsoft.Json;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Enums;
using CYVIVO.Core.InvOrgExt;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using static CYVIVO.EventMessages.ErpUpdaLoad.Data.PurReceiveBillRes;
using UploadType = CYVIVO.EventMessages.ErpUpdaLoad.ErpUploadType;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using CYVIVO.Inventory;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Logging;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Receipt.Receipt;
using CYVIVO.WMS.Receipt.Receipt.Configs;
using CYVIVO.WMS.Receipt.Receipt.Data;
using CYVIVO.WMS.Receipt.Receipt.Service;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.ERPInterface.K3.Common.Upload.AsnUpLoad
{
    /// <summary>
    /// Every public member is virtual, so a derived controller can replace any single step, such as
    /// payload building or key write-back, without copying the rest of the flow.
    /// </summary>
    public class AsnUpLoadController : DomainController, IAsnErpUpload
    {
        /// <summary>
        /// 生产退料回传 ERP 的上传方式（取配置）
        /// </summary>
        public virtual UploadBehavior? GetRetreatItemUploadErpConfig()
        {
            // The config is looked up with typeof(Asn) as its scope. The result is nullable, so
            // callers must handle the case where no behaviour is set.
            return ConfigService.GetConfig(new CYVIVO.LES.RetreatItemManage.Config.RetreatItemUploadErpConfig(), typeof(Asn)).UploadBehavior;
        }

        /// 收料通知单入库交易单上传（适用供应商送货自动创建收料通知单,药厂委外任务单的自动创建实收）
        public virtual string UploadSaveInvTransactionsToInf(int cloudType, List<double> invTranIds, bool? isCreateMessage = null)
        {
            // Collaborators are resolved from the container on every call rather than held in
            // fields, so this controller keeps no state between uploads.
            var invTransactionController = Service.Resolve<InvTransactionController>();
            var asnService = Service.Resolve<AsnService>();

            //1．加载交易信息：校验交易是否存在，交易是否库存交易
            var invTrans = invTransactionController.GetInvTransactions(invTranIds, new EagerLoadOptions().LoadWithViewProperty());

            //2.是否存在交易信息
            var invTranIdsEx = invTranIds.Where(p => invTrans.FirstOrDefault(q => q.Id == p) == null);
            if (invTranIdsEx.Count() > 0)
            {
                throw new ValidationException("事务交易Id[{0}]不存在".L10nFormat(string.Join(",", invTranIdsEx)));
            }
            // Only transactions whose TransactionIsInternalUse is false are uploaded. If none
            // remain, the method returns an empty string and nothing is sent.
            var invTransList = invTrans.Where(p => p.TransactionIsInternalUse == false).ToList();

            if (invTransList.Count == 0)
            {
                return string.Empty;
            }

            // Each transaction's BillNo is used as an ASN number to load the matching ASN records.
            var ordNos = invTransList.Select(p => p.BillNo).ToList();

            var asnsList = asnService.GetAsnDatas(ordNos).ToList();
            // Only the first loaded ASN's No is passed to SaveUploadInvTransactionsToInf. The
            // value it returns becomes the ErpBatchId that tags the upload logs written further
            // down.
            var asnDtlId = Service.Resolve<IErpUpload>().SaveUploadInvTransactionsToInf(asnsList.FirstOrDefault().No);

            // The original id list is passed on, not the filtered one, so UploadExternalSystem
            // repeats the existence check and the internal-use filtering on its own.
            return UploadExternalSystem(cloudType, invTranIds, isCreateMessage, asnDtlId);
        }

        /// <summary>
        /// 上传外部系统
        /// </summary>
        /// <param name="cloudType">上传类型（0：保存，1：下推   ）</param>
        /// <param name="invTranIds">交易ids</param>
        /// <param name="isCreateMessage">空：实时上传 ;值 ：生成报文</param>
        /// <param name="ErpBatchId">消息日志生成时的唯一主键</param>
        /// <returns>报文序列化字符串</returns>
        /// <exception cref="ValidationException"></exception>
        public virtual string UploadExternalSystem(int cloudType, List<double> invTranIds, bool? isCreateMessage = null, double? ErpBatchId = null)
        {
            var invOrgExtController = Service.Resolve<InvOrgExtController>();
            var invTransactionController = Service.Resolve<InvTransactionController>();
            var asnService = Service.Resolve<AsnService>();
            var ercorganizationId = invOrgExtController.GetExternalId();

            //1．加载交易信息：校验交易是否存在，交易是否库存交易
            var invTrans = invTransactionController.GetInvTransactions(invTranIds, new EagerLoadOptions().LoadWithViewProperty());

            //2.是否存在交易信息
            var invTranIdsEx = invTranIds.Where(p => invTrans.FirstOrDefault(q => q.Id == p) == null);
            if (invTranIdsEx.Count() > 0)
            {
                throw new ValidationException("事务交易Id[{0}]不存在".L10nFormat(string.Join(",", invTranIdsEx)));
            }
            var invTransList = invTrans.Where(p => p.TransactionIsInternalUse == false).ToList();
            if (invTransList.Count == 0)
            {
                return string.Empty;
            }

            //3.交易单主信息
            var ordNos = invTransList.Select(p => p.BillNo).ToList();

            var asnsList = asnService.GetAsnDatas(ordNos).ToList();
            // BillDtlId.Value throws if a remaining transaction has no detail id. These ids are
            // used as AsnDetail ids for both detail lookups below.
            var erpAsnIds = invTransList.Select(p => p.BillDtlId.Value).ToList();

            //4.缺失明细信息：
            var asnDetails = asnService.GetAsnDetailList(erpAsnIds, new EagerLoadOptions().LoadWithViewProperty());

            //5.交易缺失信息：
            var detailMiss = erpAsnIds.Where(p => asnDetails.FirstOrDefault(q => q.Id == p) == null);

            //6．加载Asn集合bill
            var asnsDic = asnsList.ToDictionary(TempN => TempN.Id);

            //7.加载ASN明细集合
            var asnsDetail2Dic = asnService.GetAsnDeliveryDetailList(erpAsnIds, new EagerLoadOptions().LoadWithViewProperty()).GroupBy(TempN => TempN.AsnId).ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());

            //8.交易按明细单类型分组
            var groupByOrderType = invTransList.GroupBy(p => p.OrderType).ToList();
            // Transactions are handled in groups that share an OrderType. The grouping key is
            // matched against each AsnDetail's AsnOrderType.
            foreach (var orderTypeGroup in groupByOrderType)
            {
                //IGroupingInfo{ key=订单类型，List=交易集合  }
                var asnUploapConfigConfigValue = ConfigService.GetConfig(new AsnUploapConfig(), typeof(Asn));
                // The candidate details are those of this group's order type that are in
                // AsnState.完成. Only these are passed to the upload.
                var asnDetailForIsExist = asnDetails.Where(p => p.AsnOrderType == orderTypeGroup.Key && p.AsnState == AsnState.完成).ToList();
                //上传验证 配置上传类型=按明细上传 且单据明细为有 才进行上传 如果没有 不上传                                                                                                                                                                                                                                                                      
                bool hasAsnDetailForItem = false;
                // A group is uploaded only when the mode is AsnUploapType.按明细 and at least one
                // completed detail exists. Under any other mode every group is skipped and the
                // method ends with an empty string.
                if (asnUploapConfigConfigValue.AsnUploap == AsnUploapType.按明细 && asnDetailForIsExist.Count > 0)
                {
                    hasAsnDetailForItem = true;
                }
                if (hasAsnDetailForItem)
                {
                    var invTransactions = orderTypeGroup.ToList();
                    // Only groups of OrderType.采购入库 are processed. Groups of any other order type
                    // fall through without sending anything.
                    if (orderTypeGroup.Key == OrderType.采购入库)
                    {
                        //按交易类型分组
                        foreach (var itemType in invTransactions.GroupBy(TempN => TempN.TransactionType))
                        {
                            //按Bill单号ID为Key分组
                            var billIdGroup = itemType.ToList().GroupBy(TempN => TempN.BillId).ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());
                            // Within the group, only transactions of TransactionType.ASN采购入库 go on
                            // to be uploaded.
                            if (itemType.Key == TransactionType.ASN采购入库)
                            {
                                //收料通知入库：
                                foreach (var item in billIdGroup)
                                {
                                    // BillId.Value requires every transaction here to carry a bill
                                    // id.
                                    double AsnId = item.Key.Value;
                                    var invTransRec = item.Value.ToList();
                                    var asn = asnsList.FirstOrDefault(TempN => TempN.Id == AsnId);
                                    // A bill is uploaded only if it has delivery details. The
                                    // return inside the loop means the first bill that has them
                                    // decides the result of the whole call, and no later bill or
                                    // group is reached.
                                    if (asnsDetail2Dic.TryGetValue(AsnId, out var asnDeliveryDetail))
                                    {
                                        return UploadPurchaseInStorage(cloudType, asnDetailForIsExist, asnDeliveryDetail, asn, item.Value, isCreateMessage, ErpBatchId);
                                    }
                                }

                            }

                        }
                    }
                }
            }

            // Reached when no group or bill qualified for upload.
            return string.Empty;
        }

        /// <summary>
        /// 生产工单完工自动审核送货单 上传Erp
        /// </summary>
        /// <param name="woId"></param>
        /// <param name="orderType"></param>
        public virtual void AuditAsnByWoId(double woId, int orderType)
        {
            // Collects the ids of every Asn for this work order that is in AsnState.未完成 and whose
            // OrderType equals the given integer cast to OrderType.
            var asnIds = Query<Asn>()
              .Where(p => p.WorkOrderId == woId && p.AsnState == AsnState.未完成 && p.OrderType == (OrderType)orderType)
              .Select(p => p.Id).ToList<double>();

            // When no ASN matches, AuditAsn is not called at all. Otherwise every matching ASN is
            // audited in one batch.
            if (asnIds.Count > 0)
            {
                Service.Resolve<AsnService>().AuditAsn(asnIds);
            }

        }

        /// <summary>
        /// 工单是否有未完成的退料通知单
        /// </summary>
        /// <param name="woId"></param>
        /// <returns></returns>
        public virtual bool WoHasNotFinishRetAsn(double woId)
        {
            // Returns true when at least one Asn for this work order has OrderType.退料作业 and a
            // state that is neither 关闭 nor 完成.
            return this.Query<Asn>().Where(p => p.WorkOrderId == woId
               && p.OrderType == OrderType.退料作业 && p.AsnState != AsnState.关闭 && p.AsnState != AsnState.完成).Count() > 0;
        }

        #region AsnS上传

        /// 类型为采购入库的 asn
        private string UploadPurchaseInStorage(int cloudType, List<AsnDetail> asnDetails, List<AsnDeliveryDetail> asnDeliveryDetailLists, Asn asn, List<InvTransaction> invTransactions, bool? isCreateMessage, double? ErpBatchId = null)
        {
            // The log entry is written at warning level, so each upload leaves a record even where
            // lower log levels are filtered out.
            LogManager.Logger.Warn("收料通知单入库[{0}]ASN开始上传ERP".L10nFormat(asn.No));
            string businessObjType = "";
            string jsonData = "";
            // The upload mode is read again here. The two if blocks in each branch test different
            // enum values, so at most one of them runs.
            var asnUploapConfigConfigValue = ConfigService.GetConfig(new AsnUploapConfig(), typeof(Asn));

            var asnBackParam = new ErpUpLoadResult();
            var logData = new UploadLog();
            var erpResult = new ErpResult();
            // The joined detail ids serve as the log key in the 按交易 branches. The 按明细 branches log
            // the joined transaction ids instead.
            var asnDetailsIds = string.Join(",", asnDetails.Select(TempN => TempN.Id));
            // cloudType selects save or push mode. Any other value matches no case and returns an
            // empty string.
            switch (cloudType)
            {
                case ((int)ErpUploadType.保存):
                    LogManager.Logger.Warn("收料通知单入库[{0}]ASN开始保存ERP".L10nFormat(asn.No));
                    if (asnUploapConfigConfigValue.AsnUploap == AsnUploapType.按明细)
                    {
                        //上传明细：
                        foreach (var item in asnDetails)
                        {
                            businessObjType = "STK_InStock";
                            // If none of the passed details is in AsnState.完成, the method returns
                            // an empty string on the first pass. The same test is repeated on
                            // every pass.
                            var invAsnDetailIds = asnDetails.Where(TempN => TempN.AsnState == AsnState.完成).Select(TempN => TempN.Id).ToList();
                            if (invAsnDetailIds.Count <= 0)
                                return "";
                            var invTransIds = string.Join(",", invTransactions.Select(TempN => TempN.Id));

                            logData = new UploadLog("采购入库单保存", businessObjType, asn.No, asn.Id, invTransIds, ErpBatchId);
                            var inStockingInController = Service.Resolve<AsnController>();
                            // Serial numbers are loaded for all completed details and grouped by
                            // AsnDetailId, so CreateInStockSaveParam can pick out the current
                            // detail's serials.
                            var dicAsnSn = inStockingInController.GetAsnSnList(invAsnDetailIds, null).GroupBy(TempN => TempN.AsnDetailId).ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());
                            var asnBackModelParam = CreateInStockSaveParam(item, dicAsnSn);
                            // The save request's response text is parsed as ErpResult. Only when
                            // ResponseStatus.IsSuccess is true is the returned ResponseCode used
                            // to look up the created bill and store its keys.
                            asnBackParam = Service.Resolve<IErpUpload>().ErpUpload(businessObjType, (int)UploadType.保存, logData, asnBackModelParam);
                            if (JsonConvert.DeserializeObject<ErpResult>(asnBackParam.ResponseStr).Result.ResponseStatus.IsSuccess)
                            {
                                //收料通知单更新AsnDetail.Erp
                                SetAsnDetaiErpkey(asnBackParam.ResponseCode, item, invTransactions);
                            }
                        }
                    }
                    if (asnUploapConfigConfigValue.AsnUploap == AsnUploapType.按交易)
                    {
                        //按交易
                        foreach (InvTransaction invTransaction in invTransactions)
                        {
                            // The detail is found through the transaction's BillDtlId, so each
                            // save request covers exactly one transaction line.
                            var asnDetail = asnDetails.FirstOrDefault(TempN => TempN.Id == invTransaction.BillDtlId);
                            businessObjType = "STK_InStock";
                            var invAsnDetailIds = asnDetails.Select(TempN => TempN.Id).ToList();

                            logData = new UploadLog("采购入库单保存", businessObjType, asn.No, asn.Id, asnDetailsIds, ErpBatchId);
                            // The payload is built from this one transaction's quantity, lot and
                            // location, not from the detail's totals.
                            var asnBackModelParam = CreateTransactionInStockSaveParam(asn, asnDetail, invTransaction);
                            asnBackParam = Service.Resolve<IErpUpload>().ErpUpload(businessObjType, (int)UploadType.保存, logData, asnBackModelParam);
                            //收料通知单更新AsnDetail.Erp

                            if (JsonConvert.DeserializeObject<ErpResult>(asnBackParam.ResponseStr).Result.ResponseStatus.IsSuccess)
                            {
                                // In this branch the ASN's current ErpKey, not the response code,
                                // is the key used to look up the bill.
                                SetAsnDetaiErpkey(asn.ErpKey, asnDetail, invTransactions);
                            }
                        }
                    }
                    // Neither save branch assigns jsonData, so save mode always returns an empty
                    // string.
                    break;
                case ((int)ErpUploadType.下推):
                    LogManager.Logger.Warn("收料通知单入库[{0}]ASN开始下推ERP".L10nFormat(asn.No));
                    if (asnUploapConfigConfigValue.AsnUploap == AsnUploapType.按明细)
                    {
                        //上传明细：
                        foreach (var item in asnDetails)
                        {
                            // If no passed detail is completed, the push stops immediately and
                            // returns an empty string.
                            if (asnDetails.Where(TempN => TempN.AsnState == AsnState.完成).Select(TempN => TempN.Id).ToList().Count <= 0)
                                return "";
                            List<string> asnSourceKeyes = new List<string>();
                            // The delivery line is matched to the detail by LineNo equal to
                            // DeliveryLineNo. Its SourceKey, or null when no line matches, is the
                            // only id that gets pushed.
                            AsnDeliveryDetail asnDelivery = asnDeliveryDetailLists.FirstOrDefault(TempN => TempN.LineNo == item.DeliveryLineNo);
                            asnSourceKeyes.Add(asnDelivery?.SourceKey);
                            string fids = string.Join(",", asnSourceKeyes);
                            businessObjType = "PUR_ReceiveBill";
                            // The push targets "STK_InStock", and businessObjType names the source
                            // bill type. So a receive bill identified by fids is pushed down into
                            // an in-stock bill.
                            var asnPuchaseParam = new PushParam("STK_InStock", fids, null, null);
                            var invTransIds = string.Join(",", invTransactions.Select(TempN => TempN.Id));
                            logData = new UploadLog("收料通知单下推采购入库单", businessObjType, asn.No, asn.Id, invTransIds, ErpBatchId);

                            // Any non-null isCreateMessage, true or false, only serializes the
                            // payload and skips the ERP call. With several details, jsonData ends
                            // up holding only the last one.
                            if (isCreateMessage.HasValue)//生成报文
                            {
                                jsonData = JsonConvert.SerializeObject(asnPuchaseParam);
                            }
                            else//实时上传
                            {
                                asnBackParam = Service.Resolve<IErpUpload>().ErpUpload(businessObjType, (int)UploadType.下推, logData, asnPuchaseParam);
                                if (JsonConvert.DeserializeObject<ErpResult>(asnBackParam.ResponseStr).Result.ResponseStatus.IsSuccess)
                                {
                                    // The pushed result's keys are stored first. The save pass
                                    // that follows then updates the in-stock bill that the push
                                    // created.
                                    SetAsnDetaiErpkey(asnBackParam.ResponseCode, item, invTransactions);
                                    List<Asn> asns = new List<Asn>();
                                    asns.Add(asn);
                                    //生成入库单
                                    //再次触发创建入库单事件，把Erp.入库单的Key写到txn的ErpNo ，ErpDetailId
                                    UploadPurchaseInStorage((int)ErpUploadType.保存, asnDetails, null, asn, invTransactions, isCreateMessage, ErpBatchId);
                                }
                            }

                        }
                    }
                    if (asnUploapConfigConfigValue.AsnUploap == AsnUploapType.按交易)
                    {
                        //按交易
                        foreach (var item in invTransactions)
                        {
                            var asnDetail = asnDetails.FirstOrDefault(TempN => TempN.Id == item.BillDtlId);
                            // In per-transaction mode, the id to push comes from the transaction's
                            // PreErpId instead of a delivery line.
                            var fids = item.PreErpId;
                            businessObjType = "PUR_ReceiveBill";
                            var asnPuchaseParam = new PushParam("STK_InStock", fids, null, null);
                            logData = new UploadLog("收料通知单下推采购入库单", businessObjType, asn.No, asn.Id, asnDetailsIds, ErpBatchId);

                            if (isCreateMessage.HasValue)//生成报文
                            {
                                jsonData = JsonConvert.SerializeObject(asnPuchaseParam);
                            }
                            else//实时上传
                            {
                                asnBackParam = Service.Resolve<IErpUpload>().ErpUpload(businessObjType, (int)UploadType.下推, logData, asnPuchaseParam);
                                if (JsonConvert.DeserializeObject<ErpResult>(asnBackParam.ResponseStr).Result.ResponseStatus.IsSuccess)
                                {
                                    // The key lookup here uses the detail matched by this
                                    // transaction's BillDtlId.
                                    SetAsnDetaiErpkey(asnBackParam.ResponseCode, asnDetail, invTransactions);
                                    List<Asn> asns = new List<Asn>();
                                    asns.Add(asn);
                                    List<InvTransaction> invTrans = new List<InvTransaction>();
                                    invTrans.Add(item);
                                    //生成入库单
                                    //再次触发创建入库单事件，把Erp.入库单的Key写到txn的ErpNo ，ErpDetailId
                                    UploadPurchaseInStorage((int)ErpUploadType.保存, asnDetails, null, asn, invTransactions, isCreateMessage, ErpBatchId);
                                }
                            }
                        }
                    }
                    break;
            }

            // jsonData is non-empty only in push mode with isCreateMessage set.
            return jsonData;
        }
        #endregion

        /// <summary>
        /// Builds a one-entry in-stock save payload from a single detail. FID comes from the parent
        /// Asn's ErpKey and FEntryID from the detail's ErpKey. Quantity is GroundingQty, the lot
        /// number is LotAtt04, and the warehouse is ToErpWarehouse.Code, falling back to "" when
        /// absent.
        /// </summary>
        public virtual UpLoadParam<InStockEntrySaveData> CreateInStockSaveParam(AsnDetail asnDetail, Dictionary<double, List<AsnSn>> snDic)
        {
            #region 创建Root模型

            var asnBackRootModel = new InStockEntrySaveData();
            asnBackRootModel.FID = asnDetail.Asn.ErpKey;
            var fInStockEntry = new FInStockEntry()
            {
                FEntryID = asnDetail.ErpKey,
                FRealQty = asnDetail.GroundingQty,
                FLot = new LOT() { FNumber = asnDetail?.LotAtt04 },
                FStockID = new FStockID() { FNumber = ((asnDetail != null ? asnDetail.ToErpWarehouse?.Code : null) ?? "") },
            };
            // Production and expiry dates are sent only for items with a shelf life, and each only
            // when LotAtt01 or LotAtt02 has a value. Both use the format "yyyy-MM-dd HH:mm:ss".
            if (Service.Resolve<AsnServiceUploadController>().HasItemShelfLife(asnDetail.ItemId))
            {
                if (asnDetail.LotAtt01.HasValue)
                { fInStockEntry.FProduceDate = asnDetail.LotAtt01.Value.ToString("yyyy-MM-dd HH:mm:ss"); }
                if (asnDetail.LotAtt02.HasValue)
                { fInStockEntry.FExpiryDate = asnDetail.LotAtt02.Value.ToString("yyyy-MM-dd HH:mm:ss"); }
            }
            List<BaseSerialSubEntity> fSerialSubEntity = new List<BaseSerialSubEntity>();
            // Serial numbers are added only for serial-managed items that have serials in snDic.
            // Otherwise an empty list is still assigned, so FSerialSubEntity is never null.
            if (this.CheckItemIsSnManage(asnDetail.ItemId))
            {
                if (snDic.TryGetValue(asnDetail.Id, out var asnSns))
                {
                    foreach (var sn in asnSns)
                    {
                        var serialSubEntity = new BaseSerialSubEntity()
                        {
                            FSerialNo = sn.SN
                        };
                        fSerialSubEntity.Add(serialSubEntity);
                    }
                }
            }
            fInStockEntry.FSerialSubEntity = fSerialSubEntity;
            asnBackRootModel.FInStockEntry.Add(fInStockEntry);
            #endregion
            // IsAutoSubmitAndAudit is the string "true", not a bool, which asks the ERP to submit
            // and audit the bill right after saving it.
            return new UpLoadParam<InStockEntrySaveData>(asnBackRootModel)
            {
                IsAutoSubmitAndAudit = "true"
            };
        }

        /// <summary>
        /// Builds a per-transaction payload. The entry id, quantity and lot come from the
        /// transaction, and the warehouse is the destination location's ErpWarehouseCode, or ""
        /// when it is null. Shelf-life dates still come from the detail, and the serial list is
        /// always empty.
        /// </summary>
        public virtual UpLoadParam<InStockEntrySaveData> CreateTransactionInStockSaveParam(Asn asn, AsnDetail asnDetail, InvTransaction item)
        {
            var asnBackRootModel = new InStockEntrySaveData() { FID = asn.ErpKey };

            var asnDetailLines = asn.AsnDetailList.Where(TempN => TempN.GroundingQty > 0).ToList();
            var fInStockEntry = new FInStockEntry()
            {
                FEntryID = item.PreErpId,
                FRealQty = item.Qty,
                FLot = new LOT() { FNumber = item.Lot?.LotAtt04 },
                FStockID = new FStockID() { FNumber = item.ToLocation.ErpWarehouseCode == null ? "" : item.ToLocation.ErpWarehouseCode },
            };
            if (Service.Resolve<AsnServiceUploadController>().HasItemShelfLife(asnDetail.ItemId))
            {
                if (asnDetail.LotAtt01.HasValue)
                { fInStockEntry.FProduceDate = asnDetail.LotAtt01.Value.ToString("yyyy-MM-dd HH:mm:ss"); }
                if (asnDetail.LotAtt02.HasValue)
                { fInStockEntry.FExpiryDate = asnDetail.LotAtt02.Value.ToString("yyyy-MM-dd HH:mm:ss"); }
            }

            List<BaseSerialSubEntity> fSerialSubEntity = new List<BaseSerialSubEntity>();
            fInStockEntry.FSerialSubEntity = fSerialSubEntity;
            asnBackRootModel.FInStockEntry.Add(fInStockEntry);
            UpLoadParam<InStockEntrySaveData> asnBackModelParam;

            asnBackModelParam = new UpLoadParam<InStockEntrySaveData>(asnBackRootModel);//设置为自动提交+审核
            asnBackModelParam.IsAutoSubmitAndAudit = "true"; return asnBackModelParam;
        }

        //根据物料状态判断是否需要读取该值
        public virtual string GetFExpiryDate(Items.Item item)
        {
            // Returns an empty string when the item has no stock data or no ShelfLife. Otherwise
            // it computes the end date from the current time and formats it as "yyyy-MM-dd
            // HH:mm:ss".
            var fExpiryDate = "";
            var item_StockData = Service.Resolve<ItemExtController>().GetItemStockData(item.Id);
            if (item_StockData != null)
            {
                if (item_StockData.ShelfLife.HasValue)
                {
                    fExpiryDate = Service.Resolve<ItemExtController>().ComputeEndDate(item_StockData, DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
            return fExpiryDate;
        }

        public virtual void SetAsnDetaiErpkey(string ResponseCode, AsnDetail asnDetail, List<InvTransaction> invTransactions)
        {
            //3PL WMS查询ERP的单据信息
            var erpUploadServer = Service.Resolve<IErpUpload>();
            // Reads the in-stock bill back from the ERP, identified by ResponseCode. This provides
            // the bill number and entry id that are stored locally.
            var receiveObjRes = erpUploadServer.GetReceiveBillRes<PuInStockBillRes>("STK_InStock", ResponseCode, new PuInStockBillRes());
            if (receiveObjRes.IsSuccess)
            {
                var purPurceiveRes =
                 (receiveObjRes.Result as List<PuInStockBillRes>);
                // An empty result is logged and nothing is written. A failed query, handled in the
                // else further down, logs the same warning.
                if (purPurceiveRes.Count > 0)
                {
                    #region 负责模式下保存数据
                    // All local writes run inside the scope opened on "WMS". tran.Complete is
                    // reached only after every save has returned.
                    using (var tran = DbAccesserFactory.TransactionScope("WMS"))
                    {
                        //更新asn
                        var asn = asnDetail.Asn;
                        // The Asn takes ResponseCode as its ErpKey, and the first returned bill's
                        // FBillNo as ErpNoAttr1.
                        asn.ErpKey = ResponseCode;
                        asn.ErpNoAttr1 = purPurceiveRes.First().FBillNo;
                        RepositoryFactory.Save(asn);
                        //更新asnDetail
                        var purPur = purPurceiveRes.FirstOrDefault();

                        // The detail takes the entry id of the first returned row. The bill number
                        // is stored in SapVoucher, which is reached through a cast to
                        // BaseAsnDetail.
                        asnDetail.ErpKey = purPur?.FInStockEntry_Fentryid;
                        (asnDetail as BaseAsnDetail).SapVoucher = purPur.FBillNo;
                        RepositoryFactory.Save(asnDetail);
                        //更新交易
                        foreach (var invTransaction in invTransactions.Where(TempN => TempN.BillDtlId == asnDetail?.Id))
                        {
                            invTransaction.ErpNo = purPurceiveRes.First().FBillNo;
                            invTransaction.ErpDetailId = asnDetail.ErpKey;
                        }
                        tran.Complete();
                    }
                    #endregion
                }
                else
                {
                    LogManager.Logger.Warn("收料通知单入库查询采购入库单{0}信息失败".L10nFormat(ResponseCode));
                    return;
                }
            }
            else
            {
                LogManager.Logger.Warn("收料通知单入库查询采购入库单{0}信息失败".L10nFormat(ResponseCode));
            }


        }
        public virtual bool CheckItemIsSnManage(double itemId)
        {
            // Returns true when any ItemStockData row for the item has IsSnManage set to true.
            return Query<ItemStockData>().Where(p =>
              p.ItemId == itemId && p.IsSnManage == true
              ).Count() > 0;
        }

    }
}
