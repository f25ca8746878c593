/*
 * Logs in to the portal API and downloads warehouse data through the warehouse controller. It logs
 * totals, successes, failures and times, then each error message. Settings come from ParamHelper,
 * and the login context goes into the request data for the download. Any exception is caught and
 * logged by message, and no lock guards the run.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Helper;
using CYVIVO.Services;
using CYVIVO.ZalreFen.Datas;
using CYVIVO.ZalreFen.Portal.Download.WareHouses;
using System;

namespace CYVIVO.ZalreFen.Job.Portal.Download.WareHouses
{
    /// <summary>
    /// 门户下载仓库调度
    /// </summary>
    [JobAttribute("门户仓库下载调度", typeof(JobParameter))]
    public class PortalWareHouseJob : JobBase
    {
        protected override void ExecuteJob(object param)
        {
            AddLog("门户仓库接口调度开始执行；");
            try
            {
                RequestParameter para = ParamHelper.GetRequestParameter();
                ApiResult apiResult=new ApiResult();
                // Login must come before the download; the context it returns is put into the
                // request below.
                var context=AppRuntime.Service.Resolve<ApiRequestController>().Login(para.Uri,para.UserName,para.Password);
                AddLog("登录请求成功。\r\n");
                // A fixed code and name for this interface, together with the configured URI and
                // the login context.
                WareHouseRequstData ofRequestData = new WareHouseRequstData() { Code = "WAREHOUSE_CODE", Name = "仓库数据接口", URL = para.Uri,Context= context };
                apiResult = AppRuntime.Service.Resolve<PortalWareHouseController>().DownloadWareHouseDatas(ofRequestData);

                AddLog("仓库数据下载，共下载仓库数据为{0}条，执行成功{1}条，执行失败{2}条，开始执行时间为{3}，执行完成时间为{4}".FormatArgs(apiResult.DataCount, apiResult.SuccessCount, apiResult.FailCount, apiResult.BeginTime, apiResult.EndTime));
                // Each error entry is logged separately after the summary counts.
                apiResult.ErpErrorDatas.ForEach(mes =>
                {
                    AddLog(mes.ErrMsg);
                });
            }
            catch (Exception ex)
            {
                // A failed login or download ends the run with only the exception message logged.
                AddLog(ex.Message);
            }
        }
    }
}
