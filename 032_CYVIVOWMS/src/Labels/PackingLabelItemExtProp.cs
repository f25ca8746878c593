/*
 * Defines an entity that stores one item extended-property value for a packing label. FId holds
 * the label id as a plain number, ItemId and DefinitionId reference the Item and the
 * ItemPropertyDefinition, and Value holds the value as text. DefinitionName is read from the
 * referenced definition, and PackingLabelItemExtPropConfig maps the entity to its table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Labels
{
    /// <summary>
    /// 包装标签的物料扩展属性值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("包装标签扩展属性")]
    public class PackingLabelItemExtProp : DataEntity
    {
        /// <summary>
        /// FId is registered with Register, not RegisterRefId, so the packing label is kept only as
        /// a number and has no matching entity property here.
        /// </summary>
        [Label("包装标签Id")]
        public static readonly Property<double> FIdProperty = P<PackingLabelItemExtProp>.Register(e => e.FId);
        /// <summary>
        /// 包装标签Id
        /// </summary>
        public double FId
        {
            get { return GetProperty(FIdProperty); }
            set { SetProperty(FIdProperty, value); }
        }

        /// <summary>
        /// This is declared ahead of ItemProperty because static field initializers run in textual
        /// order, and RegisterRef at ItemProperty needs this id property to exist already.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<PackingLabelItemExtProp>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<PackingLabelItemExtProp>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// The same ordering rule applies: DefinitionProperty is registered with this id property,
        /// so it must stay below it.
        /// </summary>
        [Label("属性定义")]
        public static readonly IRefIdProperty DefinitionIdProperty = P<PackingLabelItemExtProp>.RegisterRefId(e => e.DefinitionId, ReferenceType.Normal);
        public double DefinitionId
        {
            get { return (double)GetRefId(DefinitionIdProperty); }
            set { SetRefId(DefinitionIdProperty, value); }
        }
        public static readonly RefEntityProperty<ItemPropertyDefinition> DefinitionProperty = P<PackingLabelItemExtProp>.RegisterRef(e => e.Definition, DefinitionIdProperty);
        public ItemPropertyDefinition Definition
        {
            get { return GetRefEntity(DefinitionProperty); }
            set { SetRefEntity(DefinitionProperty, value); }
        }

        /// <summary>
        /// The value is stored as text whatever the referenced definition describes.
        /// </summary>
        [Label("属性值")]
        public static readonly Property<string> ValueProperty = P<PackingLabelItemExtProp>.Register(e => e.Value);
        public string Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }

        /// <summary>
        /// This is a view property over p.Definition.Name, so it has only a getter and is not set
        /// on this entity.
        /// </summary>
        [Label("属性定义名称")]
        public static readonly Property<string> DefinitionNameProperty = P<PackingLabelItemExtProp>.RegisterView(e => e.DefinitionName, p => p.Definition.Name);
        public string DefinitionName
        {
            get { return GetProperty(DefinitionNameProperty); }
        }
    }

    internal class PackingLabelItemExtPropConfig : EntityConfig<PackingLabelItemExtProp>
    {
        protected override void ConfigMeta()
        {
            // MapTable is called with no table name, unlike PackingLabelLogConfig, which passes
            // PACK_LABEL_LOG.
            Meta.MapTable().MapAllProperties();
        }
    }
}
