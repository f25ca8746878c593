/*
 * Downloads warehouse master data (form BD_STOCK) from the ERP and saves it as WarehouseInf rows
 * through DownloadInfBaseController. Scheduled runs use the last download date of the
 * DownloadWarehouseInfo job.
 */
using CYVIVO.ERPInterface.Common;
using CYVIVO.ERPInterface.Common.Controller;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.InfDataEntitys.Download;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.BdStockInfo;
using CYVIVO.ERPInterface.K3.Controller;
using CYVIVO.ERPInterface.K3.Data;
using System;
using System.Security.Claims;

namespace CYVIVO.ERPInterface.K3.Common.Download
{
    /// <summary>
    /// APS下载ERP仓库信息
    /// </summary>
    [Serializable]
    public class DbBdStockInfoController : DomainController
    {
        /// <summary>
        /// 下传
        /// </summary>
        public virtual ProcessResult DownloadToInf(bool isManual = false, string keyWord = null)
        {
            DownloadInfBaseController controller = AppRuntime.Service.Resolve<DownloadInfBaseController>();
            DownloadJobTime downloadJobTime = controller.GetDownloadJobTime(JobType.DownloadWarehouseInfo);
            DownloadJobTimeDetail downloadJobTimeDetail = new DownloadJobTimeDetail();
            downloadJobTimeDetail.GenerateId();
            DownloadJobLog downloadJobLog = new DownloadJobLog();

            var erpQueryParam = new PostQueryParam<BdStockInfo>();
            // A manual run fetches one warehouse by its number, with quotes doubled and no date. A
            // scheduled run takes status 'C' rows since LastDownloadDate, which is null if the job
            // has no time record.
            if (isManual)
            {
                erpQueryParam = new PostQueryParam<BdStockInfo>(new BdStockInfo(), null, true, true, " and FNumber ='{0}'".L10nFormat(keyWord?.Replace("'", "''"))) { FormId = "BD_STOCK" };
            }
            else
            {
                erpQueryParam = new PostQueryParam<BdStockInfo>(new BdStockInfo(), downloadJobTime?.LastDownloadDate, true, true, $" and  FDocumentStatus ='C'  ") { FormId = "BD_STOCK" };
            }

            // The query result goes straight to SaveInfData, and no warehouse filtering is applied
            // here, unlike in the inbound-notice downloads.
            var erpResult = new QueryController().ErpDownloadItems<PostQueryParam<BdStockInfo>, BdStockInfo>(erpQueryParam, new BdStockInfo());

            return controller.SaveInfData<WarehouseInf, BdStockInfo>(erpResult, p =>
            {
                // Each row gets its own DateTime.Now as LastUpdateDate and records whether it came
                // from a manual run. IsJoinPicking is true only when FAvailablePicking is exactly
                // "True"; "true", null or any other text give false.
                var erpWarehouseInf = new WarehouseInf
                {
                    ErpKey = p.FStockId,
                    Code = p.FNumber,
                    Name = p.FName,
                    ErpOrgCode = p.FUseOrgId__FNumber,
                    ErpOrgName = p.FUseOrgId__FName,
                    IsManual = isManual,
                    FForbidStatus = p.FForbidStatus,
                    LastUpdateDate = DateTime.Now,
                    FDocumentStatus = p.FDocumentStatus,
                    IsJoinPicking = p.FAvailablePicking == "True" ? true : false                   
                };
                return erpWarehouseInf;
            }, JobType.DownloadWarehouseInfo, downloadJobTime, downloadJobTimeDetail, isManual);
        }
    }
}
