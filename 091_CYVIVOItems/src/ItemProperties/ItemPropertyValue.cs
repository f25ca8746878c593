/*
 * Defines one value of an extended property for one item, as a child entity whose parent is the
 * item. Each row links the item, a required property definition, a required text value and an
 * optional display name. DefinitionName is a read-only view of the definition's name.
 * ItemPropertyValuePool groups these rows by ItemId and loads the definitions they use. The config
 * maps them to ITEM_PROPERTY_VALUE.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Items
{
    /// <summary>
    /// 实体类--物料扩展属性值（物料的子实体：一个属性定义的一个可选值）
    /// </summary>
    [ChildEntity]
    [Label("物料扩展属性值")]
    [DisplayMember(nameof(Name))]
    [Serializable]
    public class ItemPropertyValue : DataEntity
    {
        /// <summary>
        ///  物料 Property
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ItemPropertyValue>.RegisterRefId(e => e.ItemId, ReferenceType.Parent);
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ItemPropertyValue>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Double ItemId
        {
            // ItemIdProperty is registered with ReferenceType.Parent, which makes the item the
            // owner of this child row. That is why it carries no Required mark, unlike the
            // definition reference.
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        ///  属性定义 Property
        /// </summary>
        [Label("属性定义")]
        [Required]
        public static readonly IRefIdProperty DefinitionIdProperty = P<ItemPropertyValue>.RegisterRefId(e => e.DefinitionId);
        /// <summary>
        /// 属性定义
        /// </summary>
        public static readonly RefEntityProperty<ItemPropertyDefinition> DefinitionProperty = P<ItemPropertyValue>.RegisterRef(e => e.Definition, DefinitionIdProperty);
        /// <summary>
        /// 属性定义
        /// </summary>
        public Double DefinitionId
        {
            // DefinitionId is a non-nullable double and Required, so every value must name a
            // definition.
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
        public static readonly Property<String> DefinitionNameProperty = P<ItemPropertyValue>.RegisterView(e => e.DefinitionName, p => p.Definition.Name);
        /// <summary>
        /// 属性名称
        /// </summary>
        public String DefinitionName
        {
            // The getter follows Definition.Name, so the text tracks whatever definition the row
            // currently references.
            get { return GetProperty(DefinitionNameProperty); }
        }

        /// <summary>
        ///  属性值 Property
        /// </summary>
        [Label("属性值")]
        [Required]
        public static readonly Property<String> ValueProperty = P<ItemPropertyValue>.Register(e => e.Value);
        /// <summary>
        /// 属性值
        /// </summary>
        public String Value
        {
            // Value is Required, so a row cannot be saved with an empty value.
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }

        /// <summary>
        ///  显示名称 Property
        /// </summary>
        [Label("显示名称")]
        public static readonly Property<String> NameProperty = P<ItemPropertyValue>.Register(e => e.Name);
        /// <summary>
        /// 显示名称（为空时按“属性名:属性值”显示）
        /// </summary>
        public String Name
        {
            // Name is optional and stored separately; this code never derives it from the
            // definition or the value.
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
    }

    /// <summary>
    /// 物料扩展属性值配置
    /// </summary>
    internal class ItemPropertyValueConfig : EntityConfig<ItemPropertyValue>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ITEM_PROPERTY_VALUE").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
