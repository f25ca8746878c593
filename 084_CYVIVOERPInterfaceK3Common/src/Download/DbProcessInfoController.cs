/*
 * Downloads records from the ERP form ENG_Process into ProcessInf rows through
 * DownloadInfBaseController under JobType.ProcessInfo. It follows the same sequence as the other
 * download controllers: read the job time, build a filter, run the query, save the result.
 */
using CYVIVO.Core.InvOrgExt;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Controller;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.InfDataEntitys.Download.TechProcees;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.ProcessInfos;
using CYVIVO.ERPInterface.K3.Controller;
using CYVIVO.ERPInterface.K3.Data;
using CYVIVO.Services;
using System;

namespace CYVIVO.ERPInterface.K3.Common.Download
{
    public class DbProcessInfoController: DomainController
    {
        public virtual ProcessResult DownloadToInf(bool isManual = false, string keyWord = null)
        {
            var downloadJobTimeController = AppRuntime.Service.Resolve<DownloadInfBaseController>();

            string strFilter1 = Service.Resolve<InvOrgExtController>().GetExternalId();

            var lastDownloadJobTime = downloadJobTimeController.GetDownloadJobTime(JobType.ProcessInfo);
            var downloadJobTimeDetail = new DownloadJobTimeDetail();
            downloadJobTimeDetail.GenerateId();
            var downloadJobLog = new DownloadJobLog();

            var downloadBitemInfoParam = new PostQueryParam<ProcessInfo>();
            if (isManual)
            {
                // Manual mode matches one FNumber, with single quotes doubled, and drops the
                // status filter, so a record in any document status can be fetched.
                downloadBitemInfoParam = new PostQueryParam<ProcessInfo>(new ProcessInfo(), null, true, false, $"and FNumber = '{keyWord?.Replace("'", "''")}'") { FormId = "ENG_Process" };
            }
            else
            {
                // Scheduled mode passes the stored last download date, or null when no job-time
                // record exists, and keeps only document status C.
                downloadBitemInfoParam = new PostQueryParam<ProcessInfo>(new ProcessInfo(), lastDownloadJobTime?.LastDownloadDate, true, false, $"and FDocumentStatus = 'C' ") { FormId = "ENG_Process" };
            }

            var downloadBitemInfoResult = new QueryController().ErpDownloadItems(downloadBitemInfoParam, new ProcessInfo());

            // LastUpdateDate is DateTime.Now read inside the lambda, so it records when each row
            // is mapped rather than any ERP date.
            return downloadJobTimeController.SaveInfData(downloadBitemInfoResult, p => new ProcessInf()
            {
                Code = p.FNumber,
                Name = p.FName,
                ErpKey = p.FID,
                IsManual = isManual,
                LastUpdateDate = DateTime.Now
            }, JobType.ProcessInfo, lastDownloadJobTime, downloadJobTimeDetail, isManual);
        }
    }
}
