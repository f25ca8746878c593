/*
 * Declares the dispatch task setting, bound to DispatchTask through ConfigForEntity, and its value
 * entity. DispatchTaskConfig.DefaultValue builds a new value with generation off and GenerateMode
 * set to ReportMode.UnSet. DispatchTaskConfigValue holds the generation switch, the generation
 * mode, three split switches, an auto-dispatch switch and a reference to a NumberRule. The
 * reference is stored as a nullable id property paired with an entity property. Display turns the
 * chosen rule into its name for showing the setting.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MES.TaskManagement.Dispatchs;

namespace CYVIVO.MES.TaskManagement.Configs
{
    /// <summary>
    /// 调度任务单配置：是否生成任务单、生成方式、任务单号规则与自动派工
    /// </summary>
    [DisplayName("调度任务单配置")]
    [Description("工单发放后是否生成调度任务单、按何种方式拆分任务单、任务单号生成规则以及是否自动派工")]
    [ConfigForEntity(typeof(DispatchTask))]
    public class DispatchTaskConfig : ModuleConfig<DispatchTaskConfigValue>
    {
        /// <summary>
        /// 默认不生成任务单；每次返回新的实例
        /// </summary>
        public override DispatchTaskConfigValue DefaultValue
        {
            get
            {
                // Only IsGenerate and GenerateMode are set explicitly; ByQty, BySpecification,
                // ByVirtualPart and IsAutoDispatch keep their bool default of false, and no number
                // rule is set.
                return new DispatchTaskConfigValue()
                {
                    IsGenerate = false,
                    GenerateMode = ReportMode.UnSet,
                };
            }
        }
    }

    [Serializable]
    [RootEntity]
    [Label("调度任务单配置值")]
    public class DispatchTaskConfigValue : ConfigValue
    {
        [Label("是否生成任务单")]
        public static readonly Property<bool> IsGenerateProperty = P<DispatchTaskConfigValue>.Register(e => e.IsGenerate);
        public bool IsGenerate
        {
            get { return GetProperty(IsGenerateProperty); }
            set { SetProperty(IsGenerateProperty, value); }
        }

        /// <summary>
        /// The generation mode reuses the ReportMode enum, whose UnSet member serves as the
        /// default.
        /// </summary>
        [Label("生成方式")]
        public static readonly Property<ReportMode> GenerateModeProperty = P<DispatchTaskConfigValue>.Register(e => e.GenerateMode);
        public ReportMode GenerateMode
        {
            get { return GetProperty(GenerateModeProperty); }
            set { SetProperty(GenerateModeProperty, value); }
        }

        /// <summary>
        /// The three split switches are independent bools; nothing in this class stops more than
        /// one of them being true at once.
        /// </summary>
        [Label("按数量拆分")]
        public static readonly Property<bool> ByQtyProperty = P<DispatchTaskConfigValue>.Register(e => e.ByQty);
        public bool ByQty
        {
            get { return GetProperty(ByQtyProperty); }
            set { SetProperty(ByQtyProperty, value); }
        }

        [Label("按规格拆分")]
        public static readonly Property<bool> BySpecificationProperty = P<DispatchTaskConfigValue>.Register(e => e.BySpecification);
        public bool BySpecification
        {
            get { return GetProperty(BySpecificationProperty); }
            set { SetProperty(BySpecificationProperty, value); }
        }

        [Label("按虚拟件拆分")]
        public static readonly Property<bool> ByVirtualPartProperty = P<DispatchTaskConfigValue>.Register(e => e.ByVirtualPart);
        public bool ByVirtualPart
        {
            get { return GetProperty(ByVirtualPartProperty); }
            set { SetProperty(ByVirtualPartProperty, value); }
        }

        [Label("自动派工")]
        public static readonly Property<bool> IsAutoDispatchProperty = P<DispatchTaskConfigValue>.Register(e => e.IsAutoDispatch);
        public bool IsAutoDispatch
        {
            get { return GetProperty(IsAutoDispatchProperty); }
            set { SetProperty(IsAutoDispatchProperty, value); }
        }

        /// <summary>
        /// The rule is registered as a normal reference with a double key, and the id accessor
        /// exposes it as double?, so having no rule is represented by null.
        /// </summary>
        [Label("任务单号规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<DispatchTaskConfigValue>.RegisterRefId<double>(e => e.NumberRuleId, ReferenceType.Normal);
        public double? NumberRuleId
        {
            // The nullable ref id is cast back to double?, matching the double key type given to
            // RegisterRefId.
            get { return (double?)GetRefNullableId(NumberRuleIdProperty); }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }
        /// <summary>
        /// The entity property is registered against NumberRuleIdProperty, so the NumberRule entity
        /// and NumberRuleId describe the same reference.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<DispatchTaskConfigValue>.RegisterRef<NumberRule>(e => e.NumberRule, NumberRuleIdProperty);
        public NumberRule NumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }

        /// <summary>
        /// 显示任务单号规则名称，未选择时显示 NIL
        /// </summary>
        public override string Display()
        {
            // With no rule set the text is "NIL"; with a rule whose Name is "Task No." the text is
            // "Task No.".
            return this.NumberRule == null ? "NIL" : this.NumberRule.Name;
        }
    }
}
