/*
 * Child entity that stores one metadata-defined business rule: name, description, optional
 * property name, declaring type, rule type, script text, a State value, and a parent
 * EntityMetadata reference. It carries IgnoreEntityRuleAttribute, and EntityRuleInterceptor
 * returns early for types with that attribute, so metadata rules are never attached to EntityRule
 * itself. Saving an EntityRule raises the interceptor's Submitted handler. That handler updates
 * the rule version of the entity type named by the rule's parent. EntityRuleConfig requires Name
 * and RuleType and maps the entity to MDA_ENTITY_RULE.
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
    /// 实体规则
    /// </summary>
    [DisplayMember("Name")]
    [Serializable]
    [ChildEntity]
    [Label("实体规则")]
    [IgnoreEntityRule]
    [IgnoreSubmitting]
    [IgnoreSubmitted]
    public class EntityRule : DataEntity, IStateEntity
    {
        /// <summary>
        /// 名称 
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<EntityRule>.Register(e => e.Name);
        /// <summary>
        /// 说明 
        /// </summary>
        [Label("说明")]
        public static readonly Property<string> DescriptionProperty = P<EntityRule>.Register(e => e.Description);
        /// <summary>
        /// 属性 
        /// </summary>
        [Label("属性")]
        public static readonly Property<string> PropertyProperty = P<EntityRule>.Register(e => e.Property);
        /// <summary>
        /// 声明类型 
        /// </summary>
        [Label("声明类型")]
        public static readonly Property<string> DeclareTypeProperty = P<EntityRule>.Register(e => e.DeclareType);
        /// <summary>
        /// 规则类型 
        /// </summary>
        [Label("规则类型")]
        public static readonly Property<string> RuleTypeProperty = P<EntityRule>.Register(e => e.RuleType);
        /// <summary>
        /// 脚本 
        /// </summary>
        [Label("脚本")]
        public static readonly Property<string> ScriptProperty = P<EntityRule>.Register(e => e.Script);
        /// <summary>
        /// 状态Property
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<EntityRule>.Register(e => e.State);
        /// <summary>
        /// 实体元数据
        /// </summary>
        public static readonly IRefIdProperty EntityMetadataIdProperty = P<EntityRule>.RegisterRefId(e => e.EntityMetadataId, ReferenceType.Parent);
        /// <summary>
        /// 实体元数据
        /// </summary>
        public static readonly RefEntityProperty<EntityMetadata> EntityMetadataProperty = P<EntityRule>.RegisterRef(e => e.EntityMetadata, EntityMetadataIdProperty);

        /// <summary>
        /// parameterless constructor
        /// </summary>
        public EntityRule()
        {
        }

        #region

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            // Name is required by EntityRuleConfig, and its column is 200 characters.
            get { return GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 说明
        /// </summary>
        public string Description
        {
            // Description is optional; EntityRuleConfig sizes its column at 200.
            get { return GetProperty(DescriptionProperty); }
            set { this.SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// 属性
        /// </summary>
        public string Property
        {
            // Property has no MaxLength attribute and is not resized in EntityRuleConfig.
            get { return GetProperty(PropertyProperty); }
            set { this.SetProperty(PropertyProperty, value); }
        }

        /// <summary>
        /// 声明类型
        /// </summary>
        public string DeclareType
        {
            get { return GetProperty(DeclareTypeProperty); }
            set { this.SetProperty(DeclareTypeProperty, value); }
        }

        /// <summary>
        /// 规则类型
        /// </summary>
        public string RuleType
        {
            // RuleType is the second required field in EntityRuleConfig.
            get { return GetProperty(RuleTypeProperty); }
            set { this.SetProperty(RuleTypeProperty, value); }
        }

        /// <summary>
        /// 脚本
        /// </summary>
        public string Script
        {
            // Script has neither a MaxLength attribute nor a HasLength call in EntityRuleConfig.
            get { return GetProperty(ScriptProperty); }
            set { this.SetProperty(ScriptProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        public State State
        {
            // State is a registered property of type State; the class also implements
            // IStateEntity.
            get { return GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 实体元数据id
        /// </summary>
        public double? EntityMetadataId
        {
            // Parent id stored as a nullable double; it is registered with ReferenceType.Parent,
            // the same way as in EntityPropertyMetadata.
            get { return this.GetRefNullableId<double>(EntityMetadataIdProperty); }
            set { this.SetRefNullableId(EntityMetadataIdProperty, value); }
        }

        /// <summary>
        /// 实体元数据
        /// </summary>
        public EntityMetadata EntityMetadata
        {
            // After each EntityRule submit, EntityRuleInterceptor reads this parent's Type to
            // choose which entity type's rule version to update.
            get { return this.GetRefEntity(EntityMetadataProperty); }
            set { this.SetRefEntity(EntityMetadataProperty, value); }
        }
        #endregion
    }
}
