/*
 * Scheduled job that logs the runtime organization and identity, then resolves a controller from
 * the runtime service container and calls its pull-list method, logging success or the exception
 * message.
 */
using System;
using CYVIVO.Common.Schdules;
using CYVIVO.Services;
using CYVIVO.LES.PrepareItems;

namespace CYVIVO.LES.Job.PrepareItems
{
    /// <summary>
    /// 拉式備料調度
    /// </summary>
    [Job("拉式备料调度", typeof(JobParameter))]
    public class PrepareItemPullJob : JobBase
    {
        protected override void ExecuteJob(object param)
        {
            // Logged before the work runs, so every run's log records its context.
            AddLog(string.Format("当前组织[{0}]，当前身份[{1}]\r\n", AppRuntime.InvOrg, AppRuntime.IdentityId));

            // A failed cast of AppRuntime.Service or a failed resolve also lands in the catch
            // below.
            try
            {
                ((IServiceResolver)AppRuntime.Service).Resolve<PrepareItemController>().GetPrepareItemPullList();     
                AddLog("拉式备料执行成功 !");
            }
            catch (Exception ex)
            {
                // Failures are logged but not rethrown, so the run ends normally.
                AddLog("拉式备料执行失败，错误信息: " + ex.Message);
            }           
        }
    }
}
