/*
 * Registers the 套产 configuration, whose value entity stores one NumberRule reference labelled as
 * the 套产 coding rule. The config class returns a single default value object. The reference is
 * kept as a double id plus an entity property registered against that id, so both accessors read
 * and write the same reference.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.Common.NumberRules;
namespace CYVIVO.MES.LawnWorkOrders.Configs
{
    /// <summary>
    /// 套产配置项
    /// </summary>
    [DisplayName("套产配置")]
    [Description("用于套产配置")]
    public class OverProductionConfig : ModuleConfig<OverProductionConfigValue>
    {
        #region Field

        /// <summary>
        /// Created with the config object and returned unchanged by DefaultValue on every call.
        /// </summary>
        private readonly OverProductionConfigValue defaultValue = new OverProductionConfigValue();

        #endregion

        #region Property

        /// <summary>
        /// 默认配置值
        /// </summary>
        public override OverProductionConfigValue DefaultValue
        {
            get
            {
                return defaultValue;
            }
        }
        #endregion
    }

    /// <summary>
    /// 套产配置实体
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("套产配置值")]
    public class OverProductionConfigValue : ConfigValue
    {
        #region Field

        /// <summary>
        /// 套产编码规则
        /// </summary>
        [Label("套产编码规则")]
        public static readonly IRefIdProperty OverProductionBarcodeRuleIdProperty = P<OverProductionConfigValue>.RegisterRefId<double>(e => e.OverProductionBarcodeRuleId);
        /// <summary>
        /// Reads OverProductionBarcodeRuleIdProperty during static initialisation, so that field
        /// must be declared first.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> OverProductionBarcodeRuleProperty = P<OverProductionConfigValue>.RegisterRef(e => e.OverProductionBarcodeRule, OverProductionBarcodeRuleIdProperty);

        #endregion

        #region Property

        /// <summary>
        /// 套产编码规则
        /// </summary>
        public double? OverProductionBarcodeRuleId
        {
            // Null when no coding rule is set; the value is cast back to double? from the base
            // helper.
            get { return (double?)GetRefNullableId(OverProductionBarcodeRuleIdProperty); }
            set { SetRefNullableId(OverProductionBarcodeRuleIdProperty, value); }
        }
        public CYVIVO.Common.NumberRules.NumberRule OverProductionBarcodeRule
        {
            // Looks up the NumberRule for the id held in OverProductionBarcodeRuleId through the
            // linked entity property.
            get { return GetRefEntity<CYVIVO.Common.NumberRules.NumberRule>(OverProductionBarcodeRuleProperty); }
            set { SetRefEntity(OverProductionBarcodeRuleProperty, value); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// 套产配置实体
        /// </summary>
        public OverProductionConfigValue()
            : base() { }

        #endregion
    }
}
