/*
 * Pulls ASN records from a remote portal web API into staging (interface) tables, then applies the
 * staged rows to the business Asn entities. DownloadAsnToInf logs in and hands a request to
 * DownloadAsnInfo, which asks the portal for records changed since the stored timestamp.
 * SaveAsnInfo then writes each header with its delivery lines, receipt lines, serials and schedule
 * in one INTERFACE transaction per record. DownloadPortalAsnInfToBusiness reads up to 1000 staged
 * headers in New or Failed state and passes them to SaveAsnAndUpdateStates, which bulk-loads every
 * lookup into dictionaries and runs SaveAsn once per header in its own transaction. SaveAsn both
 * reads and adds to those shared dictionaries, so on a failure the caller removes the ASN and
 * serial entries that attempt added before moving to the next header. PortalAuditAsn is separate:
 * it posts a list of ASN numbers to the portal's PortalAuditAsn method.
 */
using CYVIVO.ERPInterface.Common;
using CYVIVO.ERPInterface.Common.Controller;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.Helper;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.WMS.Receipt;
using CYVIVO.ZalreFen.Datas;
using CYVIVO.ZalreFen.InfDataEntitys.Download;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt.Labels;
using CYVIVO.Warehouses;
using CYVIVO.Common;

namespace CYVIVO.ZalreFen.Potral.Download
{
	/// <summary>
	/// Holds no fields, so all state lives in method parameters and in the lookup dictionaries
	/// built for one run of SaveAsnAndUpdateStates; other controllers are obtained through Resolve
	/// for each use.
	/// </summary>
	public class PortalAsnController : DomainController
	{
        /// <summary>
        /// Entry point for the staging stage. The Code set here is the key DownloadAsnInfo uses to
        /// read the last timestamp, and SaveAsnInfo writes the timestamp under its own literal with
        /// the same value, so the two literals must stay equal or reads and writes would use
        /// different keys.
        /// </summary>
        public virtual ApiResult DownloadAsnToInf()
        {
            // Uri, UserName and Password come from the configured request parameters; the Uri is
            // used both to log in and as the base address for the later post.
            var apiParameterHelper = ParamHelper.GetRequestParameter();
            // The returned context goes into the WebApiRequest so the portal call runs under this
            // login.
            var context = Resolve<ApiRequestController>().Login(apiParameterHelper.Uri, apiParameterHelper.UserName, apiParameterHelper.Password);

            // Name is not used by DownloadAsnInfo; only Code, URL and Context are read there.
            var requestData = new AsnRequestData()
            {
                Code = "PORTAL_ASN",
                Name = "门户ASN单",
                URL = apiParameterHelper.Uri,
                Context = context
            };

            // Returns whatever DownloadAsnInfo returns: a result with only BeginTime set when
            // nothing was fetched, or the counts and errors from SaveAsnInfo.
            return DownloadAsnInfo(requestData);
        }

        /// <summary>
        /// Sends the given ASN numbers to the portal's audit method. Login, request building and
        /// the post all run inside one catch-all block, so any failure ends the method quietly and
        /// the caller receives nothing back either way.
        /// </summary>
        public virtual void PortalAuditAsn(List<string> AsnNos)
        {
            try
            {

                // Each call logs in again with the configured credentials instead of reusing a
                // context passed in by the caller.
                var apiParameterHelper = ParamHelper.GetRequestParameter();
                var context = Resolve<ApiRequestController>().Login(apiParameterHelper.Uri, apiParameterHelper.UserName, apiParameterHelper.Password);

                var apiHelper = new ApiHelper() { ApiUrl = apiParameterHelper.Uri };
                // The list is wrapped as the single element of Parameters, so the remote
                // PortalAuditAsn receives the whole list as one argument rather than one argument
                // per ASN number.
                var request = new WebApiRequest()
                {
                    ApiType = "AsnQueryController",
                    Parameters = new object[] { AsnNos },
                    Method = "PortalAuditAsn",
                    Context = context
                };
                // The string the post returns is not read, so the portal's answer does not affect
                // this method.
                apiHelper.Post<string>(request);
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }


        }

        /// <summary>
        /// 下载接口ASN到临时表
        /// </summary>
        public virtual ApiResult DownloadAsnInfo(AsnRequestData requestData)
        {
            // This fresh result is returned only in the no-data case; otherwise it is replaced by
            // the result SaveAsnInfo builds.
            var result = new ApiResult();
            // The ApiHelper is bound to the URL carried in requestData, which DownloadAsnToInf
            // fills from the configured Uri.
            var apiHelper = new ApiHelper() { ApiUrl = requestData.URL };

            // Reads the stored timestamp for this interface code (second argument empty).
            // SaveAsnInfo moves this timestamp forward only after a run with no errors, so each
            // request starts from the end of the last fully successful batch.
            var updateTime = Resolve<InterfaceTimestampController>().GetLastUpdateDate(requestData.Code, "");
            // The timestamp is the only parameter sent to PortalGetAsnList, and the request reuses
            // the login context from requestData.
            var request = new WebApiRequest()
            {
                ApiType = "AsnQueryController",
                Parameters = new object[] { updateTime },
                Method = "PortalGetAsnList",
                Context = requestData.Context
            };
            // The reply is deserialized as a list of AsnInfoData; it can come back null as well as
            // empty, hence both checks below.
            var infos = apiHelper.Post<List<AsnInfoData>>(request);

            // With no records nothing is staged and the timestamp is left as it was; the result
            // carries only BeginTime, with zero counts and no error list.
            if (infos == null || infos.Count() == 0)//没取到数据
            {
                result.BeginTime = DateTime.Now;
                return result;
            }
            // Every fetched record, together with its nested lists, is passed on in one call.
            result = SaveAsnInfo(infos);
            return result;
        }

        /// <summary>
        /// 接口ASN数据
        /// </summary>
        public virtual ApiResult SaveAsnInfo(List<AsnInfoData> infos)
        {
            // Stages every fetched record; each record commits or fails on its own, and the
            // interface timestamp moves forward only when none failed.
            var data = infos;
            var result = new ApiResult();
            // DataCount is the number of fetched records; FailCount is later derived as DataCount
            // minus SuccessCount rather than counted directly.
            result.DataCount = data.Count();
            // The error list is created up front because it is always appended to in the catch and
            // read at the end to decide whether the timestamp moves.
            result.ErpErrorDatas = new List<ErpErrorData>();
            // BeginTime marks when staging started; EndTime is set later from the data, not from
            // the clock.
            result.BeginTime = DateTime.Now;//开始保存数据到接口表时间

            //取接口数据中最大的更新时间
            var updateTime = data.OrderByDescending(p => p.UpdateDate).FirstOrDefault();
            // code and name are the key and label under which the timestamp is written below; they
            // match the values DownloadAsnToInf puts on the request, so the next read finds this
            // write.
            string code = "PORTAL_ASN";
            string name = "门户ASN单";
            // Records are processed independently: an exception in one is caught below and the
            // loop continues with the next, so one bad record does not stop the batch.
            foreach (var item in data)
            {
                try
                {
                    // One transaction on the INTERFACE database per record covers the schedule,
                    // header, delivery lines, receipt lines and serials, so a record's rows are
                    // completed together.
                    using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("INTERFACE"))
                    {
                    // GenerateId runs before any child is built because every child row stores
                    // inf.Id in PortalAsnInfId; without an Id here the children would not link to
                    // this header.
                    var inf = new PortalAsnInf(); inf.GenerateId();
                    // The portal's Id is kept as a string in ErpKey; the staged row gets its own
                    // generated Id, so staging the same portal record twice gives two rows.
                    inf.ErpKey = item.Id.ToString();
                    inf.LastUpdateDate = item.UpdateDate;
                    inf.IsDelete = item.IsDelete;
                    inf.No = item.No;
                    inf.OrderType = item.OrderType;
                    inf.SourceKey = item.SourceKey;
                    inf.SourceNo = item.SourceNo;
                    inf.TransactionCode = item.TransactionCode;
                    inf.ShipperCode = item.ShipperCode;
                    inf.ShipperName = item.ShipperName;
                    inf.ShipperName = item.ShipperName;
                    inf.Connecter = item.Connecter;
                    inf.IsRelease = item.IsRelease;
                    inf.ReleaseDate = item.ReleaseDate;
                    inf.Remark = item.Remark;
                    inf.RequireNo = item.RequireNo;
                    inf.IsBlind = item.IsBlind;
                    inf.IsDelivery = item.IsDelivery;
                    inf.ReleaserId = item.ReleaserId;
                    inf.ReleaserCode = item.ReleaserCode;
                    inf.AsnSource = item.AsnSource;
                    inf.PriorityType = item.PriorityType;
                    inf.AsnState = item.AsnState;
                    inf.WarehouseId = item.WarehouseId;
                    inf.WarehouseCode = item.WarehouseCode;
                    inf.SupplierId = item.SupplierId;
                    inf.SupplierCode = item.SupplierCode;
                    inf.PrepareState = item.PrepareState;
                    inf.ShipmentDate = item.ShipmentDate;
                    inf.IsEnableDelivery = item.IsEnableDelivery;
                    inf.ProjectNo = item.ProjectNo;
                    inf.TaskNo = item.TaskNo;
                    inf.ShippingOrderNos = item.ShippingOrderNos;
                    inf.IsFinishCross = item.IsFinishCross;
                    inf.IsSourceReturn = item.IsSourceReturn;
                    inf.IsReceiveNg = item.IsReceiveNg;
                    inf.CloseTime = item.CloseTime;

                    // The schedule is saved before the header so its Id can be placed on the
                    // header; SaveAsnScheduleToInf returns null when the record has no schedule,
                    // and the null-conditional then leaves the link null.
                    var scheduleInf = SaveAsnScheduleToInf(item);
                    inf.PortalAsnScheduleInfId = scheduleInf?.Id;

                    // The header is saved before its lines, which only need inf.Id and not a
                    // stored row to reference it.
                    RepositoryFactory.Save(inf);

                    //门户ASN送货明细
                    if (item.AsnDeliveryDetailInfoList != null && item.AsnDeliveryDetailInfoList.Count() > 0)
                    {
                        // Every portal delivery line becomes one staging row tied to this header
                        // by PortalAsnInfId; the fields are copied as they come, and no lookup or
                        // validation happens at this stage.
                        foreach (var asnDeliveryDetailInfo in item.AsnDeliveryDetailInfoList)
                        {
                            var asnDeliveryDetailInf = new PortalAsnDeliveryDetailInf();
                            asnDeliveryDetailInf.ErpKey = asnDeliveryDetailInfo.Id.ToString();
                            asnDeliveryDetailInf.PortalAsnInfId = inf.Id;
                            asnDeliveryDetailInf.LineNo = asnDeliveryDetailInfo.LineNo;
                            asnDeliveryDetailInf.ExpectQty = asnDeliveryDetailInfo.ExpectQty;
                            asnDeliveryDetailInf.ReceiveQty = asnDeliveryDetailInfo.ReceiveQty;
                            asnDeliveryDetailInf.CancelQty = asnDeliveryDetailInfo.CancelQty;
                            asnDeliveryDetailInf.ItemId = asnDeliveryDetailInfo.ItemId;
                            asnDeliveryDetailInf.ItemCode = asnDeliveryDetailInfo.ItemCode;
                            asnDeliveryDetailInf.PurchaseOrderId = asnDeliveryDetailInfo.PurchaseOrderId;
                            asnDeliveryDetailInf.PurchaseOrderNo = asnDeliveryDetailInfo.PurchaseOrderNo;
                            asnDeliveryDetailInf.PurchaseOrderDetailId = asnDeliveryDetailInfo.PurchaseOrderDetailId;
                            asnDeliveryDetailInf.PurchaseOrderDetailLineNo = asnDeliveryDetailInfo.PurchaseOrderDetailLineNo;
                            asnDeliveryDetailInf.PassQty = asnDeliveryDetailInfo.PassQty;
                            asnDeliveryDetailInf.FailQty = asnDeliveryDetailInfo.FailQty;
                            asnDeliveryDetailInf.ReturnQty = asnDeliveryDetailInfo.ReturnQty;
                            asnDeliveryDetailInf.GroupQty = asnDeliveryDetailInfo.GroupQty;
                            asnDeliveryDetailInf.OrderNo = asnDeliveryDetailInfo.OrderNo;
                            asnDeliveryDetailInf.OrderLineNo = asnDeliveryDetailInfo.OrderLineNo;
                            asnDeliveryDetailInf.ItemExtPropName = asnDeliveryDetailInfo.ItemExtPropName;
                            asnDeliveryDetailInf.ItemExtProp = asnDeliveryDetailInfo.ItemExtProp;
                            asnDeliveryDetailInf.ShippingOrderNo = asnDeliveryDetailInfo.ShippingOrderNo;
                            asnDeliveryDetailInf.IsNeedIqc = asnDeliveryDetailInfo.IsNeedIqc;
                            asnDeliveryDetailInf.ItemPackageRuleId = asnDeliveryDetailInfo.ItemPackageRuleId;
                            asnDeliveryDetailInf.ItemPackageRuleCode = asnDeliveryDetailInfo.ItemPackageRuleCode;
                            asnDeliveryDetailInf.ItemPackageRuleDetailId = asnDeliveryDetailInfo.ItemPackageRuleDetailId;
                            asnDeliveryDetailInf.PackRuleDetailUnitCode = asnDeliveryDetailInfo.PackRuleDetailUnitCode;
                            asnDeliveryDetailInf.ItemPackQty = asnDeliveryDetailInfo.ItemPackQty;
                            asnDeliveryDetailInf.LineNo = asnDeliveryDetailInfo.LineNo;
                            asnDeliveryDetailInf.Numerator = asnDeliveryDetailInfo.Numerator;
                            asnDeliveryDetailInf.Denominator = asnDeliveryDetailInfo.Denominator;
                            asnDeliveryDetailInf.ConvertFigre = asnDeliveryDetailInfo.ConvertFigre;
                            asnDeliveryDetailInf.ToErpWarehouseId = asnDeliveryDetailInfo.ToErpWarehouseId;
                            asnDeliveryDetailInf.ToErpWarehouseCode = asnDeliveryDetailInfo.ToErpWarehouseCode;
                            asnDeliveryDetailInf.SourceErpWarehouseId = asnDeliveryDetailInfo.SourceErpWarehouseId;
                            asnDeliveryDetailInf.SourceErpWarehouseCode = asnDeliveryDetailInfo.SourceErpWarehouseCode;
                            asnDeliveryDetailInf.SourceKey = asnDeliveryDetailInfo.SourceKey;
                            asnDeliveryDetailInf.SourceNo = asnDeliveryDetailInfo.SourceNo;
                            asnDeliveryDetailInf.IsGift = asnDeliveryDetailInfo.IsGift;
                            // A failing save throws out of the using block, skipping
                            // scope.Complete below, and lands in the catch that records the error
                            // for this record.
                            RepositoryFactory.Save(asnDeliveryDetailInf);
                        }
                    }

                    //门户ASN收货明细
                    if (item.AsnDetailInfoList != null && item.AsnDetailInfoList.Count() > 0)
                    {
                        // Receipt lines are staged the same way as delivery lines; SaveAsn later
                        // matches them to existing AsnDetail rows by LineNo, so LineNo is the
                        // field that ties updates together.
                        foreach (var asnDetailInfo in item.AsnDetailInfoList)
                        {
                            var asnDetailInf = new PortalAsnDetailInf();
                            asnDetailInf.ErpKey = asnDetailInfo.Id.ToString();
                            asnDetailInf.PortalAsnInfId = inf.Id;
                            asnDetailInf.LineNo = asnDetailInfo.LineNo;
                            asnDetailInf.SourceKey = asnDetailInfo.SourceKey;
                            asnDetailInf.ExpectQty = asnDetailInfo.ExpectQty;
                            asnDetailInf.ActualQty = asnDetailInfo.ActualQty;
                            asnDetailInf.CollectDate = asnDetailInfo.CollectDate;
                            asnDetailInf.GroundingQty = asnDetailInfo.GroundingQty;
                            asnDetailInf.UnGroundingQty = asnDetailInfo.UnGroundingQty;
                            asnDetailInf.Volume = asnDetailInfo.Volume;
                            asnDetailInf.GrossWeight = asnDetailInfo.GrossWeight;
                            asnDetailInf.Weight = asnDetailInfo.Weight;
                            asnDetailInf.Amount = asnDetailInfo.Amount;
                            asnDetailInf.IsFrozen = asnDetailInfo.IsFrozen;
                            asnDetailInf.FrozenReason = asnDetailInfo.FrozenReason;
                            asnDetailInf.IsEncodingDisk = asnDetailInfo.IsEncodingDisk;
                            asnDetailInf.OrderNo = asnDetailInfo.OrderNo;
                            asnDetailInf.OrderLineNo = asnDetailInfo.OrderLineNo;
                            asnDetailInf.ChildWo = asnDetailInfo.ChildWo;
                            asnDetailInf.Lpn = asnDetailInfo.Lpn;
                            asnDetailInf.Lot = asnDetailInfo.Lot;
                            asnDetailInf.IsReturnSourceLot = asnDetailInfo.IsReturnSourceLot;
                            asnDetailInf.SourceLotId = asnDetailInfo.SourceLotId;
                            asnDetailInf.SourceLotCode = asnDetailInfo.SourceLotCode;
                            asnDetailInf.LotAtt01 = asnDetailInfo.LotAtt01;
                            asnDetailInf.LotAtt02 = asnDetailInfo.LotAtt02;
                            asnDetailInf.LotAtt04 = asnDetailInfo.LotAtt04;
                            asnDetailInf.LotAtt05 = asnDetailInfo.LotAtt05;
                            asnDetailInf.LotAtt06 = asnDetailInfo.LotAtt06;
                            asnDetailInf.LotAtt07 = asnDetailInfo.LotAtt07;
                            asnDetailInf.LotAtt08 = asnDetailInfo.LotAtt08;
                            asnDetailInf.LotAtt09 = asnDetailInfo.LotAtt09;
                            asnDetailInf.LotAtt10 = asnDetailInfo.LotAtt10;
                            asnDetailInf.LotAtt11 = asnDetailInfo.LotAtt11;
                            asnDetailInf.LotAtt12 = asnDetailInfo.LotAtt12;
                            asnDetailInf.QualifiedQty = asnDetailInfo.QualifiedQty;
                            asnDetailInf.UnQualifiedQty = asnDetailInfo.UnQualifiedQty;
                            asnDetailInf.SampleDestructQty = asnDetailInfo.SampleDestructQty;
                            asnDetailInf.Remark = asnDetailInfo.Remark;
                            asnDetailInf.AsnState = asnDetailInfo.AsnState;
                            asnDetailInf.InspectionResult = asnDetailInfo.InspectionResult;
                            asnDetailInf.ReceiveStorageLocationId = asnDetailInfo.ReceiveStorageLocationId;
                            asnDetailInf.ReceiveStorageLocationCode = asnDetailInfo.ReceiveStorageLocationCode;
                            asnDetailInf.ItemPackageRuleId = asnDetailInfo.ItemPackageRuleId;
                            asnDetailInf.ItemPackageRuleCode = asnDetailInfo.ItemPackageRuleCode;
                            asnDetailInf.PurchaseOrderId = asnDetailInfo.PurchaseOrderId;
                            asnDetailInf.PurchaseOrderNo = asnDetailInfo.PurchaseOrderNo;
                            asnDetailInf.PurchaseOrderDetailId = asnDetailInfo.PurchaseOrderDetailId;
                            asnDetailInf.PurchaseOrderDetailLineNo = asnDetailInfo.PurchaseOrderDetailLineNo;
                            asnDetailInf.ItemId = asnDetailInfo.ItemId;
                            asnDetailInf.ItemCode = asnDetailInfo.ItemCode;
                            asnDetailInf.QuaInspectionProcess = asnDetailInfo.QuaInspectionProcess;
                            asnDetailInf.PlanStorageLocationId = asnDetailInfo.PlanStorageLocationId;
                            asnDetailInf.PlanStorageLocationCode = asnDetailInfo.PlanStorageLocationCode;
                            asnDetailInf.GroudingStorageLocationId = asnDetailInfo.GroudingStorageLocationId;
                            asnDetailInf.GroudingStorageLocationCode = asnDetailInfo.GroudingStorageLocationCode;
                            asnDetailInf.ItemPackageRuleDetailId = asnDetailInfo.ItemPackageRuleDetailId;
                            asnDetailInf.PackRuleDetailUnitCode = asnDetailInfo.PackRuleDetailUnitCode;
                            asnDetailInf.QuaInspectionState = asnDetailInfo.QuaInspectionState;
                            asnDetailInf.ItemExtPropName = asnDetailInfo.ItemExtPropName;
                            asnDetailInf.ItemExtProp = asnDetailInfo.ItemExtProp;
                            asnDetailInf.IsNeedIqc = asnDetailInfo.IsNeedIqc;
                            asnDetailInf.ItemPackQty = asnDetailInfo.ItemPackQty;
                            asnDetailInf.CloseTime = asnDetailInfo.CloseTime;
                            asnDetailInf.PurchaseExpectQty = asnDetailInfo.PurchaseExpectQty;
                            asnDetailInf.PurchaseActualQty = asnDetailInfo.PurchaseActualQty;
                            asnDetailInf.PurchaseQualifiedQty = asnDetailInfo.PurchaseQualifiedQty;
                            asnDetailInf.UnPurchaseQualifiedQty = asnDetailInfo.UnPurchaseQualifiedQty;
                            asnDetailInf.PurchaseUnit = asnDetailInfo.PurchaseUnit;
                            asnDetailInf.ConvertFigre = asnDetailInfo.ConvertFigre;
                            asnDetailInf.Numerator = asnDetailInfo.Numerator;
                            asnDetailInf.Denominator = asnDetailInfo.Denominator;
                            asnDetailInf.ToErpWarehouseId = asnDetailInfo.ToErpWarehouseId;
                            asnDetailInf.ToErpWarehouseCode = asnDetailInfo.ToErpWarehouseCode;
                            asnDetailInf.SourceErpWarehouseId = asnDetailInfo.SourceErpWarehouseId;
                            asnDetailInf.SourceErpWarehouseCode = asnDetailInfo.SourceErpWarehouseCode;
                            asnDetailInf.SoNo = asnDetailInfo.SoNo;
                            asnDetailInf.SoDtlLineNo = asnDetailInfo.SoDtlLineNo;
                            asnDetailInf.IsGift = asnDetailInfo.IsGift;

                            // Each receipt line is saved individually inside the record's
                            // transaction.
                            RepositoryFactory.Save(asnDetailInf);
                        }
                    }

                    //保存序列号
                    SaveAsnSnDataToInf(item, inf);
                    // Complete is reached only when the schedule, header, both line lists and the
                    // serials have all been saved without an exception.
                    scope.Complete();
                    }
                    // SuccessCount rises only after the using block has ended without an
                    // exception.
                    result.SuccessCount++;
                }
                catch (Exception ex)
                {
                    //增加错误表数据
                    var errorData = new ErpErrorData();
                    // Only the exception message is recorded; the error entry carries no key of
                    // the failed record.
                    errorData.ErrMsg = ex.Message;
                    result.ErpErrorDatas.Add(errorData);
                }
            }
            // Example: 10 records fetched, 8 saved: FailCount = 10 − 8 = 2, which equals the
            // number of entries added to ErpErrorDatas.
            result.FailCount = result.DataCount - result.SuccessCount;
            // updateTime holds the record with the latest UpdateDate, found by descending sort and
            // taking the first; that record's UpdateDate becomes EndTime, whether or not that
            // record itself saved.
            result.EndTime = updateTime.UpdateDate;
            // The timestamp moves forward only when every record saved. Example: with 1 of 10
            // failing, the timestamp stays put, the next run fetches all 10 again, and the 9 that
            // did save are staged a second time as new rows.
            if (result.ErpErrorDatas.Count <= 0)
            {
                Resolve<InterfaceTimestampController>().UpdateInterfaceTimestamp(code, name, result.EndTime);
            }

            return result;
        }

        /// <summary>
        /// 保存序列号数据到临时表
        /// </summary>
        public virtual void SaveAsnSnDataToInf(AsnInfoData asnParam, PortalAsnInf inf)
        {
            // A record with a null or empty serial list stages nothing here. The method runs
            // inside the caller's per-record transaction scope and needs inf.Id to have been
            // generated already.
            if (asnParam.AsnSnInfoList != null && asnParam.AsnSnInfoList.Count() > 0)
            {
                foreach (var asnSnInfo in asnParam.AsnSnInfoList)
                {
                    // Each serial row is tied to the staged header through PortalAsnInfId; its own
                    // AsnId and AsnDetailId fields are copied from the portal as they stand.
                    var param = new PortalAsnSnInf();
                    param.ErpKey = asnSnInfo.Id.ToString();
                    param.PortalAsnInfId = inf.Id;
                    param.LineNo = asnSnInfo.LineNo;
                    param.PackageNo = asnSnInfo.PackageNo;
                    param.Lpn = asnSnInfo.Lpn;
                    param.SN = asnSnInfo.SN;
                    param.Qty = asnSnInfo.Qty;
                    param.ItemId = asnSnInfo.ItemId;
                    param.ItemCode = asnSnInfo.ItemCode;
                    param.SourceType = asnSnInfo.SourceType;
                    param.AsnId = asnSnInfo.AsnId;
                    param.AsnNo = asnSnInfo.AsnNo;
                    param.AsnDetailId = asnSnInfo.AsnDetailId;
                    param.AsnDetailLineNo = asnSnInfo.AsnDetailLineNo;
                    param.ItemExtPropName = asnSnInfo.ItemExtPropName;
                    param.InspectionResult = asnSnInfo.InspectionResult;
                    param.PurchaseUnit = asnSnInfo.PurchaseUnit;
                    param.PurchaseQty = asnSnInfo.PurchaseQty;
                    param.GroudingConfirm = asnSnInfo.GroudingConfirm;
                    param.TaskNo = asnSnInfo.TaskNo;
                    param.GroudingStorageLocationId = asnSnInfo.GroudingStorageLocationId;
                    param.GroudingStorageLocationCode = asnSnInfo.GroudingStorageLocationCode;
                    // Each serial is saved as it is built, so an exception part way through the
                    // list ends the record's transaction before Complete is reached.
                    RepositoryFactory.Save(param);
                }
            }
        }

        /// <summary>
        /// 保存排程数据到临时表
        /// </summary>
        public virtual PortalAsnScheduleInf SaveAsnScheduleToInf(AsnInfoData asnInfo)
        {
            // Stays null when the portal record has no schedule, and that null is what the caller
            // stores as the header's schedule link.
            PortalAsnScheduleInf inf = null;
            if (asnInfo.AsnScheduleInfo != null)
            {
                var param = asnInfo.AsnScheduleInfo;
                inf = new PortalAsnScheduleInf();
                // The schedule row keeps the portal's schedule Id as ErpKey; it carries no key of
                // the header, which links to it instead.
                inf.ErpKey = param.Id.ToString();
                inf.Driver = param.Driver;
                inf.Phone = param.Phone;
                inf.CarNo = param.CarNo;
                inf.Platform = param.Platform;
                inf.SerialNumber = param.SerialNumber;
                inf.WhDeliveryAddress = param.WhDeliveryAddress;
                inf.WhCompany = param.WhCompany;
                inf.WhContact = param.WhContact;
                inf.WhContactNumber = param.WhContactNumber;
                inf.DeliveryCompany = param.DeliveryCompany;
                inf.DeliveryBy = param.DeliveryBy;
                inf.ContactNumber = param.ContactNumber;
                inf.AppointmentDate = param.AppointmentDate;
                inf.CancelReason = param.CancelReason;
                inf.ComfirmDate = param.ComfirmDate;
                inf.AppointConfirmResult = param.AppointConfirmResult;
                inf.IDNumber = param.IDNumber;
                inf.AppointDate = param.AppointDate;
                inf.UseHours = param.UseHours;
                inf.AppointDock = param.AppointDock;
                inf.AppointStartDate = param.AppointStartDate;
                inf.AppointEndDate = param.AppointEndDate;
                // Saved before the header that refers to it, inside the same transaction scope as
                // the rest of the record.
                RepositoryFactory.Save(inf);
            }

            // Returns the saved entity so the caller can read its Id.
            return inf;
        }


        /// <summary>
        /// 业务表更新理货信息  只做PORTAL做门户的数据
        /// </summary>
        /// <returns></returns>
        public virtual string DownloadPortalAsnInfToBusiness(bool isManual = false,bool? IsPotal=null)
        {
            // The four child relations are loaded together with the headers because
            // SaveAsnAndUpdateStates reads the delivery lines, receipt lines and serials of every
            // header to gather lookup codes, and SaveAsn reads the schedule as well.
            var loadPotions = new EagerLoadOptions().LoadWithViewProperty();
            loadPotions.LoadWith(PortalAsnInf.PortalAsnDeliveryDetailInfListProperty);
            loadPotions.LoadWith(PortalAsnInf.PortalAsnDetailInfListProperty);
            loadPotions.LoadWith(PortalAsnInf.PortalAsnSnInfListProperty);
            loadPotions.LoadWith(PortalAsnInf.PortalAsnScheduleInfProperty);
            // Takes staged headers whose State is New or Failed, oldest LastUpdateDate first,
            // limited to page 1 of size 1000; with more than 1000 pending rows, the rest stay for
            // later calls.
            var param = Query<PortalAsnInf>()
                .Where(x => x.State == ProcessState.New || x.State == ProcessState.Failed)
                .OrderBy(x => x.LastUpdateDate).ToList(new PagingInfo(1, 1000), loadPotions);

            // IsPotal is passed through unchanged; SaveAsn only checks whether it has a value, not
            // whether that value is true or false.
            return SaveAsnAndUpdateStates(param.ToList(), IsPotal);
        }

        /// <summary>
        /// 保存业务表 更新状态
        /// </summary>
        private string SaveAsnAndUpdateStates(List<PortalAsnInf> datas, bool? IsPotal )
        {
            // Shared service that writes each staged row's processing state and the download log
            // entries.
            var initialDownloadController = Resolve<DownloadBusBaseController>();
            // beginTime is taken once and used by every log entry of this batch, including the
            // per-failure ones.
            var beginTime = DateTime.Now;
            DateTime endTime;
            int sucess = 0, fail = 0;

            // All lookup controllers are resolved once so the lookups below run once per batch
            // instead of once per header.
            var itemApi = Resolve<ItemController>();
            var supplierApi = Resolve<SupplierController>();
            var warehouseApi = Resolve<WarehouseController>();
            var poApi = Resolve<PurchaseOrderController>();
            var empApi = Resolve<EmployeeController>();
            var asnApi = Resolve<AsnController>();
            var packageApi = Resolve<PackageController>();

            // Existing ASNs for all staged numbers are fetched in one call, with receipt and
            // delivery lines loaded, so SaveAsn can match lines by LineNo without further reads.
            var asnNoList = datas.Select(p => p.No).Distinct().ToList();
            var asns = asnApi.GetAsnListByNo(asnNoList, new EagerLoadOptions().LoadWithViewProperty()
                 .LoadWith(Asn.AsnDetailListProperty)
                 .LoadWith(Asn.AsnDeliveryDetailListProperty));
            // ToDictionary throws on duplicate keys, so two existing ASNs with the same No would
            // stop the whole batch here, before any header is processed.
            var asnDic = asns.ToDictionary(p => p.No);

            // Suppliers are keyed by Code because staged headers carry SupplierCode; SaveAsn
            // rejects a header whose code is missing from this dictionary.
            var supplierCodes = datas.Select(p => p.SupplierCode).Distinct().ToList();
            var suppliers = supplierApi.GetSuppliers(supplierCodes);
            var supplierDic = suppliers.ToDictionary(p => p.Code);

            // Warehouses are keyed by Code; their Ids also limit which storage locations are
            // loaded further down.
            var warehouseCodes = datas.Select(p => p.WarehouseCode).Distinct().ToList();
            var warehouses = warehouseApi.GetWarehouseList(warehouseCodes);
            var warehouseDic = warehouses.ToDictionary(p => p.Code);

            // Transactions are fetched by code with the second argument true, and SaveAsn maps the
            // staged TransactionCode to the Transaction Id through this dictionary.
            var tranceactionCodes = datas.Select(p => p.TransactionCode).Distinct().ToList();
            var transactions = Resolve<TransactionController>().GetTransactionByCodes(tranceactionCodes, true);
            var transactionDic = transactions.ToDictionary(p => p.Code);

            // These lists gather every code referenced by any child row of any header, so each
            // kind of lookup needs one query for the whole batch.
            var itemCodes = new List<string>();
            var poCodes = new List<string>();
            var erpWhCodes = new List<string>();
            var ruleCodes = new List<string>();
            var lots = new List<string>();
            var sns = new List<string>();

            foreach (var data in datas)
            {
                // Item codes come from both delivery and receipt lines, because SaveAsn resolves
                // items for both kinds of line and for serials.
                itemCodes.AddRange(data.PortalAsnDeliveryDetailInfList.Select(d => d.ItemCode).ToList());
                itemCodes.AddRange(data.PortalAsnDetailInfList.Select(d => d.ItemCode).ToList());
                poCodes.AddRange(data.PortalAsnDeliveryDetailInfList.Select(d => d.PurchaseOrderNo).ToList());
                poCodes.AddRange(data.PortalAsnDetailInfList.Select(d => d.PurchaseOrderNo).ToList());
                // ERP sub-warehouse codes are collected from both source and destination fields of
                // both line types, since all four are checked in SaveAsn.
                erpWhCodes.AddRange(data.PortalAsnDeliveryDetailInfList.Select(d => d.SourceErpWarehouseCode).ToList());
                erpWhCodes.AddRange(data.PortalAsnDeliveryDetailInfList.Select(d => d.ToErpWarehouseCode).ToList());
                erpWhCodes.AddRange(data.PortalAsnDetailInfList.Select(d => d.SourceErpWarehouseCode).ToList());
                erpWhCodes.AddRange(data.PortalAsnDetailInfList.Select(d => d.ToErpWarehouseCode).ToList());
                ruleCodes.AddRange(data.PortalAsnDeliveryDetailInfList.Select(d => d.ItemPackageRuleCode).ToList());
                ruleCodes.AddRange(data.PortalAsnDetailInfList.Select(d => d.ItemPackageRuleCode).ToList());
                // lots is filled from SourceLotCode but is not passed to any lookup below.
                lots.AddRange(data.PortalAsnDetailInfList.Select(d => d.SourceLotCode).ToList());
                // Serial numbers from all headers are gathered to find existing AsnSn rows and
                // packing labels in one pass each.
                sns.AddRange(data.PortalAsnSnInfList.Select(d => d.SN).ToList());
            }
            // Distinct shrinks the list sent to the item lookup; null codes, if present, stay in
            // the list as one entry.
            itemCodes = itemCodes.Distinct().ToList();
            var items = itemApi.GetItems(itemCodes);
            var itemDic = items.ToDictionary(p => p.Code);

            poCodes = poCodes.Distinct().ToList();
            var pos = poApi.GetPurchaseOrderDataLoadDetail(poCodes);
            // poDic is keyed by PO No; SaveAsn only receives it and resolves PO links through
            // poDtlDic.
            var poDic = pos.ToDictionary(p => p.No);
            var podtls = poApi.GetPurchaseOrderDetailData(pos.Select(p => p.Id).ToList());
            // Key is PO number, underscore, line number; PO "P1" line "2" gives "P1_2". GroupBy
            // plus FirstOrDefault keeps the first detail on a repeated key instead of throwing,
            // and SaveAsn builds the same key format.
            var poDtlDic = podtls.GroupBy(p => p.PurchaseOrderNo + "_" + p.LineNo).ToDictionary(p => p.Key, p => p.FirstOrDefault());

            erpWhCodes = erpWhCodes.Distinct().ToList();
            // ERP sub-warehouses are keyed by Code; SaveAsn rejects a line only when it names a
            // code that is not found here.
            var erpWhs = warehouseApi.GeErpWarehouseList(erpWhCodes);
            var erpWhDic = erpWhs.ToDictionary(p => p.Code);

            ruleCodes = ruleCodes.Distinct().ToList();
            // Package rules are fetched by code; their details are then fetched by rule Id with
            // the parent rule loaded, because the dictionary key below reads the rule's item code
            // and rule code.
            var rules = packageApi.GetItemPackageRules(ruleCodes, new EagerLoadOptions().LoadWithViewProperty());
            var ruleDtlLoadPotions = new EagerLoadOptions().LoadWithViewProperty();
            ruleDtlLoadPotions.LoadWith(ItemPackageRuleDetail.ItemPackageRuleProperty);

            var ruleDtls = packageApi.GetItemPackageRuleDetailById(rules.Select(p => p.Id).ToList(), ruleDtlLoadPotions);
            // Key joins item code, rule code and unit code with no separator; item "A1", rule
            // "R1", unit "PCS" gives "A1R1PCS". SaveAsn builds the same concatenation, and a
            // duplicate key throws here.
            var ruleDtlDic = ruleDtls.ToDictionary(p => p.ItemPackageRule.Item.Code + p.ItemPackageRule.Code + p.PackageUnitCode);

            // Locations are loaded only for the receiving warehouses found above and keyed
            // "warehouseCode_locationCode", so SaveAsn can only match locations of the ASN's own
            // warehouse.
            var whLocations = warehouseApi.GetStorageLocationByWhIds(warehouses.Select(p => p.Id).ToList());
            var whLocationDic = whLocations.ToDictionary(p => p.WarehouseCode + "_" + p.Code);

            sns = sns.Distinct().ToList();
            var asnSns = asnApi.GetAsnSnList(sns, new EagerLoadOptions().LoadWithViewProperty());
            // Existing serials are keyed by SN alone, so an SN already stored under any ASN is
            // found and updated rather than added again.
            var asnSnDic = asnSns.ToDictionary(p => p.SN);

            var packLabels = Resolve<LabelController>().GetPackingLabelExByNos(sns);
            // Packing labels are keyed by label No, looked up with the same serial numbers as the
            // AsnSn rows.
            var packLabelDic = packLabels.ToDictionary(p => p.No);

            //asn排程数据
            var asnSchedules = IEnumerableExtension.DistinctBy(asnApi.GetAsnSchedulesByAsnNo(asnNoList), p => p.AsnNo);
            // DistinctBy left one schedule per AsnNo, so this ToDictionary cannot meet a duplicate
            // key; SaveAsn updates that schedule or adds a new one under asn.No.
            var asnScheduleDic = asnSchedules.ToDictionary(p => p.AsnNo, p => p);

            // Each header is applied in its own transaction, so one failing header does not undo
            // headers already applied.
            foreach (var data in datas)
            {
                // The existence flag and the snapshot of serial keys are taken before the attempt,
                // so a failure can undo what SaveAsn added to the shared dictionaries.
                var asnExisted = data.No != null && asnDic.ContainsKey(data.No);
                var snsBefore = new HashSet<string>(asnSnDic.Keys);
                try
                {
                    // SaveAsn's saves and its direct update all run inside this INTERFACE
                    // transaction scope.
                    using (var trans = DbAccesserFactory.TransactionScope("INTERFACE"))
                    {
                        SaveAsn(data, asnDic, poDic, supplierDic, warehouseDic, itemDic, transactionDic, erpWhDic, poDtlDic, ruleDtlDic,
                            whLocationDic, asnSnDic, packLabelDic, asnScheduleDic, IsPotal);

                        // Complete is reached only when SaveAsn returned without throwing,
                        // including the early returns for deletions and for guarded ASNs.
                        trans.Complete();
                    }

                    // The staged row is marked Success outside the transaction, after it has
                    // completed; a header SaveAsn skipped or deleted is marked Success too.
                    initialDownloadController.UpdateCuxDataState(data, ProcessState.Success, "");
                    sucess++;
                }
                catch (Exception ex)
                {
                    // If this attempt added a new Asn under data.No, it is removed; otherwise a
                    // later staged row with the same number would find that unsaved entity and
                    // treat it as existing. Example: two rows for "ASN1", the first fails, and the
                    // second must start with a fresh Asn.
                    if (!asnExisted && data.No != null)
                        asnDic.Remove(data.No);
                    // Serials added during the failed attempt are removed by comparing against the
                    // snapshot; ToList copies the keys first so removing does not disturb the
                    // enumeration.
                    foreach (var snNo in asnSnDic.Keys.Where(k => !snsBefore.Contains(k)).ToList())
                        asnSnDic.Remove(snNo);
                    // The staged row is marked with the Failing state and the failure count rises.
                    initialDownloadController.UpdateCuxDataState(data, ProcessState.Failing, "");
                    fail++;
                    endTime = DateTime.Now;
                    // Each failure gets its own log entry with the exception message and the
                    // staged row's Id, counted as one record with zero successes and one failure.
                    initialDownloadController.SaveDownloadERPLog(JobType.DEL, 1, 0, 1, JobDirection.IN, JobMode.All, ProcessState.Failing, beginTime, endTime, OperationType.OPT, ex.Message, data.Id.ToString());
                }
            }

            endTime = DateTime.Now;
            // A closing log entry records the batch totals; its state is Success whatever the
            // failure count.
            initialDownloadController.SaveDownloadERPLog(JobType.DEL, datas.Count(), sucess, fail, JobDirection.IN, JobMode.All, ProcessState.Success, beginTime, endTime, OperationType.OPT);
            // The returned message reports the success and failure counts through a localized
            // format.
            return "业务表更新完成，成功[{0}]条，失败[{1}]条。".L10nFormat(sucess, fail);
        }
        /// <summary>
        /// Validates one staged header against the preloaded dictionaries and creates or updates
        /// the Asn, its delivery and receipt lines, serials and schedule. Every rule break throws
        /// ValidationException, which the caller catches to mark the row.
        /// </summary>
        private void SaveAsn(PortalAsnInf data, Dictionary<string, Asn> asnDic, Dictionary<string, PurchaseOrder> poDic, Dictionary<string, Supplier> supplierDic, Dictionary<string, Warehouse> warehouseDic,
            Dictionary<string, Item> itemsDic, Dictionary<string, Transaction> transactionDic, Dictionary<string, ErpWarehouse> erpWhDic, Dictionary<string, PurchaseOrderDetail> poDtlDic,
            Dictionary<string, ItemPackageRuleDetail> ruleDtlDic, Dictionary<string, StorageLocation> whLocationDic, Dictionary<string, AsnSn> asnSnDic, Dictionary<string, PackingLabelEx> packLabelDic,
            Dictionary<string, AsnSchedule> asnScheduleDic, bool? IsPotal)
        {
            var no = data.No;
            // A null or empty ASN number is rejected before any lookup uses it as a key.
            if (no.IsNullOrEmpty())
                throw new ValidationException("ASN单号为空".L10nFormat(no));//asn
            // A null SupplierCode makes ContainsKey throw ArgumentNullException instead of a
            // ValidationException; the caller's catch handles either the same way.
            if (!supplierDic.ContainsKey(data.SupplierCode))
                throw new ValidationException("同步ASN【{0}】失败：供应商编码【{1}】不存在".L10nFormat(data.No, data.SupplierCode));
            // An empty warehouse code is reported with the WarehouseId before the dictionary
            // lookup, so the message can still identify the warehouse.
            if (data.WarehouseCode.IsNullOrEmpty())
                throw new ValidationException("同步ASN【{0}】失败：收货仓库编码为空，仓库ID为【{1}】".L10nFormat(data.No, data.WarehouseId));
            if (!warehouseDic.ContainsKey(data.WarehouseCode))
                throw new ValidationException("同步ASN【{0}】失败：仓库编码【{1}】不存在".L10nFormat(data.No, data.WarehouseCode));
            Transaction portalTransaction = null;
            // The Transaction found here is kept because its Id is written to the Asn below.
            if (!transactionDic.TryGetValue(data.TransactionCode, out portalTransaction))
                throw new ValidationException("同步ASN【{0}】失败：单据小类【{1}】不存在".L10nFormat(data.No, data.TransactionCode));

            var service = Resolve<DownloadBusBaseController>();
            // Deletion is decided at the header level first: an existing ASN flagged IsDelete is
            // handed to DeleteEntity with the dictionary and key, and nothing else is written; a
            // flagged ASN that does not exist is simply skipped.
            if (asnDic.ContainsKey(no))
            {
                if (data.IsDelete)
                {
                    service.DeleteEntity(asnDic, no, asnDic[no]);
                    return;
                }
            }
            else
            {
                if (data.IsDelete)
                    return;
            }

            Asn asn;
            // A new Asn gets its Id at once and enters asnDic before any field is set, so lines
            // and serials can reference it and the caller knows to remove it if this attempt
            // fails.
            if (!asnDic.ContainsKey(data.No))
            {
                asn = new Asn();
                asn.GenerateId();
                asnDic.Add(data.No, asn);
                asn.No = data.No;
            }
            else
            {
                asn = asnDic[data.No];
            }


            //同步门户时，已存在且非暂存状态的ASN单不修改
            if (IsPotal.HasValue && asn.PersistenceStatus != PersistenceStatus.New && asn.AsnState != AsnState.Temp)
            {
                // When IsPotal has any value, an ASN loaded from the database whose state is not
                // Temp is left as it is: no header fields, lines, serials or schedule are written,
                // and the caller still marks the staged row Success. With IsPotal null this check
                // is skipped.
                return;
            }

            // From here the header is overwritten from the staged row whether the Asn is new or
            // existing.
            asn.OrderType = data.OrderType;
            asn.SourceKey = data.SourceKey;
            asn.SourceNo = data.SourceNo;
            // TransactionId comes from the lookup by TransactionCode rather than from any Id in
            // the staged row.
            asn.TransactionId = portalTransaction.Id;
            asn.ShipperCode = data.ShipperCode;
            asn.ShipperName = data.ShipperName;
            asn.ShipperName = data.ShipperName;
            asn.Connecter = data.Connecter;
            asn.IsRelease = data.IsRelease;
            asn.ReleaseDate = data.ReleaseDate;
            asn.Remark = data.Remark;
            asn.RequireNo = data.RequireNo;
            asn.IsBlind = data.IsBlind;
            asn.IsDelivery = data.IsDelivery;
            // ReleaserId is cleared instead of copied; the staged ReleaserId and ReleaserCode are
            // not used here.
            asn.ReleaserId = null;
            asn.AsnSource = data.AsnSource;
            asn.PriorityType = data.PriorityType;
            // AsnState is taken from the portal only for a new Asn; an existing Asn keeps its
            // local state on later syncs.
            if (asn.PersistenceStatus == PersistenceStatus.New)
            {
                asn.AsnState = data.AsnState;
            }
            // Warehouse and supplier Ids come from the code lookups validated above, so the staged
            // WarehouseId and SupplierId are not used.
            asn.WarehouseId = warehouseDic[data.WarehouseCode].Id;
            asn.SupplierId = supplierDic[data.SupplierCode].Id;
            asn.PrepareState = data.PrepareState;
            asn.ShipmentDate = data.ShipmentDate;
            asn.IsEnableDelivery = data.IsEnableDelivery;
            asn.ProjectNo = data.ProjectNo;
            asn.TaskNo = data.TaskNo;
            asn.ShippingOrderNos = data.ShippingOrderNos;
            asn.IsFinishCross = data.IsFinishCross;
            asn.IsSourceReturn = data.IsSourceReturn;
            asn.IsReceiveNg = data.IsReceiveNg;
            asn.CloseTime = data.CloseTime;

            // Existing lines are indexed by LineNo; a duplicate LineNo on an existing ASN would
            // throw here and fail the whole header.
            var asnDeliveryDetailDic = asn.AsnDeliveryDetailList.ToDictionary(p => p.LineNo);
            var asnDetailDic = asn.AsnDetailList.ToDictionary(p => p.LineNo);
            if (data.PortalAsnDeliveryDetailInfList != null && data.PortalAsnDeliveryDetailInfList.Count() > 0)
            {
                foreach (var deliveryDetailData in data.PortalAsnDeliveryDetailInfList)
                {
                    // Line numbers are the match key, so an empty one is rejected before any
                    // lookup.
                    if (deliveryDetailData.LineNo.IsNullOrEmpty())
                        throw new ValidationException("同步ASN【{0}】失败：送货明细行号【{1}】为空".L10nFormat(data.No,deliveryDetailData.LineNo));

                    // Line deletion follows the header pattern: an existing flagged line goes to
                    // DeleteEntity and is not updated, and a flagged line not yet present is
                    // skipped.
                    if (asnDeliveryDetailDic.ContainsKey(deliveryDetailData.LineNo))
                    {
                        if (deliveryDetailData.IsDelete)
                        {
                            service.DeleteEntity(asnDeliveryDetailDic, deliveryDetailData.LineNo, asnDeliveryDetailDic[deliveryDetailData.LineNo]);
                            continue;
                        }
                    }
                    else
                    {
                        if (deliveryDetailData.IsDelete)
                            continue;
                    }

                    Item item = null;
                    // The item code must exist; unlike the ERP sub-warehouses and PO, the item is
                    // required on every line.
                    if (!itemsDic.TryGetValue(deliveryDetailData.ItemCode, out item))
                        throw new ValidationException("同步ASN【{0}】失败：物料编码【{1}】不存在".L10nFormat(data.No, deliveryDetailData.ItemCode));

                    ErpWarehouse sourceErpWh = null;
                    // The source sub-warehouse is optional; only a code that is given but not
                    // found fails the line, otherwise sourceErpWh stays null and its Id is stored
                    // as null.
                    if (deliveryDetailData.SourceErpWarehouseCode.IsNotEmpty() && !erpWhDic.TryGetValue(deliveryDetailData.SourceErpWarehouseCode, out sourceErpWh))
                        throw new ValidationException("同步ASN【{0}】失败：ERP子库编码【{1}】不存在".L10nFormat(data.No, deliveryDetailData.SourceErpWarehouseCode));

                    ErpWarehouse toErpWh = null;
                    if (deliveryDetailData.ToErpWarehouseCode.IsNotEmpty() && !erpWhDic.TryGetValue(deliveryDetailData.ToErpWarehouseCode, out toErpWh))
                        throw new ValidationException("同步ASN【{0}】失败：ERP子库编码【{1}】不存在".L10nFormat(data.No, deliveryDetailData.ToErpWarehouseCode));

                    PurchaseOrderDetail po = null;
                    // A PO link is checked only when both the PO number and PO line number are
                    // present, using the same "No_LineNo" key as poDtlDic; with either missing, po
                    // stays null.
                    if (deliveryDetailData.PurchaseOrderNo.IsNotEmpty() && deliveryDetailData.PurchaseOrderDetailLineNo.IsNotEmpty() &&
                        !poDtlDic.TryGetValue(deliveryDetailData.PurchaseOrderNo + "_" + deliveryDetailData.PurchaseOrderDetailLineNo, out po))
                        throw new ValidationException("同步ASN【{0}】失败：采购订单【{1}】行号【{2}】不存在".L10nFormat(data.No, deliveryDetailData.PurchaseOrderNo, deliveryDetailData.PurchaseOrderDetailLineNo));

                    ItemPackageRuleDetail ruleDetail = null;
                    // Package rule code and unit code are mandatory on every delivery line, and
                    // together with the item code they form the lookup key below.
                    if (deliveryDetailData.ItemPackageRuleCode.IsNullOrEmpty() || deliveryDetailData.PackRuleDetailUnitCode.IsNullOrEmpty())
                        throw new ValidationException("同步ASN【{0}】失败：物料【{1}】包装规则【{2}】或单位【{3}】为空".L10nFormat(data.No, deliveryDetailData.ItemCode,
                            deliveryDetailData.ItemPackageRuleCode, deliveryDetailData.PackRuleDetailUnitCode));
                    // The key must be built in the same order as in SaveAsnAndUpdateStates: item
                    // code, then rule code, then unit code.
                    if (!ruleDtlDic.TryGetValue(deliveryDetailData.ItemCode + deliveryDetailData.ItemPackageRuleCode + deliveryDetailData.PackRuleDetailUnitCode, out ruleDetail))
                        throw new ValidationException("同步ASN【{0}】失败：物料【{1}】包装规则【{2}】单位【{3}】不存在".L10nFormat(data.No, deliveryDetailData.ItemCode,
                            deliveryDetailData.ItemPackageRuleCode, deliveryDetailData.PackRuleDetailUnitCode));

                    AsnDeliveryDetail newDetail;
                    // An unknown line number yields a new AsnDeliveryDetail, which is added to the
                    // local index so a later staged row with the same LineNo in this header
                    // updates it instead of adding another.
                    if (!asnDeliveryDetailDic.TryGetValue(deliveryDetailData.LineNo, out newDetail))
                    {
                        newDetail = new AsnDeliveryDetail();
                        asnDeliveryDetailDic.Add(deliveryDetailData.LineNo, newDetail);
                    }

                    newDetail.LineNo = deliveryDetailData.LineNo;
                    newDetail.ExpectQty = deliveryDetailData.ExpectQty;
                    newDetail.ReceiveQty = deliveryDetailData.ReceiveQty;
                    newDetail.CancelQty = deliveryDetailData.CancelQty;
                    newDetail.ItemId = item.Id;
                    // Only the PO detail Id is set on delivery lines; with no PO link it is null.
                    newDetail.PurchaseOrderDetailId = po?.Id;
                    newDetail.PassQty = deliveryDetailData.PassQty;
                    newDetail.FailQty = deliveryDetailData.FailQty;
                    newDetail.ReturnQty = deliveryDetailData.ReturnQty;
                    newDetail.GroupQty = deliveryDetailData.GroupQty;
                    newDetail.OrderNo = deliveryDetailData.OrderNo;
                    newDetail.OrderLineNo = deliveryDetailData.OrderLineNo;
                    newDetail.ItemExtPropName = deliveryDetailData.ItemExtPropName;
                    newDetail.ItemExtProp = deliveryDetailData.ItemExtProp;
                    newDetail.ShippingOrderNo = deliveryDetailData.ShippingOrderNo;
                    newDetail.IsNeedIqc = deliveryDetailData.IsNeedIqc;
                    // The rule Id and rule detail Id both come from the matched rule detail, not
                    // from the staged Ids.
                    newDetail.ItemPackageRuleId = ruleDetail.ItemPackageRuleId;
                    newDetail.ItemPackageRuleDetailId = ruleDetail.Id;
                    newDetail.Numerator = deliveryDetailData.Numerator;
                    newDetail.Denominator = deliveryDetailData.Denominator;
                    newDetail.ConvertFigre = deliveryDetailData.ConvertFigre;
                    newDetail.ToErpWarehouseId = toErpWh?.Id;
                    newDetail.SourceErpWarehouseId = sourceErpWh?.Id;
                    newDetail.SourceKey = deliveryDetailData.SourceKey;
                    newDetail.SourceNo = deliveryDetailData.SourceNo;
                    newDetail.IsGift = deliveryDetailData.IsGift;

                    // Only new lines are added to the Asn's list; an existing line is already in
                    // it and is changed in place.
                    if (newDetail.PersistenceStatus == PersistenceStatus.New)
                    {
                        asn.AsnDeliveryDetailList.Add(newDetail);
                    }
                }
            }

            // Receipt lines go through the same delete, validate and update steps as delivery
            // lines, plus checks on storage locations.
            if (data.PortalAsnDetailInfList != null && data.PortalAsnDetailInfList.Count() > 0)
            {
                foreach (var detailData in data.PortalAsnDetailInfList)
                {
                    if (detailData.LineNo.IsNullOrEmpty())
                        throw new ValidationException("同步ASN【{0}】失败：收货明细行号【{1}】为空".L10nFormat(data.No, detailData.LineNo));

                    if (asnDetailDic.ContainsKey(detailData.LineNo))
                    {
                        if (detailData.IsDelete)
                        {
                            service.DeleteEntity(asnDetailDic, detailData.LineNo, asnDetailDic[detailData.LineNo]);
                            continue;
                        }
                    }
                    else
                    {
                        if (detailData.IsDelete)
                            continue;
                    }

                    Item item = null;
                    if (!itemsDic.TryGetValue(detailData.ItemCode, out item))
                        throw new ValidationException("同步ASN【{0}】失败：物料编码【{1}】不存在".L10nFormat(data.No, detailData.ItemCode));

                    ErpWarehouse sourceErpWh = null;
                    if (detailData.SourceErpWarehouseCode.IsNotEmpty() && !erpWhDic.TryGetValue(detailData.SourceErpWarehouseCode, out sourceErpWh))
                        throw new ValidationException("同步ASN【{0}】失败：ERP子库编码【{1}】不存在".L10nFormat(data.No, detailData.SourceErpWarehouseCode));

                    ErpWarehouse toErpWh = null;
                    if (detailData.ToErpWarehouseCode.IsNotEmpty() && !erpWhDic.TryGetValue(detailData.ToErpWarehouseCode, out toErpWh))
                        throw new ValidationException("同步ASN【{0}】失败：ERP子库编码【{1}】不存在".L10nFormat(data.No, detailData.ToErpWarehouseCode));

                    PurchaseOrderDetail po = null;
                    if (detailData.PurchaseOrderNo.IsNotEmpty() && detailData.PurchaseOrderDetailLineNo.IsNotEmpty() &&
                        !poDtlDic.TryGetValue(detailData.PurchaseOrderNo + "_" + detailData.PurchaseOrderDetailLineNo, out po))
                        throw new ValidationException("同步ASN【{0}】失败：采购订单【{1}】行号【{2}】不存在".L10nFormat(data.No, detailData.PurchaseOrderNo, detailData.PurchaseOrderDetailLineNo));

                    ItemPackageRuleDetail ruleDetail = null;
                    if (detailData.ItemPackageRuleCode.IsNullOrEmpty() || detailData.PackRuleDetailUnitCode.IsNullOrEmpty())
                        throw new ValidationException("同步ASN【{0}】失败：物料【{1}】包装规则【{2}】或单位【{3}】为空".L10nFormat(data.No, detailData.ItemCode, 
                            detailData.ItemPackageRuleCode, detailData.PackRuleDetailUnitCode));
                    if (!ruleDtlDic.TryGetValue(detailData.ItemCode + detailData.ItemPackageRuleCode + detailData.PackRuleDetailUnitCode, out ruleDetail))
                        throw new ValidationException("同步ASN【{0}】失败：物料【{1}】包装规则【{2}】单位【{3}】不存在".L10nFormat(data.No, detailData.ItemCode, 
                            detailData.ItemPackageRuleCode, detailData.PackRuleDetailUnitCode));

                    // The receiving location is mandatory and must belong to the ASN's own
                    // warehouse, since the key starts with data.WarehouseCode; warehouse "W1" with
                    // location "L3" is looked up as "W1_L3".
                    StorageLocation receiveLoaction = null;
                    if (detailData.ReceiveStorageLocationCode.IsNullOrEmpty())
                        throw new ValidationException("同步ASN【{0}】失败：收货库位为空".L10nFormat(data.No));
                    if (!whLocationDic.TryGetValue(data.WarehouseCode + "_" + detailData.ReceiveStorageLocationCode, out receiveLoaction))
                        throw new ValidationException("同步ASN【{0}】失败：仓库【{1}】库位【{2}】不存在".L10nFormat(data.No, data.WarehouseCode, detailData.ReceiveStorageLocationCode));

                    StorageLocation planLoaction = null;
                    // Planned and putaway locations are optional; a code that is given must still
                    // exist in the ASN's warehouse.
                    if (detailData.PlanStorageLocationCode.IsNotEmpty() && !whLocationDic.TryGetValue(data.WarehouseCode + "_" + detailData.PlanStorageLocationCode, out planLoaction))
                        throw new ValidationException("同步ASN【{0}】失败：仓库【{1}】库位【{2}】不存在".L10nFormat(data.No, data.WarehouseCode, detailData.PlanStorageLocationCode));

                    StorageLocation groundLoaction = null;
                    if (detailData.GroudingStorageLocationCode.IsNotEmpty() && !whLocationDic.TryGetValue(data.WarehouseCode + "_" + detailData.GroudingStorageLocationCode, out groundLoaction))
                        throw new ValidationException("同步ASN【{0}】失败：仓库【{1}】库位【{2}】不存在".L10nFormat(data.No, data.WarehouseCode, detailData.GroudingStorageLocationCode));

                    AsnDetail newDetail;
                    // A new AsnDetail gets its Id at once and joins the local index, so serials
                    // processed after the save can find it by LineNo and link to its Id.
                    if (!asnDetailDic.TryGetValue(detailData.LineNo, out newDetail))
                    {
                        newDetail = new AsnDetail();
                        newDetail.GenerateId();
                        asnDetailDic.Add(detailData.LineNo, newDetail);
                        newDetail.LineNo = detailData.LineNo;
                    }
                    newDetail.SourceKey = detailData.SourceKey;
                    newDetail.LineNo = detailData.LineNo;
                    newDetail.ExpectQty = detailData.ExpectQty;
                    newDetail.ActualQty = detailData.ActualQty;
                    newDetail.CollectDate = detailData.CollectDate;
                    newDetail.GroundingQty = detailData.GroundingQty;
                    newDetail.UnGroundingQty = detailData.UnGroundingQty;
                    newDetail.Volume = detailData.Volume;
                    newDetail.GrossWeight = detailData.GrossWeight;
                    newDetail.Weight = detailData.Weight;
                    newDetail.Amount = detailData.Amount;
                    newDetail.IsFrozen = detailData.IsFrozen;
                    newDetail.FrozenReason = detailData.FrozenReason;
                    newDetail.IsEncodingDisk = detailData.IsEncodingDisk;
                    newDetail.OrderNo = detailData.OrderNo;
                    newDetail.OrderLineNo = detailData.OrderLineNo;
                    newDetail.ChildWo = detailData.ChildWo;
                    newDetail.Lpn = detailData.Lpn;
                    newDetail.Lot = detailData.Lot;
                    newDetail.IsReturnSourceLot = detailData.IsReturnSourceLot;
                    newDetail.LotAtt01 = detailData.LotAtt01;
                    newDetail.LotAtt02 = detailData.LotAtt02;
                    newDetail.LotAtt04 = detailData.LotAtt04;
                    newDetail.LotAtt05 = detailData.LotAtt05;
                    newDetail.LotAtt06 = detailData.LotAtt06;
                    newDetail.LotAtt07 = detailData.LotAtt07;
                    newDetail.LotAtt08 = detailData.LotAtt08;
                    newDetail.LotAtt09 = detailData.LotAtt09;
                    newDetail.LotAtt10 = detailData.LotAtt10;
                    newDetail.LotAtt11 = detailData.LotAtt11;
                    newDetail.LotAtt12 = detailData.LotAtt12;
                    newDetail.QualifiedQty = detailData.QualifiedQty;
                    newDetail.UnQualifiedQty = detailData.UnQualifiedQty;
                    newDetail.SampleDestructQty = detailData.SampleDestructQty;
                    newDetail.Remark = detailData.Remark;
                    // Unlike the header, the line's AsnState is overwritten from the staged row on
                    // every sync.
                    newDetail.AsnState = detailData.AsnState;
                    newDetail.InspectionResult = detailData.InspectionResult;
                    newDetail.ReceiveStorageLocationId = receiveLoaction.Id;
                    newDetail.ItemPackageRuleId = ruleDetail.ItemPackageRuleId;
                    // The PO header Id is derived from the matched PO detail, so the staged
                    // PurchaseOrderId is not used.
                    newDetail.PurchaseOrderId = po?.PurchaseOrderId;
                    newDetail.PurchaseOrderDetailId = po?.Id;
                    newDetail.ItemId = item.Id;
                    newDetail.QuaInspectionProcess = detailData.QuaInspectionProcess;
                    newDetail.PlanStorageLocationId = planLoaction?.Id;
                    newDetail.GroudingStorageLocationId = groundLoaction?.Id;
                    newDetail.ItemPackageRuleDetailId = ruleDetail.Id;
                    newDetail.QuaInspectionState = detailData.QuaInspectionState;
                    newDetail.ItemExtPropName = detailData.ItemExtPropName;
                    newDetail.ItemExtProp = detailData.ItemExtProp;
                    newDetail.IsNeedIqc = detailData.IsNeedIqc;
                    newDetail.ItemPackQty = detailData.ItemPackQty;
                    newDetail.CloseTime = detailData.CloseTime;
                    newDetail.PurchaseExpectQty = detailData.PurchaseExpectQty;
                    newDetail.PurchaseActualQty = detailData.PurchaseActualQty;
                    newDetail.PurchaseQualifiedQty = detailData.PurchaseQualifiedQty;
                    newDetail.UnPurchaseQualifiedQty = detailData.UnPurchaseQualifiedQty;
                    newDetail.PurchaseUnit = detailData.PurchaseUnit;
                    newDetail.ConvertFigre = detailData.ConvertFigre;
                    newDetail.Numerator = detailData.Numerator;
                    newDetail.Denominator = detailData.Denominator;
                    newDetail.ToErpWarehouseId = toErpWh?.Id;
                    newDetail.SourceErpWarehouseId = sourceErpWh?.Id;
                    newDetail.SoNo = detailData.SoNo;
                    newDetail.SoDtlLineNo = detailData.SoDtlLineNo;
                    newDetail.IsGift = detailData.IsGift;

                    // New receipt lines are attached to the Asn's list; existing ones are updated
                    // in place.
                    if (newDetail.PersistenceStatus == PersistenceStatus.New)
                    {
                        asn.AsnDetailList.Add(newDetail);
                    }
                }
            }

            // The Asn is saved before the serials because each serial takes AsnId and AsnDetailId
            // from the matched receipt line.
            RepositoryFactory.Save(asn);

            var now = DateTime.Now;
            // UpdateDate and PortalSyncTime are then set directly by Id to the same moment, within
            // the same transaction.
            DB.Update<Asn>().Set(p => p.UpdateDate, now).Set(p => p.PortalSyncTime, now).Where(p => p.Id == asn.Id).Execute();

            if (data.PortalAsnSnInfList != null && data.PortalAsnSnInfList.Count() > 0)
            {
                foreach (var sn in data.PortalAsnSnInfList)
                {
                    // Serial number and line number are both required: SN is the key into asnSnDic
                    // and LineNo picks the receipt line.
                    if (sn.SN.IsNullOrEmpty())
                        throw new ValidationException("同步ASN【{0}】失败：序列号为空".L10nFormat(data.No));
                    if (sn.LineNo.IsNullOrEmpty())
                        throw new ValidationException("同步ASN【{0}】失败：序列号行号为空".L10nFormat(data.No));

                    // An existing serial flagged IsDelete goes to DeleteEntity and is not updated.
                    if (asnSnDic.ContainsKey(sn.SN) && sn.IsDelete)
                    {
                        service.DeleteEntity(asnSnDic, sn.SN, asnSnDic[sn.SN]);
                        continue;
                    }

                    Item item = null;
                    // The item code must exist, even though the serial's ItemId below is taken
                    // from the matched receipt line.
                    if (!itemsDic.TryGetValue(sn.ItemCode, out item))
                        throw new ValidationException("同步ASN【{0}】失败：物料编码【{1}】不存在".L10nFormat(data.No, sn.ItemCode));

                    AsnDetail asnDetail = null;
                    // The serial's LineNo must match a receipt line of this ASN, either loaded
                    // from the database or created earlier in this call.
                    if (!asnDetailDic.TryGetValue(sn.LineNo, out asnDetail))
                        throw new ValidationException("同步ASN【{0}】失败：收货明细中没找到【{1}】对应行号【{2}】不存在".L10nFormat(data.No, sn.SN, sn.LineNo));

                    StorageLocation groundingLocation = null;
                    // An optional putaway location, when given, must exist in the ASN's warehouse.
                    if (sn.GroudingStorageLocationCode.IsNotEmpty() && !whLocationDic.TryGetValue(data.WarehouseCode + "_" + sn.GroudingStorageLocationCode, out groundingLocation))
                        throw new ValidationException("同步ASN【{0}】失败：仓库【{1}】库位【{2}】不存在".L10nFormat(data.No, data.WarehouseCode, sn.GroudingStorageLocationCode));

                    AsnSn newSn;
                    // An SN not in the dictionary gets a new AsnSn, which is recorded so the
                    // caller can remove it if the transaction fails; an SN found there is updated,
                    // whichever ASN it was stored under.
                    if (!asnSnDic.TryGetValue(sn.SN, out newSn))
                    {
                        newSn = new AsnSn();
                        asnSnDic.Add(sn.SN, newSn);
                    }

                    newSn.LineNo = sn.LineNo;
                    newSn.PackageNo = sn.PackageNo;
                    newSn.Lpn = sn.Lpn;
                    newSn.SN = sn.SN;
                    newSn.Qty = sn.Qty;
                    // ItemId, AsnId and AsnDetailId all come from the matched receipt line, which
                    // ties the serial to this ASN's line.
                    newSn.ItemId = asnDetail.ItemId;
                    newSn.SourceType = sn.SourceType;
                    newSn.AsnId = asnDetail.AsnId;
                    newSn.AsnDetailId = asnDetail.Id;
                    newSn.ItemExtPropName = sn.ItemExtPropName;
                    newSn.InspectionResult = sn.InspectionResult;
                    newSn.PurchaseUnit = sn.PurchaseUnit;
                    newSn.PurchaseQty = sn.PurchaseQty;
                    newSn.GroudingConfirm = sn.GroudingConfirm;
                    newSn.TaskNo = sn.TaskNo;
                    newSn.GroudingStorageLocationId = groundingLocation?.Id;
                    // Each serial is saved on its own; an exception in a later serial still fails
                    // the whole header's transaction.
                    RepositoryFactory.Save(newSn);
                }
            }

            // Without a staged schedule, any existing schedule for the ASN is left unchanged.
            if (data.PortalAsnScheduleInf != null)
            {
                var asnSchedule = data.PortalAsnScheduleInf;
                AsnSchedule schedule = null;
                // Schedules are matched by ASN number; a new one gets AsnId from the current Asn
                // and joins the dictionary, so a later header with the same number updates it.
                if (!asnScheduleDic.TryGetValue(asn.No, out schedule))
                {
                    schedule = new AsnSchedule();
                    schedule.AsnId = asn.Id;
                    asnScheduleDic.Add(asn.No, schedule);
                }
                schedule.Driver = asnSchedule.Driver;
                schedule.Phone = asnSchedule.Phone;
                schedule.CarNo = asnSchedule.CarNo;
                schedule.Platform = asnSchedule.Platform;
                schedule.SerialNumber = asnSchedule.SerialNumber;
                schedule.WhDeliveryAddress = asnSchedule.WhDeliveryAddress;
                schedule.WhCompany = asnSchedule.WhCompany;
                schedule.WhContact = asnSchedule.WhContact;
                schedule.WhContactNumber = asnSchedule.WhContactNumber;
                schedule.DeliveryCompany = asnSchedule.DeliveryCompany;
                schedule.DeliveryBy = asnSchedule.DeliveryBy;
                schedule.ContactNumber = asnSchedule.ContactNumber;
                schedule.AppointmentDate = asnSchedule.AppointmentDate;
                schedule.CancelReason = asnSchedule.CancelReason;
                schedule.ComfirmDate = asnSchedule.ComfirmDate;
                schedule.AppointConfirmResult = asnSchedule.AppointConfirmResult;
                schedule.IDNumber = asnSchedule.IDNumber;
                schedule.AppointDate = asnSchedule.AppointDate;
                schedule.UseHours = asnSchedule.UseHours;
                schedule.AppointDock = asnSchedule.AppointDock;
                schedule.AppointStartDate = asnSchedule.AppointStartDate;
                schedule.AppointEndDate = asnSchedule.AppointEndDate;
                // The schedule is saved last, after the Asn and its serials.
                RepositoryFactory.Save(schedule);
            }
        }
    }
}
