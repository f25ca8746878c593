/*
 * Defines a numbering rule entity with a code and a name that are both required and not
 * duplicated, a RuleType, two child lists for rule details and print-template links, an optional
 * reference to a NumberCheck, a free-text check configuration and a read-only view of the
 * referenced check's name. Scalar properties forward to GetProperty and SetProperty, and both
 * lists load lazily on first read. The NumberCheck reference is kept as a nullable double id plus
 * an entity property registered against that id. NumberRuleConfig maps all of this to storage.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.Common.NumberRules
{
    /// <summary>
    /// 编码规则
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [DisplayMember("Name")]
    [Label("编码规则")]
    public class NumberRule : DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Required, NotDuplicate]
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<NumberRule>.Register(e => e.Code);

        /// <summary>
        /// 名称
        /// </summary>
        [Required, NotDuplicate]
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<NumberRule>.Register(e => e.Name);

        /// <summary>
        /// 类型
        /// </summary>
        [Required]
        [Label("类型")]
        public static readonly Property<RuleType> TypeProperty = P<NumberRule>.Register<RuleType>(a => a.Type, new PropertyMetadata<RuleType>());

        /// <summary>
        /// 详细
        /// </summary>
        [Label("规则明细")]
        public static ListProperty<EntityList<NumberRuleDetail>> DetailListProperty = P<NumberRule>.RegisterList(e => e.DetailList);
        /// <summary>
        /// 打印模板
        /// </summary>
        [Label("打印模板")]
        public static readonly ListProperty<EntityList<NumberRuleInTemplate>>
            TemplateListProperty = P<NumberRule>.RegisterList(e => e.TemplateList);

        /// <summary>
        /// 校验码
        /// </summary>
        [Label("校验码")]
        public static readonly IRefIdProperty NumberCheckIdProperty = P<NumberRule>.RegisterRefId<double>(i => i.NumberCheckId);
        /// <summary>
        /// 校验码
        /// </summary>
        public static readonly RefEntityProperty<NumberCheck> NumberCheckProperty = P<NumberRule>.RegisterRef(e => e.NumberCheck, NumberCheckIdProperty);

        /// <summary>
        /// 校验码配置
        /// </summary>
        [MaxLength(4000)]
        [Label("校验码配置")]
        public static readonly Property<string> NumberCheckConfigProperty = P<NumberRule>.Register(e => e.NumberCheckConfig);
        /// <summary>
        /// 校验码名称
        /// </summary>
        [Label("校验码名称")]
        public static readonly Property<string> NumberCheckNameProperty = P<NumberRule>.RegisterView(e => e.NumberCheckName, p => p.NumberCheck.Name);

        /// <summary>
        /// 构造器
        /// </summary>
        public NumberRule()
            : base()
        {
            // New rules start with Type set to RuleType.Barcode, and callers wanting another type
            // set it after construction.
            Type = RuleType.Barcode;
        }

        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            // Required and NotDuplicate on CodeProperty mean an empty code, or one already used by
            // another rule, fails validation; Name has the same two attributes.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 类型
        /// </summary>
        public RuleType Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// 详细
        /// </summary>
        public EntityList<NumberRuleDetail> DetailList
        {
            // GetLazyList fetches the details on first access. There is no setter, so details are
            // changed by editing the returned list, not by replacing it.
            get { return GetLazyList<EntityList<NumberRuleDetail>>(DetailListProperty); }
        }
        /// <summary>
        /// 模板
        /// </summary>
        public EntityList<NumberRuleInTemplate> TemplateList
        {
            get
            {
                // Uses the same lazy pattern as DetailList, so template links are fetched on first
                // read and edited in place.
                return GetLazyList<EntityList<NumberRuleInTemplate>>(TemplateListProperty);
            }
        }
        /// <summary>
        /// 校验码
        /// </summary>
        public double? NumberCheckId
        {
            // The id is registered as double, so the getter casts the nullable id back to double?.
            // Null means no check code is assigned.
            get { return (double?)GetRefNullableId(NumberCheckIdProperty); }
            // NumberCheckProperty was registered against NumberCheckIdProperty, so setting this id
            // and setting NumberCheck address the same reference.
            set { SetRefNullableId(NumberCheckIdProperty, value); }
        }

        /// <summary>
        /// 校验码
        /// </summary>
        public NumberCheck NumberCheck
        {
            // Returns the NumberCheck identified by the current NumberCheckId.
            get { return GetRefEntity(NumberCheckProperty); }
            set { SetRefEntity(NumberCheckProperty, value); }
        }

        /// <summary>
        /// 校验码配置
        /// </summary>
        public string NumberCheckConfig
        {
            // This is free text of up to 4000 characters, limited by MaxLength and by the column
            // length in NumberRuleConfig. Nothing in this entity parses it.
            get { return GetProperty(NumberCheckConfigProperty); }
            set { SetProperty(NumberCheckConfigProperty, value); }
        }

        /// <summary>
        /// 校验码名称
        /// </summary>
        public string NumberCheckName
        {
            get
            {
                // This is a view property defined as NumberCheck.Name. It has no setter, so its
                // value follows the referenced check.
                return GetProperty(NumberCheckNameProperty);
            }
        }
    }
}
