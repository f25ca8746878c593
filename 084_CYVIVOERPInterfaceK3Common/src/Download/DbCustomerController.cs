/*
 * Downloads customer master data (form BD_Customer) and saves each row as a CustomerInf through
 * DownloadInfBaseController under the DownloadCustomerInfo job. A manual run fetches one customer
 * number. A scheduled run takes status 'C' records changed since the job's last download date.
 */
using CYVIVO.ERPInterface.Common;
using CYVIVO.ERPInterface.Common.Controller;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.InfDataEntitys.Download;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.CustomerInfo;
using CYVIVO.ERPInterface.K3.Controller;
using CYVIVO.ERPInterface.K3.Data;
using System;
using System.Security.Claims;

namespace CYVIVO.ERPInterface.K3.Common.Download
{
    /// <summary>
    /// APS下载ERP客户信息
    /// </summary>
    [Serializable]
    public class DbCustomerController : DomainController
    {
        /// <summary>
        /// 下传
        /// </summary>
        public virtual ProcessResult DownloadToInf(bool isManual = false, string keyWord = null)
        {
            DownloadInfBaseController controller = AppRuntime.Service.Resolve<DownloadInfBaseController>();
            DownloadJobTime downloadJobTime = controller.GetDownloadJobTime(JobType.DownloadCustomerInfo);
            DownloadJobTimeDetail downloadJobTimeDetail = new DownloadJobTimeDetail();
            downloadJobTimeDetail.GenerateId();
            DownloadJobLog downloadJobLog = new DownloadJobLog();
            var createDate = DateTime.Now;

            var erpQueryParam = new PostQueryParam<CustomerInfo>();
            if (isManual)
            {
                // The keyword's single quotes are doubled, so C'01 is sent as C''01 inside the
                // quoted filter.
                erpQueryParam = new PostQueryParam<CustomerInfo>(new CustomerInfo(), null, true, false, "and FNumber = '{0}'".L10nFormat(keyWord?.Replace("'", "''"))) { FormId = "BD_Customer" };
            }
            else
            {
                // LastDownloadDate is null when GetDownloadJobTime returns no record, the same
                // null date the manual branch passes.
                erpQueryParam = new PostQueryParam<CustomerInfo>(new CustomerInfo(), downloadJobTime?.LastDownloadDate, true, false, $"and FDocumentStatus = 'C'") { FormId = "BD_Customer" };
            }

            var erpResult = new QueryController().ErpDownloadItems<PostQueryParam<CustomerInfo>, CustomerInfo>(erpQueryParam, new CustomerInfo());

            // SaveInfData receives the job type, job time, detail and manual flag along with the
            // mapping, as in the other download controllers.
            return controller.SaveInfData<CustomerInf, CustomerInfo>(erpResult, p =>
            {
                // Each ERP row becomes one CustomerInf. LastUpdateDate is taken per row with
                // DateTime.Now, so rows saved in one run can differ slightly. Country, province,
                // city and region take the FDATAVALUE of the referenced entries, and the salesman
                // is stored by name rather than by number.
                var erpCustomerInf = new CustomerInf
                {
                    ErpKey = p.FCUSTID,
                    Code = p.FNumber,
                    Name = p.FName,
                    FForbidStatus = p.FForbidStatus,
                    IsManual = isManual,
                    LastUpdateDate = DateTime.Now,
                    RegisterAsk = p.F_EVTATRO_ZCYQ,
                    Salesman = p.F_EVTATRO_BASEXSY__FName,
                    ShortName = p.FShortName,
                    Country = p.FCOUNTRY__FDATAVALUE,
                    Province = p.FPROVINCE__FDATAVALUE,
                    City = p.FCITY__FDATAVALUE,
                    AddressContacts = p.F_evtatro_KFLXR,
                    AddressPhone = p.F_evtatro_SJHM,
                    Address = p.FADDRESS,
                    AddressRegion = p.FPROVINCIAL__FDATAVALUE,
                    OemSituation = p.F_evtatro_tpqk,
                };
                return erpCustomerInf;
            }, JobType.DownloadCustomerInfo, downloadJobTime, downloadJobTimeDetail, isManual);
        }
    }
}
