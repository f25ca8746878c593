/*
 * Module configuration with one boolean switch for checking receipts merged by production date.
 * The config exposes a default value with the switch off. The value class also sets it to false in
 * its constructor, so a new value and the default agree.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt.Receipt.Configs
{
    /// <summary>
    /// 是否卡控收货根据生产日期合并配置
    /// </summary>
    [DisplayName("是否卡控收货根据生产日期合并")]
    [Description("是否卡控收货根据生产日期合并")]
    public class AsnProductDateVerifyConfig : ModuleConfig<AsnProductDateVerifyValue>
    {
        /// <summary>
        /// 默认值
        /// </summary>
        public override AsnProductDateVerifyValue DefaultValue
        {
            // Returns the same readonly instance on every read from this config object. A change
            // made to it is therefore seen by later readers of DefaultValue.
            get { return defaultValue; }
        }

        /// <summary>
        /// 设置配置默认值
        /// </summary>
        private readonly AsnProductDateVerifyValue defaultValue = new AsnProductDateVerifyValue()
        {
            IsEnable = false
        };
    }

    /// <summary>
    /// 是否卡控收货根据生产日期合并值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("是否卡控收货根据生产日期合并")]
    public class AsnProductDateVerifyValue : ConfigValue
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public AsnProductDateVerifyValue()
        {
            // Set explicitly so that a new value reads false before any stored configuration is
            // applied.
            IsEnable = false;
        }

        /// <summary>
        /// 是否卡控收货根据生产日期合并
        /// </summary>
        [Label("是否卡控收货根据生产日期合并")]
        public static readonly Property<bool> IsEnableProperty = P<AsnProductDateVerifyValue>.Register(e => e.IsEnable);
        /// <summary>
        /// 是否卡控收货根据生产日期合并
        /// </summary>
        public bool IsEnable
        {
            get { return GetProperty(IsEnableProperty); }
            set { SetProperty(IsEnableProperty, value); }
        }

        /// <summary>
        /// 输出配置描述时会调用的方法
        /// </summary>
        /// <returns>配置描述字符串</returns>
        public override string Display()
        {
            // Returns null, so no description text is produced for this setting.
            return null;
        }

    }
}
