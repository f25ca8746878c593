/*
 * Scheduled job with no parameters that asks the grass silk treat product controller to build the
 * small-order summary, then logs whatever message the controller returns.
 */
using System;
using CYVIVO.Services;
using CYVIVO.MES.GrassSilkSummarys;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.Storages;
using System.Linq.Expressions;
using CYVIVO.Common.Schdules;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.Messages;

namespace CYVIVO.MES.Job
{
    /// <summary>
    /// 半成品草丝待产汇总Job（小订单）
    /// </summary>
    [Job("半成品草丝待产汇总Job（小订单）", typeof(JobParameter))]
    public class GrassSilkTreatProductExtraJob : JobBase
    {
        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="param"></param>
        protected override void ExecuteJob(object param)
        {
            try
            {
                AddLog(string.Format("当前组织[{0}],当前身份[{1}]\r\n", AppRuntime.InvOrg, AppRuntime.IdentityId));
                string msg = AppRuntime.Service.Resolve<GrassSilkTreatProductController>().CreateExtraGrassSilkTreatProduct();
                AddLog(msg);
            }
            catch (Exception ex)
            {
                // Any failure is swallowed here and only its message is recorded, including one in
                // the organisation and identity log line, since that line sits inside the try.
                AddLog("半成品草丝待产汇总（小订单）失败，错误信息: " + ex.Message);
            }
        }
    }
}
