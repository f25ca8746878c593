/*
 * Stores a per-module setting tied to FixtureBill, described as confirming tooling pull-out-force
 * messages, that names one Andon record. Its value class mirrors FixtureBillAndonConfigValue
 * member for member and carries the same label. Code must therefore pick the config type to decide
 * which Andon is read. The default value comes from a field kept per config object. The AndonSet
 * key and entity are a registered id/reference property pair.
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
    /// 工装拔脱力消息确认安灯配置
    /// </summary>
    [ConfigForEntity(typeof(FixtureBill))]
    [DisplayName("工装拔脱力消息推送-安灯维护项")]
    [Description("工装拔脱力消息推送-安灯维护项")]
    public class FixtureBillSubmitAndonConfig : ModuleConfig<FixtureBillSubmitAndonConfigValue>
    {
        /// <summary>
        /// DefaultValue returns this one instance each time, so changes to it are shared by later
        /// reads.
        /// </summary>
        private readonly FixtureBillSubmitAndonConfigValue defaultValue = new FixtureBillSubmitAndonConfigValue();

        public override FixtureBillSubmitAndonConfigValue DefaultValue => defaultValue;
    }

    [Serializable]
    [RootEntity]
    [Label("安灯维护")]
    public class FixtureBillSubmitAndonConfigValue : ConfigValue
    {
        /// <summary>
        /// Like the sample-block config, this id property is registered without a ReferenceType
        /// argument. The entity property below is registered against it.
        /// </summary>
        [Label("安灯维护")]
        public static readonly IRefIdProperty AndonSetIdProperty = P<FixtureBillSubmitAndonConfigValue>.RegisterRefId(e => e.AndonSetId);
        public static readonly RefEntityProperty<Andon> AndonSetProperty = P<FixtureBillSubmitAndonConfigValue>.RegisterRef(e => e.AndonSet, AndonSetIdProperty);

        /// <summary>
        /// 安灯维护
        /// </summary>
        public double? AndonSetId
        {
            // Returns the stored key cast to double?. AndonSet resolves the same reference to an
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
