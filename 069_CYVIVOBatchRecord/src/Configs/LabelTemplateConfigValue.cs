/*
 * Holds label configuration values: an optional reference to a NumberRule and a text template for
 * Bluetooth printer commands. The number rule is stored as a nullable id, and a reference property
 * resolves the NumberRule entity from that id.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.BatchRecord.Configs
{
    [Serializable, RootEntity]
    public class LabelTemplateConfigValue : ConfigValue
    {
        #region NumberRuleId

        /// <summary>
        /// RegisterRefId is called here without a ReferenceType argument, unlike the entity
        /// references in the batch record files; a null id leaves no number rule chosen.
        /// </summary>
        [Label("编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<LabelTemplateConfigValue>.RegisterRefId<double>(e => e.NumberRuleId);

        public double? NumberRuleId
        {
            get { return GetRefNullableId(NumberRuleIdProperty); }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }

        #endregion

        #region NumberRuleProperty

        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<LabelTemplateConfigValue>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);

        public NumberRule NumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }

        #endregion

        #region BtTemplate

        [Label("蓝牙指令模板")]
        public static readonly Property<string> BtTemplateProperty = P<LabelTemplateConfigValue>.Register(e => e.BtTemplate);

        public string BtTemplate
        {
            get { return GetProperty(BtTemplateProperty); }
            set { SetProperty(BtTemplateProperty, value); }
        }

        #endregion

    }
}
