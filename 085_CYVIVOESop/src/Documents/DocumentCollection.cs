/*
 * Defines the document collection root with its customer, item and document lists, maps it to
 * DOC_COLLECTION, and provides the controller that other code resolves to look collections up.
 * Items are linked to a collection through DocumentCollectionItem rows. The controller reads those
 * rows to go from an item, or from a work order's product, to its collections, and to report items
 * already linked to another collection. The ESop directory it returns is also the prefix under
 * which DocumentPropertyChanged stores uploaded files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.ESop.Documents
{
    /// <summary>
    /// 文档集合：ESop 文档按集合归类，集合下挂适用客户
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("Name")]
    [Label("文档集合")]
    public class DocumentCollection : DataEntity
    {
        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<DocumentCollection>.Register(e => e.Name);
        public string Name { get => GetProperty(NameProperty); set => SetProperty(NameProperty, value); }

        /// <summary>
        /// 编码（文档编号）
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<DocumentCollection>.Register(e => e.Code);
        public string Code { get => GetProperty(CodeProperty); set => SetProperty(CodeProperty, value); }

        /// <summary>
        /// 文件路径（相对附件下载目录）
        /// </summary>
        [Label("文件路径")]
        public static readonly Property<string> FilePathProperty = P<DocumentCollection>.Register(e => e.FilePath);
        public string FilePath { get => GetProperty(FilePathProperty); set => SetProperty(FilePathProperty, value); }

        /// <summary>
        /// 集合类型
        /// </summary>
        [Label("集合类型")]
        public static readonly Property<DocumentCollectionType> DocumentCollectionTypeProperty = P<DocumentCollection>.Register(e => e.DocumentCollectionType);
        public DocumentCollectionType DocumentCollectionType { get => GetProperty(DocumentCollectionTypeProperty); set => SetProperty(DocumentCollectionTypeProperty, value); }

        /// <summary>
        /// 适用客户
        /// </summary>
        public static readonly ListProperty<EntityList<DocCustomer>> DocCustomerListProperty = P<DocumentCollection>.RegisterList(e => e.DocCustomerList);
        public EntityList<DocCustomer> DocCustomerList => GetLazyList(DocCustomerListProperty);

        /// <summary>
        /// 适用物料
        /// </summary>
        public static readonly ListProperty<EntityList<DocumentCollectionItem>> ItemListProperty = P<DocumentCollection>.RegisterList(e => e.ItemList);
        public EntityList<DocumentCollectionItem> ItemList => GetLazyList(ItemListProperty);

        /// <summary>
        /// 文档
        /// </summary>
        public static readonly ListProperty<EntityList<Document>> DocumentListProperty = P<DocumentCollection>.RegisterList(e => e.DocumentList);
        public EntityList<Document> DocumentList => GetLazyList(DocumentListProperty);
    }

    internal class DocumentCollectionConfig : EntityConfig<DocumentCollection>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("DOC_COLLECTION").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 文档集合控制器
    /// </summary>
    public class DocumentCollectionController : DomainController
    {
        /// <summary>
        /// ESop 文件存放的根目录（相对附件存储），取设置 "ESop.Dir"，默认 "ESop"
        /// </summary>
        public virtual string GetESopDir()
        {
            // The setting is read on every call, and an unset ESop.Dir gives "ESop". The method is
            // virtual, so a subclass can change the root.
            return AppConfiguration.GetConfig<string>("ESop.Dir", "ESop");
        }

        /// <summary>
        /// 取物料关联的文档集合，未关联返回 null
        /// </summary>
        public virtual DocumentCollection GetDocumentByItemId(double itemId)
        {
            // Only the first link found is used; any further links for the same item are ignored.
            var link = Query<DocumentCollectionItem>().Where(p => p.ItemId == itemId).FirstOrDefault();
            if (link == null) return null;
            // Also returns null when the link names a collection id that has no row.
            return Query<DocumentCollection>().Where(p => p.Id == link.DocumentCollectionId).FirstOrDefault();
        }

        /// <summary>
        /// 按条件查询文档集合：给出工单时为工单产品关联的文档集合
        /// </summary>
        public virtual EntityList<DocumentCollection> GetDocumentCollections(DocumentCollectionCriteria criteria)
        {
            var query = Query<DocumentCollection>();
            // Without a work order the query stays unfiltered, so every collection is returned,
            // ordered and paged by the criteria.
            if (criteria.WorkOrderId.HasValue)
            {
                var workOrder = Query<CYVIVO.Core.WorkOrders.WorkOrder>().Where(p => p.Id == criteria.WorkOrderId.Value).FirstOrDefault();
                // An unknown work order, or a product linked to no collection, returns an empty
                // list before the collection query runs.
                if (workOrder == null) return new EntityList<DocumentCollection>();
                var productId = workOrder.ProductId;
                // Links are loaded, projected to collection ids and de-duplicated in memory. The
                // resulting id list then filters the collection query by membership.
                var collectionIds = Query<DocumentCollectionItem>().Where(p => p.ItemId == productId).ToList().Select(p => p.DocumentCollectionId).Distinct().ToList();
                if (collectionIds.Count == 0) return new EntityList<DocumentCollection>();
                query.Where(p => collectionIds.Contains(p.Id));
            }
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, null);
        }

        /// <summary>
        /// 物料是否已关联到另一个文档集合：每个给出的物料一项，已关联到 collectionId 以外的集合时为真
        /// （选择物料时，为真的物料要问过用户才重新关联到此集合）
        /// </summary>
        public virtual Dictionary<double, bool> IsItemRefCollection(double collectionId, double[] itemIds)
        {
            var linked = new HashSet<double>();
            // Each distinct item runs one query looking for a link to any collection other than
            // collectionId; a link to collectionId itself does not count.
            foreach (var itemId in itemIds.Distinct())
            {
                if (Query<DocumentCollectionItem>().Where(p => p.ItemId == itemId && p.DocumentCollectionId != collectionId).FirstOrDefault() != null)
                    linked.Add(itemId);
            }
            // Distinct is needed here too, because ToDictionary throws on duplicate keys. For
            // example, with collectionId 1 and itemIds [5, 5, 7], where item 5 is linked to
            // collection 2 and item 7 only to collection 1, the result is {5: true, 7: false}.
            return itemIds.Distinct().ToDictionary(id => id, id => linked.Contains(id));
        }
    }
}
