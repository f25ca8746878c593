/*
 * A scheduled job that finds every enabled alerter registered for the GrassSilkAlertPlug type and
 * runs each one through the AlertController. It logs success or failure for each alerter. A
 * failing alerter is caught and logged, so the ones after it still run. If no alerter is found,
 * the job logs a request to configure one.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.Domain;
using CYVIVO.Core;
using CYVIVO.Alert;
using System;
using System.Collections.Generic;
using System.Threading;

namespace CYVIVO.QMS.Jobs
{
    /// <summary>
    /// 草丝质量异常清单通知Job
    /// </summary>
    [Job("草丝质量异常清单通知Job", typeof(JobParameter))]
    public class GrassSilkAlertJob : JobBase
    {
        protected override void ExecuteJob(object param)
        {
            // Logs the organisation and identity the job runs under, ahead of the results for each
            // alerter.
            this.AddLog(string.Format("当前组织[{0}],当前身份[{1}]\r\n", AppRuntime.InvOrg, AppRuntime.IdentityId));
            var enableTypes = new List<Type>() {
                typeof(CYVIVO.QMS.AlertPlugs.GrassSilkAlertPlug)
             };
            // Only alerters of the listed plug type in the Enabled state come back. A null or
            // empty result goes to the else branch.
            var alerters = AppRuntime.Service.Resolve<AlertController>().GetAlerters(enableTypes, Domain.State.Enabled);
            if (alerters != null && alerters.Count > 0)
            {
                foreach (var alerter in alerters)
                {
                    try
                    {
                        AppRuntime.Service.Resolve<AlertController>().ExecuteAlert(alerter.Code);
                        this.AddLog("草丝质量异常清单预警[" + alerter.Name + "]执行成功 !");
                    }
                    catch (Exception ex)
                    {
                        this.AddLog("草丝质量异常清单预警[" + alerter.Name + "]执行失败，错误信息: " + ex.Message);
                    }
                    finally
                    {
                        // Runs after every alerter, whether it succeeded or threw, and adds a 10
                        // ms pause between executions.
                        Thread.Sleep(10);
                    }
                }
            }
            else
            {
                this.AddLog("请在预警配置中配置草丝质量异常清单预警!");
            }
        }
    }
}
