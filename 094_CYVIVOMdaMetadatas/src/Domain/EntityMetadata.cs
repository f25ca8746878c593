/*
 * Defines a root entity that describes one entity type: its name, type string, assembly, table
 * name and view SQL, plus four child lists. The child lists hold rules, property metadata,
 * submitting events and submitted events. No value is kept in a field of its own. Each accessor
 * passes its static registered descriptor to GetProperty/SetProperty or GetLazyList on the
 * DataEntity base. EntityMetadataConfig maps these properties to a table and adds a Name/Type
 * uniqueness rule. EntityMetadataController and EntityRuleInterceptor find records by the Type
 * string, so Type is the key that other code relies on.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Serialization;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using CYVIVO;

namespace CYVIVO.Mda.Metadatas.Domain
{
    /// <summary>
    /// 实体元数据
    /// </summary>
    [DisplayMember("Name")]
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("实体元数据")]
    public class EntityMetadata : DataEntity
    {

        /// <summary>
        /// 名称 
        /// </summary>
        [MaxLength(50)]
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<EntityMetadata>.Register(e => e.Name);
        /// <summary>
        /// 类型 
        /// </summary>
        [MaxLength(200)]
        [Label("类型")]
        public static readonly Property<string> TypeProperty = P<EntityMetadata>.Register(e => e.Type);
        /// <summary>
        /// 程序集 
        /// </summary>
        [MaxLength(200)]
        [Label("程序集")]
        public static readonly Property<string> AssemblyProperty = P<EntityMetadata>.Register(e => e.Assembly);
        /// <summary>
        /// 表名 
        /// </summary>
        [MaxLength(80)]
        [Label("表名")]
        public static readonly Property<string> TableNameProperty = P<EntityMetadata>.Register(e => e.TableName);

        /// <summary>
        /// 视图Sql 
        /// </summary>
        [MaxLength(4000)]
        [Label("视图Sql")]
        public static readonly Property<string> ViewSqlProperty = P<EntityMetadata>.Register(e => e.ViewSql);
        /// <summary>
        /// 实体规则 子属性
        /// </summary>
        public static readonly ListProperty<EntityList<EntityRule>> EntityRuleListProperty = P<EntityMetadata>.RegisterList(e => e.EntityRuleList);
        /// <summary>
        /// 实体属性元数据 子属性
        /// </summary>
        public static readonly ListProperty<EntityList<EntityPropertyMetadata>> EntityPropertyMetadataListProperty = P<EntityMetadata>.RegisterList(e => e.EntityPropertyMetadataList);
        /// <summary>
        /// 实体提交中前端挂接事件 子属性
        /// </summary>
        public static readonly ListProperty<EntityList<SubmittingEvent>> SubmittingEventListProperty = P<EntityMetadata>.RegisterList(e => e.SubmittingEventList);
        /// <summary>
        /// 实体提交后前端挂接事件 子属性
        /// </summary>
        public static readonly ListProperty<EntityList<SubmittedEvent>> SubmittedEventListProperty = P<EntityMetadata>.RegisterList(e => e.SubmittedEventList);
        /// <summary>
        /// parameterless constructor
        /// </summary>
        public EntityMetadata()
        {
        }

        #region

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            // Name is one half of the Name/Type uniqueness rule in EntityMetadataConfig. The
            // attribute allows 50 characters, but the config sizes the column at 200.
            get { return GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 类型
        /// </summary>
        public string Type
        {
            // Type is matched by exact string equality in every EntityMetadataController query.
            // EntityRuleInterceptor passes it to Type.GetType, so rule version updates happen only
            // when this text resolves to a loaded type. Its column is sized at 500, while the
            // attribute allows 200.
            get { return GetProperty(TypeProperty); }
            set { this.SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// 程序集
        /// </summary>
        public string Assembly
        {
            get { return GetProperty(AssemblyProperty); }
            set { this.SetProperty(AssemblyProperty, value); }
        }

        /// <summary>
        /// 表名
        /// </summary>
        public string TableName
        {
            // TableName is stored as text only; no other method shown here reads it.
            get { return GetProperty(TableNameProperty); }
            set { this.SetProperty(TableNameProperty, value); }
        }

        /// <summary>
        /// 视图Sql
        /// </summary>
        public string ViewSql
        {
            // The 4000-character attribute limit on ViewSql matches the column length that
            // EntityMetadataConfig sets.
            get { return GetProperty(ViewSqlProperty); }
            set { this.SetProperty(ViewSqlProperty, value); }
        }

        /// <summary>
        /// 实体规则
        /// </summary>
        public EntityList<EntityRule> EntityRuleList
        {
            // There is no setter, so callers change the rules by adding to or removing from the
            // returned list, not by replacing it. Each EntityRule links back here through its
            // parent reference id.
            get { return GetLazyList(EntityRuleListProperty); }
        }

        /// <summary>
        /// 实体属性元数据
        /// </summary>
        public EntityList<EntityPropertyMetadata> EntityPropertyMetadataList
        {
            // Each EntityPropertyMetadata item points back to this entity through
            // EntityMetadataId, which is registered with ReferenceType.Parent.
            get { return GetLazyList(EntityPropertyMetadataListProperty); }
        }

        /// <summary>
        /// 实体提交中前端挂接事件
        /// </summary>
        public EntityList<SubmittingEvent> SubmittingEventList
        {
            // EntityMetadataController.GetSubmittingEvents reads these events by the parent's Type
            // string, not through this list.
            get { return GetLazyList(SubmittingEventListProperty); }
        }

        /// <summary>
        /// 实体提交后前端挂接事件
        /// </summary>
        public EntityList<SubmittedEvent> SubmittedEventList
        {
            // EntityMetadataController.GetSubmittedEvents likewise selects these events by
            // matching the parent's Type.
            get { return GetLazyList(SubmittedEventListProperty); }
        }
        #endregion
    }
}
