/*
 * Declares the module setting that names the workshops stock orders apply to, as one
 * comma-separated text. The default leaves the name null. The value type holds that text and uses
 * it as its display member.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.LES.StockOrders.Configs
{
    /// <summary>
    /// 工单车间配置：按车间名称（逗号分隔）指定备料单适用的车间
    /// </summary>
    [DisplayName("备料工单车间配置")]
    [Description("用于配置备料单适用的车间名称，多个车间以逗号分隔")]
    public class WoDepartmentConfig : ModuleConfig<WoDepartmentConfigValue>
    {
        /// <summary>
        /// The default has a null name, meaning no workshop list is set.
        /// </summary>
        private readonly WoDepartmentConfigValue defaultValue = new WoDepartmentConfigValue
        {
            Name = null,
        };

        public override WoDepartmentConfigValue DefaultValue
        {
            get { return this.defaultValue; }
        }
    }

    /// <summary>
    /// 工单车间配置值
    /// </summary>
    [RootEntity]
    [Label("备料工单车间配置")]
    [DisplayMember(nameof(Name))]
    [Serializable]
    public class WoDepartmentConfigValue : ConfigValue
    {
        /// <summary>
        /// 车间名称（逗号分隔）
        /// </summary>
        [Label("车间名称")]
        public static readonly Property<string> NameProperty = P<WoDepartmentConfigValue>.Register(e => e.Name);
        /// <summary>
        /// Stored as a single string; splitting on commas is left to the reader of this value.
        /// </summary>
        public string Name
        {
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }
    }
}
