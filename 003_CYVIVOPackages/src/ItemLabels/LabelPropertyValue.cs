/*
 * Stores one property value that belongs to an item label as a child entity. The ItemLabelId
 * reference links each value to its parent label, and the configuration maps the entity to its own
 * table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Packages.ItemLabels
{
    /// <summary>
    /// 物料标签的属性值（物料标签的子实体，拆分标签时随标签复制）
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("物料标签属性值")]
    public class LabelPropertyValue : DataEntity
    {
        /// <summary>
        /// ReferenceType.Parent makes the item label the owner of this child value, which matches
        /// the ChildEntity attribute on the class.
        /// </summary>
        [Label("物料标签")]
        public static readonly IRefIdProperty ItemLabelIdProperty = P<LabelPropertyValue>.RegisterRefId(e => e.ItemLabelId, ReferenceType.Parent);
        /// <summary>
        /// 物料标签Id
        /// </summary>
        public double ItemLabelId
        {
            get { return (double)GetRefId(ItemLabelIdProperty); }
            set { SetRefId(ItemLabelIdProperty, value); }
        }

        /// <summary>
        /// This navigation reference is registered over ItemLabelIdProperty, which holds the id it
        /// resolves through.
        /// </summary>
        public static readonly RefEntityProperty<ItemLabel> ItemLabelProperty = P<LabelPropertyValue>.RegisterRef(e => e.ItemLabel, ItemLabelIdProperty);
        /// <summary>
        /// 物料标签
        /// </summary>
        public ItemLabel ItemLabel
        {
            get { return GetRefEntity(ItemLabelProperty); }
            set { SetRefEntity(ItemLabelProperty, value); }
        }
    }

    internal class LabelPropertyValueConfig : EntityConfig<LabelPropertyValue>
    {
        protected override void ConfigMeta()
        {
            // Every registered property, including ItemLabelId, is mapped into this one table.
            Meta.MapTable("ITEM_LABEL_PROPERTY_VALUE").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
