/*
 * Generates the historical lot and LPN on-hand inventory for the current moment, rethrowing any
 * failure as a ValidationException that carries the original message.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Inventory.MonthlyBalances;

namespace CYVIVO.WMS.Job.MonthlyBalance
{
    [Job("历史时点库存执行Job,建议每月执行一次", typeof(JobParameter))]
    public class HisLotLpnOnhandRunJob : JobBase
    {
        protected override void ExecuteJob(object param)
        {
            // Taken once so that generation and the log line use the same timestamp.
            DateTime dt = DateTime.Now;

            try
            {
                AppRuntime.Service.Resolve<MonthlyBalanceController>().GenerateHisLotLpnOnhands(dt);
            }
            catch (Exception ex)
            {
                throw new ValidationException("遇到错误：{0}".L10N().FormatArgs(ex.Message));
            }
            finally
            {
                // This runs in finally, so the line is logged whether or not generation succeeded.
                this.AddLog("历史时点:{0}库存已生成。".L10nFormat(dt.ToString()));
            }
        }
    }
}
