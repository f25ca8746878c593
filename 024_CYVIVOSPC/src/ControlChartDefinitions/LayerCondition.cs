/*
 * Defines a child entity that describes one stratification condition of a control chart
 * definition. It holds the condition's name, whether it must be filled in, up to two default
 * values, whether the default may be edited, the kind of input control and an optional query
 * marker. It links to its parent ControlChartDefinition through a parent-reference id and an
 * entity reference registered on that id. An internal config binds it to the SPC_LAYER_CONDITION
 * table, and the entity is displayed by its Name.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.SPC.ControlChartDefinitions
{
    /// <summary>
    /// 层别条件
    /// </summary>
    [Label("层别条件")]
    [DisplayMember(nameof(Name))]
    [ChildEntity]
    [Serializable]
    public class LayerCondition : DataEntity
    {
        /// <summary>
        /// 层别名称
        /// </summary>
        [Label("层别名称")]
        public static readonly Property<string> NameProperty = P<LayerCondition>.Register(e => e.Name);
        public string Name
        {
            get => GetProperty(NameProperty);
            set => SetProperty(NameProperty, value);
        }

        /// <summary>
        /// 是否必填
        /// </summary>
        [Label("是否必填")]
        public static readonly Property<bool> IsRequiredProperty = P<LayerCondition>.Register(e => e.IsRequired);
        /// <summary>
        /// Both default values are stored separately from this flag; the entity itself does not
        /// choose which of them applies.
        /// </summary>
        public bool IsRequired
        {
            get => GetProperty(IsRequiredProperty);
            set => SetProperty(IsRequiredProperty, value);
        }

        /// <summary>
        /// 默认值
        /// </summary>
        [Label("默认值1")]
        public static readonly Property<string> DefaultValueProperty = P<LayerCondition>.Register(e => e.DefaultValue);
        public string DefaultValue
        {
            get => GetProperty(DefaultValueProperty);
            set => SetProperty(DefaultValueProperty, value);
        }

        /// <summary>
        /// 默认值2（非必填时）
        /// </summary>
        [Label("默认值2")]
        public static readonly Property<string> DefaultValue2Property = P<LayerCondition>.Register(e => e.DefaultValue2);
        public string DefaultValue2
        {
            get => GetProperty(DefaultValue2Property);
            set => SetProperty(DefaultValue2Property, value);
        }

        /// <summary>
        /// 默认值允许更改
        /// </summary>
        [Label("默认值允许更改")]
        public static readonly Property<bool> IsAllowEditProperty = P<LayerCondition>.Register(e => e.IsAllowEdit);
        public bool IsAllowEdit
        {
            get => GetProperty(IsAllowEditProperty);
            set => SetProperty(IsAllowEditProperty, value);
        }

        /// <summary>
        /// 编辑类型
        /// </summary>
        [Label("编辑类型")]
        public static readonly Property<ControlType> ControlTypeProperty = P<LayerCondition>.Register(e => e.ControlType);
        /// <summary>
        /// Non-nullable, unlike ConditionType below, so every condition carries an editor kind
        /// while the query marker may be absent.
        /// </summary>
        public ControlType ControlType
        {
            get => GetProperty(ControlTypeProperty);
            set => SetProperty(ControlTypeProperty, value);
        }

        /// <summary>
        /// 控制图定义ID
        /// </summary>
        [Label("控制图定义")]
        public static readonly IRefIdProperty ControlChartDefinitionIdProperty = P<LayerCondition>.RegisterRefId(e => e.ControlChartDefinitionId, ReferenceType.Parent);
        public double ControlChartDefinitionId
        {
            get => (double)GetRefId(ControlChartDefinitionIdProperty);
            set => SetRefId(ControlChartDefinitionIdProperty, value);
        }

        /// <summary>
        /// 控制图定义对象（控制图定义）
        /// </summary>
        public static readonly RefEntityProperty<ControlChartDefinition> ControlChartDefinitionProperty = P<LayerCondition>.RegisterRef(e => e.ControlChartDefinition, ControlChartDefinitionIdProperty);
        /// <summary>
        /// Registered against ControlChartDefinitionIdProperty, so assigning the parent object and
        /// assigning the id address one link.
        /// </summary>
        public ControlChartDefinition ControlChartDefinition
        {
            get => GetRefEntity(ControlChartDefinitionProperty);
            set => SetRefEntity(ControlChartDefinitionProperty, value);
        }

        /// <summary>
        /// 查询输入框的标识
        /// </summary>
        [Label("查询标识")]
        public static readonly Property<ConditionType?> ConditionTypeProperty = P<LayerCondition>.Register(e => e.ConditionType);
        /// <summary>
        /// Null when the condition has no query marker, so code that reads it must handle the
        /// missing case.
        /// </summary>
        public ConditionType? ConditionType
        {
            get => GetProperty(ConditionTypeProperty);
            set => SetProperty(ConditionTypeProperty, value);
        }
    }

    /// <summary>
    /// Internal mapping to SPC_LAYER_CONDITION; the properties are mapped before phantom support is
    /// enabled.
    /// </summary>
    internal class LayerConditionConfig : EntityConfig<LayerCondition>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SPC_LAYER_CONDITION").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
