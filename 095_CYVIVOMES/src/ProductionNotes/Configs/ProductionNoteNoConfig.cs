/*
 * Defines a module setting for production notes that names a number rule and a print template.
 * ProductionNoteNoConfig supplies a default whose number rule is null. ProductionNoteNoConfigValue
 * stores each choice as a nullable id property paired with an entity reference property. Display
 * summarises both choices as one line of text.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Prints;
using CYVIVO.Warehouses;

namespace CYVIVO.MES.ProductionNotes.Configs
{
    /// <summary>
    /// 生产通知单单号生成规则
    /// </summary>
    [System.ComponentModel.DisplayName("生产通知单单号生成规则")]
    [System.ComponentModel.Description("用于选择生产通知单单号生成的具体规则,具体规则详细请在条码规则进行配置")]
    public class ProductionNoteNoConfig : ModuleConfig<ProductionNoteNoConfigValue>
    {
        /// <summary>
        /// 默认值
        /// </summary>
        public override ProductionNoteNoConfigValue DefaultValue { get { return defaultValue; } }
        /// <summary>
        /// Built once per config instance and returned by every DefaultValue call; only BacodeRule
        /// is set explicitly, and PrintTemplate is left unassigned.
        /// </summary>
        private readonly ProductionNoteNoConfigValue defaultValue = new ProductionNoteNoConfigValue() { BacodeRule = null };
    }

    /// <summary>
    /// 生产通知单号配置值
    /// </summary>
    [Label("生产通知单号配置值")]
    [RootEntity]
    [Serializable]
    public class ProductionNoteNoConfigValue : ConfigValue
    {
        /// <summary>
        /// 规则Id
        /// </summary>
        [Label("编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<ProductionNoteNoConfigValue>.RegisterRefId(e => e.NumberRuleId);
        /// <summary>
        /// 规则Id
        /// </summary>
        public double ? NumberRuleId
        {
            // Null means no number rule is chosen. This id backs BacodeRule, so the two stay
            // paired even though their names differ.
            get { return (double?)GetRefNullableId(NumberRuleIdProperty); }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }
        /// <summary>
        /// 编码规则
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> BacodeRuleProperty = P<ProductionNoteNoConfigValue>.RegisterRef(e => e.BacodeRule, NumberRuleIdProperty);
        /// <summary>
        /// 编码规则
        /// </summary>
        public NumberRule BacodeRule
        {
            // Registered against NumberRuleIdProperty, so setting the entity and setting the id
            // address the same reference.
            get { return GetRefEntity<NumberRule>(BacodeRuleProperty); }
            set { SetRefEntity(BacodeRuleProperty, value); }
        }

        /// <summary>
        /// PrintTemplateId
        /// </summary>
        [Label("打印模板")]
        public static readonly IRefIdProperty PrintTemplateIdProperty = P<ProductionNoteNoConfigValue>.RegisterRefId(e => e.PrintTemplateId);
        /// <summary>
        /// 单据模板
        /// </summary>
        public double? PrintTemplateId
        {
            // Nullable id behind PrintTemplate; null leaves the document without a chosen
            // template.
            get { return (double?)GetRefNullableId(PrintTemplateIdProperty); }
            set { SetRefNullableId(PrintTemplateIdProperty, value); }
        }
        /// <summary>
        /// 单据模板
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> PrintTemplateProperty = P<ProductionNoteNoConfigValue>.RegisterRef(e => e.PrintTemplate, PrintTemplateIdProperty);
        /// <summary>
        /// 单据模板
        /// </summary>
        public PrintTemplate PrintTemplate
        {
            get { return GetRefEntity<PrintTemplate>(PrintTemplateProperty); }
            set { SetRefEntity(PrintTemplateProperty, value); }
        }
        public override string Display()
        {
            // NIL marks each unset reference, so both parts of the text are always present.
            var ruleStr = "NIL";
            var printStr = "NIL";
            if (BacodeRule != null)
            {
                ruleStr = $"{BacodeRule.Name}";
            }
            if (PrintTemplate != null)
            {
                // The template is shown by its FileName, unlike the rule, which is shown by its
                // Name.
                printStr = $"{PrintTemplate.FileName}";
            }

            // With a rule named R1 and no template, the placeholders receive R1 and NIL.
            return "编码规则:{0},单据模板:{1}".L10nFormat(ruleStr, printStr);
        }
    }
}
