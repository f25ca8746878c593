/*
 * Sends purchase receipt notices (ASNs) to the ERP in four step types (push from purchase order,
 * save, submit and audit), chosen by the cloudType code, and builds the save payload from an ASN's
 * delivery and detail lines. UploadPurchaseIn has two modes. When isCreateMessage is non-null it
 * serializes the step's payload and returns it. Otherwise it uploads the payload through
 * IErpUpload and, on success, hands the same ASN to UploadExternalSystem with the next code: push
 * (1) is followed by save (0), save by submit (3), and submit by audit (2). CreateSaveParam merges
 * delivery lines per item and ERP entry key, attaching lot, dates and storage locations taken from
 * matching ASN detail lines. HasItemShelfLife and GetFExpiryDate both read the item's stock data
 * through ItemExtController to decide on shelf-life handling.
 */
using CYVIVO;

using CYVIVO.Common.Configs;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Logging;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt.Receipt.Data;

using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using ShippingOrderParams = CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;

namespace CYVIVO.WMS.Receipt.Receipt.Service
{
    public partial class AsnServiceUploadController : DomainController
    {

        #region 外部接口操作
        //收料单类型的上传0收料保存，1收料下推，2收料审核，3收料提交
        /// <summary>
        /// 收料通知单上传erp 
        /// </summary>
        /// <param name="cloudType"> 0收料保存 1下推 2审核 3提交</param>
        /// <param name="asns">收料通知单集合</param>
        /// <param name="isCreateMessage">是否存储message，不执行上传</param>
        /// <returns></returns>
        private string UploadPurchaseIn(int cloudType, List<Asn> asns, bool? isCreateMessage = null,double? ErpBatchId = null,
            double? logId = null
            )
        {
            // 返回信息
            string returnMsg = "";
            // Only filled in message mode, and each ASN overwrites it, so with several ASNs the
            // returned text is the last one's payload; a cloudType outside 0 to 3 matches no case
            // and returns this empty string.
            string msgContent = "";
            switch (cloudType) {
                case 0:
                    AppRuntime.Logger.Info($"开始执行收料通知单保存,AsnIds: {string.Join(",", asns.Select(x => x.Id))}");
                    // 将list中的保存参数以创建单据的形式上传
                    foreach (var asn in asns)
                    {
                        // 返回对应的ERP主键：在返回信息中使用
                        var ids = asn.AsnDetailList?.Select(t => t.Id);
                        string requestMsg = string.Join(",", ids);
                        // 获取删除行
                        var asnDeliveryDetails = asn.AsnDeliveryDetailList;
                        //创建uploadParam数据
                        var saveUpData = CreateSaveParam(asn);
                        returnMsg = "PUR_ReceiveBill";
                        //创建日志信息
                        var uploadLog = new UploadLog("收料通知单保存", returnMsg, asn.No, asn.Id, requestMsg
                            , ErpBatchId
                            );

                        // Stops the save when a delivery line came from a purchase order entry and
                        // has received quantity, yet has no ERP entry key of its own. The failure
                        // is logged with the would-be payload first, and the exception ends the
                        // whole loop, so ASNs later in the list are not processed.
                        if (asnDeliveryDetails.Any(p => p.PurchaseOrderDetail != null && p.PurchaseOrderDetail.SourceKey != "" && p.PurchaseOrderDetail.SourceKey != null
                        && p.ReceiveQty > 0
                        && (p.SourceKey == "" || p.SourceKey == null)))
                        {
                            // 日志信息 begin
                            // 判断是否外层传入了日志主表id 有的话直接赋值为外层传入的，没有则使用自己创建的
                            if (isCreateMessage != null) uploadLog.LogId = logId;
                            // The last argument tells the log service whether this is message
                            // mode, matching the logId handling just above.
                            AppRuntime.Service.Resolve<IErpUpload>().UpdateFailSysUploadTransLog(uploadLog, 0, "存在下推没有生成明细行的送货明细，不允许调用保存接口，请手动处理", JsonConvert.SerializeObject(saveUpData), isCreateMessage != null);
                            // 日志信息 end
                            throw new ValidationException("存在下推没有生成明细行的送货明细，不允许调用保存接口，请手动处理".L10N());
                        }

                        // Any non-null value, false included, selects message mode: the payload is
                        // serialized and returned without contacting the ERP.
                        if (isCreateMessage != null)
                        {
                            msgContent = JsonConvert.SerializeObject(saveUpData);
                        }
                        else
                        {
                            //上传处理
                            var result = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(returnMsg, 0, uploadLog, saveUpData);

                            // The ERP reply is parsed as ErpResult, and only a successful
                            // ResponseStatus moves on to the next step; a failed reply ends
                            // processing of this ASN without an exception here.
                            var results = JsonConvert.DeserializeObject<ErpResult>(result.ResponseStr);
                            if (results.Result.ResponseStatus.IsSuccess)
                            {
                                /* 写回erp主键到收料通知单表 */
                                var dic = SetErpkey(result.ResponseCode, asn);
                                // 上传完erp调用提交
                                var asnClis = new List<Asn>() { asn };
                                // Code 3 is the submit step per the header comment, so a saved
                                // notice is submitted straight away; SetErpkey runs before this
                                // call, and the submit step builds its parameter from
                                // asn.SourceKey.
                                UploadExternalSystem(asnClis, OrderType.ASN, 3, ErpBatchId: ErpBatchId);
                            }
                        }
                    }

                    AppRuntime.Logger.Info($"结束执行收料通知单保存,AsnIds: {string.Join(",", asns.Select(x => x.Id))}");
                    break;
                case 1:
                    AppRuntime.Logger.Info($"采购订单下推收料通知单,AsnIds: {string.Join(",", asns.Select(x => x.Id))}");
                    // 根据erp接口实现上传
                        foreach (var asn in asns)
                        {
                            var ids = asn.AsnDetailList?.Select(t => t.Id);
                            string requestMsg = string.Join(",", ids);
                            List<string> erpKeys = new List<string>();

                            var details = asn.AsnDeliveryDetailList;
                            foreach (var detail in details)
                            {
                                // Each delivery line contributes its purchase order entry key, and
                                // a missing order detail adds null, which string.Join renders as
                                // an empty item; for example, keys 11 and 12 give "11,12".
                                erpKeys.Add(detail?.PurchaseOrderDetail?.SourceKey);
                            }

                            var ncc = string.Join(",", erpKeys);
                            // The push targets receive bills for the listed order entries, while
                            // the form id passed to ErpUpload below is the purchase order's.
                            var param = new PushParam("PUR_ReceiveBill", ncc);
                            returnMsg = "PUR_PurchaseOrder";
                            var uploadLog = new UploadLog("采购订单下推收料通知单", returnMsg, asn.No, asn.Id, requestMsg
                                , ErpBatchId
                                );
                            //上传处理
                            if (isCreateMessage != null)
                            {
                                msgContent = JsonConvert.SerializeObject(param);
                            }
                            else
                            {
                                var result = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(returnMsg,1, uploadLog, param);

                                var results = JsonConvert.DeserializeObject<ErpResult>(result.ResponseStr);
                                if (results.Result.ResponseStatus.IsSuccess)
                                {
                                    /* 写回erp主键到收料通知单表 */
                                    var dic = SetErpkey(result.ResponseCode, asn);
                                    // 下推完erp调用保存
                                    var asnClis = new List<Asn>() { asn };
                                    // After a successful push, the save step (code 0) is requested
                                    // for this ASN.
                                    UploadExternalSystem(asnClis, OrderType.ASN, 0, ErpBatchId: ErpBatchId);

                                }
                            }
                        }
                    AppRuntime.Logger.Info($"采购订单下推收料通知单,AsnIds: {string.Join(",", asns.Select(x => x.Id))}");
                    break;
                case 2:
                    AppRuntime.Logger.Info($"收料通知单审核,AsnIds: {string.Join(",", asns.Select(x => x.Id))}");
                    // 根据erp接口实现上传
                    foreach (var asn in asns)
                    {
                        List<Asn> asnList = new List<Asn>() { asn };
                        // Audit builds no payload here: AsnUplogadAudit gets a one-element list
                        // with the form id, message-mode flag and batch id, and its result is
                        // returned directly.
                        msgContent = AsnUplogadAudit(asnList, "收料通知单审核", "PUR_ReceiveBill", isCreateMessage,ErpBatchId);
                        return msgContent;
                    }
                    AppRuntime.Logger.Info($"收料通知单审核,AsnIds: {string.Join(",", asns.Select(x => x.Id))}");
                    break;
                case 3:
                    AppRuntime.Logger.Info($"收料通知单提交,AsnIds: {string.Join(",", asns.Select(x => x.Id))}");
                    // 根据erp接口实现上传
                    foreach (var asn in asns)
                    {
                        var id = asn.AsnDetailList?.Select(t => t.Id);
                        string requestMsg = string.Join(",", id);
                        returnMsg = "PUR_ReceiveBill";
                        var uploadLog = new UploadLog("收料通知单提交", returnMsg, asn.No, asn.Id, requestMsg
                            , ErpBatchId
                            );
                        //上传处理
                        var submitParam = CreateSubmitParam(asn.SourceKey);
                        if (isCreateMessage != null)
                        {
                            msgContent = JsonConvert.SerializeObject(submitParam);
                        }
                        else
                        {
                            var result = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(returnMsg, 3, uploadLog, submitParam);

                            var results = JsonConvert.DeserializeObject<ErpResult>(result.ResponseStr);
                            if (results.Result.ResponseStatus.IsSuccess)
                            {
                                List<Asn> dic = new List<Asn>() { asn };
                                // On success the audit step (code 2) is requested for this ASN,
                                // the last step after push, save and submit.
                                UploadExternalSystem(dic, OrderType.ASN, 2, ErpBatchId: ErpBatchId);

                            }
                        }
                    }
                    AppRuntime.Logger.Info($"收料通知单提交,AsnIds: {string.Join(",", asns.Select(x => x.Id))}");
                    break;
            }
            // In upload mode cases 0, 1 and 3 never assign msgContent, so callers get an empty
            // string; case 2 returns from inside its own loop instead.
            return msgContent;
        }
        /// <summary>
        /// 创建通知单保存数据实体
        /// </summary>
        /// <param name="asn">通知主单数据</param>
        /// <returns></returns>
        public virtual UpLoadParam<AsnSaveData> CreateSaveParam(Asn asn)
        {
            var asnDetails = asn.AsnDetailList;

            AsnSaveData asnData = new();
            asnData.FID = asn.SourceKey;                                           // ERP主键
            asnData.F_evtatro_MOMSHTZD = asn.No;                                    // WMS通知单号
            //创建list，分组即可，反写数量在处理的时候处理，因为下面映射employee的时候会使前数量中途修改。
            var asnDeliveryDetailGroup = asn.AsnDeliveryDetailList.GroupBy(p => (p.ItemId, p.SourceKey)).ToList();
            // Delivery lines are merged per (ItemId, SourceKey): two lines for item 7 with the
            // same entry key and ReceiveQty 4 and 6 become one ERP entry with quantity 10.
            foreach (var item in asnDeliveryDetailGroup)
            {
                decimal sumReceiveQty = 0;
                var list = item.ToList();
                sumReceiveQty = list.Sum(item => item.ReceiveQty);
                //相同明细行的行号
                List<string> lineNos = list.Select(x => x.LineNo).Distinct().ToList();
                // Fields that are not summed, such as warehouse, gift flag and note, come from the
                // first line of the group only.
                AsnDeliveryDetail asnDeliveryDetail = list.First();
                // Groups whose total is zero or negative produce no entry, so lines not received
                // at all are left out of the payload.
                if (sumReceiveQty > 0)
                {
                    FDetailEntityItem itemA = new FDetailEntityItem();
                    itemA.FEntryID = asnDeliveryDetail.SourceKey;                           // “源单收料单分录内码”  FDONOTIFYENTRYID
                    // The material code is sent only for lines without a purchase order detail;
                    // lines from an order entry go without it.
                    if (!asnDeliveryDetail.PurchaseOrderDetailId.HasValue)
                    {
                        itemA.FMaterialId = new FMaterialId { FNumber = asnDeliveryDetail.ItemCode };       // 物料编码     MATERIALID
                    }
                    // A missing ERP warehouse or warehouse code is sent as an empty FNumber rather
                    // than null.
                    itemA.FStockID = new FStockID { FNumber = asnDeliveryDetail.ToErpWarehouse?.Code == null ?"": asnDeliveryDetail.ToErpWarehouse?.Code };//收料仓FStockno    // 仓库   WHID
                    itemA.FGiveAway = asnDeliveryDetail.IsGift;                             // 赠品   ISGIFT
                    itemA.FActReceiveQty = sumReceiveQty;                                   // 收料量   BILLQTY
                    itemA.FActlandQty = sumReceiveQty;                                      // 入库量   INSTOCKQTY
                    itemA.FDescription = asnDeliveryDetail.FEntryNote;
                    //库位信息 
                    #region 批次信息 
                    var asnDetailList = asnDetails.Where(TempN => lineNos.Contains(TempN.DeliveryLineNo));
                    // ASN detail lines belong to this group when their DeliveryLineNo is among the
                    // group's line numbers; lot and dates come from the first match only, and with
                    // no match they stay unset.
                    var entity = asnDetailList.FirstOrDefault();
                    if (entity != null)
                    {
                        if (entity.LotAtt04.IsNotEmpty()) itemA.FLot = new ShippingOrderParams.Number { FNumber = entity.LotAtt04 };  // 批号   LOT
                        // 【保存】时｢生产日期、保质期至｣不允许处理，保存时给与没有的数据也不处理，有数据处理。 
                        //之前是给生产日期计算保质期至上传 改成给系统计算好的带上
                        if (HasItemShelfLife(entity.ItemId))
                        {
                            // Dates are sent only when the item has a shelf life configured, each
                            // only when present on the detail line, formatted down to the second.
                            if (entity.LotAtt01.HasValue) itemA.FProduceDate = entity.LotAtt01.Value.ToString("yyyy-MM-dd HH:mm:ss");       // 生产日期 PRODUCTDATE
                            if (entity.LotAtt02.HasValue) itemA.FExpiryDate = entity.LotAtt02.Value.ToString("yyyy-MM-dd HH:mm:ss");        // 保质期至 EXPIRYDATE
                        }
                    }
                    #endregion
                    // 上传到erp的库位 先处理成name-数量：的长度，再合并
                    var resultNameQty = from x in asnDetailList
                                        group x by x.ReceiveStorageLocation.Name into p
                                        select new { name = p.Key, S = p.Sum(g => g.ActualQty) };
                    // Matched detail lines are grouped by storage location name with ActualQty
                    // summed, then written as name-qty pairs joined by semicolons: L1 with 5 and 3
                    // and L2 with 2 give "L1-8;L2-2".
                    var nameQty = string.Join(";", resultNameQty.ToList().Select(person => $"{person.name}-{person.S}"));
                    itemA.F_evtatro_SLWZ = nameQty;                                             // 库位  F_evtatro_SLWZ
                    asnData.FDetailEntity.Add(itemA);
                }
            }
            UpLoadParam<AsnSaveData> upload = new UpLoadParam<AsnSaveData>(asnData);
            // Auto submit and audit are switched off; UploadPurchaseIn requests submit and audit
            // as separate steps after a successful save. Both flags are strings, not booleans.
            upload.IsAutoSubmitAndAudit = "false";
            upload.IsDeleteEntry = "true";
            return upload;
        }

        /// <summary>
        /// 保质期至
        /// 1、如果商品设置了包材属性。那么保质期至=生产日期+库区失效时间参数。计量单位为天。（商品没有包材属性，此处不处理）
        /// 2、如果商品未设置包材属性，确设置了保质期，那么保质期至=生产日期+商品保质期
        ///    如果生产日期为空，那么没有保质期至。
        ///    如果生产日期和保质期至都没有设置，需要获取商品的包材属性，建议获取商品库位的包材属性，去取返回。如果商品库位的为区分使用状态，那么直接返回空并且计算【在计算到期预警的时候直接跳过这条记录计算到期状态】。
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public virtual string GetFExpiryDate(Item item)
        {
            // Stays empty unless the item has stock data with a shelf life set.
            string FExpiryDate = "";    //保质期至
            var ItemExtController = AppRuntime.Service.Resolve<ItemExtController>();
            
            var itemStockData = ItemExtController.GetItemStockData(item.Id);
            if (itemStockData != null) //包材属性
            {
                if (itemStockData.ShelfLife != null)
                {
                    // The end date is computed by ComputeEndDate from the current time, not from a
                    // production date.
                    FExpiryDate = ItemExtController.ComputeEndDate(itemStockData,DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
            return FExpiryDate;
        }

        /// <summary>
        /// Returns true only when the item has stock data and that data has ShelfLife set;
        /// CreateSaveParam uses it to decide whether production and expiry dates go into the save
        /// payload. Each call resolves the controller and fetches the stock data anew.
        /// </summary>
        public virtual bool HasItemShelfLife(double itemId)
        {
            var ItemExtController = AppRuntime.Service.Resolve<ItemExtController>();
            
            var itemStockData = ItemExtController.GetItemStockData(itemId);
            if (itemStockData != null) //包材属性
            {
                if (itemStockData.ShelfLife != null)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
