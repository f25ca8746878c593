/*
 * Logs in to the portal API and downloads unit-of-measure data, then logs counts, start and end
 * times, and each error message. Settings come from ParamHelper, and the login context is passed
 * inside the request data. Any exception is caught and reduced to a log entry of its message. No
 * lock is taken around the run.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Helper;
using CYVIVO.Services;
using CYVIVO.ZalreFen.Datas;
using CYVIVO.ZalreFen.Potral.Download.Units;
using System;

namespace CYVIVO.ZalreFen.Job.Portal.Download.Units
{
    /// <summary>
    /// 门户下载单位数据JOB
    /// </summary>
    [JobAttribute("门户下载单位数据调度", typeof(JobParameter))]
    public class PortalUnitJob : JobBase
    {
        protected override void ExecuteJob(object param)
        {
            AddLog("门户单位接口调度开始执行；");
            try
            {
                RequestParameter para = ParamHelper.GetRequestParameter();
                ApiResult apiResult=new ApiResult();
                // The download depends on this login; the context it returns is placed in the
                // request below.
                var context=AppRuntime.Service.Resolve<ApiRequestController>().Login(para.Uri,para.UserName,para.Password);
                AddLog("登录请求成功。\r\n");
                // Fixed interface code and name identify this request; URI and context come from
                // the steps above.
                UnitRequestData requstData = new UnitRequestData() { Code = "UNIT_CODE", Name = "单位数据接口", URL = para.Uri,Context= context };
                apiResult = AppRuntime.Service.Resolve<PortalUnitController>().DownloadUnitDatas(requstData);

                AddLog("单位数据下载，共下载单位数据为{0}条，执行成功{1}条，执行失败{2}条，开始执行时间为{3}，执行完成时间为{4}".FormatArgs(apiResult.DataCount, apiResult.SuccessCount, apiResult.FailCount, apiResult.BeginTime, apiResult.EndTime));
                // One log line per error entry follows the summary counts.
                apiResult.ErpErrorDatas.ForEach(mes =>
                {
                    AddLog(mes.ErrMsg);
                });
            }
            catch (Exception ex)
            {
                // Only the message is kept; the job ends without rethrowing.
                AddLog(ex.Message);
            }
        }
    }
}
