/*
 * Defines a module config, attached to EquipModel, that records which categories count as metering
 * equipment. DefaultValue returns one value object created with the config, so every read gets the
 * same instance with both properties unset. The value keeps the category ids and their display
 * names side by side as two plain strings.
 */
namespace CYVIVO.Equipments.EquipModels
{
    using CYVIVO.Common.Configs;
    using CYVIVO.Domain;
    using CYVIVO.ObjectModel;
    using System;
    using System.ComponentModel;

    /// <summary>
    /// 设备型号的器具类别配置：哪个类别算计量器具
    /// </summary>
    [DisplayName("设备型号器具类别")]
    [Description("用于配置计量器具的类别")]
    [ConfigForEntity(typeof(EquipModel))]
    public class EquipModelEquipmentCategoryConfig : ModuleConfig<EquipModelEquipmentCategoryConfigValue>
    {
        public override EquipModelEquipmentCategoryConfigValue DefaultValue
        {
            get { return this.defaultValue; }
        }

        private readonly EquipModelEquipmentCategoryConfigValue defaultValue = new EquipModelEquipmentCategoryConfigValue();
    }

    /// <summary>
    /// 计量器具类别（类别 Id 与名称）
    /// </summary>
    [Serializable]
    [RootEntity()]
    public class EquipModelEquipmentCategoryConfigValue : ConfigValue
    {
        [Label("计量器具类别")]
        public static readonly Property<string> EquipmentMeteringIdsProperty = P<EquipModelEquipmentCategoryConfigValue>.Register(e => e.EquipmentMeteringIds);

        /// <summary>
        /// The ids are kept as one string. Nothing here splits or checks it, so its format must
        /// match whatever code reads it.
        /// </summary>
        public string EquipmentMeteringIds
        {
            get { return this.GetProperty(EquipmentMeteringIdsProperty); }
            set { this.SetProperty(EquipmentMeteringIdsProperty, value); }
        }

        [Label("计量器具类别名称")]
        public static readonly Property<string> EquipmentMeteringNameProperty = P<EquipModelEquipmentCategoryConfigValue>.Register(e => e.EquipmentMeteringName);

        public string EquipmentMeteringName
        {
            get { return this.GetProperty(EquipmentMeteringNameProperty); }
            set { this.SetProperty(EquipmentMeteringNameProperty, value); }
        }

        public override string Display()
        {
            // A null or empty name shows "NIL". The ids are not consulted, so a value that has ids
            // but no name still displays "NIL".
            return this.EquipmentMeteringName.IsNullOrEmpty() ? "NIL" : this.EquipmentMeteringName;
        }
    }
}
