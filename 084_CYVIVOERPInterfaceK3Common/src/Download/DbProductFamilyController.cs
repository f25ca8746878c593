/*
 * Downloads product-family entries from the ERP form BOS_ASSISTANTDATA_DETAIL, restricted to one
 * named assistant-data group, into ProductFamilyInf rows. It saves them through
 * DownloadInfBaseController under JobType.ProductFamily, using the same read-query-save sequence
 * as the other download controllers.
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

namespace CYVIVO.ERPInterface.K3.Common.Download
{
    public class DbProductFamilyController : DomainController
    {
        public virtual ProcessResult DownloadToInf(bool isManual = false, string keyWord = null)
        {
            var downloadJobTimeController = AppRuntime.Service.Resolve<DownloadInfBaseController>();
            var lastDownloadJobTime = downloadJobTimeController.GetDownloadJobTime(JobType.ProductFamily);
            var downloadJobTimeDetail = new DownloadJobTimeDetail();
            downloadJobTimeDetail.GenerateId();
            var downloadJobLog = new DownloadJobLog();

            var downloadBitemInfoParam = new PostQueryParam<ProductFamilyInfo>();
            if (isManual)
            {
                // Manual mode adds an FNumber match on keyWord, with single quotes doubled, on top
                // of the same forbid-status, group and document-status filters.
                downloadBitemInfoParam = new PostQueryParam<ProductFamilyInfo>(new ProductFamilyInfo(), null, true, false, $"and FNumber = '{keyWord?.Replace("'", "''")}'" + "and FForbidStatus != 'B' and FId.FName = '产品分类' and FDocumentStatus = 'C'") { FormId = "BOS_ASSISTANTDATA_DETAIL" };
            }
            else
            {
                // Scheduled mode passes null instead of the last download date, so every run
                // requests all matching entries. The job-time record is still handed to
                // SaveInfData.
                downloadBitemInfoParam = new PostQueryParam<ProductFamilyInfo>(new ProductFamilyInfo(), null, null, false, "and FForbidStatus != 'B' and FId.FName = '产品分类' and FDocumentStatus = 'C'") { FormId = "BOS_ASSISTANTDATA_DETAIL" };
            }

            var downloadBitemInfoResult = new QueryController().ErpDownloadItems(downloadBitemInfoParam, new ProductFamilyInfo());
            // Captured once before mapping, so every row from this run shares the same
            // LastUpdateDate.
            DateTime now = DateTime.Now;
            return downloadJobTimeController.SaveInfData(downloadBitemInfoResult, p => new ProductFamilyInf()
            {
                ErpKey = p.FEntryID,
                Code = p.FNUMBER,
                Name = p.FDATAVALUE,
                LastUpdateDate = now
            }, JobType.ProductFamily, lastDownloadJobTime, downloadJobTimeDetail, isManual);
        }
    }
}
