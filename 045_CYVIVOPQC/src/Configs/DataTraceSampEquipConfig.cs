/*
 * Holds the module setting for the equipment categories used by electronic batch process
 * inspection: an enable flag and a free-text category string. A module config wraps the value and
 * supplies its default. The value class stores both fields through registered managed properties.
 * The config class returns one shared default instance with the flag turned on.
 */
using System;
using System.ComponentModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;

namespace CYVIVO.PQC.Configs
{
    /// <summary>
    /// 配置电子批过程检验的设备类别值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("配置电子批过程检验的设备类别")]
    public class DataTraceSampEquipConfigValue : ConfigValue
    {
        /// <summary>
        /// 配置电子批过程检验的设备类别值
        /// </summary>
        public DataTraceSampEquipConfigValue()
        {
            // New values start enabled, so a flag that is never set reads as on.
            IsEnable = true;
        }

        /// <summary>
        /// 是否启用配置
        /// </summary>
        [Label("是否启用")]
        public static readonly Property<bool> IsEnableProperty =
            P<DataTraceSampEquipConfigValue>.Register(e => e.IsEnable);

        /// <summary>
        /// 是否启用
        /// </summary>
        public bool IsEnable
        {
            get { return GetProperty(IsEnableProperty); }
            set { SetProperty(IsEnableProperty, value); }
        }

        /// <summary>
        /// 设备类别
        /// </summary>
        [Label("设备类别")]
        public static readonly Property<string> EquipTypesProperty =
            P<DataTraceSampEquipConfigValue>.Register(e => e.EquipTypes);

        /// <summary>
        /// 设备类别
        /// </summary>
        public string EquipTypes
        {
            get { return GetProperty(EquipTypesProperty); }
            set { this.SetProperty(EquipTypesProperty, value); }
        }

        /// <summary>
        /// 在单据新增/编辑页面显示的内容
        /// </summary>
        /// <returns></returns>
        public override string Display()
        {
            // The summary shown on the bill page reports only the enable flag and leaves out the
            // category text.
            if (IsEnable)
                return "是否启用:是";
            else
                return "是否启用:否";
        }
    }

    /// <summary>
    /// 配置电子批过程检验的设备类别
    /// </summary>
    [DisplayName("配置电子批过程检验的设备类别")]
    [Description("配置电子批过程检验的设备类别")]
    public class DataTraceSampEquipConfig : ModuleConfig<DataTraceSampEquipConfigValue>
    {
        /// <summary>
        /// There is one default instance per config object, created with the flag on. The
        /// initializer repeats what the constructor already sets.
        /// </summary>
        private readonly DataTraceSampEquipConfigValue defaultValue = new DataTraceSampEquipConfigValue { IsEnable = true };

        public override DataTraceSampEquipConfigValue DefaultValue => defaultValue;
    }
}
