/*
 * Stores a per-module setting tied to FixtureBill, described as pushing pull-out-force
 * sample-block codes, that names one Andon record. FixtureBillSubmitAndonConfig targets the same
 * entity with a value of identical shape and the same "安灯维护" label. The two are told apart only by
 * their types and display names. FixtureBillAndonConfig supplies a default value whose AndonSet
 * reference is stored as an id property plus an entity property bound to it.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.PQC.Fixtures;

namespace CYVIVO.Andon.Andons.Configs
{
    /// <summary>
    /// 拔脱力样块编码推送
    /// </summary>
    [ConfigForEntity(typeof(FixtureBill))]
    [DisplayName("拔脱力样块编码推送-安灯维护项")]
    [Description("拔脱力样块编码推送-安灯维护项")]
    public class FixtureBillAndonConfig : ModuleConfig<FixtureBillAndonConfigValue>
    {
        /// <summary>
        /// The same default instance is returned on every read of DefaultValue.
        /// </summary>
        private readonly FixtureBillAndonConfigValue defaultValue = new FixtureBillAndonConfigValue();

        public override FixtureBillAndonConfigValue DefaultValue => defaultValue;
    }

    [Serializable]
    [RootEntity]
    [Label("安灯维护")]
    public class FixtureBillAndonConfigValue : ConfigValue
    {
        /// <summary>
        /// Registered without a ReferenceType argument, unlike the config values that pass
        /// ReferenceType.Strong. AndonSetProperty below is bound to this id property.
        /// </summary>
        [Label("安灯维护")]
        public static readonly IRefIdProperty AndonSetIdProperty = P<FixtureBillAndonConfigValue>.RegisterRefId(e => e.AndonSetId);
        public static readonly RefEntityProperty<Andon> AndonSetProperty = P<FixtureBillAndonConfigValue>.RegisterRef(e => e.AndonSet, AndonSetIdProperty);

        /// <summary>
        /// 安灯维护
        /// </summary>
        public double? AndonSetId
        {
            // The stored key is returned cast to double?. AndonSet reads the same reference as an
            // Andon entity.
            get => (double?)GetRefNullableId(AndonSetIdProperty);
            set => SetRefNullableId(AndonSetIdProperty, value);
        }

        /// <summary>
        /// 安灯维护
        /// </summary>
        public Andon AndonSet
        {
            get => GetRefEntity(AndonSetProperty);
            set => SetRefEntity(AndonSetProperty, value);
        }
    }
}
