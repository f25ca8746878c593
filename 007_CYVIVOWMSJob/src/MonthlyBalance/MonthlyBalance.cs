/*
 * Defines the monthly-balance job and its parameter. The parameter entity holds one flag, the view
 * config shows it in view and edit forms, and the job passes the flag to monthly-balance
 * generation. Any failure is rethrown as a ValidationException with the original message, and the
 * completion log line is added in finally.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.Domain;
using CYVIVO.Inventory.MonthlyBalances;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.WMS.Job.MonthlyBalance
{
    [RootEntity]
    [Serializable]
    public class MonthlyBalanceParameter : JobParameter
    {
        [Label("是否重新生成上月月结")]
        public static readonly Domain.Property<bool> IsClearLastMonthProperty = P<MonthlyBalanceParameter>.Register(e => e.IsClearLastMonth);

        public bool IsClearLastMonth
        {
            get { return this.GetProperty(IsClearLastMonthProperty); }
            set { this.SetProperty(IsClearLastMonthProperty, value); }
        }
    }

    public class MonthlyBalanceParameterViewConfig : WebViewConfig<MonthlyBalanceParameter>
    {
        protected override void ConfigView()
        {
            View.Property(p => p.IsClearLastMonth).Show(ShowInWhere.View | ShowInWhere.Edit);
        }
    }

    [Job("仓库库存月结执行Job,建议每月执行一次", typeof(MonthlyBalanceParameter))]
    public class MonthlyBalanceRunJob : JobBase
    {
        protected override void ExecuteJob(object param)
        {
            // A param of any other type leaves p null, and the exception from the next line is
            // then wrapped like any other.
            MonthlyBalanceParameter p = param as MonthlyBalanceParameter;
            try
            {
                AppRuntime.Service.Resolve<MonthlyBalanceController>().GenerateMonthlyBalance(p.IsClearLastMonth);
            }
            catch (Exception ex)
            {
                throw new Domain.Validation.ValidationException("遇到错误：{0}".L10N().FormatArgs(ex.Message));
            }
            finally
            {
                this.AddLog("月结库存已生成。".L10N());
            }
        }
    }
}
