/*
 * Holds the form inputs for printing labels in a batch: an ASN number, packing unit, pack
 * quantity, custom-pack switch, print template, number rule, lot flag, a string of detail ids and
 * an entity name, plus a tip message. Each public property reads and writes a value slot keyed by
 * its static registered property. Packing unit, template and number rule each have an id property
 * registered as a lookup and an entity property registered against that id, so the id and the
 * entity describe one reference.
 */
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.Packages;
using System;

namespace CYVIVO.WMS.Receipt.Labels.ViewModels
{
    /// <summary>
    /// 批量打印
    /// </summary>
    [Serializable, RootEntity, Label("批量打印标签")]
    public class BatchPrintViewModel : ViewModel
    {
        #region Properties & constructors

        /// <summary>
        /// ASN单号
        /// </summary>
        [Label("ASN单号")]
        public static readonly Property<string> AsnNoProperty = P<BatchPrintViewModel>.Register(e => e.AsnNo);
        /// <summary>
        /// ASN单号
        /// </summary>
        public string AsnNo
        {
            // The value lives in the managed slot for AsnNoProperty, not in a backing field, so
            // anything that works on registered properties sees it.
            get { return GetProperty(AsnNoProperty); }
            set { this.SetProperty(AsnNoProperty, value); }
        }

        /// <summary>
        /// 提示信息
        /// </summary>
        [Label("提示信息")]
        public static readonly Property<string> TipMessageProperty = P<BatchPrintViewModel>.Register(e => e.TipMessage);
        /// <summary>
        /// 提示信息
        /// </summary>
        public string TipMessage
        {
            // A free-text message string; nothing in this class sets it.
            get { return GetProperty(TipMessageProperty); }
            set { this.SetProperty(TipMessageProperty, value); }
        }

        /// <summary>
        /// 包装单位Id
        /// </summary>
        [Label("包装单位")]
        public static readonly IRefIdProperty PackingUnitIdProperty = P<BatchPrintViewModel>.RegisterRefId(e => e.PackingUnitId, ReferenceType.Lookup);
        /// <summary>
        /// 包装单位
        /// </summary>
        public static readonly RefEntityProperty<PackingUnit> PackingUnitProperty = P<BatchPrintViewModel>.RegisterRef(e => e.PackingUnit, PackingUnitIdProperty);
        /// <summary>
        /// 包装单位Id
        /// </summary>
        public double? PackingUnitId
        {
            // Nullable, so null can mean that no packing unit is chosen.
            get { return GetRefNullableId(PackingUnitIdProperty); }
            // The conditional passes a set value through and keeps null as null, so 3.0 is stored
            // as 3.0 and null as null.
            set { SetRefNullableId(PackingUnitIdProperty, value.HasValue ? value.Value : (double?)null); }
        }
        /// <summary>
        /// 包装单位
        /// </summary>
        public PackingUnit PackingUnit
        {
            // PackingUnitProperty was registered with PackingUnitIdProperty, so this entity and
            // PackingUnitId refer to the same reference.
            get { return GetRefEntity(PackingUnitProperty); }
            set { SetRefEntity(PackingUnitProperty, value); }
        }

        /// <summary>
        /// 包装单位名称
        /// </summary>
        [Label("包装单位名称")]
        public static readonly Property<string> PackingUnitNameProperty = P<BatchPrintViewModel>.Register(e => e.PackingUnitName);
        /// <summary>
        /// 包装单位名称
        /// </summary>
        public string PackingUnitName
        {
            // A separate string slot; this class does not fill it from PackingUnit, so the name
            // and the reference can differ if only one is set.
            get { return GetProperty(PackingUnitNameProperty); }
            set { this.SetProperty(PackingUnitNameProperty, value); }
        }

        /// <summary>
        /// 包装数量
        /// </summary>
        [Label("包装数量")]
        public static readonly Property<decimal?> PackQtyProperty = P<BatchPrintViewModel>.Register(e => e.PackQty);
        /// <summary>
        /// 包装数量
        /// </summary>
        [MinValue(0)]
        public decimal? PackQty
        {
            // MinValue(0) states a lower bound of 0 on the quantity, while the nullable type still
            // allows the field to be left empty.
            get { return GetProperty(PackQtyProperty); }
            set { this.SetProperty(PackQtyProperty, value); }
        }

        /// <summary>
        /// 自定义包装
        /// </summary>
        [Label("自定义包装")]
        public static readonly Property<bool> IsCustomerPackProperty = P<BatchPrintViewModel>.Register(e => e.IsCustomerPack);
        /// <summary>
        /// 自定义包装
        /// </summary>
        public bool IsCustomerPack
        {
            // Unlike the id properties, this is a non-nullable bool, so it has no empty state.
            get { return GetProperty(IsCustomerPackProperty); }
            set { SetProperty(IsCustomerPackProperty, value); }
        }

        /// <summary>
        /// 打印模板
        /// </summary>
        [Label("打印模板")]
        public static readonly IRefIdProperty LabelTemplateIdProperty = P<BatchPrintViewModel>.RegisterRefId(e => e.LabelTemplateId, ReferenceType.Lookup);
        /// <summary>
        /// 打印模板
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> LabelTemplateProperty = P<BatchPrintViewModel>.RegisterRef(e => e.LabelTemplate, LabelTemplateIdProperty);
        /// <summary>
        /// 打印模板
        /// </summary>
        public double? LabelTemplateId
        {
            // The nullable id lets the template be left unset.
            get { return GetRefNullableId(LabelTemplateIdProperty); }
            // value ?? default(double?) turns null into null, so the value is stored unchanged,
            // for example 7.0 stays 7.0.
            set { SetRefNullableId(LabelTemplateIdProperty, value ?? default(double?)); }
        }
        /// <summary>
        /// 打印模板
        /// </summary>
        public PrintTemplate LabelTemplate
        {
            // Resolved through LabelTemplateIdProperty, so assigning a template and assigning its
            // id affect one reference.
            get { return GetRefEntity(LabelTemplateProperty); }
            set { SetRefEntity(LabelTemplateProperty, value); }
        }

        /// <summary>
        /// 打印模板名称
        /// </summary>
        [Label("打印模板名称")]
        public static readonly Property<string> LabelTemplateNameProperty = P<BatchPrintViewModel>.Register(e => e.LabelTemplateName);
        /// <summary>
        /// 打印模板名称
        /// </summary>
        public string LabelTemplateName
        {
            // Kept apart from LabelTemplate; this class does not copy the template's name into it.
            get { return GetProperty(LabelTemplateNameProperty); }
            set { this.SetProperty(LabelTemplateNameProperty, value); }
        }

        /// <summary>
        /// 默认编码规则
        /// </summary>
        [Label("默认编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<BatchPrintViewModel>.RegisterRefId(e => e.NumberRuleId, ReferenceType.Lookup);
        /// <summary>
        /// Links the NumberRule entity to NumberRuleIdProperty; unlike the id property, it carries
        /// no Label attribute.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<BatchPrintViewModel>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);

        /// <summary>
        /// 默认编码规则
        /// </summary>
        public double? NumberRuleId
        {
            // The rule id is nullable, so no number rule need be chosen.
            get { return GetRefNullableId(NumberRuleIdProperty); }
            // Same null pass-through as the template id setter.
            set { SetRefNullableId(NumberRuleIdProperty, value ?? default(double?)); }
        }
        /// <summary>
        /// 编码规则
        /// </summary>
        public NumberRule NumberRule
        {
            // Reads the entity through NumberRuleProperty, so it follows whatever NumberRuleId
            // holds.
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }

        /// <summary>
        /// 编码规则名称
        /// </summary>
        [Label("编码规则名称")]
        public static readonly Property<string> NumberRuleNameProperty = P<BatchPrintViewModel>.Register(e => e.NumberRuleName);
        /// <summary>
        /// 编码规则名称
        /// </summary>
        public string NumberRuleName
        {
            // A plain string, separate from the NumberRule reference.
            get { return GetProperty(NumberRuleNameProperty); }
            set { this.SetProperty(NumberRuleNameProperty, value); }
        }

        /// <summary>
        /// 批标志
        /// </summary>
        [Label("批标志")]
        public static readonly Property<string> GenerateLotFlagProperty = P<BatchPrintViewModel>.Register(e => e.GenerateLotFlag);
        /// <summary>
        /// 批标志
        /// </summary>
        public string GenerateLotFlag
        {
            // Stored as a string, not a bool, so any text value is kept as given.
            get { return GetProperty(GenerateLotFlagProperty); }
            set { this.SetProperty(GenerateLotFlagProperty, value); }
        }

        /// <summary>
        /// 明细Id
        /// </summary>
        [Label("明细Id集合")]
        public static readonly Property<string> DtlIdsProperty = P<BatchPrintViewModel>.Register(e => e.DtlIds);
        /// <summary>
        /// 明细Id
        /// </summary>
        public string DtlIds
        {
            // Several detail ids are held in one string; this class neither splits nor checks it.
            get { return GetProperty(DtlIdsProperty); }
            set { this.SetProperty(DtlIdsProperty, value); }
        }

        /// <summary>
        /// 实体名称
        /// </summary>
        [Label("实体名称")]
        public static readonly Property<string> EntityNameProperty = P<BatchPrintViewModel>.Register(e => e.EntityName);
        /// <summary>
        /// 实体名称
        /// </summary>
        public string EntityName
        {
            // A plain string with no check against any entity type in this class.
            get { return GetProperty(EntityNameProperty); }
            set { this.SetProperty(EntityNameProperty, value); }
        }
        #endregion
    }
}
