/*
 * Declares the supermarket grass patrol inspection confirmation andon setting. Here
 * ConfigForEntity names a view model, MarketPatrolInspBillViewModel, rather than a bill entity, so
 * the setting is attached to that view model type. The value class keeps one andon link as a
 * nullable id and an Andon reference that shares the id's registration.
 */
using System;
using CYVIVO.Andon.Andons;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using System.ComponentModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Andon.Andons.Configs
{
    /// <summary>
    ///	超市草巡检确认安灯维护项
    /// </summary>
    [Description("超市草巡检确认安灯维护项")]
    [DisplayName("超市草巡检确认安灯维护项")]
    [ConfigForEntity(typeof(PQC.PatrolInspBills.ViewModels.MarketPatrolInspBillViewModel))]
    public class MarketPatrolInspAndonConfig : ModuleConfig<MarketPatrolInspAndonConfigValue>
    {
        /// <summary>
        /// Every read of this config object returns the same default instance.
        /// </summary>
        public override MarketPatrolInspAndonConfigValue DefaultValue { get { return defaultValue; } }
        readonly MarketPatrolInspAndonConfigValue defaultValue = new MarketPatrolInspAndonConfigValue();
    }

    /// <summary>
    /// 超市草巡检确认安灯维护项
    /// </summary>
    [Label("超市草巡检确认安灯维护项")]
    [RootEntity]
    [Serializable]
    public class MarketPatrolInspAndonConfigValue:ConfigValue
    {
        /// <summary>
        /// 超市草巡检确认安灯维护项
        /// </summary>
        [Label("超市草巡检确认安灯维护项")]
        public static readonly IRefIdProperty MarketPatrolInspAndonIdProperty = P<MarketPatrolInspAndonConfigValue>.RegisterRefId<double>(e => e.MarketPatrolInspAndonId);
        /// <summary>
        /// 超市草巡检确认安灯维护项
        /// </summary>
        public double? MarketPatrolInspAndonId
        {
            // Stored through GetRefNullableId and SetRefNullableId, keyed by
            // MarketPatrolInspAndonIdProperty.
            get { return GetRefNullableId(MarketPatrolInspAndonIdProperty); }
            set { SetRefNullableId(MarketPatrolInspAndonIdProperty, value); }
        }

        /// <summary>
        /// 超市草巡检确认安灯维护项
        /// </summary>
        public static readonly RefEntityProperty<Andon> MarketPatrolInspAndonProperty = P<MarketPatrolInspAndonConfigValue>.RegisterRef(e => e.MarketPatrolInspAndon, MarketPatrolInspAndonIdProperty);
        /// <summary>
        /// 超市草巡检确认安灯维护项
        /// </summary>
        public Andon MarketPatrolInspAndon
        {
            // The Andon is resolved through the reference property bound to
            // MarketPatrolInspAndonIdProperty.
            get { return GetRefEntity(MarketPatrolInspAndonProperty); }
            set { SetRefEntity(MarketPatrolInspAndonProperty, value); }
        }
    }
}
