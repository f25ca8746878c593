/*
 * Scheduled job that reads an optional day count from its parameter and passes it to the grass
 * silk treat product controller's AuditItemLog call, then logs the outcome.
 * AuditItemLogJobParameter holds that count as a registered managed property. Its view config
 * shows the field in both the list and detail views, so the count can be set when the job is
 * scheduled.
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
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Job
{
    /// <summary>
    /// 模块每日使用数量自动统计Job
    /// </summary>
    [Job("模块每日使用数量自动统计Job", typeof(AuditItemLogJobParameter))]
    public class AuditItemLogJob : JobBase
    {
        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="param"></param>
        protected override void ExecuteJob(object param)
        {
            // This is written before the try block, so a failure while reading the runtime
            // organisation or identity escapes the job instead of being logged.
            AddLog(string.Format("当前组织[{0}],当前身份[{1}]\r\n", AppRuntime.InvOrg, AppRuntime.IdentityId));
            try
            {
                // The controller receives -1 whenever the parameter is null or is of another type.
                int dayCount = -1;
                AuditItemLogJobParameter mJobParameter = param as AuditItemLogJobParameter;
                if (mJobParameter != null)
                {
                    dayCount = mJobParameter.DayCount;
                }
                // The day count goes to the controller unchanged; this job does no range checking,
                // so zero or negative values reach AuditItemLog as given.
                AppRuntime.Service.Resolve<GrassSilkTreatProductController>().AuditItemLog(dayCount);
                AddLog("模块每日使用数量自动统计Job !");
            }
            catch (Exception ex)
            {
                // Every exception from the controller ends up here and only its message is logged;
                // the job itself then returns normally.
                AddLog("模块每日使用数量自动统计失败，错误信息: " + ex.Message);
            }
        }
    }

    /// <summary>
    /// 模块每日使用数量自动统计Job参数
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("模块每日使用数量自动统计Job参数")]
    public class AuditItemLogJobParameter : JobParameter
    {
        /// <summary>
        /// 查询几天前
        /// </summary>
        [Label("查询几天前")]
        public static readonly Property<int> DayCountProperty = P<AuditItemLogJobParameter>.Register(e => e.DayCount);
        /// <summary>
        /// 查询几天前
        /// </summary>
        public int DayCount
        {
            get { return GetProperty(DayCountProperty); }
            set { SetProperty(DayCountProperty, value); }
        }
    }

    /// <summary>
    /// <see cref="AuditItemLogJobParameter"/>的视图配置。
    /// </summary>
    public class AuditItemLogJobParameterViewConfig : WebViewConfig<AuditItemLogJobParameter>
    {
        protected override void ConfigView()
        {
            View.Property(p => p.DayCount).Show();
        }

        protected override void ConfigDetailsView()
        {
            View.Property(p => p.DayCount).Show();
        }
    }
}
