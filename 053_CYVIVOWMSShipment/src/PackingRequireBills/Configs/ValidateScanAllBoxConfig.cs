/*
 * Holds one boolean that turns on the check that every carton was scanned during shipping packing.
 * Display renders it as the Chinese yes or no text. The module config's default is a fresh value
 * with no property set.
 */
using System;
using System.ComponentModel;
using CYVIVO;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.PackingRequireBills.Configs
{
    #region ValueClass  
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(IsValidate))]
    [Label("发货装箱校验扫描全部纸箱")]
    public class ValidateScanAllBoxConfigValue : ConfigValue
    {
        [Label("校验扫描全部纸箱")]
        public static readonly Property<bool> IsValidateProperty = P<ValidateScanAllBoxConfigValue>.Register(e => e.IsValidate);

        public bool IsValidate
        {
            get { return GetProperty(IsValidateProperty); }
            set { SetProperty(IsValidateProperty, value); }
        }
        public override string Display()
        {
            // Returns the Chinese word for yes when the check is on and the word for no otherwise.
            if (IsValidate) return "是";
            return "否";
        }
    }
    #endregion
    #region ComponentModelClass
    [DisplayName("发货装箱校验扫描全部纸箱")]
    [Description("发货装箱校验扫描全部纸箱")]
    public class ValidateScanAllBoxConfig : ModuleConfig<ValidateScanAllBoxConfigValue>
    {
        /// <summary>
        /// No property is assigned, so IsValidate keeps the default its registered property gives
        /// it.
        /// </summary>
        private readonly ValidateScanAllBoxConfigValue defaultValue = new ValidateScanAllBoxConfigValue();
        public override ValidateScanAllBoxConfigValue DefaultValue
        {
            get { return defaultValue; }
        }

    }
    #endregion
}
