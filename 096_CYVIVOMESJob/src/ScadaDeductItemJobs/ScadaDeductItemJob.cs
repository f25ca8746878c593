using System;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.MES.GrassSilkSummarys;
using CYVIVO.MES.Storages;
using CYVIVO.ManagedProperty;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Common.Schdules;
using CYVIVO.MES.ProductionNotes;

namespace CYVIVO.MES.Job.ScadaDeductItemJobs
{
    [Job("设备数采扣料调度", typeof(JobParameter))]
    public class ScadaDeductItemJob : JobBase
    {
        /// <summary>
        /// Static, so the flag is shared by every instance of this job in the process, not by
        /// separate processes.
        /// </summary>
        public static bool IsRun = false;

        private static readonly object RunLock = new object();

        protected override void ExecuteJob(object param)
        {
            // A second run that starts while one is in progress throws before touching the flag,
            // so it never resets the running run's flag.
            lock (RunLock)
            {
                if (IsRun)
                    throw new ValidationException("任务正在运行中,不允许并发执行".L10N());

                // Set before logging and before the try, so only the finally below clears it; the
                // check and the set happen under one lock, so only one of two simultaneous runs
                // can pass.
                IsRun = true;
            }
            AddLog(string.Format("当前组织[{0}],当前身份[{1}]\r\n", AppRuntime.InvOrg, AppRuntime.IdentityId));
            try
            {
                string msg = AppRuntime.Service.Resolve<ProductionNoteController>().ScadaDeductItem();
                AddLog("设备数采扣料调度执行成功，具体信息：" + msg);
            }
            catch (Exception ex)
            {
                AddLog("设备数采扣料调度执行失败，错误信息: " + ex.Message);
            }
            finally
            {
                // Cleared in finally so a failed deduction does not block every later run.
                IsRun = false;
            }
        }
    }
}
