/*
 * Defines a child entity that names one field by which control chart data is grouped, with a flag
 * marking whether that field is the time dimension for queries. Like the other definition
 * children, it links to its parent ControlChartDefinition through an id registered as a parent
 * reference and an entity reference built on that id. An internal config binds it to the
 * SPC_GROUP_FIELD table.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.SPC.ControlChartDefinitions
{
    /// <summary>
    /// 维度分组字段
    /// </summary>
    [Label("分组维度")]
    [DisplayMember(nameof(Name))]
    [ChildEntity]
    [Serializable]
    public class GroupField : DataEntity
    {
        /// <summary>
        /// 字段名称
        /// </summary>
        [Label("字段名称")]
        public static readonly Property<string> NameProperty = P<GroupField>.Register(e => e.Name);
        public string Name
        {
            get => GetProperty(NameProperty);
            set => SetProperty(NameProperty, value);
        }

        /// <summary>
        /// 是否为查询时间维度
        /// </summary>
        [Label("查询时间维度")]
        public static readonly Property<bool> IsTimeFieldProperty = P<GroupField>.Register(e => e.IsTimeField);
        /// <summary>
        /// Non-nullable, so it always reads as true or false and never as unset.
        /// </summary>
        public bool IsTimeField
        {
            get => GetProperty(IsTimeFieldProperty);
            set => SetProperty(IsTimeFieldProperty,value);
        }


        /// <summary>
        /// 控制图定义ID
        /// </summary>
        [Label("控制图定义")]
        public static readonly IRefIdProperty ControlChartDefinitionIdProperty = P<GroupField>.RegisterRefId(e => e.ControlChartDefinitionId, ReferenceType.Parent);
        public double ControlChartDefinitionId
        {
            get => (double)GetRefId(ControlChartDefinitionIdProperty);
            set => SetRefId(ControlChartDefinitionIdProperty, value);
        }

        /// <summary>
        /// 控制图定义对象（控制图定义）
        /// </summary>
        public static readonly RefEntityProperty<ControlChartDefinition> ControlChartDefinitionProperty = P<GroupField>.RegisterRef(e => e.ControlChartDefinition, ControlChartDefinitionIdProperty);
        /// <summary>
        /// Shares its link with ControlChartDefinitionId, because it was registered against that id
        /// property.
        /// </summary>
        public ControlChartDefinition ControlChartDefinition
        {
            get => GetRefEntity(ControlChartDefinitionProperty);
            set => SetRefEntity(ControlChartDefinitionProperty, value);
        }

    }

    /// <summary>
    /// Maps the table and its properties first, then enables phantoms.
    /// </summary>
    internal class GroupFieldConfig : EntityConfig<GroupField>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SPC_GROUP_FIELD").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
