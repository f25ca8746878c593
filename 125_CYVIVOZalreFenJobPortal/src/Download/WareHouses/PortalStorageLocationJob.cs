/*
 * Logs in to the portal API and downloads storage-location data through the warehouse controller.
 * It logs totals, successes, failures and times, then one line for each error entry. Connection
 * settings come from ParamHelper, and the login context rides in the request data. The try block
 * turns any failure into a logged message, and the job takes no lock.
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
    /// 门户下载库位调度
    /// </summary>
    [JobAttribute("门户库位下载调度", typeof(JobParameter))]
    public class PortalStorageLocationJob : JobBase
    {
        protected override void ExecuteJob(object param)
        {
            AddLog("门户库位接口调度开始执行；");
            try
            {
                RequestParameter para = ParamHelper.GetRequestParameter();
                ApiResult apiResult = new ApiResult();
                // The download needs this login; its context is copied into the request data
                // below.
                var context = AppRuntime.Service.Resolve<ApiRequestController>().Login(para.Uri, para.UserName, para.Password);
                AddLog("登录请求成功。\r\n");
                // A fixed code and name for this interface go together with the configured URI and
                // the login context.
                StorageLocationRequstData ofRequestData = new StorageLocationRequstData() {Code= "PORT_STORAGELOCATION", Name= "库位数据接口", URL = para.Uri ,Context = context};
                apiResult = AppRuntime.Service.Resolve<PortalWareHouseController>().DownloadStorageLocations(ofRequestData);

                AddLog("库位数据下载，共下载库位数据为{0}条，执行成功{1}条，执行失败{2}条，开始执行时间为{3}，执行完成时间为{4}".FormatArgs(apiResult.DataCount, apiResult.SuccessCount, apiResult.FailCount, apiResult.BeginTime, apiResult.EndTime));
                // One log line per error entry, after the summary.
                apiResult.ErpErrorDatas.ForEach(mes =>
                {
                    AddLog(mes.ErrMsg);
                });
            }
            catch (Exception ex)
            {
                // Only the exception's message reaches the log, and execution ends here without
                // rethrowing.
                AddLog(ex.Message);
            }
        }
    }
}
