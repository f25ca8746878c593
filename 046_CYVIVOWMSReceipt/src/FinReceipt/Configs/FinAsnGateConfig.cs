/*
 * Supplies the module configuration for production-receipt induction gates. FinAsnGateConfig hands
 * out one default value whose gate is null and whose RFID quantity check is off.
 * FinAsnGateConfigValue holds the settings as registered properties. The gate is held both as a
 * nullable numeric id and as an InductionGate reference built on that same id registration, so
 * both accessors work on one stored value. Display joins the gate code and the RFID flag into a
 * single string.
 */
using System;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.ZENNOTIA.BaseData.InductionGates;

namespace CYVIVO.WMS.Receipt.FinReceipt.Configs
{
    //生产入库感应门规则配置
    [DisplayName("生产入库感应门配置")]
    [Description("生产入库感应门配置")]
    public class FinAsnGateConfig : ModuleConfig<FinAsnGateConfigValue>
    {
        /// <summary>
        /// 默认值
        /// </summary>
        private readonly FinAsnGateConfigValue defaultValue = new FinAsnGateConfigValue()
        {
            InductionGateRule = null,
            IsRfid = false
        };

        /// <summary>
        /// 默认值
        /// </summary>
        public override FinAsnGateConfigValue DefaultValue
        {
            // The same instance is returned on every read, so any change made to it is seen by
            // every later caller of DefaultValue.
            get { return defaultValue; }
        }
    }

    /// <summary>
    /// 生产入库感应门规则配置
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("生产入库感应门规则配置")]
    public class FinAsnGateConfigValue : ConfigValue
    {
        /// <summary>
        /// 感应门配置项
        /// </summary>
        [Label("感应门配置项")]
        public static readonly IRefIdProperty InductionGateRuleIdProperty = P<FinAsnGateConfigValue>.RegisterRefId(e => e.InductionGateRuleId);

        /// <summary>
        /// 感应门配置项
        /// </summary>
        public double? InductionGateRuleId
        {
            // Null means no gate is configured, which matches the null gate in the default value.
            get { return (double?)GetRefNullableId(InductionGateRuleIdProperty); }
            set { SetRefNullableId(InductionGateRuleIdProperty, value); }
        }

        /// <summary>
        /// 感应门配置项
        /// </summary>
        public static readonly RefEntityProperty<InductionGate> InductionGateRuleProperty = P<FinAsnGateConfigValue>.RegisterRef(e => e.InductionGateRule, InductionGateRuleIdProperty);

        /// <summary>
        /// 感应门配置项
        /// </summary>
        public InductionGate InductionGateRule
        {
            // The reference is registered on InductionGateRuleIdProperty, so it points at the gate
            // whose id is stored above.
            get { return GetRefEntity(InductionGateRuleProperty); }
            set { SetRefEntity(InductionGateRuleProperty, value); }
        }

        /// <summary>
        /// RFID数量卡控
        /// </summary>
        [Label("RFID数量卡控")]
        public static readonly Property<bool> IsRfidProperty = P<FinAsnGateConfigValue>.Register(e => e.IsRfid);

        /// <summary>
        /// RFID数量卡控
        /// </summary>
        public bool IsRfid
        {
            get { return GetProperty(IsRfidProperty); }
            set { SetProperty(IsRfidProperty, value); }
        }

        /// <summary>
        /// 显示方法
        /// </summary>
        /// <returns></returns>
        public override string Display()
        {
            // With no gate, ?. yields null and string concatenation treats it as empty, giving
            // ";False;". Gate code G1 with IsRfid true gives "G1;True;".
            return InductionGateRule?.GateCode + ";" + IsRfid.ToString() + ";";
        }
    }
}
