/*
 * Defines an indicator setting identified by code and name whose child details carry yearly or
 * monthly targets; it is mapped to the table the framework picks by convention.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WorkBenchCommon.Workbench.KPI
{
    /// <summary>
    /// 指标设置：按编码、名称区分，每年/月的目标值在明细中
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("指标设置")]
    [DisplayMember("Name")]
    public class QuotaTargetSetting : DataEntity
    {
        /// <summary>
        /// Code and name together are what the monthly target lookup matches on, and no uniqueness
        /// rule is declared for them here.
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<QuotaTargetSetting>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<QuotaTargetSetting>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// The list is read through GetLazyList and has no setter, so details are changed by
        /// editing the returned list rather than replacing it.
        /// </summary>
        [Label("指标明细")]
        public static readonly ListProperty<EntityList<QuotaTargetDetail>> QuotaTargetDetailListProperty = P<QuotaTargetSetting>.RegisterList(e => e.QuotaTargetDetailList);
        public EntityList<QuotaTargetDetail> QuotaTargetDetailList
        {
            get { return GetLazyList(QuotaTargetDetailListProperty); }
        }
    }

    internal class QuotaTargetSettingConfig : EntityConfig<QuotaTargetSetting>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
