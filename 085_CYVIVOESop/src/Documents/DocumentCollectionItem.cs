/*
 * Defines the child row that links one item to one document collection and maps it to
 * DOC_COLLECTION_ITEM. DocumentCollectionController queries these rows by item id: to find an
 * item's collection, to go from a work order's product to its collections, and to report items
 * already linked to a collection other than the one being edited.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using Item = CYVIVO.Core.Items.Item;

namespace CYVIVO.ESop.Documents
{
    /// <summary>
    /// 文档集合与物料：一个物料只关联一个文档集合
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("文档集合与物料")]
    [DisplayMember("Id")]
    public class DocumentCollectionItem : DataEntity
    {
        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<DocumentCollectionItem>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// Compared with an item id, or with a work order's product id, when collections are looked
        /// up.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<DocumentCollectionItem>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 文档集合
        /// </summary>
        [Label("文档集合")]
        public static readonly IRefIdProperty DocumentCollectionIdProperty = P<DocumentCollectionItem>.RegisterRefId(e => e.DocumentCollectionId, ReferenceType.Required);
        /// <summary>
        /// Required, so every link row names its collection. IsItemRefCollection compares this id
        /// with the collection being edited, and GetDocumentCollections collects it as the result
        /// filter.
        /// </summary>
        public double DocumentCollectionId
        {
            get { return (double)GetRefId(DocumentCollectionIdProperty); }
            set { SetRefId(DocumentCollectionIdProperty, value); }
        }
        public static readonly RefEntityProperty<DocumentCollection> DocumentCollectionProperty = P<DocumentCollectionItem>.RegisterRef(e => e.DocumentCollection, DocumentCollectionIdProperty);
        public DocumentCollection DocumentCollection
        {
            get { return GetRefEntity(DocumentCollectionProperty); }
            set { SetRefEntity(DocumentCollectionProperty, value); }
        }
    }

    internal class DocumentCollectionItemConfig : EntityConfig<DocumentCollectionItem>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("DOC_COLLECTION_ITEM").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
