/*
 * Downloads inbound-notice rows from the ERP through QueryController and hands them to
 * DownloadInfBaseController.SaveInfData, together with a lambda that turns each ERP row into an
 * interface entity. Each download method follows the same order: resolve the shared base
 * controller, read the job's DownloadJobTime, build a PostQueryParam, run the query, then save.
 * The PostQueryParam filter is either a single bill number for a manual run or a document status
 * plus the last download date for a scheduled run. DownloadAsnInf also restricts its query to WMS
 * warehouses and excludes outsourcing suppliers, and DownloadSaleRetAsnInf hands its querying to
 * SapResult.
 */
using CYVIVO.ERPInterface.Common;
using CYVIVO.ERPInterface.Common.Controller;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.InfDataEntitys.Download.Asn;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.Asn;
using CYVIVO.ERPInterface.K3.Controller;
using CYVIVO.ERPInterface.K3.Data;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.ERPInterface.K3.Common.Download
{
    /// <summary>
    /// 下载ERP入库通知单
    /// </summary>
    [Serializable]
    public class DbAsnController : DomainController
    {
        /// <summary>
        /// 从ERP下载其他入库通知单
        /// </summary>
        public virtual ProcessResult DownloadOtherAsnInf(bool isManual = false, string keyWord = null)
        {
            // The base controller is resolved from the service container on each call, not kept in
            // a field. It supplies job timing, warehouse filtering and saving.
            DownloadInfBaseController controller = AppRuntime.Service.Resolve<DownloadInfBaseController>();

            DownloadJobTime downloadJobTime = controller.GetDownloadJobTime(JobType.DownloadOtherAsnInfJob);
            DownloadJobTimeDetail downloadJobTimeDetail = new DownloadJobTimeDetail();
            // The detail gets its id here, before any query runs, and is passed unchanged to
            // SaveInfData at the end.
            downloadJobTimeDetail.GenerateId();
            DownloadJobLog downloadJobLog = new DownloadJobLog();

            var erpQueryParam = new PostQueryParam<OtherAsnInfo>();
            // A manual run passes a null date and filters only by the given bill number. A
            // scheduled run filters by status 'B' and passes LastDownloadDate, which is null when
            // no job time record exists. Single quotes in keyWord are doubled so the value stays
            // inside the quoted literal, e.g. A'1 becomes A''1.
            if (isManual)
            {
                erpQueryParam = new PostQueryParam<OtherAsnInfo>(new OtherAsnInfo(), null, false, false, "and FBillNo = '{0}'".L10nFormat(keyWord?.Replace("'", "''"))) { FormId = "STK_MISCELLANEOUS" };
            }
            else
            {
                erpQueryParam = new PostQueryParam<OtherAsnInfo>(new OtherAsnInfo(), downloadJobTime?.LastDownloadDate, false, false, "and FDocumentStatus = 'B'".L10N()) { FormId = "STK_MISCELLANEOUS" };
            }

            var erpResult = new QueryController().ErpDownloadItems<PostQueryParam<OtherAsnInfo>, OtherAsnInfo>(erpQueryParam, new OtherAsnInfo());

            // Warehouse filtering happens here, after the download, whereas DownloadAsnInf writes
            // the warehouse restriction into the query text itself.
            erpResult = controller.RemoveNotWmsErpWarehouseData<OtherAsnInfo>(erpResult);

            // createDate is read once, so every row saved by this run gets the same
            // LastUpdateDate.
            var createDate = DateTime.Now;

            return controller.SaveInfData<ErpOtherAsnInf, OtherAsnInfo>(erpResult, p =>
            {
                // Maps one ERP entry line, identified by FEntryId and Seq, to an ErpOtherAsnInf.
                // The department number is stored as EnterpriseCode.
                var erpOtherAsnInf = new ErpOtherAsnInf()
                {
                    ErpKey = p.FID,
                    No = p.FBillNo,
                    BillType = p.F_evtatro_QTCRKDYWLX__FNumber,
                    WarehouseCode = p.FSTOCKID__FNumber,
                    FDate = p.FDate,
                    FEntryId = p.FEntity_FEntryID,
                    Seq = p.FEntity_FSeq,
                    ItemCode = p.FMATERIALID__FNumber,
                    Qty = p.FQty,
                    LotCode = p.FLOT__FNumber,
                    EnterpriseCode = p.FDEPTID__FNumber,
                    FSerialId = p.FSerialId,
                    FSerialNo = p.FSerialNo,
                    LastUpdateDate = createDate,
                    FNote=p.FNOTE,
                    FEntryNote=p.FEntryNote,
                    FBomIdFNumber=p.FBomId__FNumber,
                };

                return erpOtherAsnInf;
            }, JobType.DownloadOtherAsnInfJob, downloadJobTime, downloadJobTimeDetail, isManual);
        }

        /// <summary>
        /// 下传入库通知单信息到APS
        /// </summary>
        public virtual ProcessResult DownloadAsnInf<T>(string FormId, JobType jobType, bool isManual = false, string keyWord = null)
            where T : ErpAsnInf
        {
            DownloadInfBaseController controller = AppRuntime.Service.Resolve<DownloadInfBaseController>();

            DownloadJobTime downloadJobTime = controller.GetDownloadJobTime(jobType);
            DownloadJobTimeDetail downloadJobTimeDetail = new DownloadJobTimeDetail();
            downloadJobTimeDetail.GenerateId();

            // Codes of suppliers flagged IsOutSource are collected so that documents with these
            // codes in FSubSupplierId can be excluded in the query.
            var outSourceList = base.Query<CYVIVO.CSM.Suppliers.Supplier>().Where(p => p.IsOutSource == true).Select(p => p.Code).ToList<string>();
            // Each code is quoted with its inner quotes doubled, e.g. A01 and B'2 become
            // 'A01','B''2'.
            var join_outSourceList = string.Join(",", outSourceList.Select(s => "'" + s?.Replace("'", "''") + "'"));
            // With no outsourcing suppliers the join would be empty and "not in ()" would be
            // malformed. A single empty literal is used instead, giving "not in ('')".
            if (outSourceList.Count == 0)
            {
                join_outSourceList = "''";
            }

            DownloadJobLog downloadJobLog = new DownloadJobLog();

            var erpQueryParam = new PostQueryParam<AsnInfo>();
            SapResult erpResult;
            if (isManual)
            {
                // Warehouse codes are escaped, de-duplicated and joined with "','" inside the
                // template's outer quotes. W1 and W2 therefore give ('W1','W2'), and an empty list
                // gives ('').
                List<string> list = AppRuntime.Service.Resolve<WarehouseController>().GetWmsErpWarehouses().Select(p => p.Code?.Replace("'", "''")).Distinct().ToList();
                erpQueryParam = new PostQueryParam<AsnInfo>(new AsnInfo(), null, false, false, " and FBillNo = '{0}' and FSTOCKID.FNumber in ('{1}') and FSubSupplierId.FNumber not in ({2})".L10nFormat(keyWord?.Replace("'", "''"), string.Join("','", list), join_outSourceList)) { FormId = FormId };
            }
            else
            {
                List<string> list = AppRuntime.Service.Resolve<WarehouseController>().GetWmsErpWarehouses().Select(p => p.Code?.Replace("'", "''")).Distinct().ToList();
                // Applies the same warehouse and supplier restriction as the manual branch, but
                // filters by status 'B' and the last download date instead of a bill number.
                erpQueryParam = new PostQueryParam<AsnInfo>(new AsnInfo(), downloadJobTime?.LastDownloadDate, false, false, "and FDocumentStatus = 'B' and FSTOCKID.FNumber in ('{0}') and FSubSupplierId.FNumber not in ({1})".L10nFormat(string.Join("','", list), join_outSourceList)) { FormId = FormId };
            }
            erpResult = new QueryController().ErpDownloadItems<PostQueryParam<AsnInfo>, AsnInfo>(erpQueryParam, new AsnInfo());

            var createDate = DateTime.Now;

            return controller.SaveInfData<ErpAsnInf, AsnInfo>(erpResult, p =>
            {
                var erpAsnInf = new ErpAsnInf();

                // For the outsourcing job the row is built as ErpOutsourcAsnInf. It is still
                // handled through the ErpAsnInf type, so the same assignments below fill both
                // kinds.
                if (jobType == JobType.DownloadOutsourceAsnInfJob)
                {
                    erpAsnInf = new ErpOutsourcAsnInf();
                }
                erpAsnInf.ErpKey = p.FID;
                erpAsnInf.No = p.FBillNo;
                erpAsnInf.BillType = p.FBillType__FNumber;
                erpAsnInf.WarehouseCode = p.FSTOCKID__FNumber;
                erpAsnInf.FDate = p.FDate;
                erpAsnInf.FEntryId = p.FEntity_FEntryID;
                erpAsnInf.Seq = p.FEntity_FSeq;
                erpAsnInf.ItemCode = p.FMATERIALID__FNumber;
                erpAsnInf.Qty = p.FQty;
                erpAsnInf.LotCode = p.FLOT__FNumber;
                erpAsnInf.FSerialId = p.FSerialId;
                erpAsnInf.FSerialNo = p.FSerialNo;
                erpAsnInf.SupplierCode = p.FSUBSUPPLIERID__FNumber;
                erpAsnInf.FBomId = p.FBomId;
                erpAsnInf.FBomIdFNumber = p.FBomId__FNumber;
                erpAsnInf.FProduceDate = p.FPRODUCEDATE;
                erpAsnInf.FExpiryDate = p.FExpiryDate;

                // All rows of one run share createDate as their LastUpdateDate.
                erpAsnInf.LastUpdateDate = createDate;

                return erpAsnInf;
            }, jobType, downloadJobTime, downloadJobTimeDetail, isManual);
        }

        /// <summary>
        /// 下传销售退货到信息到APS
        /// </summary>
        public virtual ProcessResult DownloadSaleRetAsnInf<T>(string FormId, JobType jobType, bool isManual = false, string keyWord = null)
        {
            DownloadInfBaseController controller = AppRuntime.Service.Resolve<DownloadInfBaseController>();
            DownloadJobTime downloadJobTime = controller.GetDownloadJobTime(jobType);

            // Querying is handed to SapResult, which builds its own filter from the same jobType,
            // FormId, isManual and keyWord.
            var erpResult = SapResult(jobType, FormId, isManual, keyWord);

            var createDate = DateTime.Now;

            DownloadJobTimeDetail downloadJobTimeDetail = new DownloadJobTimeDetail();
            downloadJobTimeDetail.GenerateId();

            return controller.SaveInfData<ErpSaleRetAsnInf, SaleRetAsnInfo>(erpResult, p =>
            {
                var erpAsnInf = new ErpSaleRetAsnInf();

                erpAsnInf.ErpKey = p.FID;
                erpAsnInf.No = p.FBillNo;
                erpAsnInf.BillType = p.FBillTypeId__FNumber;
                erpAsnInf.WarehouseCode = p.FSTOCKID__FNumber;
                erpAsnInf.FDate = p.FDate;
                erpAsnInf.FEntryId = p.FEntity_FEntryID;
                erpAsnInf.Seq = p.FEntity_FSeq;
                erpAsnInf.ItemCode = p.FMATERIALID__FNumber;
                // Quantity comes from FREALQTY here, not from FQty as in the other inbound-notice
                // mappings.
                erpAsnInf.Qty = p.FREALQTY;
                erpAsnInf.LotCode = p.FLOT__FNumber;
                erpAsnInf.FSerialId = p.FSerialId;
                erpAsnInf.FSerialNo = p.FSerialNo;
                erpAsnInf.FRetcustId = p.FRetcustId__FNumber;
                erpAsnInf.LastUpdateDate = createDate;
                erpAsnInf.FBomIdFNumber = p.FBomId__FNumber;
                erpAsnInf.FProduceDate = p.FProduceDate;
                erpAsnInf.FExpiryDate = p.FExpiryDate;

                return erpAsnInf;
            }, jobType, downloadJobTime, downloadJobTimeDetail, isManual);
        }

        /// <summary>
        /// 获取返回的结果
        /// </summary>
        public virtual SapResult SapResult(JobType jobType, string FormId, bool isManual = false, string keyWord = null)
        {
            DownloadInfBaseController controller = AppRuntime.Service.Resolve<DownloadInfBaseController>();
            DownloadJobTime downloadJobTime = controller.GetDownloadJobTime(jobType);

            DownloadJobTimeDetail downloadJobTimeDetail = new DownloadJobTimeDetail();
            downloadJobTimeDetail.GenerateId();
            DownloadJobLog downloadJobLog = new DownloadJobLog();
            var erpQueryParam = new PostQueryParam<SaleRetAsnInfo>();
            if (isManual)
            {
                // Both branches add FRowType != 'Parent', so rows with row type Parent are left
                // out in manual and scheduled runs alike. The keyword's quotes are doubled as in
                // the other queries.
                erpQueryParam = new PostQueryParam<SaleRetAsnInfo>(new SaleRetAsnInfo(), null, false, false, " and FBillNo = '{0}' and FRowType != 'Parent'".L10nFormat(keyWord?.Replace("'", "''"))) { FormId = FormId };
            }
            else
            {
                erpQueryParam = new PostQueryParam<SaleRetAsnInfo>(new SaleRetAsnInfo(), downloadJobTime?.LastDownloadDate, false, false, " and FDocumentStatus = 'B' and FRowType != 'Parent'") { FormId = FormId };
            }
            // The raw result is returned without saving; the caller maps and saves it.
            var erpResult = new QueryController().ErpDownloadItems<PostQueryParam<SaleRetAsnInfo>, SaleRetAsnInfo>(erpQueryParam, new SaleRetAsnInfo());

            return erpResult;
        }
    }
}
