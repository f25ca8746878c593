/*
 * Defines a child row of QuotaTargetSetting that holds one target for a year and optional month,
 * with an active or inactive state; QuotaTargetSettingController finds a row by year, month,
 * parent code and name, and state.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WorkBenchCommon.Workbench.KPI
{
    /// <summary>
    /// 指标明细：某年（某月）的目标值
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("指标明细")]
    public class QuotaTargetDetail : DataEntity
    {
        /// <summary>
        /// The parent reference ties each detail to its QuotaTargetSetting, and the id is required
        /// rather than nullable.
        /// </summary>
        [Label("指标设置")]
        public static readonly IRefIdProperty QuotaTargetSettingIdProperty = P<QuotaTargetDetail>.RegisterRefId(e => e.QuotaTargetSettingId, ReferenceType.Parent);
        public double QuotaTargetSettingId
        {
            // Because of the cast to double, reading this requires the parent id to be set.
            get { return (double)GetRefId(QuotaTargetSettingIdProperty); }
            set { SetRefId(QuotaTargetSettingIdProperty, value); }
        }
        public static readonly RefEntityProperty<QuotaTargetSetting> QuotaTargetSettingProperty = P<QuotaTargetDetail>.RegisterRef(e => e.QuotaTargetSetting, QuotaTargetSettingIdProperty);
        public QuotaTargetSetting QuotaTargetSetting
        {
            get { return GetRefEntity(QuotaTargetSettingProperty); }
            set { SetRefEntity(QuotaTargetSettingProperty, value); }
        }

        [Label("年")]
        public static readonly Property<int?> YearProperty = P<QuotaTargetDetail>.Register(e => e.Year);
        /// <summary>
        /// Year and Month are nullable, and a detail with no month cannot match the monthly lookup,
        /// which compares Month with a given number.
        /// </summary>
        public int? Year
        {
            get { return GetProperty(YearProperty); }
            set { SetProperty(YearProperty, value); }
        }

        [Label("月")]
        public static readonly Property<int?> MonthProperty = P<QuotaTargetDetail>.Register(e => e.Month);
        public int? Month
        {
            get { return GetProperty(MonthProperty); }
            set { SetProperty(MonthProperty, value); }
        }

        [Label("目标值")]
        public static readonly Property<double> TargetProperty = P<QuotaTargetDetail>.Register(e => e.Target);
        /// <summary>
        /// The target is a double, while KpiModel keeps its goal as a nullable decimal.
        /// </summary>
        public double Target
        {
            get { return GetProperty(TargetProperty); }
            set { SetProperty(TargetProperty, value); }
        }

        [Label("状态")]
        public static readonly Property<DataState> StateProperty = P<QuotaTargetDetail>.Register(e => e.State);
        /// <summary>
        /// The monthly lookup filters on this state, which is Active unless the caller asks for
        /// another.
        /// </summary>
        public DataState State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }
    }

    internal class QuotaTargetDetailConfig : EntityConfig<QuotaTargetDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
