/*
 * Child entity that records one property of a described entity: display name, property name,
 * column name, type and declaring type strings. It also holds a reference to its parent
 * EntityMetadata. The reference is built from two registered descriptors: a nullable double id
 * registered as a Parent reference, and an entity reference registered over that same id. So
 * EntityMetadataId and EntityMetadata describe one link. EntityPropertyMetadataConfig maps the
 * entity to MDA_ENTITY_PROP_META and resizes three of its columns.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Serialization;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.Mda.Metadatas.Domain
{
    /// <summary>
    /// 实体属性元数据
    /// </summary>
    [DisplayMember("Name")]
    [Serializable]
    [ChildEntity]
    [Label("实体属性元数据")]
    public class EntityPropertyMetadata : DataEntity
    {
        /// <summary>
        /// 名称 
        /// </summary>
        [MaxLength(255)]
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<EntityPropertyMetadata>.Register(e => e.Name);
        /// <summary>
        /// 属性 
        /// </summary>
        [MaxLength(255)]
        [Label("属性")]
        public static readonly Property<string> PropertyProperty = P<EntityPropertyMetadata>.Register(e => e.Property);
        /// <summary>
        /// 字段名 
        /// </summary>
        [MaxLength(255)]
        [Label("字段名")]
        public static readonly Property<string> FieldNameProperty = P<EntityPropertyMetadata>.Register(e => e.FieldName);
        /// <summary>
        /// 类型 
        /// </summary>
        [MaxLength(2000)]
        [Label("类型")]
        public static readonly Property<string> TypeProperty = P<EntityPropertyMetadata>.Register(e => e.Type);
        /// <summary>
        /// 声明类型 
        /// </summary>
        [MaxLength(255)]
        [Label("声明类型")]
        public static readonly Property<string> DeclareTypeProperty = P<EntityPropertyMetadata>.Register(e => e.DeclareType);
        /// <summary>
        /// 实体元数据id
        /// </summary>
        public static readonly IRefIdProperty EntityMetadataIdProperty = P<EntityPropertyMetadata>.RegisterRefId(e => e.EntityMetadataId, ReferenceType.Parent);
        /// <summary>
        /// 实体元数据
        /// </summary>
        public static readonly RefEntityProperty<EntityMetadata> EntityMetadataProperty = P<EntityPropertyMetadata>.RegisterRef(e => e.EntityMetadata, EntityMetadataIdProperty);

        /// <summary>
        /// parameterless constructor
        /// </summary>
        public EntityPropertyMetadata()
        {
        }

        #region

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            // The attribute allows 255 characters, but EntityPropertyMetadataConfig sizes the Name
            // column at 240.
            get { return GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 属性
        /// </summary>
        public string Property
        {
            get { return GetProperty(PropertyProperty); }
            set { this.SetProperty(PropertyProperty, value); }
        }

        /// <summary>
        /// 字段名
        /// </summary>
        public string FieldName
        {
            get { return GetProperty(FieldNameProperty); }
            set { this.SetProperty(FieldNameProperty, value); }
        }

        /// <summary>
        /// 类型
        /// </summary>
        public string Type
        {
            // The attribute allows 2000 characters for Type, while the configured column is 240. A
            // long generic type name can pass the attribute yet exceed the column.
            get { return GetProperty(TypeProperty); }
            set { this.SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// 声明类型
        /// </summary>
        public string DeclareType
        {
            // The DeclareType column is configured at 400, wider than the 255-character attribute.
            get { return GetProperty(DeclareTypeProperty); }
            set { this.SetProperty(DeclareTypeProperty, value); }
        }

        /// <summary>
        /// 实体元数据id
        /// </summary>
        public double? EntityMetadataId
        {
            // The parent id is held as a nullable double through GetRefNullableId<double>. Null
            // means the row has no EntityMetadata parent set.
            get { return this.GetRefNullableId<double>(EntityMetadataIdProperty); }
            set { this.SetRefNullableId(EntityMetadataIdProperty, value); }
        }

        /// <summary>
        /// 实体元数据
        /// </summary>
        public EntityMetadata EntityMetadata
        {
            // Because this reference is registered over EntityMetadataIdProperty, setting the
            // parent entity and setting the id work on the same stored link.
            get { return this.GetRefEntity(EntityMetadataProperty); }
            set { this.SetRefEntity(EntityMetadataProperty, value); }
        }
        #endregion
    }
}
