/*
 * A scheduled job that runs every enabled alerter bound to LawnAlertPlug through the
 * AlertController and logs each outcome. It follows the same pattern as the grass silk job but
 * with a different plug type. A failure is logged and the loop carries on to the next alerter. An
 * empty or null alerter list produces a log entry asking for configuration instead.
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
    /// 草坪质量异常清单通知Job
    /// </summary>
    [Job("草坪质量异常清单通知Job", typeof(JobParameter))]
    public class LawnAlertJob : JobBase
    {
        protected override void ExecuteJob(object param)
        {
            this.AddLog(string.Format("当前组织[{0}],当前身份[{1}]\r\n", AppRuntime.InvOrg, AppRuntime.IdentityId));
            var enableTypes = new List<Type>() {
                typeof(CYVIVO.QMS.AlertPlugs.LawnAlertPlug)
             };
            // Filters by the single plug type in the list and by the Enabled state.
            var alerters = AppRuntime.Service.Resolve<AlertController>().GetAlerters(enableTypes, Domain.State.Enabled);
            if (alerters != null && alerters.Count > 0)
            {
                foreach (var alerter in alerters)
                {
                    try
                    {
                        // Runs the alerter by its Code. Name is used only in the log text.
                        AppRuntime.Service.Resolve<AlertController>().ExecuteAlert(alerter.Code);
                        this.AddLog("草坪质量异常清单预警[" + alerter.Name + "]执行成功 !");
                    }
                    catch (Exception ex)
                    {
                        this.AddLog("草坪质量异常清单预警[" + alerter.Name + "]执行失败，错误信息: " + ex.Message);
                    }
                    finally
                    {
                        // Pauses 10 ms after each alerter, including failed ones.
                        Thread.Sleep(10);
                    }
                }
            }
            else
            {
                this.AddLog("请在预警配置中配置草坪质量异常清单预警!");
            }
        }
    }
}
