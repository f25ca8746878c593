/*
 * Defines a child entity of CombinationReplate that holds one extension property value for a
 * substitute row. Each row has a required reference to an ItemPropertyDefinition and the value
 * itself as a string. Its parent link to CombinationReplate is registered with
 * ReferenceType.Parent, and CombinationReplate exposes these rows through its lazily loaded
 * PropertyValueList. DefinitionName is a read-only view of the referenced definition's Name. The
 * config binds the entity to the COMBINATION_REPLATE_PROPERTY_VALUE table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Items
{
    /// <summary>
    /// 实体类--组合替代料的扩展属性值
    /// </summary>
    [ChildEntity]
    [Label("组合替代料属性值")]
    [DisplayMember(nameof(Value))]
    [Serializable]
    public class CombinationReplatePropertyValue : DataEntity
    {
        /// <summary>
        ///  组合替代料 Property
        /// </summary>
        [Label("组合替代料")]
        public static readonly IRefIdProperty CombinationReplateIdProperty = P<CombinationReplatePropertyValue>.RegisterRefId(e => e.CombinationReplateId, ReferenceType.Parent);
        /// <summary>
        /// 组合替代料
        /// </summary>
        public static readonly RefEntityProperty<CombinationReplate> CombinationReplateProperty = P<CombinationReplatePropertyValue>.RegisterRef(e => e.CombinationReplate, CombinationReplateIdProperty);
        /// <summary>
        /// 组合替代料
        /// </summary>
        public Double CombinationReplateId
        {
            // This is the Id of the owning CombinationReplate row. Because it is registered as a
            // Parent reference, it completes the chain from product BOM to substitute row to
            // property value.
            get { return GetRefId(CombinationReplateIdProperty); }
            set { SetRefId(CombinationReplateIdProperty, value); }
        }
        /// <summary>
        /// 组合替代料
        /// </summary>
        public CombinationReplate CombinationReplate
        {
            // CombinationReplateProperty is registered on CombinationReplateIdProperty, so setting
            // this entity and setting CombinationReplateId change the same parent link.
            get { return GetRefEntity(CombinationReplateProperty); }
            set { SetRefEntity(CombinationReplateProperty, value); }
        }

        /// <summary>
        ///  属性定义 Property
        /// </summary>
        [Label("属性定义")]
        [Required]
        public static readonly IRefIdProperty DefinitionIdProperty = P<CombinationReplatePropertyValue>.RegisterRefId(e => e.DefinitionId);
        /// <summary>
        /// 属性定义
        /// </summary>
        public static readonly RefEntityProperty<ItemPropertyDefinition> DefinitionProperty = P<CombinationReplatePropertyValue>.RegisterRef(e => e.Definition, DefinitionIdProperty);
        /// <summary>
        /// 属性定义
        /// </summary>
        public Double DefinitionId
        {
            // The required Id of the ItemPropertyDefinition that this value belongs to. Definition
            // below resolves from the same slot.
            get { return GetRefId(DefinitionIdProperty); }
            set { SetRefId(DefinitionIdProperty, value); }
        }
        /// <summary>
        /// 属性定义
        /// </summary>
        public ItemPropertyDefinition Definition
        {
            get { return GetRefEntity(DefinitionProperty); }
            set { SetRefEntity(DefinitionProperty, value); }
        }

        /// <summary>
        /// 属性名称
        /// </summary>
        [Label("属性名称")]
        public static readonly Property<String> DefinitionNameProperty = P<CombinationReplatePropertyValue>.RegisterView(e => e.DefinitionName, p => p.Definition.Name);
        /// <summary>
        /// 属性名称
        /// </summary>
        public String DefinitionName
        {
            // Getter only, read through Definition.Name. It follows DefinitionId, so changing the
            // definition reference changes this name.
            get { return GetProperty(DefinitionNameProperty); }
        }

        /// <summary>
        ///  属性值 Property
        /// </summary>
        [Label("属性值")]
        public static readonly Property<String> ValueProperty = P<CombinationReplatePropertyValue>.Register(e => e.Value);
        /// <summary>
        /// 属性值
        /// </summary>
        public String Value
        {
            // Stored as a plain String whatever the definition describes, so any typed reading of
            // it is left to the code that consumes it. DisplayMember makes this value the row's
            // display text.
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }
    }

    /// <summary>
    /// 组合替代料属性值配置
    /// </summary>
    internal class CombinationReplatePropertyValueConfig : EntityConfig<CombinationReplatePropertyValue>
    {
        protected override void ConfigMeta()
        {
            // Binds the entity to the COMBINATION_REPLATE_PROPERTY_VALUE table and maps its
            // properties with one MapAllProperties call.
            Meta.MapTable("COMBINATION_REPLATE_PROPERTY_VALUE").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
