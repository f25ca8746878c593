/*
 * Defines a child entity that pairs a standard field name with a data table field name under one
 * control chart definition, and its table mapping. The parent link is held twice: an id property
 * registered as a parent reference, and an entity property registered on top of that id. Both
 * therefore address the same link to the owning definition, and the entity is displayed by its
 * DataField.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.SPC.ControlChartDefinitions
{
    /// <summary>
    /// 数据字段映射字段
    /// </summary>
    [Label("数据关联")]
    [DisplayMember(nameof(DataField))]
    [ChildEntity]
    [Serializable]
    public class DataSourceField : DataEntity
    {
        /// <summary>
        /// 标准表字段
        /// </summary>
        [Label("标准表字段")]
        public static readonly Property<string> StandardFieldProperty = P<DataSourceField>.Register(e => e.StandardField);
        public string StandardField
        {
            get => GetProperty(StandardFieldProperty);
            set => SetProperty(StandardFieldProperty, value);
        }

        /// <summary>
        /// 数据表字段
        /// </summary>
        [Label("数据表字段")]
        public static readonly Property<string> DataFieldProperty = P<DataSourceField>.Register(e => e.DataField);
        public string DataField
        {
            get => GetProperty(DataFieldProperty);
            set => SetProperty(DataFieldProperty, value);
        }

        /// <summary>
        /// 控制图定义ID
        /// </summary>
        [Label("控制图定义")]
        public static readonly IRefIdProperty ControlChartDefinitionIdProperty = P<DataSourceField>.RegisterRefId(e => e.ControlChartDefinitionId,ReferenceType.Parent);
        public double ControlChartDefinitionId
        {
            get => (double)GetRefId(ControlChartDefinitionIdProperty);
            set => SetRefId(ControlChartDefinitionIdProperty, value);
        }

        /// <summary>
        /// 控制图定义对象（控制图定义）
        /// </summary>
        public static readonly RefEntityProperty<ControlChartDefinition> ControlChartDefinitionProperty = P<DataSourceField>.RegisterRef(e => e.ControlChartDefinition, ControlChartDefinitionIdProperty);
        /// <summary>
        /// Registered against ControlChartDefinitionIdProperty, so assigning the parent object and
        /// assigning the id change one link.
        /// </summary>
        public ControlChartDefinition ControlChartDefinition
        {
            get => GetRefEntity(ControlChartDefinitionProperty);
            set => SetRefEntity(ControlChartDefinitionProperty, value);
        }



    }

    /// <summary>
    /// Internal mapping that binds the entity to the SPC_DATA_SOURCE_FIELD table and maps its
    /// properties, then switches on phantom support.
    /// </summary>
    internal class DataSourceFieldConfig : EntityConfig<DataSourceField>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SPC_DATA_SOURCE_FIELD").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
