/*
 * Sample job that logs the current org and identity, then runs three five-second steps, any of
 * which may throw.
 */
using CYVIVO.Schedule;
using CYVIVO.Common.Schdules;
using System;
using System.Threading;

namespace CYVIVO.Schedule
{
    [Job("测试的任务", typeof(JobParameter))]
    class TestJob : JobBase
    {
        protected override void ExecuteJob(object param)
        {
            var rnd = new Random();

            this.AddLog($"当前组织[{AppRuntime.InvOrg}],当前身份[{AppRuntime.IdentityId}].\r\n");
            for (int i = 0; i < 3; i++)
            {
                // Each step fails with probability 0.2, so all three succeed about 0.8³ ≈ 51% of
                // the time.
                if (rnd.NextDouble() < 0.2)
                {
                    throw new Exception("偶尔发生异常");
                }
                this.AddLog($"任务步骤{i}；");
                Thread.Sleep(5000);
            }
        }
    }
}
