/*
 * Downloads production BOM lines from the ERP "PRD_PPBOM" form for the organization number
 * returned by InvOrgExtController.GetExternalId, and saves them as WorkOrderBomInf rows under the
 * DownloadWorkOrderBom job type. A non-empty keyWord is read as a comma-separated list of work
 * order numbers; it narrows the query and drops the last-download date bound. Rows saved in one
 * run share one generated batch id. Each row's LastUpdateDate is the later of its ERP modify and
 * approve dates.
 */
using CYVIVO.ERPInterface.Common;
using CYVIVO.ERPInterface.Common.Controller;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.WorkOrderInfos;
using CYVIVO.ERPInterface.K3.Controller;
using CYVIVO.ERPInterface.K3.Data;
using System;
using System.Linq;

namespace CYVIVO.ERPInterface.K3.Common.Download {
    public class DbWorkOrderBomController : DomainController {

        public virtual ProcessResult DownloadToInf(bool isManual = false, string keyWord = null) {
            var _whereSql = "";
            var downloadReceiptInfBaseController = AppRuntime.Service
                   .Resolve<DownloadInfBaseController>();
            var _ownerId = AppRuntime.Service.Resolve<CYVIVO.Core.InvOrgExt.InvOrgExtController>().GetExternalId();
            var downloadJobTime = downloadReceiptInfBaseController.GetDownloadJobTime(JobType.DownloadWorkOrderBom);
            var downloadJobTimeDetail = new DownloadJobTimeDetail();
            downloadJobTimeDetail.GenerateId();
            var downLoadJobLog = new DownloadJobLog();
            var lastdownloaddate = downloadJobTime?.LastDownloadDate;
            // Here keyWord, not isManual, picks the filter. For "MO1,MO2" each number is quoted
            // with single quotes doubled, which gives " and FMOBILLNO in ('MO1','MO2') ".
            // lastdownloaddate is cleared so older orders still match.
            if (keyWord.IsNotEmpty()) {
                var moNos = keyWord.Split(',').ToList();
                var subMoNos = string.Join(",", moNos.Select(s => "'" + s.Replace("'", "''") + "'"));
                _whereSql = $" and FMOBILLNO in ({subMoNos}) ";
                lastdownloaddate = null;
            }
            string ErpBatchId = Guid.NewGuid().ToString();

            // The approval, organization and entry-status conditions are added after any
            // work-order filter, so they apply in both modes.
            var reqParam = new PostQueryParam<WorkOrderBomInfo>(new WorkOrderBomInfo(), lastdownloaddate, false, false, _whereSql + $" and FDocumentStatus = 'C' AND FPrdOrgId.FNumber='{_ownerId}' and FMoEntryStatus in('3','4')")
            {
                FormId = "PRD_PPBOM"
            };

            var erpResult = new QueryController().ErpDownloadItems(reqParam, new WorkOrderBomInfo());

            var rlt = downloadReceiptInfBaseController.SaveInfData(erpResult, p =>
            {
                var inf = new CYVIVO.ERPInterface.Common.InfDataEntitys.Download.WorkOrderBomInf()
                {
                    ItemCode = p.FMaterialID2__FNumber,
                    WoNo = p.FMOBILLNO,
                    WoLineNo = p.FMOENTRYSEQ,
                    ItemName = p.FMaterialName1,
                    RequireQty = p.FMustQty == "" ? 0 : Convert.ToDecimal(Convert.ToDouble(p.FMustQty)),
                    OrderNo = p.FMOBILLNO + "-" + p.FMOENTRYSEQ,
                    FNumerator = p.FNumerator,
                    FDenominator = p.FDenominator,
                    ErpKey = p.FEntity_FEntryID,
                    FBOMEntryID = p.FBOMEntryID,
                    FProcessFNumber = p.FProcessID__FNumber,
                    FOptQueue = p.FOptQueue,
                    SingleQty = p.FDenominator.IsNotEmpty() && Convert.ToDouble(p.FDenominator) > 0 ? Convert.ToDecimal(Convert.ToDouble(p.FNumerator) / Convert.ToDouble(p.FDenominator)) : 0,
                    IsManual = isManual,
                    FMOEntryID = p.FMOEntryID,
                    FReplaceGroup = p.FReplaceGroup,
                    FmaterialType = p.FMATERIALTYPE,
                    FStockId = p.FSTOCKID__FNumber,
                    FIssueType = p.FISSUETYPE
                };
                // An unparseable modify or approve date falls back to a fixed early date, so Max
                // picks whichever ERP date parsed and is later.
                if (!DateTime.TryParse(p.FModifyDate, out DateTime _d))
                {
                    _d = new DateTime(2000, 1, 1);
                }
                if (!DateTime.TryParse(p.FApproveDate, out DateTime approveDate))
                {
                    approveDate = new DateTime(2000, 1, 1);
                }
                inf.LastUpdateDate = new DateTime[] { _d, approveDate }.Max();
                // The batch id was generated once before the query, so every row from this run
                // carries the same value.
                inf.ErpBatchId = ErpBatchId;
                return inf;
            }, JobType.DownloadWorkOrderBom, downloadJobTime, downloadJobTimeDetail, isManual);

            return rlt;
        }
    }
}
