/*
 * Registers a module setting holding one nullable integer, the minimum sample count for
 * finished-product inspection. The config class supplies the default, and the value class stores
 * the count as a managed property.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.PQC.Configs
{
    [System.ComponentModel.DisplayName("成品检最小抽检数量")]
    [System.ComponentModel.Description("用于配置成品检最小抽检数量")]
    public class FinInspMiniInspectConfig : ModuleConfig<FinInspMiniInspectConfigValue>
    {
        /// <summary>
        /// Each read builds a new value with MiniCount null, so callers must handle a missing
        /// count.
        /// </summary>
        public override FinInspMiniInspectConfigValue DefaultValue => new FinInspMiniInspectConfigValue() { MiniCount = null };
    }

    [RootEntity]
    [Serializable]
    public class FinInspMiniInspectConfigValue : ConfigValue
    {
        [Label("最小抽检数量")]
        public static readonly Property<int?> MiniCountProperty = P<FinInspMiniInspectConfigValue>.Register(e => e.MiniCount);
        public int? MiniCount
        {
            get => GetProperty(MiniCountProperty);
            set => SetProperty(MiniCountProperty, value);
        }
    }
}
