/*
 * Stores a per-module setting tied to FirstInspBill, labelled as first-inspection confirmation
 * Andon items, that names one Andon record. FirstInspAndonConfig returns a default
 * FirstInspAndonConfigValue. That value holds the Andon key in FirstInspAndonIdProperty,
 * registered with ReferenceType.Strong, and the Andon entity in FirstInspAndonProperty, registered
 * against the key property. Both wrappers go through the base class's reference helpers.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.PQC.FirstInspBills;

namespace CYVIVO.Andon.Andons.Configs
{
    [ConfigForEntity(typeof(FirstInspBill))]
    [DisplayName("首检确认安灯维护项")]
    [Description("首检确认安灯维护项")]
    public class FirstInspAndonConfig : ModuleConfig<FirstInspAndonConfigValue>
    {
        /// <summary>
        /// The same instance is returned by every read of DefaultValue, so edits to it persist.
        /// </summary>
        private readonly FirstInspAndonConfigValue defaultValue = new FirstInspAndonConfigValue();

        public override FirstInspAndonConfigValue DefaultValue => defaultValue;
    }

    [Serializable]
    [RootEntity]
    [Label("首检确认安灯维护项")]
    public class FirstInspAndonConfigValue : ConfigValue
    {
        /// <summary>
        /// 首检确认安灯维护项
        /// </summary>
        [Label("首检确认安灯维护项")] public static readonly IRefIdProperty FirstInspAndonIdProperty = P<FirstInspAndonConfigValue>.RegisterRefId(e => e.FirstInspAndonId, ReferenceType.Strong);

        /// <summary>
        /// 首检确认安灯维护项
        /// </summary>
        public static readonly RefEntityProperty<Andon> FirstInspAndonProperty = P<FirstInspAndonConfigValue>.RegisterRef(e => e.FirstInspAndon, FirstInspAndonIdProperty);

        /// <summary>
        /// 首检确认安灯维护项
        /// </summary>
        public double? FirstInspAndonId
        {
            // The key is returned cast to double?. FirstInspAndon below reads the same reference
            // as an Andon entity.
            get => (double?) GetRefNullableId(FirstInspAndonIdProperty);
            set => SetRefNullableId(FirstInspAndonIdProperty, value);
        }

        /// <summary>
        /// 首检确认安灯维护项
        /// </summary>
        public Andon FirstInspAndon
        {
            get => GetRefEntity(FirstInspAndonProperty);
            set => SetRefEntity(FirstInspAndonProperty, value);
        }
    }
}
