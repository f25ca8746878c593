/*
 * Scheduled data-repair job that has WOSecurityController generate missing UDI codes, filtered by
 * work order number and date range and capped by a count. A trial mode only calculates.
 * WOSecurityUdiRepairParameter carries these options as registered domain properties that the job
 * reads once, logs, and passes to the controller. The job then logs the result message and some
 * failure details.
 */
using System;
using CYVIVO.Common.Schdules;
using CYVIVO.MES.Securitys;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Threading;

namespace CYVIVO.MES.TaskManagement.Reports
{
    [Job("防伪信息UDI码补生成（数据修复）", typeof(WOSecurityUdiRepairParameter))]
    public class WOSecurityUdiRepairJob : JobBase
    {
        protected override void ExecuteJob(object param)
        {
            // A missing or differently typed parameter falls back to a new parameter object, so
            // the run uses that object's default values.
            var repairParam = param as WOSecurityUdiRepairParameter ?? new WOSecurityUdiRepairParameter();

            // Keyed on the organization and this job's type, which makes the key differ from the
            // reporting job's key.
            using (SyncLocker.Lock("防伪信息UDI补生成-" + AppRuntime.InvOrg + typeof(WOSecurityUdiRepairJob).FullName + "!"))
            {
                // A null work order number is logged as unrestricted, and the trial flag shown is
                // the negation of IsExecute.
                AddLog("开始补生成UDI码，工单号[{0}]，日期[{1}~{2}]，最大条数[{3}]，试算[{4}]"
                    .L10N()
                    .FormatArgs(repairParam.WorkOrderNo ?? "不限", repairParam.StartDate, repairParam.EndDate, repairParam.MaxCount, !repairParam.IsExecute));

                // The first argument is always null here, and passing !IsExecute means an unticked
                // box gives a trial run.
                var summary = AppRuntime.Service.Resolve<WOSecurityController>().RepairMissingUdis(
                    null,
                    repairParam.WorkOrderNo,
                    repairParam.StartDate,
                    repairParam.EndDate,
                    repairParam.MaxCount,
                    !repairParam.IsExecute);

                AddLog("补生成结果：{0}".L10N().FormatArgs(summary.Message));
                // Only the first 50 failure details are logged, each with its host code and error.
                foreach (var fail in System.Linq.Enumerable.Take(summary.FailDetails, 50))
                    AddLog("失败：主机号[{0}]，原因：{1}".L10N().FormatArgs(fail.HostCodeStr, fail.Error));
            }
        }
    }

    /// <summary>
    /// Job parameter entity in which each property reads and writes through GetProperty and
    /// SetProperty with its registered static descriptor, not a backing field.
    /// </summary>
    [Serializable]
    [RootEntity]
    public class WOSecurityUdiRepairParameter : JobParameter
    {
        [Label("工单号（为空不限）")]
        public static readonly Domain.Property<string> WorkOrderNoProperty =
            Domain.P<WOSecurityUdiRepairParameter>.Register(e => e.WorkOrderNo);

        [Label("开始日期（为空不限）")]
        public static readonly Domain.Property<System.DateTime?> StartDateProperty =
            Domain.P<WOSecurityUdiRepairParameter>.Register(e => e.StartDate);

        [Label("结束日期（为空不限）")]
        public static readonly Domain.Property<System.DateTime?> EndDateProperty =
            Domain.P<WOSecurityUdiRepairParameter>.Register(e => e.EndDate);

        /// <summary>
        /// By its label, 0 means no limit, and the job passes the value on unchanged.
        /// </summary>
        [Label("最大处理条数（0=不限）")]
        public static readonly Domain.Property<int> MaxCountProperty =
            Domain.P<WOSecurityUdiRepairParameter>.Register(e => e.MaxCount);

        /// <summary>
        /// When unchecked, the run is only a trial, because the job passes the negated value as the
        /// trial flag.
        /// </summary>
        [Label("确认执行（不勾选只试算）")]
        public static readonly Domain.Property<bool> IsExecuteProperty =
            Domain.P<WOSecurityUdiRepairParameter>.Register(e => e.IsExecute);

        public string WorkOrderNo
        {
            get => GetProperty(WorkOrderNoProperty);
            set => SetProperty(WorkOrderNoProperty, value);
        }

        public System.DateTime? StartDate
        {
            get => GetProperty(StartDateProperty);
            set => SetProperty(StartDateProperty, value);
        }

        public System.DateTime? EndDate
        {
            get => GetProperty(EndDateProperty);
            set => SetProperty(EndDateProperty, value);
        }

        public int MaxCount
        {
            get => GetProperty(MaxCountProperty);
            set => SetProperty(MaxCountProperty, value);
        }

        public bool IsExecute
        {
            get => GetProperty(IsExecuteProperty);
            set => SetProperty(IsExecuteProperty, value);
        }
    }
}
