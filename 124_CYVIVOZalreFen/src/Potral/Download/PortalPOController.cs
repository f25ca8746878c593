/*
 * Pulls purchase orders from a portal web API into staging tables, then turns pending staging rows
 * into purchase orders. DownloadPOToInf logs in and passes a request to DownloadPOInfo, which asks
 * the remote side for orders changed since the stored timestamp. SavePOInfo writes each order as a
 * PortalPOInf header with PortalPODetailInf lines, and it advances the timestamp only when no
 * order failed. DownloadPortalPOInfToBusiness reads Pending or Retry staging headers and hands
 * them to SavePOAndUpdateStates. That method preloads orders, details, suppliers, warehouses,
 * employees and items into dictionaries, which SavePO reads and changes row by row inside per-row
 * transactions.
 */
using CYVIVO.CSM.Suppliers;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using State = CYVIVO.PO.PurchaseOrders.State;
using CYVIVO.Domain.Validation;
using CYVIVO.ERPInterface.Common.Controller;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.Helper;
using CYVIVO.Items;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.WMS;
using CYVIVO.Warehouses;
using CYVIVO.ZalreFen.Datas;
using CYVIVO.ZalreFen.InfDataEntitys.Download;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.ZalreFen.Potral.Download
{
    /// <summary>
    /// 门户采购订单接口下载
    /// </summary>
    public class PortalPOController : DomainController
    {
        /// <summary>
        /// Entry point for the staging download: takes the URI and credentials from ParamHelper,
        /// logs in through ApiRequestController, and tags the request with the code "PORTAL_PO",
        /// which must match the jobPath that SavePOInfo writes the timestamp under.
        /// </summary>
        public virtual ApiResult DownloadPOToInf()
        {
            RequestParameter requestParameter = ParamHelper.GetRequestParameter();
            var itfCon = AppRuntime.Service.Resolve<ApiRequestController>();

            // The login context is carried into the WebApiRequest in DownloadPOInfo, so the query
            // is posted under this login.
            var context = itfCon.Login(requestParameter.Uri, requestParameter.UserName, requestParameter.Password);
            PORequestData requestData = new PORequestData
            {
                Code = "PORTAL_PO",
                Name = "门户采购订单",
                URL = requestParameter.Uri,
                Context = context
            };
            return DownloadPOInfo(requestData);

        }

        /// <summary>
        /// Queries the remote method PortalGetPurchaseOrders with the last stored update time as
        /// its only parameter, and passes any orders it returns to SavePOInfo.
        /// </summary>
        public virtual ApiResult DownloadPOInfo(PORequestData requestData)
        {
            ApiResult apiResult = new ApiResult();
            ApiHelper apiHelper = new ApiHelper();
            apiHelper.ApiUrl = requestData.URL;  
            // The timestamp is read under requestData.Code, but SavePOInfo writes it under the
            // literal "PORTAL_PO", so only that code reads back what was written.
            var lastUpdateTime = AppRuntime.Service.Resolve<InterfaceTimestampController>().GetLastUpdateDate(requestData.Code, "");//最后更新时间

            var postData = new WebApiRequest()
            {
                ApiType = "POQueryController",
                Parameters = new object[] { lastUpdateTime },
                Method = "PortalGetPurchaseOrders",
                Context = requestData.Context
            };

            // The response body is deserialized straight into a list of POInfoData, headers with
            // their line lists.
            List<POInfoData> pOInfoDatalis = apiHelper.Post<List<POInfoData>>(postData);

            // With a null or empty result, only BeginTime is set and all counts stay at their
            // defaults; SavePOInfo is not called, so the stored timestamp stays where it was.
            if (pOInfoDatalis == null || pOInfoDatalis.Count() == 0)
            {
                apiResult.BeginTime = DateTime.Now;
                return apiResult;
            }
            apiResult = SavePOInfo(pOInfoDatalis);
            return apiResult;
        }

        /// <summary>
        /// Saves downloaded orders into the staging tables, one transaction per order, and sums up
        /// successes and failures. For example, if 5 orders arrive and 1 fails, SuccessCount is 4,
        /// FailCount is 1 and ErpErrorDatas has one entry.
        /// </summary>
        public virtual ApiResult SavePOInfo(List<POInfoData> infos)
        {
            List<POInfoData> pOInfoDatas = infos;

            ApiResult apiResult = new ApiResult();
            // DataCount is taken before the loop, and FailCount is later derived from it.
            // DownloadPOInfo only calls this method with a non-empty list, so endTimeData has a
            // value.
            apiResult.DataCount = pOInfoDatas.Count;
            apiResult.ErpErrorDatas = new List<ErpErrorData>();
            apiResult.BeginTime = DateTime.Now;

            //获取结束时间
            var endTimeData = pOInfoDatas.OrderByDescending(p => p.UpdateDate).FirstOrDefault();

            // Must stay equal to the Code used in DownloadPOToInf, because the timestamp is read
            // by that code and written by this one.
            var jobPath = "PORTAL_PO";
            var jobPathName = "门户采购订单";
            //处理数据
            foreach (var pOInfo in pOInfoDatas)
            {
                // Each portal order is saved in its own transaction: the header first, then each
                // line. If a line fails, the header and the lines already saved are rolled back,
                // and the order counts as a failure.
                try
                {
                    using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("INTERFACE"))
                    {
                    PortalPOInf dataModel = new PortalPOInf();
                    // The Id is generated before the header is saved, so every staging line below
                    // can point at it through PortalPOInfId.
                    dataModel.GenerateId();

                    // The portal's order Id is kept as text in ErpKey; each staging line does the
                    // same with its own Id.
                    dataModel.ErpKey = pOInfo.Id.ToString();
                    dataModel.IsDelete = pOInfo.IsDelete;
                    dataModel.No = pOInfo.No;
                    dataModel.AuditDate = pOInfo.AuditDate;
                    dataModel.ReceiveQty = pOInfo.ReceiveQty;
                    dataModel.SourceType = pOInfo.SourceType;
                    dataModel.ReceivingWarehouseId = pOInfo.ReceivingWarehouseId;
                    dataModel.ReceivingWarehouseCode = pOInfo.ReceivingWarehouseCode;
                    dataModel.PoState = pOInfo.PoState;
                    dataModel.SupplierId = pOInfo.SupplierId;
                    dataModel.SupplierCode = pOInfo.SupplierCode;
                    dataModel.OrderType = pOInfo.OrderType;
                    dataModel.AuditorId = pOInfo.AuditorId;
                    dataModel.AuditorCode = pOInfo.AuditorCode;
                    dataModel.MerchandiserId = pOInfo.MerchandiserId;
                    dataModel.MerchandiserCode = pOInfo.MerchandiserCode;
                    dataModel.SourceKey = pOInfo.SourceKey;
                    // The portal's UpdateDate becomes LastUpdateDate, which
                    // DownloadPortalPOInfToBusiness orders by when it applies the rows.
                    dataModel.LastUpdateDate = pOInfo.UpdateDate;
                    dataModel.FMRPCloseStatus = pOInfo.FMRPCloseStatus;
                    RepositoryFactory.Save(dataModel);
                    // A null line list throws here, and the catch records that as a failure for
                    // this order.
                    foreach (var d in pOInfo.PODetailInfoList)
                    {
                        RepositoryFactory.Save(new PortalPODetailInf()
                        {
                            ErpKey = d.Id.ToString(),
                            PortalPOInfId = dataModel.Id,
                            LineNo = d.LineNo,
                            IsDelete = d.IsDelete,
                            Quantity = d.Quantity,
                            UnitPrice = d.UnitPrice,
                            DeliveryDate = d.DeliveryDate,
                            ReceiveQty = d.ReceiveQty,
                            FirstReceiveQty = d.FirstReceiveQty,
                            NotReceiveQty = d.NotReceiveQty,
                            RejectedQty = d.RejectedQty,
                            ItemId = d.ItemId,
                            ItemCode = d.ItemCode,
                            DeliveredQty = d.DeliveredQty,
                            UnDeliveredQty = d.UnDeliveredQty,
                            CreateReturnQty = d.CreateReturnQty,
                            UnCreateReturnQty = d.UnCreateReturnQty,
                            ItemExtProp = d.ItemExtProp,
                            ItemExtPropName = d.ItemExtPropName,
                            SourceKey = d.SourceKey,
                            PurchaseQty = d.PurchaseQty,
                            PurchaseUnit = d.PurchaseUnit,
                            Numerator = d.Numerator,
                            Denominator = d.Denominator,
                            ConvertFigre = d.ConvertFigre,
                            PurchaseReceiveQty = d.PurchaseReceiveQty,
                            PurchaseNotReceiveQty = d.PurchaseNotReceiveQty,
                            PurchaseRejectedQty = d.PurchaseRejectedQty,
                            PsType = d.PsType,
                            FDeliveryMaxQty = d.FDeliveryMaxQty,
                            FMRPCloseStatus = d.FMRPCloseStatus,
                            FMrpTerminateStatus = d.FMrpTerminateStatus
                        });
                    }
                    // Reached only after the header and every line are saved; if the scope is
                    // disposed without Complete, the transaction is rolled back.
                    scope.Complete();
                    }
                    // Counted after the scope is disposed, so an error raised while committing
                    // lands in the catch instead.
                    apiResult.SuccessCount++;
                }
                catch (Exception ex)
                {
                    // Only the exception message is kept; the failing order's key is not stored in
                    // ErpErrorData.
                    ErpErrorData erpErrorData = new ErpErrorData();
                    erpErrorData.ErrMsg = ex.Message;
                    apiResult.ErpErrorDatas.Add(erpErrorData);
                }
            }
            // Every order that did not reach SuccessCount++ counts as failed.
            apiResult.FailCount = apiResult.DataCount - apiResult.SuccessCount;
            // EndTime is the newest UpdateDate of the whole batch, failed orders included, which
            // is why the timestamp only moves when there were no errors.
            apiResult.EndTime = endTimeData.UpdateDate;

            //更新获取时间  
            if (apiResult.ErpErrorDatas.Count <= 0)
            {
                // The saved time becomes the lastUpdateTime for the next query. When any order
                // fails it is not saved, so the whole window is fetched again and the orders that
                // did save are staged again as new rows.
                AppRuntime.Service.Resolve<InterfaceTimestampController>().UpdateInterfaceTimestamp(jobPath, jobPathName, apiResult.EndTime);
            }
            return apiResult;
        }
        #region 处理性业务
        /// <summary>
        /// Applies staging orders to the purchase order tables. PortalPODetailInfList is loaded
        /// eagerly because SavePOAndUpdateStates reads every row's lines.
        /// </summary>
        public virtual string DownloadPortalPOInfToBusiness(bool isManual = false, bool? IsPortal = null)
        {
            EagerLoadOptions loadOptions = new EagerLoadOptions() { };
            loadOptions.LoadWithViewProperty();
            loadOptions.LoadWith(PortalPOInf.PortalPODetailInfListProperty);
            // Only Pending and Retry rows are taken, oldest LastUpdateDate first, so when the same
            // No appears twice the later change is applied last.
            var query = Query<PortalPOInf>().Where(p => p.State == ProcessState.Pending || p.State == ProcessState.Retry).OrderBy(p => p.LastUpdateDate);

            // Takes the first page of 10000 rows; any further rows wait for a later run.
            var datas = query.ToList(new PagingInfo(1, 10000), loadOptions);

            return SavePOAndUpdateStates(datas.ToList(), IsPortal);
        }

        /// <summary>
        /// Loads all lookups once for the batch, applies each staging row in its own transaction,
        /// sets the row's state to Success or Fail, and logs one entry per failure plus one batch
        /// summary.
        /// </summary>
        private string SavePOAndUpdateStates(List<PortalPOInf> datas, bool? IsPotal)
        {
            var _downBaseCont = AppRuntime.Service.Resolve<DownloadBusBaseController>();

            DateTime start = DateTime.Now;
            DateTime end;
            int successCount = 0;
            int failCount = 0;

            var itemCont = AppRuntime.Service.Resolve<ItemController>();
            var supplierCont = AppRuntime.Service.Resolve<SupplierController>();
            var warehouseCont = AppRuntime.Service.Resolve<WarehouseController>();
            var poCont = AppRuntime.Service.Resolve<PurchaseOrderController>();
            var empCont = AppRuntime.Service.Resolve<EmployeeController>();
            //采购订单
            var poNos = datas.Select(p => p.No).Distinct().ToList();
            // Existing orders are looked up by the staging numbers; numbers not found here are
            // created by SavePO.
            var pos = poCont.GetPurchaseOrderDataLoadDetail(poNos).ToList();
            Dictionary<string, PurchaseOrder> poDic = pos.ToDictionary(p => p.No);
            var poDetailDic = poCont.GetPurchaseOrderDetailData(pos.Select(p => p.Id).ToList()).ToDictionary(p => p.PurchaseOrderNo + "_" + p.LineNo);
            //供应商
            var supplierCodes = datas.Select(p => p.SupplierCode).Distinct().ToList();
            // ToDictionary needs unique keys, so each supplier code maps to exactly one supplier.
            var supplierDic = supplierCont.GetSuppliers(supplierCodes).ToDictionary(p => p.Code);
            //仓库
            var warehouseCodes = datas.Select(p => p.ReceivingWarehouseCode).Distinct().ToList();
            var WarehouseDic = warehouseCont.GetWarehouseList(warehouseCodes).ToDictionary(p => p.Code);
            //采购员和批准人
            var empCodes = datas.Select(p => p.AuditorCode).ToList();
            // Auditor and merchandiser codes are merged into one list, then deduplicated below, so
            // all employees are fetched in one call.
            empCodes.AddRange(datas.Select(p => p.MerchandiserCode).ToList());
            var empDic = empCont.GetEmployeeList(empCodes.Distinct().ToList()).ToDictionary(p => p.Code);
            //物料
            List<string> ItemCode = new List<string>();
            foreach (var item in datas)
            {
                // Item codes are collected from every staging line, deleted ones included, because
                // SavePO checks that the item exists for those lines too.
                ItemCode.AddRange(item.PortalPODetailInfList.Select(d => d.ItemCode).ToList());
            }

            List<string> itemCodeDist = ItemCode.Distinct().ToList();
            var itemsDic = itemCont.GetItems(itemCodeDist, null).ToDictionary(p => p.Code);

            foreach (var data in datas)
            {
                // Taken before SavePO runs, because SavePO may add a new order to poDic under this
                // No.
                var poExisted = data.No != null && poDic.ContainsKey(data.No);
                try
                {
                    // A separate transaction per row means one bad row rolls back only its own
                    // changes, not those of rows already applied.
                    using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("INTERFACE"))
                    {
                        //步骤：
                        //1. 检查所属编码是否正确
                        //2. 检查采购单是否存在
                        //3.1 删除，判断是否存在删除，先存在删除，不存在跳过
                        //3.2 插入
                        SavePO(data, poDic, poDetailDic, supplierDic, WarehouseDic, itemsDic, empDic, IsPotal);
                        scope.Complete();
                    }
                    // The row's state is set to Success only after the scope has committed.
                    _downBaseCont.UpdateCuxDataState(data, ProcessState.Success, "");
                    successCount++;
                }
                catch (Exception e)
                {
                    // A new order added to poDic by this failed row was rolled back, so it is
                    // removed; otherwise a later row with the same No would treat it as existing.
                    if (!poExisted && data.No != null)
                        poDic.Remove(data.No);
                    // Failed rows are not picked up again, because the query only reads Pending
                    // and Retry rows.
                    _downBaseCont.UpdateCuxDataState(data, ProcessState.Fail, "");
                    failCount++;
                    //保存下载执行日志
                    end = DateTime.Now;
                    // One log entry per failure, with totals 1/0/1, the error message and the
                    // staging row Id.
                    _downBaseCont.SaveDownloadERPLog(JobType.PORTAL_PO, 1, 0, 1, JobDirection.DOWNLOAD, JobMode.NORMAL, ProcessState.Fail, start, end,
                        OperationType.SAVE, e.Message, data.Id.ToString());
                }
            }

            end = DateTime.Now;
            // The batch summary is logged with state Success even when failCount is above zero;
            // the counts carry the outcome.
            _downBaseCont.SaveDownloadERPLog(JobType.PORTAL_PO, datas.Count(), successCount, failCount, JobDirection.DOWNLOAD, JobMode.NORMAL, ProcessState.Success, start, end,
                    OperationType.SAVE);

            // Returns a localized message filled in with the success and failure counts.
            return "业务表更新完成，成功[{0}]条，失败[{1}]条。".L10nFormat(successCount, failCount);
        }

        /// <summary>
        /// Applies one staging order. Any rule it breaks throws a ValidationException, which makes
        /// the caller roll back and mark the row Fail. On success it saves the order with its
        /// details and stamps UpdateDate and PortalSyncTime.
        /// </summary>
        private void SavePO(PortalPOInf data
            , Dictionary<string, PurchaseOrder> poDic
            , Dictionary<string, PurchaseOrderDetail> poDetailDic
            , Dictionary<string, Supplier> supplierDic
            , Dictionary<string, Warehouse> warehouseDic
            , Dictionary<string, CYVIVO.Items.Item> itemsDic
            , Dictionary<string, Employee> empDic
            , bool? IsPotal
            )
        {
            PurchaseOrder purcahseOrder = null;

            //采购单不应为空
            var PONo = data.No;
            // A staging row without an order number cannot be matched or created, so it is
            // rejected first.
            if (PONo.IsNullOrEmpty())
            {
                throw new ValidationException("采购单号为空".L10nFormat(PONo));
            }

            //检查供应商是否存在
            if (!supplierDic.ContainsKey(data.SupplierCode))
            {
                // The supplier must be among those preloaded by code; it is read again without a
                // check when SupplierId is set.
                throw new ValidationException("同步采购订单【{0}】失败：供应商编码【{1}】不存在".L10nFormat(data.No, data.SupplierCode));
            }

            //检查仓库是否存在
            if (data.ReceivingWarehouseCode.IsNotEmpty() && !warehouseDic.ContainsKey(data.ReceivingWarehouseCode))
            {
                // The warehouse is optional: with an empty code this check is skipped and
                // ReceivingWarehouseId is later set to null.
                throw new ValidationException("同步采购订单【{0}】失败：仓库编码【{1}】不存在".L10nFormat(data.No, data.ReceivingWarehouseCode));
            }

            //存在删除
            var downBaseController = AppRuntime.Service.Resolve<DownloadBusBaseController>();
            // Delete handling: an existing order flagged IsDelete is removed and nothing else
            // happens. A missing order flagged IsDelete is skipped, because there is nothing to
            // remove.
            if (poDic.ContainsKey(PONo))
            {
                if (data.IsDelete)
                {
                    //删除采购订单，明细自动删除
                    downBaseController.DeleteEntity(poDic, PONo, poDic[PONo]);
                    // DeleteEntity receives poDic and the key along with the order.
                    return;
                }
            }
            else
            {
                //不存在且为删除标记，其实是不需要同步过门户订单采购订单
                if (data.IsDelete)
                {
                    return;
                }
            }

            // Past the delete checks, the row is either a new order or an update of the order
            // already in poDic.
            if (!poDic.ContainsKey(data.No))
            {
                purcahseOrder = new PurchaseOrder();
                purcahseOrder.GenerateId();
                // The new order goes into the shared poDic, so a later staging row with the same
                // No in this batch updates it instead of creating a second order; a failed record's
                // new order is taken out of it again.
                poDic.Add(data.No, purcahseOrder);
                purcahseOrder.No = data.No;
            }
            else
            {
                purcahseOrder = poDic[data.No];
            }

            // When IsPotal has any value, true or false, an order that is already persisted and
            // has left the Created state is left unchanged. When IsPotal is null, such orders are
            // overwritten.
            if ((IsPotal.HasValue && purcahseOrder.PersistenceStatus == PersistenceStatus.Persisted && purcahseOrder.State != State.Created))
            {
                return;
            }

            purcahseOrder.AuditDate = data.AuditDate;
            purcahseOrder.ReceiveQty = data.ReceiveQty;
            purcahseOrder.SourceType = data.SourceType;
            // Empty warehouse code gives a null Id; a non-empty code was already checked above, so
            // the lookup finds it.
            purcahseOrder.ReceivingWarehouseId = (data.ReceivingWarehouseCode.IsNotEmpty()) ? warehouseDic[data.ReceivingWarehouseCode]?.Id : null;
            // The order's state is taken as-is from the portal's PoState.
            purcahseOrder.State = data.PoState;
            purcahseOrder.SupplierId = supplierDic[data.SupplierCode].Id;
            purcahseOrder.OrderType = data.OrderType;
            purcahseOrder.SourceKey = data.SourceKey;
            // A null close status from staging becomes the type's default value.
            purcahseOrder.FMRPCloseStatus = data.FMRPCloseStatus.GetValueOrDefault();

            // Every line is checked before its values are copied. A missing or unknown item code
            // throws, and lines already applied to this order roll back with it.
            foreach (var poDetail in data.PortalPODetailInfList)
            {
                if (poDetail.ItemCode.IsNullOrEmpty())
                {
                    throw new ValidationException("同步采购订单【{0}】失败：物料编码为空,物料ID【{1}】".L10nFormat(data.No, poDetail.ItemId));
                }
                //物料不存在
                if (!itemsDic.ContainsKey(poDetail.ItemCode))
                {
                    throw new ValidationException("同步采购订单【{0}】失败：物料编码【{1}】不存在".L10nFormat(data.No, poDetail.ItemCode));
                }

                // Same key form as poDetailDic, for example "PO001_3".
                string key = data.No + "_" + poDetail.LineNo;
                if (poDetail.IsDelete)
                {
                    // Deleting a line that was never synced does nothing.
                    if (poDetailDic.ContainsKey(key))
                    {
                        downBaseController.DeleteEntity(poDetailDic, key, poDetailDic[key]);
                    }
                }
                else
                {
                    PurchaseOrderDetail purchaseOrderDetail;
                    // A new detail is added to poDetailDic, so a later row in the batch with the
                    // same key reuses it instead of creating another.
                    if (!poDetailDic.TryGetValue(key, out purchaseOrderDetail))
                    {
                        purchaseOrderDetail = new PurchaseOrderDetail();
                        purchaseOrderDetail.LineNo = poDetail.LineNo;
                        poDetailDic.Add(key, purchaseOrderDetail);
                    }

                    // PortalSourceKey keeps the staging line's ErpKey, which is the portal's line
                    // Id.
                    purchaseOrderDetail.PortalSourceKey = poDetail.ErpKey;
                    purchaseOrderDetail.Quantity = poDetail.Quantity;
                    purchaseOrderDetail.UnitPrice = poDetail.UnitPrice;
                    purchaseOrderDetail.DeliveryDate = poDetail.DeliveryDate;
                    purchaseOrderDetail.ReceiveQty = poDetail.ReceiveQty;
                    purchaseOrderDetail.FirstReceiveQty = poDetail.FirstReceiveQty;
                    purchaseOrderDetail.NotReceiveQty = poDetail.NotReceiveQty;
                    purchaseOrderDetail.RejectedQty = poDetail.RejectedQty;
                    purchaseOrderDetail.ItemId = itemsDic[poDetail.ItemCode].Id;
                    purchaseOrderDetail.DeliveredQty = poDetail.DeliveredQty;
                    purchaseOrderDetail.UnDeliveredQty = poDetail.UnDeliveredQty;
                    purchaseOrderDetail.CreateReturnQty = poDetail.CreateReturnQty;
                    purchaseOrderDetail.UnCreateReturnQty = poDetail.UnCreateReturnQty;
                    purchaseOrderDetail.ItemExtProp = poDetail.ItemExtProp;
                    purchaseOrderDetail.ItemExtPropName = poDetail.ItemExtPropName;
                    purchaseOrderDetail.SourceKey = poDetail.SourceKey;
                    purchaseOrderDetail.PurchaseQty = poDetail.PurchaseQty;
                    purchaseOrderDetail.PurchaseUnit = poDetail.PurchaseUnit;
                    purchaseOrderDetail.Numerator = poDetail.Numerator;
                    purchaseOrderDetail.Denominator = poDetail.Denominator;
                    purchaseOrderDetail.PurchaseReceiveQty = poDetail.PurchaseReceiveQty;
                    purchaseOrderDetail.PurchaseNotReceiveQty = poDetail.PurchaseNotReceiveQty;
                    purchaseOrderDetail.PurchaseRejectedQty = poDetail.PurchaseRejectedQty;
                    purchaseOrderDetail.PsType = poDetail.PsType;
                    purchaseOrderDetail.FDeliveryMaxQty = poDetail.FDeliveryMaxQty;
                    purchaseOrderDetail.FMRPCloseStatus = poDetail.FMRPCloseStatus.GetValueOrDefault();
                    purchaseOrderDetail.FMrpTerminateStatus = poDetail.FMrpTerminateStatus.GetValueOrDefault();
                    purcahseOrder.PurchaseOrderDetailList.Add(purchaseOrderDetail);
                }
            }

            // Saves the order together with the details attached to PurchaseOrderDetailList.
            RepositoryFactory.Save(purcahseOrder);
            // One timestamp is used for both UpdateDate and PortalSyncTime, and both are written
            // by a separate update after the save.
            DateTime now = DateTime.Now;

            //更新获取时间
            DB.Update<PurchaseOrder>().Set(p => p.UpdateDate, now).Set(p => p.PortalSyncTime, now).Where(p => p.Id == purcahseOrder.Id).Execute();

        }
        #endregion
    }
}
