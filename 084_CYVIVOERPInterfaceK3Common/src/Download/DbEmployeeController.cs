/*
 * Downloads people from an HTTP organization-sync endpoint and saves them as EmployeeInf records
 * through DownloadInfBaseController.SaveInfData. The request carries the last download time when
 * one exists. The response is filtered to person elements, then each one is mapped to an employee
 * record.
 */
namespace CYVIVO.ERPInterface.K3.Common.Download
{
    using CYVIVO.ERPInterface.Common.Controller;
    using CYVIVO.ERPInterface.Common.Datas;
    using CYVIVO.ERPInterface.Common.Enums;
    using CYVIVO.ERPInterface.Common.Logs;
    using CYVIVO.ERPInterface.Common.InfDataEntitys.Download;
    using CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.EmployeeDataInfo;
    using CYVIVO.ERPInterface.K3.Controller;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CYVIVO.ERPInterface.K3.Data;


    public class DbEmployeeController : DomainController
    {
        public virtual ProcessResult DownloadToInf(bool isManual = false, string keyWord = null)
        {
            var downloadController = AppRuntime.Service.Resolve<DownloadInfBaseController>();
            var oParam = new HttpPostParam();
            // Asks for up to 20000 elements, limited to the person type.
            oParam.count = 20000;
            oParam.returnorgType = new List<ReturnorgTypeItem>() { new ReturnorgTypeItem() { type = "person" } };

            DownloadJobTime lastTime = downloadController.GetDownloadJobTime(JobType.BasePerson);
            DownloadJobTimeDetail jobTimeDetail = new DownloadJobTimeDetail();
            jobTimeDetail.GenerateId();
            DownloadJobLog jobLog = new DownloadJobLog();
            if (lastTime != null) {
                if (lastTime.LastDownloadDate.HasValue)
                {
                    // Set only when an earlier run recorded a date. The time is formatted to whole
                    // seconds and a fixed millisecond suffix is appended as text. Without a date,
                    // beginTimeStamp stays unset.
                    oParam.beginTimeStamp = $"{lastTime?.LastDownloadDate?.ToString("yyyy-MM-dd HH:mm:ss")}.377";
                }
            }

            var result = new QueryController().HttpErpDownloadItems<HttpPostParam, EmployeeDataInfoData>("api/sys-organization/sysSynchroGetOrg/getUpdatedElements", oParam);
            
            var list = result.Result as List<EmployeeDataInfoData>;
            // The type is checked again here, so non-person elements in the response are dropped
            // before saving.
            result.Result = list.Where(TempN => TempN.type == "person").ToList();

            return downloadController.SaveInfData<EmployeeInf, EmployeeDataInfoData>(result, p =>
            {
                EmployeeInf employeeInf = new EmployeeInf();
                employeeInf.ErpKey = p.id;  
                employeeInf.Code = p.no;
                employeeInf.Name = p.name;
                employeeInf.Email = p.email;
                employeeInf.IsManual = isManual;
                employeeInf.AccountCode = p.no;
                employeeInf.Phone = p.mobileNo;
                // "M" maps to 0 and any other value, null included, maps to 1. IsAvailable maps
                // "true" to 0 and anything else to 1; the comparison is case-sensitive, so "True"
                // gives 1.
                employeeInf.Sex = p.sex == "M" ? 0 : 1;
                employeeInf.IsAvailable = p.isAvailable == "true" ? 0 : 1;
                // DateTime.Now is read once per record, so timestamps within one run can differ
                // slightly.
                employeeInf.LastUpdateDate = DateTime.Now;
                return employeeInf;
            }, JobType.BasePerson, lastTime, jobTimeDetail, isManual);
        }
    }
}
