/*
 * Defines a selectable module configuration for label generation. The config class hands out a
 * default value object, and the value entity stores references to one number rule and four print
 * templates. Each reference is registered twice: once as a double id property and once as an
 * entity property tied to that id, so code can work with either the id or the entity through the
 * same registered pair. The property accessors hold no logic of their own, and every get and set
 * goes through the base ConfigValue helpers with the matching static property object.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
namespace CYVIVO.MES.LawnWorkOrders.Configs
{
    /// <summary>
    /// 标签生成配置项
    /// </summary>
    [DisplayName("标签生成配置")]
    [Description("用于选择标签生成配置")]
    public class LabelGenerationConfig : ModuleConfig<LabelGenerationConfigValue>
    {
        #region Field

        /// <summary>
        /// Created once when this config object is built, so DefaultValue returns the same instance
        /// on every call and changes made to it stay visible through that getter.
        /// </summary>
        private readonly LabelGenerationConfigValue defaultValue = new LabelGenerationConfigValue();

        #endregion

        #region Property

        /// <summary>
        /// 默认配置值
        /// </summary>
        public override LabelGenerationConfigValue DefaultValue
        {
            get
            {
                return defaultValue;
            }
        }
        #endregion
    }

    /// <summary>
    /// 标签生成配置实体
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("标签生成配置值")]
    public class LabelGenerationConfigValue : ConfigValue
    {
        #region Field

        /// <summary>
        /// 大卷码编码规则
        /// </summary>
        [Label("大货卷号标签编码规则")]
        public static readonly IRefIdProperty BigVolumeBarcodeRuleIdProperty = P<LabelGenerationConfigValue>.RegisterRefId<double>(e => e.BigVolumeBarcodeRuleId);
        /// <summary>
        /// This call passes in BigVolumeBarcodeRuleIdProperty, which must already hold its value.
        /// Static field initialisers run in textual order, so the id property has to stay declared
        /// above this line.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> BigVolumeBarcodeRuleProperty = P<LabelGenerationConfigValue>.RegisterRef(e => e.BigVolumeBarcodeRule, BigVolumeBarcodeRuleIdProperty);
        /// <summary>
        /// 大卷码标签打印模板
        /// </summary>
        [Label("大货卷号标签打印模板")]
        public static readonly IRefIdProperty BigVolumeLabelTemplateIdProperty = P<LabelGenerationConfigValue>.RegisterRefId<double>(e => e.BigVolumeLabelTemplateId);
        /// <summary>
        /// Paired with BigVolumeLabelTemplateIdProperty in the same way, and for the same reason it
        /// is declared after that field.
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> BigVolumeLabelTemplateProperty = P<LabelGenerationConfigValue>.RegisterRef(e => e.BigVolumeLabelTemplate, BigVolumeLabelTemplateIdProperty);
        /// <summary>
        /// 标签袋打印模板
        /// </summary>
        [Label("标签袋打印模板")]
        public static readonly IRefIdProperty LabelBagTemplateIdProperty = P<LabelGenerationConfigValue>.RegisterRefId<double>(e => e.LabelBagTemplateId);
        public static readonly RefEntityProperty<PrintTemplate> LabelBagTemplateProperty = P<LabelGenerationConfigValue>.RegisterRef(e => e.LabelBagTemplate, LabelBagTemplateIdProperty);
        /// <summary>
        /// 退料标签打印模板
        /// </summary>
        [Label("退料标签打印模板")]
        public static readonly IRefIdProperty RtLabelTemplateIdProperty = P<LabelGenerationConfigValue>.RegisterRefId<double>(e => e.RtLabelTemplateId);
        /// <summary>
        /// Ties the return-material template entity to RtLabelTemplateIdProperty, following the
        /// same id-then-entity registration order as the other pairs.
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> RtLabelTemplateProperty = P<LabelGenerationConfigValue>.RegisterRef(e => e.RtLabelTemplate, RtLabelTemplateIdProperty);
        /// <summary>
        /// 报工明细标签打印模板
        /// </summary>
        [Label("报工明细标签打印模板")]
        public static readonly IRefIdProperty SupLabelTemplateIdProperty = P<LabelGenerationConfigValue>.RegisterRefId<double>(e => e.SupLabelTemplateId);
        public static readonly RefEntityProperty<PrintTemplate> SupLabelTemplateProperty = P<LabelGenerationConfigValue>.RegisterRef(e => e.SupLabelTemplate, SupLabelTemplateIdProperty);

        #endregion

        #region Property

        /// <summary>
        /// 大卷码编码规则
        /// </summary>
        public double? BigVolumeBarcodeRuleId
        {
            // Null means no number rule is chosen. The cast turns the helper's result back into
            // double? because the id was registered as double.
            get { return (double?)GetRefNullableId(BigVolumeBarcodeRuleIdProperty); }
            set { SetRefNullableId(BigVolumeBarcodeRuleIdProperty, value); }
        }
        public CYVIVO.Common.NumberRules.NumberRule BigVolumeBarcodeRule
        {
            // Resolves the NumberRule through the entity property whose id comes from
            // BigVolumeBarcodeRuleIdProperty, so this property and BigVolumeBarcodeRuleId read the
            // same stored reference.
            get { return GetRefEntity<CYVIVO.Common.NumberRules.NumberRule>(BigVolumeBarcodeRuleProperty); }
            set { SetRefEntity(BigVolumeBarcodeRuleProperty, value); }
        }
        /// <summary>
        /// 大卷码标签打印模板
        /// </summary>
        public double? BigVolumeLabelTemplateId
        {
            // Null when no big-volume label template is chosen; setting it changes which template
            // BigVolumeLabelTemplate resolves to.
            get { return (double?)GetRefNullableId(BigVolumeLabelTemplateIdProperty); }
            set { SetRefNullableId(BigVolumeLabelTemplateIdProperty, value); }
        }
        public CYVIVO.Common.Prints.PrintTemplate BigVolumeLabelTemplate
        {
            get { return GetRefEntity<CYVIVO.Common.Prints.PrintTemplate>(BigVolumeLabelTemplateProperty); }
            set { SetRefEntity(BigVolumeLabelTemplateProperty, value); }
        }
        /// <summary>
        /// 标签袋打印模板
        /// </summary>
        public double? LabelBagTemplateId
        {
            get { return (double?)GetRefNullableId(LabelBagTemplateIdProperty); }
            set { SetRefNullableId(LabelBagTemplateIdProperty, value); }
        }
        public CYVIVO.Common.Prints.PrintTemplate LabelBagTemplate
        {
            get { return GetRefEntity<CYVIVO.Common.Prints.PrintTemplate>(LabelBagTemplateProperty); }
            set { SetRefEntity(LabelBagTemplateProperty, value); }
        }
        /// <summary>
        /// 退料标签打印模板
        /// </summary>
        public double? RtLabelTemplateId
        {
            // Goes through GetRefId and SetRefId rather than the nullable helpers used by the
            // three ids above, while the declared type is still double?.
            get { return (double?)GetRefId(RtLabelTemplateIdProperty); }
            set { SetRefId(RtLabelTemplateIdProperty, value); }
        }
        public CYVIVO.Common.Prints.PrintTemplate RtLabelTemplate
        {
            get { return GetRefEntity<CYVIVO.Common.Prints.PrintTemplate>(RtLabelTemplateProperty); }
            set { SetRefEntity(RtLabelTemplateProperty, value); }
        }
        /// <summary>
        /// 报工明细标签打印模板
        /// </summary>
        public double? SupLabelTemplateId
        {
            get { return (double?)GetRefId(SupLabelTemplateIdProperty); }
            set { SetRefId(SupLabelTemplateIdProperty, value); }
        }
        public CYVIVO.Common.Prints.PrintTemplate SupLabelTemplate
        {
            get { return GetRefEntity<CYVIVO.Common.Prints.PrintTemplate>(SupLabelTemplateProperty); }
            set { SetRefEntity(SupLabelTemplateProperty, value); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// 标签生成配置实体
        /// </summary>
        public LabelGenerationConfigValue()
            : base() { }

        #endregion
    }
}
