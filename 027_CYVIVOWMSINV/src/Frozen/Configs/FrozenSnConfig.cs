/*
 * A module configuration whose value holds one boolean flag, FrozenSn, which defaults to false.
 * The value class stores the flag as a registered managed property and shows it as its bool text.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using System;
using System.ComponentModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.WMS.INV.Frozen.Configs
{
    [DisplayName("是否冻结序列号配置")]
    [Description("是否冻结序列号配置")]
    internal class FrozenSnConfig : CYVIVO.Common.Configs.ModuleConfig<FrozenSnConfigValue>
    {
        /// <summary>
        /// Returns the same instance on every call, because the instance is built once for each
        /// config object in the field initializer below.
        /// </summary>
        public override FrozenSnConfigValue DefaultValue
        {
            get
            {
                return defaultValue;
            }
        }
        private readonly FrozenSnConfigValue defaultValue = new FrozenSnConfigValue()
        {
            FrozenSn = false
        };
    }

    [Serializable]
    [RootEntity]
    [DisplayMember("FrozenSn")]
    [Label("冻结序列号")]
    public class FrozenSnConfigValue : CYVIVO.Common.Configs.ConfigValue
    {

        [CYVIVO.ObjectModel.Label("冻结序列号")]
        public static readonly Property<bool> FrozenSnProperty = P<FrozenSnConfigValue>.Register(e => e.FrozenSn);
        public bool FrozenSn
        {
            get { return GetProperty(FrozenSnProperty); }
            set { SetProperty(FrozenSnProperty, value); }
        }

        public override string Display()
        {
            return FrozenSn.ToString();
        }
    }
}
