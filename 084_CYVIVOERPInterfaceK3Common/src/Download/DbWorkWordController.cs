/*
 * Downloads production work order entries from the PRD_MO form and saves them as WorkOrderInf
 * records. The filter always keeps rows in statuses 3 to 6 that have document status C and belong
 * to the organization whose number is the external id. A keyWord list then narrows it to given
 * bill numbers. Without a keyWord, the last run of the job limits it to rows whose modify, convey,
 * finish or close date is later. The query result goes to SaveInfData with a row mapper, the job
 * type, the previous job time, a new detail record and the manual flag. The mapper parses
 * quantities and dates and keys each record by the tree entry id.
 */
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Controller;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.InfDataEntitys.Download;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.WorkOrderInfos;
using CYVIVO.ERPInterface.K3.Controller;
using CYVIVO.ERPInterface.K3.Data;
using CYVIVO.Services;
using System;
using System.Linq;

namespace CYVIVO.ERPInterface.K3.Common.Download
{
    public class DbWorkWordController : DomainController
    {
        public virtual ProcessResult DownloadToInf(bool isManual = false, string keyWord = null)
        {
            var downloadInfBaseController = AppRuntime.Service.Resolve<DownloadInfBaseController>();
            var externalId = AppRuntime.Service.Resolve<CYVIVO.Core.InvOrgExt.InvOrgExtController>().GetExternalId();
            var downloadJobTime = downloadInfBaseController.GetDownloadJobTime(JobType.DownLoadWorkOrderInfJob);
            DownloadJobTimeDetail newDownloadJobTimeDetail = new DownloadJobTimeDetail();
            newDownloadJobTimeDetail.GenerateId();
            var newDownloadJobLog = new DownloadJobLog();
            var workOrderFilterText = "";
     
            // The fixed part of the filter; the external id fills the organization number, so the
            // result depends on GetExternalId.
            workOrderFilterText = workOrderFilterText + " and FStatus in('3','4','5','6')" + " and FDocumentStatus = 'C' AND FPrdOrgId.FNumber='{0}'  ".L10nFormat(externalId);
            if (keyWord.IsNotEmpty())
            {
                // Same quoting as the routing download: inner single quotes are doubled and parts
                // are not trimmed.
                var keyNos = keyWord.Split(',').ToList();
                var bos = string.Join(",", keyNos.Select(s =>
                {
                    return "'" + s.Replace("'", "''") + "'";
                }));

                // A keyWord search skips the date condition, so named orders are fetched however
                // old their changes are.
                workOrderFilterText += @" and FBillNo in ({0}) ".L10nFormat(bos);
            }
            else if (downloadJobTime != null && downloadJobTime.LastDownloadDate != null)
            {
                // Incremental mode: any one of the four dates later than the last run brings the
                // row back. With no recorded run, the only limits are status, document status and
                // organization.
                workOrderFilterText = workOrderFilterText + @" and (FModifyDate>'{0}' or fconveydate>'{0}' or FFinishDate>'{0}'  or FCLOSEDATE>'{0}' )  ".L10nFormat(
                    (downloadJobTime?.LastDownloadDate.Value).ToLongFormat2());
            }

            // The template instance, the last download date and the assembled filter go to the
            // query; FormId picks the form to read.
            var pq = new PostQueryParam<WorkOrderInfo>(
            new WorkOrderInfo(),
            downloadJobTime?.LastDownloadDate,
            false,
            null,
            workOrderFilterText)
            {
                FormId = "PRD_MO"
            };
            var sapResult = new QueryController().ErpDownloadItems(pq);
            return downloadInfBaseController.SaveInfData(sapResult, p =>
            {
                var tmp = new WorkOrderInf();
                tmp.FID = p.FID;
                tmp.No = p.FBillNo;
                // The entry sequence becomes the line number; No and LineNo together locate the
                // entry.
                tmp.LineNo = p.FTreeEntity_FSeq;
                tmp.FBillType = p.FBillType__FName;
                tmp.FTreeEntity_FEntryId = p.FTreeEntity_FEntryId;
                // Convert.ToDateTime gives DateTime.MinValue for null but throws FormatException
                // on malformed text, unlike the TryParse fallbacks below.
                tmp.PlanBeginDate = Convert.ToDateTime(p.FPlanStartDate);
                tmp.PlanEndDate = Convert.ToDateTime(p.FPlanFinishDate);
                // Parsed as double, then decimal, using the current culture; a null FQty gives 0,
                // and malformed text throws.
                tmp.PlanQty = Convert.ToDecimal(Convert.ToDouble(p.FQty));
                // The sales order number is trimmed only when present; a null stays null.
                tmp.SaleOrderNo = p.FSALEORDERNO == null ? null : p.FSALEORDERNO.Trim();//去空格，否则会在内控订单开关匹配到错误的销售单单据编号
                tmp.ProductCode = p.FMaterialId__FNumber;
                tmp.ProductName = p.FMaterialName;
                tmp.WorkOrderState = p.FStatus;
                tmp.OrderQty = Convert.ToDecimal(Convert.ToDouble(p.FQty));
                tmp.FRoutingId__FNumber = p.FRoutingId__FNumber;
                // The entry id is the key, so one record stands for one entry line of a work
                // order.
                tmp.ErpKey = p.FTreeEntity_FEntryId;
                tmp.IsManual = isManual;
                tmp.WorkshopCode = p.FWorkShopID__FNumber;
                // Workshop number reused as the resource code.
                tmp.ResourceCode = p.FWorkShopID__FNumber;
                // Set from the convey date first; replaced below by the latest of four dates.
                tmp.LastUpdateDate = Convert.ToDateTime(p.FConveyDate);
                tmp.CustomerCode = p.F_EVTATRO_BASEKF__FNumber;
                tmp.FConveyDate = Convert.ToDateTime(p.FConveyDate);
                tmp.FBomId = p.FBomId;
                tmp.FBomIdFNumber = p.FBomId__FNumber;
                tmp.FSaleOrderEntryld = p.FSaleOrderEntryId;
                tmp.FSaleOrderSeq    = p.FSaleOrderEntrySeq;
                tmp.ReleaseName = p.FReleaseId__FName;
                tmp.FDescription = p.FDescription;
                tmp.FStage = p.F_evtatro_scjd;
                tmp.FSrcBillType = p.FSrcBillType;
                // The four candidates are the convey date (in modifyDate), the modify date (in
                // approveDate), the finish date and the close date. Each falls back to a fixed
                // early date when it does not parse.
                if (!DateTime.TryParse(p.FConveyDate, out DateTime modifyDate))
                    modifyDate = new DateTime(2000, 1, 1);

                if (!DateTime.TryParse(p.FModifyDate, out DateTime approveDate))
                    approveDate = new DateTime(2000, 1, 1);

                if (!DateTime.TryParse(p.FFINISHDATE, out DateTime finishDate))
                    finishDate = new DateTime(2000, 1, 1);
                if (!DateTime.TryParse(p.FCLOSEDATE, out DateTime closeDate))
                    closeDate = new DateTime(2000, 1, 1);
                // Latest of the four dates, matching the fields of the incremental filter. If only
                // FConveyDate parses, the other three take the fallback and the convey date
                // becomes LastUpdateDate.
                tmp.LastUpdateDate = new DateTime[] { modifyDate, approveDate, finishDate,closeDate }.Max();
                
                return tmp;
            }, JobType.DownLoadWorkOrderInfJob, downloadJobTime, newDownloadJobTimeDetail, isManual);
        }
    }
}
