/*
 * Attaches a WaveRuleRunSetting to WaveRule as an extension property, so a wave rule can carry its
 * run setting without WaveRule declaring that member itself. The static getter and setter both go
 * through the shared WaveRuleRunSettingProperty. The nested config marks that extension as
 * unmapped, so WaveRule's table needs no column for it.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Shipment;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 波次规则的运行设置扩展属性
    /// </summary>
    [CompiledPropertyDeclarer]
    public class WaveRuleRunSettingDetailProperty
    {
        /// <summary>
        /// Defines the property indicates the extension <see cref="WaveRuleRunSetting" />.
        /// </summary>
        public static readonly Property<WaveRuleRunSetting> WaveRuleRunSettingProperty = P<WaveRule>.RegisterExtension<WaveRuleRunSetting>(nameof(WaveRuleRunSetting), typeof(WaveRuleRunSettingDetailProperty));

        /// <summary>
        /// Gets <see cref="WaveRuleRunSetting" />.
        /// </summary>
        public static WaveRuleRunSetting GetWaveRuleRunSetting(WaveRule me)
        {
            // me is dereferenced without a check, so passing a null wave rule throws a
            // NullReferenceException; the same holds for the setter.
            return me.GetProperty<WaveRuleRunSetting>(WaveRuleRunSettingProperty);
        }

        /// <summary>
        /// Sets <see cref="WaveRuleRunSetting" />.
        /// </summary>
        public static void SetWaveRuleRunSetting(WaveRule me, WaveRuleRunSetting value)
        {
            me.SetProperty(WaveRuleRunSettingProperty, value);
        }

        /// <summary>
        /// 配置运行设置扩展属性不映射列
        /// </summary>
        internal class WaveRuleRunSettingDetailPropertyConfig : EntityConfig<WaveRule>
        {
            /// <summary>
            /// Because it is an EntityConfig&lt;WaveRule&gt;, this changes WaveRule's metadata, not
            /// WaveRuleRunSetting's.
            /// </summary>
            protected override void ConfigMeta()
            {
                // Keeps the extension out of WaveRule's column mapping.
                this.Meta.Property(WaveRuleRunSettingDetailProperty.WaveRuleRunSettingProperty)
                    .DontMapColumn();
            }
        }
    }
}
