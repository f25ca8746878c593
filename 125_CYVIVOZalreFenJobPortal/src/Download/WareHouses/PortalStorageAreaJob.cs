/*
 * Logs in to the portal API and downloads storage-area data through the warehouse controller. It
 * logs totals, successes, failures and start and end times, then each error message separately.
 * Settings come from ParamHelper, and the login context travels in the request data. Any exception
 * in these steps is caught and logged by message only, and no lock is taken.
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
    /// 门户下载库区调度
    /// </summary>
    [JobAttribute("门户下载库区调度", typeof(JobParameter))]
    public class PortalStorageAreaJob : JobBase
    {
        protected override void ExecuteJob(object param)
        {
            AddLog("门户库区接口调度开始执行；");
            try
            {
                RequestParameter para = ParamHelper.GetRequestParameter();
                ApiResult apiResult = new ApiResult();
                // Login comes before the download; the context it returns is put in the request
                // below.
                var context = AppRuntime.Service.Resolve<ApiRequestController>().Login(para.Uri, para.UserName, para.Password);
                AddLog("登录请求成功。\r\n");
                // A fixed code and name, distinct from the other warehouse-controller jobs, go
                // with the configured URI and the login context.
                StorageAreaDataRequstData ofRequestData = new StorageAreaDataRequstData() {Code= "PORTAL_STORAGEAREA", Name= "库区门户接口", URL = para.Uri ,Context = context};
                apiResult = AppRuntime.Service.Resolve<PortalWareHouseController>().DownloadStorageAreas(ofRequestData);
                AddLog("库区数据下载，共下载库区数据为{0}条，执行成功{1}条，执行失败{2}条，开始执行时间为{3}，执行完成时间为{4}".FormatArgs(apiResult.DataCount, apiResult.SuccessCount, apiResult.FailCount, apiResult.BeginTime, apiResult.EndTime));
                // Error entries are logged one per line after the summary.
                apiResult.ErpErrorDatas.ForEach(mes =>
                {
                    AddLog(mes.ErrMsg);
                });
            }
            catch (Exception ex)
            {
                // Catching here leaves only the exception message in the log; the job does not
                // rethrow.
                AddLog(ex.Message);
            }
        }
    }
}
