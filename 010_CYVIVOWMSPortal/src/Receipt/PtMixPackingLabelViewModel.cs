/*
 * Collects the settings for generating and printing mixed-packing labels. Each reference is stored
 * as an id property paired with an entity property registered against that id, so a form can bind
 * either the id or the loaded entity. The number rule and template ids are nullable and may stay
 * empty. The supplier id is a plain double.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Prints;
using CYVIVO.CSM.Suppliers;

namespace CYVIVO.WMS.Portal.Receipt
{
    /// <model>
    ///   <entity name="PtMixPackingLabelViewModel" label="混包标签" rootEntity="true">
    ///     <property name="NumberRuleId" type="RefId" refEntity="CYVIVO.Common.NumberRules.NumberRule" label="条码规则" />
    ///     <property name="Qty" type="int" label="生成个数" />
    ///     <property name="Tips" type="string" label="提示信息" />
    ///     <property name="LabelTemplateId" type="RefId" refEntity="CYVIVO.Common.Prints.PrintTemplate" label="打印模板" />
    ///     <property name="GenerateLotFlag" type="string" label="生成批标志" />
    ///     <property name="SupplierId" type="RefId" label="供应商" refEntity="CYVIVO.CSM.Suppliers.Supplier" />
    ///   </entity>
    /// </model>
    [Serializable]
    [RootEntity]
    [Label("混包标签")]
    public class PtMixPackingLabelViewModel : ViewModel
    {
        /// <summary>
        /// 条码规则属性定义
        /// </summary> 
        [Label("条码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<PtMixPackingLabelViewModel>.RegisterRefId<double>(e => e.NumberRuleId);

        /// <summary>
        /// Read and written through the nullable id accessors, so null stands for no rule chosen.
        /// </summary>
        public double? NumberRuleId
        {
            get { return (Double?)GetRefNullableId(NumberRuleIdProperty); }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }

        /// <summary>
        /// Registered against NumberRuleIdProperty, so the entity and the id describe one
        /// reference; the entity getter resolves it through that pairing.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<PtMixPackingLabelViewModel>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);

        public NumberRule NumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }
        /// <summary>
        /// 生成个数属性定义
        /// </summary> 
        [Label("生成个数")]
        public static readonly Property<int> QtyProperty = P<PtMixPackingLabelViewModel>.Register(e => e.Qty);

        /// <summary>
        /// Count of labels requested. Nothing in this class bounds it, so zero or negative values
        /// are accepted here and must be checked by whatever consumes the form.
        /// </summary>
        public int Qty
        {
            get { return GetProperty<int>(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        /// <summary>
        /// 提示信息属性定义
        /// </summary> 
        [Label("提示信息")]
        public static readonly Property<String> TipsProperty = P<PtMixPackingLabelViewModel>.Register(e => e.Tips);

        /// <summary>
        /// Plain message text held on the form, with no reference or validation attached.
        /// </summary>
        public String Tips
        {
            get { return GetProperty(TipsProperty); }
            set { SetProperty(TipsProperty, value); }
        }
        /// <summary>
        /// 打印模板属性定义
        /// </summary> 
        [Label("打印模板")]
        public static readonly IRefIdProperty LabelTemplateIdProperty = P<PtMixPackingLabelViewModel>.RegisterRefId<double>(e => e.LabelTemplateId);

        /// <summary>
        /// Nullable like NumberRuleId, so the print template may be left unselected.
        /// </summary>
        public double? LabelTemplateId
        {
            get { return (Double?)GetRefNullableId(LabelTemplateIdProperty); }
            set { SetRefNullableId(LabelTemplateIdProperty, value); }
        }

        /// <summary>
        /// Pairs the PrintTemplate entity with LabelTemplateIdProperty, so the template and its id
        /// stay one reference.
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> LabelTemplateProperty = P<PtMixPackingLabelViewModel>.RegisterRef(e => e.LabelTemplate, LabelTemplateIdProperty);

        public PrintTemplate LabelTemplate
        {
            get { return GetRefEntity(LabelTemplateProperty); }
            set { SetRefEntity(LabelTemplateProperty, value); }
        }
        /// <summary>
        /// 生成批标志属性定义
        /// </summary> 
        [Label("生成批标志")]
        public static readonly Property<String> GenerateLotFlagProperty = P<PtMixPackingLabelViewModel>.Register(e => e.GenerateLotFlag);

        /// <summary>
        /// Stored as a string rather than a bool, and this class places no limit on its value.
        /// </summary>
        public String GenerateLotFlag
        {
            get { return GetProperty(GenerateLotFlagProperty); }
            set { SetProperty(GenerateLotFlagProperty, value); }
        }
        /// <summary>
        /// 供应商属性定义
        /// </summary> 
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<PtMixPackingLabelViewModel>.RegisterRefId<double>(e => e.SupplierId);

        /// <summary>
        /// Unlike the rule and template ids, the supplier id is a non-nullable double read through
        /// GetRefId with a cast, so it has no empty state the way those two have.
        /// </summary>
        public double SupplierId
        {
            get { return (Double)GetRefId(SupplierIdProperty); }
            set { SetRefId(SupplierIdProperty, value); }
        }
        /// <summary>
        /// Pairs the Supplier entity with SupplierIdProperty, keeping the loaded supplier and its
        /// id as one reference.
        /// </summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<PtMixPackingLabelViewModel>.RegisterRef(e => e.Supplier, SupplierIdProperty);

        public Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }


    }
}
