/*
 * Groups the print settings an item points to: an optional label template, an optional packing
 * list template and an optional barcode number rule. Both templates are PrintTemplate records.
 * Each reference is stored as a nullable id property, and an entity property registered over that
 * id exposes the referenced record. LabelPrintTemplateConfig maps every property to a table.
 */
using System;
using CYVIVO;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Items
{
    /// <summary>
    /// 标签打印模板设置（标签模板、装箱单模板）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("标签打印模板")]
    public class LabelPrintTemplate : DataEntity
    {
        #region Properties

        /// <summary>
        /// 标签模板Id
        /// </summary>
        public static readonly IRefIdProperty LabelTemplateIdProperty = P<LabelPrintTemplate>.RegisterRefId(e => e.LabelTemplateId, ReferenceType.Normal);
        /// <summary>
        /// Null when no label template is chosen. This id and LabelTemplate below are the same
        /// reference.
        /// </summary>
        public double? LabelTemplateId
        {
            get { return GetRefNullableId(LabelTemplateIdProperty); }
            set { SetRefId(LabelTemplateIdProperty, value); }
        }

        /// <summary>
        /// 标签模板
        /// </summary>
        [Label("标签模板")]
        public static readonly RefEntityProperty<PrintTemplate> LabelTemplateProperty = P<LabelPrintTemplate>.RegisterRef(e => e.LabelTemplate, LabelTemplateIdProperty);
        public PrintTemplate LabelTemplate
        {
            get { return GetRefEntity(LabelTemplateProperty); }
            set { SetRefEntity(LabelTemplateProperty, value); }
        }

        /// <summary>
        /// 装箱单模板Id
        /// </summary>
        public static readonly IRefIdProperty PackingTemplateIdProperty = P<LabelPrintTemplate>.RegisterRefId(e => e.PackingTemplateId, ReferenceType.Normal);
        /// <summary>
        /// Kept apart from LabelTemplateId, so a label and a packing list can use different
        /// PrintTemplate records or the same one.
        /// </summary>
        public double? PackingTemplateId
        {
            get { return GetRefNullableId(PackingTemplateIdProperty); }
            set { SetRefId(PackingTemplateIdProperty, value); }
        }

        /// <summary>
        /// 装箱单模板
        /// </summary>
        [Label("装箱单模板")]
        public static readonly RefEntityProperty<PrintTemplate> PackingTemplateProperty = P<LabelPrintTemplate>.RegisterRef(e => e.PackingTemplate, PackingTemplateIdProperty);
        public PrintTemplate PackingTemplate
        {
            get { return GetRefEntity(PackingTemplateProperty); }
            set { SetRefEntity(PackingTemplateProperty, value); }
        }

        /// <summary>
        /// 条码规则Id
        /// </summary>
        public static readonly IRefIdProperty NumberRuleIdProperty = P<LabelPrintTemplate>.RegisterRefId(e => e.NumberRuleId, ReferenceType.Normal);
        /// <summary>
        /// Null leaves the template without a barcode number rule; NumberRule below resolves it.
        /// </summary>
        public double? NumberRuleId
        {
            get { return GetRefNullableId(NumberRuleIdProperty); }
            set { SetRefId(NumberRuleIdProperty, value); }
        }

        /// <summary>
        /// 条码规则
        /// </summary>
        [Label("条码规则")]
        public static readonly RefEntityProperty<CYVIVO.Common.NumberRules.NumberRule> NumberRuleProperty = P<LabelPrintTemplate>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);
        /// <summary>
        /// The type is written with its full namespace because CYVIVO.Common.NumberRules is not
        /// among the using directives.
        /// </summary>
        public CYVIVO.Common.NumberRules.NumberRule NumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }

        #endregion
    }

    internal class LabelPrintTemplateConfig : EntityConfig<LabelPrintTemplate>
    {
        protected override void ConfigMeta()
        {
            // MapTable is given no table name here, unlike the configs for ITEM, WO and
            // INTERFACE_LOG, which pass theirs explicitly.
            Meta.MapTable().MapAllProperties();
        }
    }
}
