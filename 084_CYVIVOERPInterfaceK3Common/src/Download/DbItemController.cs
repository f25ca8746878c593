/*
 * Pulls material records from the ERP form BD_MATERIAL and stores them as ItemInf rows through the
 * shared DownloadInfBaseController. DownloadToInf reads the DbItem job-time record, builds one
 * filter for manual or scheduled mode, and runs it through QueryController.ErpDownloadItems. It
 * then hands the result and a mapping lambda to SaveInfData, together with the job-time record and
 * a fresh detail entry.
 */
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Controller;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.InfDataEntitys.Download;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.ERPInterface.K3.Common.Data;
using CYVIVO.ERPInterface.K3.Controller;
using CYVIVO.ERPInterface.K3.Data;
using CYVIVO.Services;
using System;
using System.Linq;

namespace CYVIVO.ERPInterface.K3.Common.Download
{
    public class DbItemController: DomainController
    {
        /// <summary>
        /// Returns whatever SaveInfData reports. isManual both picks the filter and is stamped on
        /// every mapped row.
        /// </summary>
        public virtual ProcessResult DownloadToInf(bool isManual = false, string keyWord = null)
        {
            var downloadJobTimeController = AppRuntime.Service.Resolve<DownloadInfBaseController>();
            // This can be null when no job-time record exists yet. The null-conditional in
            // scheduled mode then passes no date to the query.
            var lastDownloadJobTime = downloadJobTimeController.GetDownloadJobTime(JobType.DbItem);
            var downloadJobTimeDetail = new DownloadJobTimeDetail();
            downloadJobTimeDetail.GenerateId();
            var downloadJobLog = new DownloadJobLog();

            var downloadBitemInfoParam = new PostQueryParam<ItemInfo>();
            if (isManual)
            {
                // Manual mode ignores the last download date and matches one material number.
                // Single quotes in keyWord are doubled, so O'Neil becomes 'O''Neil' inside the
                // filter literal. Both modes also require FInvPtyId.FNumber '03'.
                downloadBitemInfoParam = new PostQueryParam<ItemInfo>(new ItemInfo(), null, true, false, $"and FNumber = '{keyWord?.Replace("'", "''")}'and FInvPtyId.FNumber = '03'") { FormId = "BD_MATERIAL" };
            }
            else
            {
                // Scheduled mode passes the stored last download date and keeps only document
                // status C.
                downloadBitemInfoParam = new PostQueryParam<ItemInfo>(new ItemInfo(), lastDownloadJobTime?.LastDownloadDate, true, false, "and FDocumentStatus = 'C' and FInvPtyId.FNumber = '03'") { FormId = "BD_MATERIAL" };
            }

            var downloadBitemInfoResult = new QueryController().ErpDownloadItems(downloadBitemInfoParam, new ItemInfo());

            // Each ERP row maps to one ItemInf. LastUpdateDate takes the later of the modify and
            // approve dates, and any value that fails to parse is replaced by the year-2000
            // fallback. For example, if FModifyDate is empty and FApproveDate parses, the approve
            // date is stored; if neither parses, the fallback is stored.
            return downloadJobTimeController.SaveInfData(downloadBitemInfoResult, p => new ItemInf()
            {
                ErpKey = p.FMaterialID,
                Code = p.FNumber,
                Name = p.FName,
                SpecificationModel = p.FSpecification,
                Unit = p.FBaseUnitId__FNumber,
                FCategoryID = p.FCategoryID__FNumber,
                FUseOrgId = p.FUseOrgId,
                FErpClsID = p.FErpClsID,
                FForbidStatus = p.FForbidStatus,
                FMaterialSRC = p.FMaterialSRC,
                FIssueType = p.FIssueType,
                FIsBatchManage = p.FIsBatchManage,
                FIsSNManage = p.FIsSNManage,
                FFinishReceiptOverRate = p.FReceiveMaxScale,
                FEvtatroWlfzrR = p.F_evtatro_WLFZR__FNumber,
                FEvtatroBasejy = p.F_EVTATRO_BASEZJY__FNumber,
                FEvtatroBasecgzx = p.F_EVTATRO_BASECGZX__FNumber,
                FEvtatroKcdj = p.F_evtatro_KCDJ,
                FEvtatroZczh1 = p.F_EVTATRO_ZCZH1,
                FEvtatroYxqx = p.F_EVTATRO_YXQX,
                FCheckIncoming = p.FCheckIncoming,
                IsManual = isManual,
                FExpUnit = p.FExpUnit,
                FExpPeriod = p.FExpPeriod,
                FEvtatroXfxh = p.F_EVTATRO_XFXH,
                FStockId = p.FStockId__FNumber,
                MaterialType = p.F_EVTATRO_CJCKBS,
                FNameEn = p.F_evtatro_Sywmc,
                FSpecificationEn = p.F_evtatro_YWWLGG,
                FSuitModel = p.F_evtatro_SPJX,
                EnglishDesc = p.F_evtatro_ywms,
                FLength=p.FLENGTH,
                FWidth=p.FWIDTH,
                FHeight=p.FHEIGHT,
                FNetweight=p.FNETWEIGHT,
                FIncreaseQty=p.FIncreaseQty,
                FIsEnable=p.FIsEnable,
                FEvtatroAssistantCpfl=p.F_EVTATRO_ASSISTANT_CPFL,
                FEvtatroAssisCwfl=p.F_EVTATRO_ASSIS_CWFL,
                FEvtatroXsqy=p.F_evtatro_xsqy,
                FEvtatroCpjx=p.F_evtatro_cpjx,
                FEvtatroSfhd=p.F_evtatro_sfhd,
                LastUpdateDate = new DateTime[] {
                   DateTime.TryParse(p.FModifyDate, out DateTime _ModifyDate) ? _ModifyDate : new DateTime(2000, 1, 1),
                   DateTime.TryParse(p.FApproveDate, out DateTime _ApproveDate) ? _ApproveDate : new DateTime(2000, 1, 1)
               }.Max()
            }, JobType.DbItem, lastDownloadJobTime, downloadJobTimeDetail, isManual);
        }
    }
}
