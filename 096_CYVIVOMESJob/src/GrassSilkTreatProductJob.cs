/*
 * Four parameterless scheduled jobs, each of which logs the current organisation and identity,
 * resolves one controller from the service container and calls a single method on it. Each then
 * logs either a fixed message or the one the controller returned. The jobs share no state. Each
 * catches every exception and records only its message, so a failure never propagates out of
 * ExecuteJob.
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
    /// 半成品草丝待产汇总Job
    /// </summary>
    [Job("半成品草丝待产汇总Job", typeof(JobParameter))]
    public class GrassSilkTreatProductJob : JobBase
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
                // Unlike the update jobs below, this call returns a text message that is logged as
                // is, so the log content comes from the controller.
                string msg = AppRuntime.Service.Resolve<GrassSilkTreatProductController>().CreateGrassSilkTreatProduct();
                AddLog(msg);
            }
            catch (Exception ex)
            {
                AddLog("半成品草丝待产汇总失败，错误信息: " + ex.Message);
            }
        }
    }

    /// <summary>
    /// 更新半成品草丝待产汇总Job
    /// </summary>
    [Job("更新半成品草丝待产汇总Job", typeof(JobParameter))]
    public class UpdateGrassSilkTreatProductJob : JobBase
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
                AppRuntime.Service.Resolve<GrassSilkTreatProductController>().UpdateGrassSilkTreatProduct();
                // This is logged only when UpdateGrassSilkTreatProduct returns without throwing;
                // the method gives back no result, so success here just means no exception.
                AddLog("更新半成品草丝待产汇总成功");
            }
            catch (Exception ex)
            {
                AddLog("更新半成品草丝待产汇总失败，错误信息: " + ex.Message);
            }
        }
    }

    /// <summary>
    /// 更新排产下达工厂车间中间表
    /// </summary>
    [Job("更新排产下达工厂车间中间表", typeof(JobParameter))]
    public class UpdateReleaseFactoryShopJob : JobBase
    {
        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="param"></param>
        protected override void ExecuteJob(object param)
        {
            try
            {
                // The log call sits inside the try, so even a failure reading the runtime
                // organisation or identity is caught and logged rather than thrown.
                AddLog(string.Format("当前组织[{0}],当前身份[{1}]\r\n", AppRuntime.InvOrg, AppRuntime.IdentityId));
                // The controller is named by its full namespace because
                // CYVIVO.MES.LawnWorkOrders is not among the using directives.
                AppRuntime.Service.Resolve<CYVIVO.MES.LawnWorkOrders.LawnProdNoteController>().UpScheduleReleaseFactoryDateByTime();
                AddLog("更新排产下达工厂车间中间表");
            }
            catch (Exception ex)
            {
                AddLog("更新排产下达工厂车间中间表失败，错误信息: " + ex.Message);
            }
        }
    }

    /// <summary>
    /// 更新原料草丝生产通知单实际结束时间
    /// </summary>
    [Job("更新原料草丝生产通知单实际结束时间Job", typeof(JobParameter))]
    public class UpdateSilkActualEndDateJob : JobBase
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
                // Fully qualified for the same reason: CYVIVO.MES.SilkWorkOrders is not imported
                // in this file.
                AppRuntime.Service.Resolve<CYVIVO.MES.SilkWorkOrders.SilkWorkOrderController>().UpdateSilkActualEndDateJob();
                // This line is reached only if the update did not throw; a thrown exception skips
                // it and goes to the catch below.
                AddLog("更新原料草丝生产通知单实际结束时间成功");
            }
            catch (Exception ex)
            {
                // Only the top-level message is kept; the stack trace and any inner exceptions are
                // not recorded.
                AddLog("更新原料草丝生产通知单实际结束时间失败，错误信息: " + ex.Message);
            }
        }
    }
}
