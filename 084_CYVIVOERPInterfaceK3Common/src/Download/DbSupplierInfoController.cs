/*
 * Pulls supplier records from the ERP "BD_Supplier" form and saves them as SupplierInf rows
 * through DownloadInfBaseController.SaveInfData under the DownloadSupplierInfo job type. A manual
 * call asks for the one supplier whose number equals keyWord. A scheduled call asks for approved
 * suppliers and passes the job's last download date so the query can be bounded by it. The job
 * time record, a new job time detail with its own id, and isManual all go to SaveInfData along
 * with the row mapping.
 */
using CYVIVO.ERPInterface.Common;
using CYVIVO.ERPInterface.Common.Controller;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.Suppliers;
using CYVIVO.ERPInterface.K3.Controller;
using CYVIVO.ERPInterface.K3.Data;
using System;

namespace CYVIVO.ERPInterface.K3.Common.Download {
    public class DbSupplierInfoController : DomainController {

        public virtual ProcessResult DownloadToInf(bool isManual = false, string keyWord = null) {
            var downloadReceiptInfBaseController = AppRuntime.Service
                   .Resolve<DownloadInfBaseController>();
            var downloadJobTime = downloadReceiptInfBaseController.GetDownloadJobTime(JobType.DownloadSupplierInfo);
            var downloadJobTimeDetail = new DownloadJobTimeDetail();
            downloadJobTimeDetail.GenerateId();
            var downLoadJobLog = new DownloadJobLog();
            var reqParam = new PostQueryParam<SupplierInfo>();
            if (isManual)
            {
                // Single quotes in keyWord are doubled, so "A'B" is sent as 'A''B'. A null keyWord
                // leaves the quotes empty. No date is passed, so the manual lookup is not limited
                // to changes since the last run.
                reqParam = new PostQueryParam<SupplierInfo>(new SupplierInfo(), null, true, false, $"and FNumber = '{keyWord?.Replace("'", "''")}'")
                {
                    FormId = "BD_Supplier"
                };
            }
            else
            {
                reqParam = new PostQueryParam<SupplierInfo>(new SupplierInfo(), downloadJobTime?.LastDownloadDate, true, false, $"and FDocumentStatus = 'C'")
                {
                    FormId = "BD_Supplier"
                };
            }
            var erpResult = new QueryController().ErpDownloadItems(reqParam, new SupplierInfo());

            var rlt = downloadReceiptInfBaseController.SaveInfData(erpResult, p => new CYVIVO.ERPInterface.Common.InfDataEntitys.Download.SupplierInf()
            {
                ErpKey = p.FSupplierId,
                Code = p.FNumber,
                Name = p.FName,
                ShortName = p.FShortName,
                Type = p.FSupplierClassify__FNumber,
                FForbidStatus=p.FForbidStatus,
                FEvtatroCgxd=p.F_evtatro_CGXD__FNumber,
                LastUpdateDate = DateTime.Now,
            }, JobType.DownloadSupplierInfo, downloadJobTime, downloadJobTimeDetail, isManual);

            return rlt;
        }
    }
}
