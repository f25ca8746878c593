/*
 * Holds the module setting that picks the print template for pattern grass labels. The value keeps
 * a nullable template id and the linked PrintTemplate entity, and Display turns the chosen
 * template's file name into a one-line summary.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using System.ComponentModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.SilkWorkOrders.Configs
{

    [DisplayName("图案草标签生成打印配置")]
    [Description("用于选择图案草标签生成打印配置")]
    public class PatternGrassNoteLabelConfig : ModuleConfig<PatternGrassNoteLabelConfigValue>
    {

        public override PatternGrassNoteLabelConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
        /// <summary>
        /// The initialiser is empty, so no template id is set by default, and this one instance is
        /// returned on every DefaultValue read.
        /// </summary>
        private readonly PatternGrassNoteLabelConfigValue defaultValue = new PatternGrassNoteLabelConfigValue()
        {
        };
    }
    /// <summary>
    /// 聚合配置
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("图案草标签生成打印配置")]
    public class PatternGrassNoteLabelConfigValue : ConfigValue
    {
        /// <summary>
        /// 图案草标签打印模板
        /// </summary>
        [Label("图案草标签打印模板")]
        public static readonly IRefIdProperty PatternGrassTemplateIdProperty = P<PatternGrassNoteLabelConfigValue>.RegisterRefId(e => e.PatternGrassTemplateId);
        public double? PatternGrassTemplateId
        {
            get { return GetRefNullableId(PatternGrassTemplateIdProperty); }
            set { SetRefNullableId(PatternGrassTemplateIdProperty, value); }
        }
        /// <summary>
        /// Linked through PatternGrassTemplateIdProperty, so this entity and the id above refer to
        /// the same template.
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> PatternGrassTemplateProperty = P<PatternGrassNoteLabelConfigValue>.RegisterRef(e => e.PatternGrassTemplate, PatternGrassTemplateIdProperty);
        public PrintTemplate PatternGrassTemplate
        {
            get { return GetRefEntity(PatternGrassTemplateProperty); }
            set { SetRefEntity(PatternGrassTemplateProperty, value); }
        }

        public override string Display()
        {
            // "NIL" marks a missing template. If a template exists but its FileName is null, the
            // interpolation below yields an empty name instead.
            string tempName = PatternGrassTemplate==null?"NIL": PatternGrassTemplate.FileName;
            return $"图案草标签打印模版：{tempName}";
        }

    }

}
