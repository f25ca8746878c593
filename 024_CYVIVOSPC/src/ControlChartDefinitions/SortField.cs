/*
 * Defines a child entity that names one field used to order a control chart definition's data, and
 * is displayed by that name. It reaches its parent ControlChartDefinition through an id registered
 * as a parent reference and an entity reference registered on top of that id. An internal config
 * binds it to the SPC_SORT_FIELD table.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.SPC.ControlChartDefinitions
{
    /// <summary>
    /// 排序字段
    /// </summary>
    [Label("数据排序")]
    [DisplayMember(nameof(Name))]
    [ChildEntity]
    [Serializable]
    public class SortField : DataEntity
    {
        /// <summary>
        /// 字段名称
        /// </summary>
        [Label("字段名称")]
        public static readonly Property<string> NameProperty = P<SortField>.Register(e => e.Name);
        public string Name
        {
            get => GetProperty(NameProperty);
            set => SetProperty(NameProperty, value);
        }


        /// <summary>
        /// 控制图定义ID
        /// </summary>
        [Label("控制图定义")]
        public static readonly IRefIdProperty ControlChartDefinitionIdProperty = P<SortField>.RegisterRefId(e => e.ControlChartDefinitionId, ReferenceType.Parent);
        public double ControlChartDefinitionId
        {
            get => (double)GetRefId(ControlChartDefinitionIdProperty);
            set => SetRefId(ControlChartDefinitionIdProperty, value);
        }

        /// <summary>
        /// 控制图定义对象（控制图定义）
        /// </summary>
        public static readonly RefEntityProperty<ControlChartDefinition> ControlChartDefinitionProperty = P<SortField>.RegisterRef(e => e.ControlChartDefinition, ControlChartDefinitionIdProperty);
        /// <summary>
        /// Shares its link with ControlChartDefinitionId, so setting either the object or the id
        /// changes the same parent reference.
        /// </summary>
        public ControlChartDefinition ControlChartDefinition
        {
            get => GetRefEntity(ControlChartDefinitionProperty);
            set => SetRefEntity(ControlChartDefinitionProperty, value);
        }
     
      
    }

    /// <summary>
    /// Maps the table first and then enables phantoms, in the same order as the other definition
    /// children.
    /// </summary>
    internal class SortFieldConfig : EntityConfig<SortField>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SPC_SORT_FIELD").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
