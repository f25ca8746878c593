/*
 * Defines a module configuration whose value chooses the inspection mode applied by default, plus
 * the value entity holding that choice as a nullable Id reference to an InspectionMode. The config
 * object hands out a default value, and the value entity displays itself through the referenced
 * mode's name.
 */
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.OQC.Configs
{
    /// <summary>发运单生成默认检验方式配置。</summary>
    [DisplayName("发运单生成默认检验方式配置")]
    [Description("发运单生成默认检验方式配置")]
    public class OobInspectionModeConfig : ModuleConfig<OobInspectionModeConfigValue>
    {
        /// <summary>获取默认配置值。</summary>
        public override OobInspectionModeConfigValue DefaultValue => this.defaultValue;

        /// <summary>
        /// Created once per config object, so every read of DefaultValue returns this same
        /// instance, with InspectionModeId unset.
        /// </summary>
        private readonly OobInspectionModeConfigValue defaultValue = new OobInspectionModeConfigValue();
    }

    /// <summary>发货通知单生成默认检验方式。</summary>
    [Serializable]
    [RootEntity]
    [Label("发运单生成默认检验方式配置")]
    public class OobInspectionModeConfigValue : ConfigValue
    {
        /// <summary>检验方式实体Id属性。</summary>
        [Label("检验方式")]
        public static readonly IRefIdProperty InspectionModeIdProperty = P<OobInspectionModeConfigValue>.RegisterRefId(e => e.InspectionModeId, ReferenceType.Public);

        /// <summary>检验方式实体Id属性。</summary>
        public double? InspectionModeId { get => (double?)GetRefId(InspectionModeIdProperty); set => SetRefId(InspectionModeIdProperty, value); }

        /// <summary>检验方式实体属性。</summary>
        public static readonly RefEntityProperty<InspectionMode> InspectionModeProperty = P<OobInspectionModeConfigValue>.RegisterRef(e => e.InspectionMode, InspectionModeIdProperty);

        /// <summary>检验方式实体属性。</summary>
        public InspectionMode InspectionMode { get => GetRefEntity(InspectionModeProperty); set => SetRefEntity(InspectionModeProperty, value); }
        /// <summary>配置显示值。</summary>
        public override string Display()
        {
            // Yields null when no inspection mode is referenced, because the null-conditional
            // stops before Name.
            return InspectionMode?.Name;
        }
    }
}
