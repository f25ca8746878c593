/*
 * Downloads four kinds of outbound documents from the K3 ERP: other outbound requests, subcontract
 * and feed-item pick documents, production feed documents, and sales delivery notices. Each method
 * follows the same steps. It reads the job's last run time, builds a query filter limited to the
 * ERP warehouse codes mapped to WMS, runs the query through QueryController, and hands the rows
 * and a per-row mapper to DownloadInfBaseController.SaveInfData. A manual run selects one bill
 * number and passes no start date. A scheduled run passes the last download date and filters on
 * document status. Every mapper sets LastUpdateDate to the later of the parsed modify and approve
 * dates.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ERPInterface.Common.Controller;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.InfDataEntitys.Download;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.ShippingOrder;
using CYVIVO.ERPInterface.K3.Controller;
using CYVIVO.ERPInterface.K3;
using CYVIVO.ERPInterface.K3.Data;
using CYVIVO.Core;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Warehouses;
using CYVIVO.Core.InvOrgExt;

namespace CYVIVO.ERPInterface.K3.Common.Download
{
    /// <summary>
    /// The public methods are virtual and independent of each other. They share no fields and get
    /// their collaborators through Resolve or new on each call, so they can be called in any order.
    /// </summary>
    public class DbShippingOrderController : DomainController
    {

        /// <summary>
        /// 下载其他出库
        /// </summary>
        /// <param name="isManual"></param>
        /// <param name="keyWord"></param>
        /// <returns></returns>
        public virtual ProcessResult DownloadOtherOutSOInf(bool isManual = false, string keyWord = null)
        {
            //获取Job执行的时间
            var downloadInfBase = Resolve<DownloadInfBaseController>();
            // jobTime can be null when no run has been recorded, which is why later reads use
            // jobTime?.LastDownloadDate.
            var jobTime = downloadInfBase.GetDownloadJobTime(JobType.P_DownloadOtherOutSO);
            // A fresh detail record with its own id is made for each call and passed to
            // SaveInfData together with jobTime.
            var jobTimeDetail = new DownloadJobTimeDetail(); jobTimeDetail.GenerateId();

            //获取参数
            var queryParam = new PostQueryParam<OtherOutSOInfo>();
            // This one warehouse list serves two purposes: its ERP codes restrict the query, and
            // it maps each ERP stock id back to a WMS warehouse in the mapper.
            var wmsErpWarehouses = Resolve<WarehouseController>().GetWmsErpWarehouses();
            //获取ERP仓库
            var erpWhs = wmsErpWarehouses.Select(p => p.Code).Distinct().ToList();

            //WMS仓库用于赋值
            var erpWhDic = wmsErpWarehouses.GroupBy(p => p.Code).ToDictionary(g => g.Key, g => g.First());
            if (isManual)
            {
                // Single quotes in the keyword are doubled so that the keyword stays inside its
                // quoted literal. The codes are joined with "','" so that codes A and B produce in
                // ('A','B'). No start date is passed, so the bill number and the warehouse list
                // are the only filters.
                queryParam = new PostQueryParam<OtherOutSOInfo>(new OtherOutSOInfo(), null,
                    false, false,
                    "and FBillNo = '{0}' and FSTOCKID.FNumber in ('{1}')".L10nFormat(keyWord?.Replace("'", "''"), string.Join("','", erpWhs)));
                // FormId is set after construction. It names the ERP form the query reads from,
                // and this method uses the same form in both branches.
                queryParam.FormId = "STK_OutStockApply";
            }
            else
            {
                // A scheduled run passes the last download date, which is null on a first run. It
                // also requires FDocumentStatus 'C' and the value 'A' for both FCloseStatus and
                // FBusinessEnd.
                queryParam = new PostQueryParam<OtherOutSOInfo>(new OtherOutSOInfo(), jobTime?.LastDownloadDate,
                 false, false,
                 "and FDocumentStatus = 'C' and FCloseStatus = 'A' and FBusinessEnd='A' and FSTOCKID.FNumber in ('{0}')".L10nFormat(string.Join("','", erpWhs)));
                queryParam.FormId = "STK_OutStockApply";
            }
            // The rows returned here are the input that SaveInfData maps one by one.
            var sapRezult = new QueryController().ErpDownloadItems(queryParam, new OtherOutSOInfo());

            // The lambda turns one ERP row into one interface entity. Header fields such as FID
            // and FBillNo are copied onto every entry row of the same bill.
            var processResult = downloadInfBase.SaveInfData<ErpOtherOutSOInf, OtherOutSOInfo>(sapRezult, p =>
            {
                var result = new ErpOtherOutSOInf();


                result.ErpKey = p.FID;
                result.No = p.FBillNo;
                result.BillType = p.F_evtatro_ywlx__FNumber;
                result.FStockId = p.FSTOCKID__FNumber;
                result.FStockOrgId = p.FStockOrgId__FNumber;
                result.FDeptId = p.FDeptId__FNumber;
                result.FNote = p.FNote;
                result.FModifyDate = p.FModifyDate;
                result.FEntryId = p.FEntity_FEntryID;
                result.Seq = p.FEntity_FSeq;
                result.ItemCode = p.FMATERIALID__FNumber;
                result.Qty = p.FQty;
                result.LotCode = p.FLOT__FNumber;
                result.Picker = p.F_evtatro_llry__FNumber;
                result.FEntryNote = p.FEntryNote;
               

                //赋值WMS仓库
                ErpWarehouse erpWh;
                // If the ERP stock id has no mapping, WmsWhCode is left unset.
                if (erpWhDic.TryGetValue(result.FStockId, out erpWh))
                {
                    result.WmsWhCode = erpWh.WarehouseCode;
                }
                DateTime modifyDate;
                // A date that cannot be parsed falls back to a fixed date, so that Max below
                // always has two values to compare.
                if (!DateTime.TryParse(p.FModifyDate, out modifyDate))
                {
                    modifyDate = new DateTime(2000, 1, 1);
                }

                DateTime approveDate;
                if (!DateTime.TryParse(p.FApproveDate, out approveDate))
                {
                    approveDate = new DateTime(2000, 1, 1);
                }

                DateTime fdate;
                if (!DateTime.TryParse(p.FDate, out fdate))
                {
                    fdate = new DateTime(2000, 1, 1);
                }
                // Unlike the other methods, which copy FDate as the raw string, this one parses
                // FDate and reformats it through ToLongFormat2. A value that cannot be parsed is
                // written as the fallback date.
                result.FDate = Core.DateTimeFormat.ToLongFormat2(fdate);
                // Max picks the later of the two dates. If only FApproveDate fails to parse, the
                // modify date wins unless it is earlier than the fallback. If both fail, the
                // fallback is stored.
                result.LastUpdateDate = new[] { modifyDate, approveDate }.Max();

                return result;


            }, JobType.P_DownloadOtherOutSO, jobTime, jobTimeDetail, isManual);

            return processResult;

        }

        /// <summary>
        /// 下载出库单
        /// </summary>
        /// <param name="isManual">是否手动</param>
        /// <param name="keyWord">手动关键词</param>
        /// <returns></returns>
        public virtual ProcessResult DownloadOutWorkFeedSOInf(JobType jobType, bool isManual = false, string keyWord = null)
        {
            //获取Job执行的时间
            var downloadInfBase = Resolve<DownloadInfBaseController>();
            // The jobType argument chooses both which job's run time is read and which switch
            // branch runs, so both stay tied to the same job.
            var jobTime = downloadInfBase.GetDownloadJobTime(jobType);
            var jobTimeDetail = new DownloadJobTimeDetail(); jobTimeDetail.GenerateId();

            // Any jobType not handled by the switch returns this empty result without running a
            // query or saving anything.
            var processResult = new ProcessResult();

            switch (jobType)
            {
                // This branch reads the SUB_PickMtrl form and leaves out bills whose supplier is
                // flagged IsOutSource.
                case JobType.P_DownloadOutWorkFeedSO:

                    //获取参数
                    var queryParam = new PostQueryParam<OutWorkFeedSOInfo>();

                    // 获取OPU委外供应商
                    var OPUSupp = Query<Supplier>().Where(p => p.IsOutSource == true)
                      .Select(p => p.Code).ToList();

                    // Both branches resolve the warehouse list separately. Only their filter text
                    // and start date differ.
                    if (isManual)
                    {
                        //获取有效仓库的代码
                        var wmsErpWarehouses = Resolve<WarehouseController>().GetWmsErpWarehouses();
                        var erpWhs = wmsErpWarehouses.Select(p => p.Code).Distinct().ToList();


                        // The supplier codes are joined the same way as the warehouse codes and
                        // used in a not in clause. This keeps outsourced-supplier bills out of
                        // this job.
                        queryParam = new PostQueryParam<OutWorkFeedSOInfo>(new OutWorkFeedSOInfo(), null,
                    false, false,
                    "and FBillNo = '{0}'and FSTOCKID.FNumber in ('{1}') and FSupplierID.FNumber not in ('{2}')".L10nFormat(keyWord?.Replace("'", "''"), string.Join("','", erpWhs), string.Join("','", OPUSupp)));
                        queryParam.FormId = "SUB_PickMtrl";
                    }
                    else
                    {
                        //获取有效仓库的代码
                        var wmsErpWarehouses = Resolve<WarehouseController>().GetWmsErpWarehouses();
                        var erpWhs = wmsErpWarehouses.Select(p => p.Code).Distinct().ToList();


                        // A scheduled run filters by FDocumentStatus 'B' and by the last download
                        // date on top of the warehouse and supplier filters.
                        queryParam = new PostQueryParam<OutWorkFeedSOInfo>(new OutWorkFeedSOInfo(), jobTime?.LastDownloadDate,
                     false, false,
                     "and FDocumentStatus = 'B' and FSTOCKID.FNumber in ('{0}') and FSupplierID.FNumber not in ('{1}')".L10nFormat(string.Join("','", erpWhs), string.Join("','", OPUSupp)));
                        queryParam.FormId = "SUB_PickMtrl";
                    }
                    var sapRezult = new QueryController().ErpDownloadItems(queryParam, new OutWorkFeedSOInfo());

                    // Qty comes from FActualQty here. The serial fields copy one serial sub-entry,
                    // so one ERP entry row can appear once for each of its serials.
                    processResult = downloadInfBase.SaveInfData<ErpOutWorkFeedSOInf, OutWorkFeedSOInfo>(sapRezult, p =>
                    {
                        var result = new ErpOutWorkFeedSOInf();

                        result.ErpKey = p.FID;
                        result.No = p.FBillNo;
                        result.BillType = p.FBillType__FNumber;
                        result.FDate = p.FDate;
                        result.Remark = p.FDescription;
                        result.WarehouseCode = p.FSTOCKID__FNumber;
                        result.FEntryId = p.FEntity_FEntryID;
                        result.Seq = p.FEntity_FSeq;
                        result.ItemCode = p.FMATERIALID__FNumber;
                        result.FModifyDate = p.FModifyDate;
                        result.SupplierCode = p.FSUPPLIERID__FNumber;
                        result.Qty = p.FActualQty;
                        result.LotCode = p.FLOT__FNumber;
                        result.FSerialId = p.FSerialId;
                        result.FSerialNo = p.FSerialNo;
                        result.FSerialSeq = p.FSerialSubEntity_FSeq;

                        DateTime modifyDate;
                        if (!DateTime.TryParse(p.FModifyDate, out modifyDate))
                        {
                            modifyDate = new DateTime(2000, 1, 1);
                        }

                        DateTime approveDate;
                        if (!DateTime.TryParse(p.FApproveDate, out approveDate))
                        {
                            approveDate = new DateTime(2000, 1, 1);
                        }
                        // Same rule as in the other mappers: the later of the modify and approve
                        // dates, with the fixed fallback for any value that cannot be parsed.
                        result.LastUpdateDate = new[] { modifyDate, approveDate }.Max();
                        return result;
                    }, jobType, jobTime, jobTimeDetail, isManual);

                    break;
                // The feed-item branch reads SUB_FEEDMTRL. Unlike the branch above, it has no
                // supplier exclusion.
                case JobType.P_DownloadOutFeedItemInf:
                    var outFeedItemInfoV = new PostQueryParam<OutFeedItemInfo>();

                    if (isManual)
                    {
                        var wmsErpWarehouses = Resolve<WarehouseController>().GetWmsErpWarehouses();
                        var erpWhs = wmsErpWarehouses.Select(p => p.Code).Distinct().ToList();

                        // The manual filter pairs the escaped bill number with the warehouse list
                        // only.
                        outFeedItemInfoV = new PostQueryParam<OutFeedItemInfo>(new OutFeedItemInfo(), null,
                     false, false,
                     "and FBillNo = '{0}'and FSTOCKID.FNumber in ('{1}')".L10nFormat(keyWord?.Replace("'", "''"), string.Join("','", erpWhs)));
                        outFeedItemInfoV.FormId = "SUB_FEEDMTRL";


                    }
                    else
                    {
                        var wmsErpWarehouses = Resolve<WarehouseController>().GetWmsErpWarehouses();
                        var erpWhs = wmsErpWarehouses.Select(p => p.Code).Distinct().ToList();

                        // A scheduled run adds FDocumentStatus 'B' and the last download date.
                        outFeedItemInfoV = new PostQueryParam<OutFeedItemInfo>(new OutFeedItemInfo(), jobTime?.LastDownloadDate,
                        false, false,
                        "and FDocumentStatus = 'B' and FSTOCKID.FNumber in ('{0}')".L10nFormat(string.Join("','", erpWhs)));
                        outFeedItemInfoV.FormId = "SUB_FEEDMTRL";
                    }
                    var sapRezultV = new QueryController().ErpDownloadItems(outFeedItemInfoV, new OutFeedItemInfo());

                    
                    // This mapper takes Qty from FAppQty rather than FActualQty and adds OrderNo
                    // from FSUBReqBillNo. Otherwise it copies the same fields as the pick-document
                    // mapper.
                    processResult = downloadInfBase.SaveInfData<ErpOutFeedItemInf, OutFeedItemInfo>(sapRezultV, p =>
                    {
                        var result = new ErpOutFeedItemInf();

                        result.ErpKey = p.FID;
                        result.No = p.FBillNo;
                        result.BillType = p.FBillType__FNumber;
                        result.FDate = p.FDate;
                        result.Remark = p.FDescription;
                        result.WarehouseCode = p.FSTOCKID__FNumber;
                        result.FEntryId = p.FEntity_FEntryID;
                        result.Seq = p.FEntity_FSeq;
                        result.ItemCode = p.FMATERIALID__FNumber;
                        result.FModifyDate = p.FModifyDate;
                        result.Qty = p.FAppQty;
                        result.LotCode = p.FLOT__FNumber;
                        result.FSerialId = p.FSerialId;
                        result.FSerialNo = p.FSerialNo;
                        result.FSerialSeq = p.FSerialSubEntity_FSeq;
                        result.OrderNo = p.FSUBReqBillNo;
                        DateTime modifyDate;
                        if (!DateTime.TryParse(p.FModifyDate, out modifyDate))
                        {
                            modifyDate = new DateTime(2000, 1, 1);
                        }

                        DateTime approveDate;
                        if (!DateTime.TryParse(p.FApproveDate, out approveDate))
                        {
                            approveDate = new DateTime(2000, 1, 1);
                        }
                        result.LastUpdateDate = new[] { modifyDate, approveDate }.Max();
                        return result;
                    }, jobType, jobTime, jobTimeDetail, isManual);

                    break;
            }

            // Returns whichever branch's save result was assigned, or the empty default.
            return processResult;
        }

        /// <summary>
        /// 下载领料单
        /// </summary>
        /// <param name="isManual">是否手动</param>
        /// <param name="keyWord">手动关键词</param>
        /// <returns></returns>
        public virtual ProcessResult DownloadWorkFeedSOInf(bool isManual = false, string keyWord = null)
        {
            //获取Job执行的时间
            var downloadInfBase = Resolve<DownloadInfBaseController>();
            // The job type is fixed here, unlike DownloadOutWorkFeedSOInf, which takes it as an
            // argument.
            var jobTime = downloadInfBase.GetDownloadJobTime(JobType.M_DownloadWorkFeedSO);
            var jobTimeDetail = new DownloadJobTimeDetail(); jobTimeDetail.GenerateId();
            var processResult = new ProcessResult();
            // The configured ERP user name is required because both filters exclude bills whose
            // creator name equals it.
            string erpUserName = AppRuntime.Config.Get("Erp.UserName");
            if (erpUserName.IsNullOrEmpty())
            {
                // The exception is thrown before any warehouse lookup or ERP query, so a missing
                // setting stops the download with no side effects.
                throw new ValidationException("请配置Erp账户".L10N());
            }
            //获取参数
            var queryParam = new PostQueryParam<WorkFeedSOInfo>();

            if (isManual)
            {
                //获取有效仓库的代码
                var wmsErpWarehouses = Resolve<WarehouseController>().GetWmsErpWarehouses();
                var erpWhs = wmsErpWarehouses.Select(p => p.Code).Distinct().ToList();


                // Unlike the other manual queries, this one also requires FDocumentStatus 'B', so
                // a bill in any other status is not found even by its exact number.
                queryParam = new PostQueryParam<WorkFeedSOInfo>(new WorkFeedSOInfo(), null,
            false, false,
            " and FDocumentStatus = 'B' and FBillNo = '{0}'and FSTOCKID.FNumber in ('{1}') and FCreatorId.FName!='{2}' ".L10nFormat(keyWord?.Replace("'", "''"), string.Join("','", erpWhs), erpUserName));
                queryParam.FormId = "PRD_FeedMtrl";
            }
            else
            {
                //获取有效仓库的代码
                var wmsErpWarehouses = Resolve<WarehouseController>().GetWmsErpWarehouses();
                var erpWhs = wmsErpWarehouses.Select(p => p.Code).Distinct().ToList();


                // A scheduled run uses the same status, warehouse and creator filters, plus the
                // last download date.
                queryParam = new PostQueryParam<WorkFeedSOInfo>(new WorkFeedSOInfo(), jobTime?.LastDownloadDate,
             false, false,
             "and FDocumentStatus = 'B' and FSTOCKID.FNumber in ('{0}') and FCreatorId.FName!='{1}'".L10nFormat(string.Join("','", erpWhs), erpUserName));
                queryParam.FormId = "PRD_FeedMtrl";
            }
            var sapRezult = new QueryController().ErpDownloadItems(queryParam, new WorkFeedSOInfo());

            

            // The mapper copies the production-order link fields (FMoBillNo, FMoEntryId,
            // FMoEntrySeq) and the workshop. Qty comes from FAppQty.
            processResult = downloadInfBase.SaveInfData<ErpWorkFeedSOInf, WorkFeedSOInfo>(sapRezult, p =>
            {
                var result = new ErpWorkFeedSOInf();

                result.ErpKey = p.FID;
                result.No = p.FBillNo;
                result.BillType = p.FBillType__FNumber;
                result.FDate = p.FDate;
                result.Remark = p.FDescription;
                result.WarehouseCode = p.FSTOCKID__FNumber;
                result.FEntryId = p.FEntity_FEntryID;
                result.Seq = p.FEntity_FSeq;
                result.ItemCode = p.FMATERIALID__FNumber;
                result.FModifyDate = p.FModifyDate;
                result.Qty = p.FAppQty;
                result.FMoEntryId = p.FMoEntryId;
                result.FMoBillNo = p.FMoBillNo;
                result.FEntryWorkShopId = p.FEntryWorkShopId__FNumber;
                result.FMoEntrySeq = p.FMoEntrySeq;
                // FeedReason takes the data value of the reason, not its number.
                result.FeedReason = p.FFeedReasonId__FDATAVALUE;
                result.EntrtyDescription = p.FEntrtyDescription;

                DateTime modifyDate;
                if (!DateTime.TryParse(p.FModifyDate, out modifyDate))
                {
                    modifyDate = new DateTime(2000, 1, 1);
                }

                DateTime approveDate;
                if (!DateTime.TryParse(p.FApproveDate, out approveDate))
                {
                    approveDate = new DateTime(2000, 1, 1);
                }
                // Dates that cannot be parsed fall back to the fixed date before the later of the
                // two is kept.
                result.LastUpdateDate = new[] { modifyDate, approveDate }.Max();
                return result;
            }, JobType.M_DownloadWorkFeedSO, jobTime, jobTimeDetail, isManual);

            return processResult;
        }

        /// <summary>
        /// 下载销售出库
        /// </summary>
        /// <param name="isManual"></param>
        /// <param name="keyWord"></param>
        /// <returns></returns>
        public virtual ProcessResult DownloadSaleOutSOInf(bool isManual = false, string keyWord = null)
        {
            //获取Job执行的时间
            var downloadInfBase = Resolve<DownloadInfBaseController>();
            // The external id of the inventory organisation restricts both queries through
            // FSaleOrgId.FNumber.
            var orgNumber = Resolve<InvOrgExtController>().GetExternalId();
            var jobTime = downloadInfBase.GetDownloadJobTime(JobType.P_DownloadSaleOutSO);
            var jobTimeDetail = new DownloadJobTimeDetail(); jobTimeDetail.GenerateId();

            //获取参数
            var queryParam = new PostQueryParam<SaleOutSOInfo>();

            if (isManual)
            {
                //获取有效仓库的代码
                var wmsErpWarehouses = Resolve<WarehouseController>().GetWmsErpWarehouses();
                var erpWhs = wmsErpWarehouses.Select(p => p.Code).Distinct().ToList();


                // Rows with no stock id are kept as well as rows in the warehouse list. Status 'C'
                // is accepted, and so is status 'B' when the sales department field equals the one
                // named value. The bill must also have close and termination status 'A' and a
                // remaining out quantity above zero.
                queryParam = new PostQueryParam<SaleOutSOInfo>(new SaleOutSOInfo(), null,
                    false, false,
                    "and FBillNo = '{0}' and (FSTOCKID.FNumber in ('{1}') or FSTOCKID.FNumber is null) and (FDocumentStatus = 'C' or (F_evtatro_BaseXSBM = '国际销售部' and FDocumentStatus = 'B')) and FCLOSESTATUS = 'A' and FTERMINATIONSTATUS='A' and fremainoutqty>0  and FSaleOrgId.FNumber='{2}'".L10nFormat(keyWord?.Replace("'", "''"), string.Join("','", erpWhs), orgNumber));
                queryParam.FormId = "SAL_DELIVERYNOTICE";
            }
            else
            {
                //获取有效仓库的代码
                var wmsErpWarehouses = Resolve<WarehouseController>().GetWmsErpWarehouses();
                var erpWhs = wmsErpWarehouses.Select(p => p.Code).Distinct().ToList();

                // The placeholder order differs from the manual branch: here {0} is the
                // organisation number and {1} the joined warehouse codes. Any change to either
                // argument list must keep its own order.
                queryParam = new PostQueryParam<SaleOutSOInfo>(new SaleOutSOInfo(), jobTime?.LastDownloadDate,
                 false, false,
                 "and (FDocumentStatus = 'C' or (F_evtatro_BaseXSBM = '国际销售部' and FDocumentStatus = 'B'))and FCLOSESTATUS = 'A' and FTERMINATIONSTATUS='A' and fremainoutqty>0  and FSaleOrgId.FNumber='{0}' and (FSTOCKID.FNumber in ('{1}') or FSTOCKID.FNumber is null)".L10nFormat( orgNumber ,string.Join("','", erpWhs)));
                queryParam.FormId = "SAL_DELIVERYNOTICE";
            }
            // Both branches read the SAL_DELIVERYNOTICE form.
            var sapRezult = new QueryController().ErpDownloadItems(queryParam, new SaleOutSOInfo());

            // The mapper copies header, customer, consignee and address fields onto every entry
            // row of the delivery notice.
            var processResult = downloadInfBase.SaveInfData<ErpSaleOutSOInf, SaleOutSOInfo>(sapRezult, p =>
            {
                var result = new ErpSaleOutSOInf();

                result.ErpKey = p.FID;
                result.No = p.FBillNo;
                result.BillType = p.FBillTypeID__FNumber;
                result.CustomerCode = p.FCustomerID__FNumber;
                result.Remark = p.FNote;
                result.FDate = p.FDate;
                result.FModifyDate = p.FModifyDate;
                result.FEntryId = p.FEntity_FEntryID;
                result.Seq = p.FEntity_FSeq;
                result.ItemCode = p.FMATERIALID__FNumber;
                result.WarehouseCode = p.FSTOCKID__FNumber;
                // Qty holds FSUMOUTQTY, while the entry quantity itself is kept separately in
                // FQty.
                result.Qty = p.FSUMOUTQTY;
                result.FUnitCode = p.FUnitID__FNumber;
                result.FQty = p.FQty;
                result.DeliveryDate = p.FDeliveryDate;
                result.DetailNote = p.FNoteEntry; //增加明细备注
                result.ETailerName = p.F_evtatro_SJMC;
                result.ETailerId = p.F_evtatro_WSID01;
                result.ETailerAddress = p.F_evtatro_SHDZ01;
                result.ConsigneeName = p.FLinkMan;
                result.FEvtatroPihao = p.F_evtatro_PIHAO;
                result.Phone = p.FLinkPhone;
                result.CollectCompany = p.FCustomerID__FName;
                result.ContactsNumber = p.FCustomerID__FTEL;
                result.Address = p.FReceiveAddress;
                result.SalesDepartment = p.F_evtatro_BaseXSBM;
                result.AssistantArea = p.F_EVTATRO_ASSISTANT_DQ;
                result.DocumentStatus = p.FDocumentStatus;
                // These free-text address and consignee fields are trimmed only when present, so a
                // null stays null instead of throwing.
                result.Province = p.F_evtatro_province == null ? null : p.F_evtatro_province.Trim();
                result.Municipality = p.F_evtatro_municipality == null ? null : p.F_evtatro_municipality.Trim();
                result.District = p.F_evtatro_district == null ? null : p.F_evtatro_district.Trim();
                result.RealAddress = p.F_evtatro_XXDZ == null ? null : p.F_evtatro_XXDZ.Trim();
                result.Consignee = p.F_evtatro_SHR == null ? null : p.F_evtatro_SHR.Trim();
                result.ConsignerPhone = p.F_evtatro_SHRLXDH == null ? null : p.F_evtatro_SHRLXDH.Trim();

                //增加行类型自由赠品
                result.FRowType= p.FRowType;
                // The free-gift flag, row ids, parent material and BOM fields are copied
                // unchanged, so parent and child rows can be linked later by FRowId and
                // FParentRowId.
                result.FIsFree = p.FIsFree;
                result.FRowId = p.FRowId;
                result.FParentRowId = p.FParentRowId;
                result.FParentMatId = p.FParentMatId__FNumber;
                result.FBomId = p.FBomId;
                result.FBomIdFNumber = p.FBomId__FNumber;
                // Like the fields above, FSrcBillNo is trimmed only when present.
                result.SaleOrderNo = p.FSrcBillNo == null ? null : p.FSrcBillNo.Trim();
                // FSaleOrderEntryld takes the sales order entry id, and FOrderSeq the line
                // sequence within that order.
                result.FSaleOrderEntryld = p.FSOEntryId;
                result.FOrderSeq = p.FOrderSeq;
                DateTime modifyDate;
                if (!DateTime.TryParse(p.FModifyDate, out modifyDate))
                {
                    modifyDate = new DateTime(2000, 1, 1);
                }

                DateTime approveDate;
                if (!DateTime.TryParse(p.FApproveDate, out approveDate))
                {
                    approveDate = new DateTime(2000, 1, 1);
                }
                // LastUpdateDate follows the same later-of-two-dates rule as the other mappers.
                result.LastUpdateDate = new[] { modifyDate, approveDate }.Max();
                return result;
            }, JobType.P_DownloadSaleOutSO, jobTime, jobTimeDetail, isManual);

            // Returns the result produced by SaveInfData for this job.
            return processResult;
        }


    }
}
