/*
 * Module setting for Zs validity control. ZsValidityConfig supplies a default
 * ZsValidityConfigValue, which holds an enabled flag, an item expiry and an early-warning period
 * as managed properties. Display flattens the three values into one semicolon-separated string.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.Items.Items.Configs
{
    /// <summary>
    /// 直丝有效期管控
    /// </summary>
    [DisplayName("直丝有效期管控"), Description("用于选择直丝超期管理配置")]
    public class ZsValidityConfig : ModuleConfig<ZsValidityConfigValue>
    {
        /// <summary>
        /// DefaultValue returns the one instance held in the field and does not build a new one on
        /// each read.
        /// </summary>
        public override ZsValidityConfigValue DefaultValue => defaultValue;
        /// <summary>
        /// The defaults are enabled, expiry 360 and early-warning period 90.
        /// </summary>
        private readonly ZsValidityConfigValue defaultValue = new ZsValidityConfigValue
        {
            IsEnabled = true,
            ZsItemExpiry = 360,   //直丝有效期
            ZsEarlyWarnPeriod = 90  // 失效预警提前期
        };
    }

    /// <summary>
    /// 直丝有效期管控配置值
    /// </summary>
    [Label("直丝有效期管控")]
    [RootEntity]
    [Serializable]
    public class ZsValidityConfigValue : ConfigValue
    {
        /// <summary>
        /// 是否启用
        /// </summary>
        [Label("是否启用")]
        public static readonly Property<bool> IsEnabledProperty
            = P<ZsValidityConfigValue>.Register(e => e.IsEnabled);
        public bool IsEnabled
        {
            get { return GetProperty(IsEnabledProperty); }
            set { SetProperty(IsEnabledProperty, value); }
        }

        /// <summary>
        /// 直丝有效期
        /// </summary>
        [Label("直丝物料有效期")]
        public static readonly Property<Int32> ZsItemExpiryProperty
            = P<ZsValidityConfigValue>.Register(e => e.ZsItemExpiry);
        public Int32 ZsItemExpiry
        {
            get { return GetProperty(ZsItemExpiryProperty); }
            set { SetProperty(ZsItemExpiryProperty, value); }
        }

        /// <summary>
        /// 失效预警提前期
        /// </summary>
        [Label("直丝失效预警提前期")]
        public static readonly Property<Int32> ZsEarlyWarnPeriodProperty
            = P<ZsValidityConfigValue>.Register(e => e.ZsEarlyWarnPeriod);
        public Int32 ZsEarlyWarnPeriod
        {
            get { return GetProperty(ZsEarlyWarnPeriodProperty); }
            set { SetProperty(ZsEarlyWarnPeriodProperty, value); }
        }

        public override string Display()
        {
            // Joins the values in declaration order with ';' and no spaces, and bool.ToString
            // gives "True" or "False". With the defaults this yields "True;360;90".
            return this.IsEnabled.ToString() + ";" + this.ZsItemExpiry.ToString() + ";" + this.ZsEarlyWarnPeriod.ToString();
        }
    }
}
