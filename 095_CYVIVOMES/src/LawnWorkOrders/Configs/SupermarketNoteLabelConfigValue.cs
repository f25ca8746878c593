/*
 * Holds the supermarket note label settings as a ConfigValue root entity. It stores four
 * references: one NumberRule and one PrintTemplate for box labels, and the same pair for volume
 * labels. Each reference is declared as a pair. A nullable double id property is created with
 * RegisterRefId<double>, and an entity property is created with RegisterRef and bound to that id
 * property, so the id and the entity describe one link. Getters and setters go through
 * GetRefNullableId/SetRefNullableId or GetRefEntity/SetRefEntity with the matching key, and a null
 * id leaves that link unset.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;

namespace CYVIVO.MES.LawnWorkOrders.Configs
{
    /// <summary>
    /// 超市草标签生成配置值对象类
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("超市草标签生成配置值")]
    public class SupermarketNoteLabelConfigValue : ConfigValue
    {
        #region 属性

        /// <summary>
        /// 超市草箱号标签编码规则 和 <see cref="MarketBoxBarcodeRuleProperty"/> 相对应。 
        /// </summary>
        [Label("超市草箱号标签编码规则")]
        public static readonly IRefIdProperty MarketBoxBarcodeRuleIdProperty = P<SupermarketNoteLabelConfigValue>.RegisterRefId<double>(e => e.MarketBoxBarcodeRuleId);
        /// <summary>
        /// The id half of the box barcode rule link. It shares MarketBoxBarcodeRuleIdProperty with
        /// MarketBoxBarcodeRuleProperty, which RegisterRef bound to it.
        /// </summary>
        public double? MarketBoxBarcodeRuleId
        {
            // The cast to double? matches the double id type given to RegisterRefId.
            get { return (double?)GetRefNullableId(MarketBoxBarcodeRuleIdProperty); }
            set { SetRefNullableId(MarketBoxBarcodeRuleIdProperty, value); }
        }

        /// <summary>
        /// 超市草箱号标签编码规则 和 <see cref="MarketBoxBarcodeRuleIdProperty"/> 相对应。 
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> MarketBoxBarcodeRuleProperty = P<SupermarketNoteLabelConfigValue>.RegisterRef<NumberRule>(e => e.MarketBoxBarcodeRule, MarketBoxBarcodeRuleIdProperty);
        /// <summary>
        /// The entity half of the same link; reads and writes go through
        /// MarketBoxBarcodeRuleProperty rather than a field.
        /// </summary>
        public NumberRule MarketBoxBarcodeRule
        {
            get { return this.GetRefEntity(MarketBoxBarcodeRuleProperty); }
            set { this.SetRefEntity(MarketBoxBarcodeRuleProperty, value); }
        }

        /// <summary>
        /// 超市草箱号标签打印模板 和 <see cref="MarketBoxLabelTemplateProperty"/> 相对应。
        /// </summary>
        [Label("超市草箱号标签打印模板")]
        public static readonly IRefIdProperty MarketBoxLabelTemplateIdProperty = P<SupermarketNoteLabelConfigValue>.RegisterRefId<double>(e => e.MarketBoxLabelTemplateId);
        /// <summary>
        /// The template links follow the same id-plus-entity pattern as the barcode rules, but they
        /// reference PrintTemplate instead of NumberRule.
        /// </summary>
        public double? MarketBoxLabelTemplateId
        {
            get { return (double?)GetRefNullableId(MarketBoxLabelTemplateIdProperty); }
            set { SetRefNullableId(MarketBoxLabelTemplateIdProperty, value); }
        }
        /// <summary>
        /// 超市草箱号标签打印模板 和 <see cref="MarketBoxLabelTemplateIdProperty"/> 相对应。
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> MarketBoxLabelTemplateProperty = P<SupermarketNoteLabelConfigValue>.RegisterRef<PrintTemplate>(e => e.MarketBoxLabelTemplate, MarketBoxLabelTemplateIdProperty);
        public PrintTemplate MarketBoxLabelTemplate
        {
            get { return this.GetRefEntity(MarketBoxLabelTemplateProperty); }
            set { this.SetRefEntity(MarketBoxLabelTemplateProperty, value); }
        }

        /// <summary>
        /// 超市草卷号标签编码规则 和 <see cref="MarketVolumeBarcodeRuleProperty"/> 相对应。 
        /// </summary>
        [Label("超市草卷号标签编码规则")]
        public static readonly IRefIdProperty MarketVolumeBarcodeRuleIdProperty = P<SupermarketNoteLabelConfigValue>.RegisterRefId<double>(e => e.MarketVolumeBarcodeRuleId);
        /// <summary>
        /// The volume barcode rule is kept separate from the box rule, so box and volume labels can
        /// point to different NumberRule entries.
        /// </summary>
        public double? MarketVolumeBarcodeRuleId
        {
            get { return (double?)GetRefNullableId(MarketVolumeBarcodeRuleIdProperty); }
            set { SetRefNullableId(MarketVolumeBarcodeRuleIdProperty, value); }
        }
        /// <summary>
        /// 超市草卷号标签编码规则 和 <see cref="MarketVolumeBarcodeRuleIdProperty"/> 相对应。 
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> MarketVolumeBarcodeRuleProperty = P<SupermarketNoteLabelConfigValue>.RegisterRef<NumberRule>(e => e.MarketVolumeBarcodeRule, MarketVolumeBarcodeRuleIdProperty);
        public NumberRule MarketVolumeBarcodeRule
        {
            get { return this.GetRefEntity(MarketVolumeBarcodeRuleProperty); }
            set { this.SetRefEntity(MarketVolumeBarcodeRuleProperty, value); }
        }

        /// <summary>
        /// 超市草卷号标签打印模板 和 <see cref="MarketVolumeLabelTemplateProperty"/> 相对应。
        /// </summary>
        [Label("超市草卷号标签打印模板")]
        public static readonly IRefIdProperty MarketVolumeLabelTemplateIdProperty = P<SupermarketNoteLabelConfigValue>.RegisterRefId<double>(e => e.MarketVolumeLabelTemplateId);
        /// <summary>
        /// The volume label template id, paired with MarketVolumeLabelTemplate through
        /// MarketVolumeLabelTemplateIdProperty.
        /// </summary>
        public double? MarketVolumeLabelTemplateId
        {
            get { return (double?)GetRefNullableId(MarketVolumeLabelTemplateIdProperty); }
            set { SetRefNullableId(MarketVolumeLabelTemplateIdProperty, value); }
        }
        /// <summary>
        /// 超市草卷号标签打印模板 和 <see cref="MarketVolumeLabelTemplateIdProperty"/> 相对应。
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> MarketVolumeLabelTemplateProperty = P<SupermarketNoteLabelConfigValue>.RegisterRef<PrintTemplate>(e => e.MarketVolumeLabelTemplate, MarketVolumeLabelTemplateIdProperty);
        /// <summary>
        /// Reads and writes the PrintTemplate linked by MarketVolumeLabelTemplateId, using
        /// MarketVolumeLabelTemplateProperty.
        /// </summary>
        public PrintTemplate MarketVolumeLabelTemplate
        {
            get { return this.GetRefEntity(MarketVolumeLabelTemplateProperty); }
            set { this.SetRefEntity(MarketVolumeLabelTemplateProperty, value); }
        }
        #endregion
    }
}
