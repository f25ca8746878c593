/*
 * Links a work order to a document collection and shows the collection's code, name and storage
 * path as read-only view properties on the link row, persisted in WO_DOC. Both links use an id
 * property paired with a reference property built on it. The three string properties are
 * registered with RegisterView over DocumentCollection, so the row stores no copy of them, and
 * they have getters only.
 */
using CYVIVO.Domain;
using CYVIVO.ESop.Documents;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.WorkOrders
{
    [Serializable]
    [RootEntity]
    [Label("工单文档")]
    public class WorkOrderDocument : DataEntity
    {
        #region 域属性&域方法
        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<WorkOrderDocument>.RegisterRefId(e => e.WorkOrderId);
        /// <summary>
        /// The work order id is kept as a double, cast from the object that GetRefId returns.
        /// </summary>
        public double WorkOrderId
        {
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// Because this reference is registered on WorkOrderIdProperty, setting either WorkOrder or
        /// WorkOrderId changes the same link.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<WorkOrderDocument>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// 属性名
        /// </summary>
        [Label("属性名")]
        public static readonly IRefIdProperty DocumentCollectionIdProperty = P<WorkOrderDocument>.RegisterRefId(e => e.DocumentCollectionId);
        /// <summary>
        /// This is the key of the linked DocumentCollection, and the three view properties below
        /// are resolved through it.
        /// </summary>
        public double DocumentCollectionId
        {
            get { return (double)GetRefId(DocumentCollectionIdProperty); }
            set { SetRefId(DocumentCollectionIdProperty, value); }
        }

        /// <summary>
        /// The DocumentCollection reference shares its stored value with
        /// DocumentCollectionIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<DocumentCollection> DocumentCollectionProperty = P<WorkOrderDocument>.RegisterRef(e => e.DocumentCollection, DocumentCollectionIdProperty);
        public DocumentCollection DocumentCollection
        {
            get { return GetRefEntity(DocumentCollectionProperty); }
            set { SetRefEntity(DocumentCollectionProperty, value); }
        }

        /// <summary>
        /// 文档编号
        /// </summary>
        [Label("文档编号")]
        public static readonly Property<string> DocumentCodeProperty = P<WorkOrderDocument>.RegisterView(e => e.DocumentCode, p => p.DocumentCollection.Code);
        /// <summary>
        /// The code is taken from DocumentCollection.Code, so it has no setter and follows the
        /// collection whenever the collection changes.
        /// </summary>
        public string DocumentCode
        {
            get { return GetProperty(DocumentCodeProperty); }
        }

        /// <summary>
        /// 文档名称
        /// </summary>
        [Label("文档名称")]
        public static readonly Property<string> DocumentNameProperty = P<WorkOrderDocument>.RegisterView(e => e.DocumentName, p => p.DocumentCollection.Name);
        /// <summary>
        /// The name follows DocumentCollection.Name in the same way, as a read-only view.
        /// </summary>
        public string DocumentName
        {
            get { return GetProperty(DocumentNameProperty); }
        }

        /// <summary>
        /// 存储路径
        /// </summary>
        [Label("存储路径")]
        public static readonly Property<string> FilePathProperty = P<WorkOrderDocument>.RegisterView(e => e.FilePath, p => p.DocumentCollection.FilePath);
        /// <summary>
        /// The path is read from DocumentCollection.FilePath, so the link row holds no location of
        /// its own.
        /// </summary>
        public string FilePath
        {
            get { return GetProperty(FilePathProperty); }
        }

        #endregion 域属性&域方法
    }

    internal class WorkOrderDocumentConfig : EntityConfig<WorkOrderDocument>
    {
        protected override void ConfigMeta()
        {
            // The table name, the property mapping and phantom support are all set on the same
            // Meta, in one chain.
            this.Meta.MapTable("WO_DOC").MapAllProperties().EnablePhantoms();
        }
    }
}
