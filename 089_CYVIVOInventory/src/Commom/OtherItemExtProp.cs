/*
 * Stores one extension-property value for an item on a document line, as a row of its own table.
 * The line is referred to by the plain number FId, and Type records a FunctionType. ItemId and
 * DefinitionId are registered references that can load the Item and the ItemPropertyDefinition.
 * DefinitionName is a read-only view property taken from the definition's name, and
 * OtherItemExtPropConfig maps the entity to its table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Commom
{
    /// <summary>
    /// 单据明细的物料扩展属性值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("单据物料扩展属性")]
    public class OtherItemExtProp : DataEntity
    {
        /// <summary>
        /// A plain double rather than a reference property, so it gives no navigation to the
        /// document line.
        /// </summary>
        [Label("单据明细Id")]
        public static readonly Property<double> FIdProperty = P<OtherItemExtProp>.Register(e => e.FId);
        /// <summary>
        /// 单据明细Id
        /// </summary>
        public double FId
        {
            get { return GetProperty(FIdProperty); }
            set { SetProperty(FIdProperty, value); }
        }

        [Label("功能类型")]
        public static readonly Property<FunctionType> TypeProperty = P<OtherItemExtProp>.Register(e => e.Type);
        /// <summary>
        /// 功能类型
        /// </summary>
        public FunctionType Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<OtherItemExtProp>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// Paired with ItemIdProperty: the Item is resolved from the stored id and is not stored
        /// itself.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<OtherItemExtProp>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        [Label("属性定义")]
        public static readonly IRefIdProperty DefinitionIdProperty = P<OtherItemExtProp>.RegisterRefId(e => e.DefinitionId, ReferenceType.Normal);
        public double DefinitionId
        {
            get { return (double)GetRefId(DefinitionIdProperty); }
            set { SetRefId(DefinitionIdProperty, value); }
        }
        /// <summary>
        /// Resolved through DefinitionIdProperty in the same way as Item; DefinitionName reads its
        /// Name.
        /// </summary>
        public static readonly RefEntityProperty<ItemPropertyDefinition> DefinitionProperty = P<OtherItemExtProp>.RegisterRef(e => e.Definition, DefinitionIdProperty);
        public ItemPropertyDefinition Definition
        {
            get { return GetRefEntity(DefinitionProperty); }
            set { SetRefEntity(DefinitionProperty, value); }
        }

        [Label("属性值")]
        public static readonly Property<string> ValueProperty = P<OtherItemExtProp>.Register(e => e.Value);
        public string Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }

        /// <summary>
        /// Has only a getter, because its value comes from Definition.Name through the reference
        /// and is not set directly.
        /// </summary>
        [Label("属性定义名称")]
        public static readonly Property<string> DefinitionNameProperty = P<OtherItemExtProp>.RegisterView(e => e.DefinitionName, p => p.Definition.Name);
        public string DefinitionName
        {
            get { return GetProperty(DefinitionNameProperty); }
        }
    }

    internal class OtherItemExtPropConfig : EntityConfig<OtherItemExtProp>
    {
        protected override void ConfigMeta()
        {
            // Maps the entity to a table together with its properties, so a new registered
            // property needs no extra mapping here.
            Meta.MapTable().MapAllProperties();
        }
    }
}
