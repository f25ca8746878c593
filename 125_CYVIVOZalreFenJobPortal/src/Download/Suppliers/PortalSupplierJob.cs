/*
 * Logs in to the portal API and downloads supplier data, then logs counts, timings and each error
 * message. Connection settings come from ParamHelper, and the login context travels in the request
 * data so the download call runs with it. Any exception along the way is caught and only its
 * message is logged, so the job does not fail from here. There is no lock, unlike the
 * staging-table jobs.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Helper;
using CYVIVO.Services;
using CYVIVO.ZalreFen.Datas;
using CYVIVO.ZalreFen.Portal.Download.Suppliers;
using System;

namespace CYVIVO.ZalreFen.Job.Portal.Download.Suppliers
{
    /// <summary>
    /// 门户下载供应商数据JOB
    /// </summary>
    [JobAttribute("供应商门户下载", typeof(JobParameter))]
    public class PortalSupplierJob : JobBase
    {
        protected override void ExecuteJob(object param)
        {
            AddLog("供应商门户接口调度开始执行；");
            try
            {
                RequestParameter para = ParamHelper.GetRequestParameter();
                ApiResult apiResult=new ApiResult();
                // Login comes first; its returned context is put into the request data below.
                var context=AppRuntime.Service.Resolve<ApiRequestController>().Login(para.Uri,para.UserName,para.Password);
                AddLog("登录请求成功。\r\n");
                // The request carries a fixed interface code and display name along with the
                // configured URI and the login context.
                SupplierRequstData requstData = new SupplierRequstData() { Code = "SUPPLIER_CODE", Name = "供应商数据接口", URL = para.Uri,Context= context };
                apiResult = AppRuntime.Service.Resolve<PortSupplierController>().DownloadUnitDatas(requstData);

                AddLog("供应商数据下载，共下载供应商数据为{0}条，执行成功{1}条，执行失败{2}条，开始执行时间为{3}，执行完成时间为{4}".FormatArgs(apiResult.DataCount, apiResult.SuccessCount, apiResult.FailCount, apiResult.BeginTime, apiResult.EndTime));
                // Each error entry gets its own log line, written after the summary.
                apiResult.ErpErrorDatas.ForEach(mes =>
                {
                    AddLog(mes.ErrMsg);
                });
            }
            catch (Exception ex)
            {
                // A failed parameter read, login or download ends the run here, leaving only the
                // exception message in the log.
                AddLog(ex.Message);
            }
        }
    }
}
