/*
 * Records one auxiliary material chosen for a production note, as a child row under that note. It
 * stores two ids: a required parent note id and an optional item id. Name, specification model and
 * material group are read-only view properties that follow the Item reference. They have no
 * setters, so changing ItemId is the only way to change what they show.
 */
using CYVIVO.Items;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.ProductionNotes.ProductNoteAuxiliaryItems
{
    /// <summary>
    /// 辅材指定实体类
    /// </summary>
    [Serializable]
    [Label("辅材指定")]
    [ChildEntity]
    public class ProductNoteAuxiliaryItem : DataEntity
    {
        /// <summary>
        /// 生产通知单单头Id属性
        /// </summary>
        [Label("生产通知单单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<ProductNoteAuxiliaryItem>.RegisterRefId(e => e.ProductionNoteId, ReferenceType.Parent);

        /// <summary>
        /// 生产通知单单引用属性
        /// </summary>
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<ProductNoteAuxiliaryItem>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);

        /// <summary>
        /// 生产通知单单代理属性
        /// </summary>
        public double ProductionNoteId
        {
            // Required Parent reference, so the id is a plain double rather than nullable.
            get { return (double)GetRefId(ProductionNoteIdProperty); }
            set { SetRefId(ProductionNoteIdProperty, value); }
        }

        /// <summary>
        /// 生产通知单单Id对应的引用生产通知单单
        /// </summary>
        public ProductionNote ProductionNote
        {
            get { return GetRefEntity(ProductionNoteProperty); }
            set { SetRefEntity(ProductionNoteProperty, value); }
        }

        /// <summary>
        /// 产品Id属性
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ItemIdProperty = P<ProductNoteAuxiliaryItem>.RegisterRefId(e => e.ItemId, ReferenceType.Association);

        /// <summary>
        /// 产品引用属性
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ProductNoteAuxiliaryItem>.RegisterRef(e => e.Item, ItemIdProperty);


        /// <summary>
        /// Nullable because the item is an Association reference, so a row can exist before any
        /// item is chosen.
        /// </summary>
        public double? ItemId
        {
            // Uses the nullable id accessors to match the nullable type; the parent id above uses
            // the non-nullable ones.
            get { return (double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 产品Code对应的产品
        /// </summary>
        public Item Item
        {
            // Resolved from ItemId through ItemProperty, so setting either one moves both.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }



        /// <summary>
        /// 产品名称属性
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty = P<ProductNoteAuxiliaryItem>.RegisterView(e => e.ItemName, p => p.Item.Name);

        /// <summary>
        /// 产品名称
        /// </summary>
        public string ItemName
        {
            // A view value taken from Item.Name, with no setter, so it changes only when ItemId
            // points at another item.
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 规格型号属性
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<ProductNoteAuxiliaryItem>.RegisterView(e => e.SpecificationModel, p => p.Item.SpecificationModel);

        /// <summary>
        /// 规格型号
        /// </summary>
        public string SpecificationModel
        {
            // A view value taken from Item.SpecificationModel, read-only like the name.
            get { return GetProperty(SpecificationModelProperty); }
        }

        /// <summary>
        /// 物料组属性
        /// </summary>
        [Label("物料组")]
        public static readonly Property<string> ItemGroupProperty = P<ProductNoteAuxiliaryItem>.RegisterView(e => e.ItemGroup, p => p.Item.ItemGroup.Name);

        /// <summary>
        /// 物料组
        /// </summary>
        public string ItemGroup
        {
            // Follows two references, Item and then its ItemGroup, and returns that group's Name.
            get { return GetProperty(ItemGroupProperty); }
        }
    }
}
