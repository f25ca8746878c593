/*
 * Downloads K3 departments from form BD_Department, for the period since the last download, and
 * saves them as EnterpriseInf records through SaveInfData. Each record keeps its parent code,
 * classification code and depth.
 */
namespace CYVIVO.ERPInterface.K3.Common.Download
{
    using CYVIVO.ERPInterface.Common.Controller;
    using CYVIVO.ERPInterface.Common.Datas;
    using CYVIVO.ERPInterface.Common.Enums;
    using CYVIVO.ERPInterface.Common.Logs;
    using CYVIVO.ERPInterface.Common.InfDataEntitys.Download;
    using CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.EnterpriseInfos;
    using CYVIVO.ERPInterface.K3.Controller;
    using System;
    using CYVIVO.ERPInterface.K3.Data;
 
    public class DbEnterpriseController : DomainController
    {
        public virtual ProcessResult DownloadToInf(bool isManual = false, string keyWord = null)
        {
            var downloadController = AppRuntime.Service.Resolve<DownloadInfBaseController>();
            DownloadJobTime lastTime = downloadController.GetDownloadJobTime(JobType.BaseEnterprise);
            DownloadJobTimeDetail jobTimeDetail = new DownloadJobTimeDetail();
            jobTimeDetail.GenerateId();
            DownloadJobLog jobLog = new DownloadJobLog();
            // Keeps documents with status C in three department classifications. The last download
            // date is null on a first run, when no job-time record exists.
            var oParam = new PostQueryParam<EnterpriseInfo>(new EnterpriseInfo(), lastTime?.LastDownloadDate, false, false,
                @"and FDocumentStatus = 'C' and F_evtatro_depclassify.FNumber in('DPCF06','DPCF07','DPCF05')", "")
            {
                FormId = "BD_Department"
            };
            var result = new QueryController().ErpDownloadItems<PostQueryParam<EnterpriseInfo>, EnterpriseInfo>(oParam, new EnterpriseInfo());
            return downloadController.SaveInfData<EnterpriseInf, EnterpriseInfo>(result, p =>
            {
                EnterpriseInf enterpriseInf = new EnterpriseInf();
                enterpriseInf.ErpKey = p.FDEPTID;
                enterpriseInf.Code = p.FNumber;
                enterpriseInf.Name = p.FName;
                enterpriseInf.ParentCode = p.FParentID__FNumber;
                enterpriseInf.Level = p.F_evtatro_depclassify__FNumber;
                // Convert.ToInt16 throws OverflowException when the depth is outside the Int16
                // range.
                enterpriseInf.EnterpriseLevelNum = Convert.ToInt16(p.FDepth);
                enterpriseInf.IsManual = isManual;
                // Read once per record, unlike a single timestamp shared across the batch.
                enterpriseInf.LastUpdateDate = DateTime.Now;
                return enterpriseInf;
            }, JobType.BaseEnterprise, lastTime, jobTimeDetail, isManual);
        }
    }
}
