/*
 * Holds the inputs of a mixed-packing label screen: a barcode number rule, how many labels to
 * generate, a print template, a lot-generation flag and a tip text. Each value sits behind a
 * static descriptor registered through P<MixPackingLabelViewModel>, and the accessors read and
 * write through GetProperty/SetProperty or the reference helpers rather than backing fields. Each
 * of the two references is split into an id descriptor and an entity descriptor tied to that id,
 * so a rule or template can be set either by id or by object.
 */
using CYVIVO.Common;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Receipt.Labels.ViewModels
{
    /// <summary>
    /// 混包标签
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("混包标签")]
    public class MixPackingLabelViewModel : ViewModel
    {
        //定义 条码规则
        [Label("条码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<MixPackingLabelViewModel>.RegisterRefId(e => e.NumberRuleId);
        /// <summary>
        /// The entity descriptor is registered with NumberRuleIdProperty, which ties the NumberRule
        /// object to the stored id, and both accessors below go through this pair.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<MixPackingLabelViewModel>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);
        public double? NumberRuleId
        {
            // The id comes back through the nullable reference helper and is cast to double?, so
            // callers must handle a rule that has not been chosen.
            get { return (double?)GetRefNullableId(NumberRuleIdProperty); }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }
        public NumberRule NumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }

        //定义 生成个数
        [Label("生成个数")]
        public static readonly Property<int> QtyProperty = P<MixPackingLabelViewModel>.Register(e => e.Qty);
        /// <summary>
        /// Qty is a plain int with no range attribute, so this type does not reject zero or
        /// negative counts.
        /// </summary>
        public int Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        //定义 提示
        [Label("提示信息")]
        public static readonly Property<string> TipsProperty = P<MixPackingLabelViewModel>.Register(e => e.Tips);
        public string Tips
        {
            get { return GetProperty(TipsProperty); }
            set { SetProperty(TipsProperty, value); }
        }

        //定义 打印模板
        [Label("打印模板")]
        public static readonly IRefIdProperty LabelTemplateIdProperty = P<MixPackingLabelViewModel>.RegisterRefId(e => e.LabelTemplateId);
        /// <summary>
        /// Same id-plus-entity pairing as the number rule: LabelTemplateProperty is tied to
        /// LabelTemplateIdProperty, so setting either side goes through the same reference.
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> LabelTemplateProperty = P<MixPackingLabelViewModel>.RegisterRef(e => e.LabelTemplate, LabelTemplateIdProperty);
        public double? LabelTemplateId
        {
            get { return (double?)GetRefNullableId(LabelTemplateIdProperty); }
            set { SetRefNullableId(LabelTemplateIdProperty, value); }
        }
        public PrintTemplate LabelTemplate
        {
            get { return GetRefEntity(LabelTemplateProperty); }
            set { SetRefEntity(LabelTemplateProperty, value); }
        }

        //定义 生成批标志
        [Label("生成批标志")]
        public static readonly Property<string> GenerateLotFlagProperty = P<MixPackingLabelViewModel>.Register(e => e.GenerateLotFlag);
        /// <summary>
        /// The lot flag is free text; this class defines no allowed values for it.
        /// </summary>
        public string GenerateLotFlag
        {
            get { return GetProperty(GenerateLotFlagProperty); }
            set { SetProperty(GenerateLotFlagProperty, value); }
        }
    }
}
