/*
 * Holds one switch that controls whether the expected quantity is enforced for ASNs.
 * AsnParamConfig defaults it to false. The value class does not override Display.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt.Configs
{
    #region AsnParamConfig 控制预期数
    [RootEntityAttribute]
    [Label("Asn参数配置")]
    [Serializable]
    public class AsnParamConfigValue : ConfigValue
    {
        //是否控制预期数
        [Label("是否控制预期数")]
        public static readonly Property<bool> IsUpExpectQtyProperty = P<AsnParamConfigValue>.Register(e => e.IsUpExpectQty);
        /// <summary>
        /// AsnIsEnabelConfigValue carries a flag with the same name. The two are separate stored
        /// values with different defaults.
        /// </summary>
        public bool IsUpExpectQty
        {
            get { return GetProperty(IsUpExpectQtyProperty); }
            set { SetProperty(IsUpExpectQtyProperty, value); }
        }

    }


    [DisplayName("送货单参数配置")]
    [Description("送货单参数配置")]
    public class AsnParamConfig : ModuleConfig<AsnParamConfigValue>
    {
        /// <summary>
        /// Enforcement is off by default. The default object is created once and returned on every
        /// read.
        /// </summary>
        private readonly AsnParamConfigValue defaultValue = new AsnParamConfigValue
        {
            IsUpExpectQty = false
        };

        public override AsnParamConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }
    #endregion
}
