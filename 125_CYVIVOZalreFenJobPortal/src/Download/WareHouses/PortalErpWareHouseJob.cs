/*
 * Logs in to the portal API and downloads ERP sub-inventory data through the warehouse controller.
 * It logs the totals, successes, failures and times, then one line per error. The settings and
 * login context come from the same ParamHelper and login steps as the other portal API jobs, and
 * the whole sequence sits in a try block that logs only an exception's message. It takes no lock.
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
    /// 门户下载ERP子库调度
    /// </summary>
    [JobAttribute("门户下载ERP子库调度", typeof(JobParameter))]
    public class PortalErpWareHouseJob : JobBase
    {
        protected override void ExecuteJob(object param)
        {
            AddLog("门户ERP子库接口调度开始执行；");
            try
            {
                RequestParameter para = ParamHelper.GetRequestParameter();
                ApiResult apiResult = new ApiResult();
                // The download cannot run without this login; its context goes into the request
                // data.
                var context = AppRuntime.Service.Resolve<ApiRequestController>().Login(para.Uri, para.UserName, para.Password);
                AddLog("登录请求成功。\r\n");
                // Carries this interface's own fixed code and name, which set it apart from the
                // other warehouse-controller requests.
                ErpWareHouseRequstData ofRequestData = new ErpWareHouseRequstData() { Code = "PORTAL_ERPWAREHOUSE", Name = "ERP子库门户接口", URL = para.Uri, Context = context };
                apiResult = AppRuntime.Service.Resolve<PortalWareHouseController>().DownloadErpWarehouseDatas(ofRequestData);
                AddLog("ERP子库数据下载，共下载ERP子库数据为{0}条，执行成功{1}条，执行失败{2}条，开始执行时间为{3}，执行完成时间为{4}".FormatArgs(apiResult.DataCount, apiResult.SuccessCount, apiResult.FailCount, apiResult.BeginTime, apiResult.EndTime));
                // Every error entry is logged on its own, after the summary line.
                apiResult.ErpErrorDatas.ForEach(mes =>
                {
                    AddLog(mes.ErrMsg);
                });
            }
            catch (Exception ex)
            {
                // A failure at any step is reduced to its message in the log; the run does not
                // rethrow.
                AddLog(ex.Message);
            }
        }
    }
}
