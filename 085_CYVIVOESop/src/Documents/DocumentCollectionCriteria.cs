/*
 * Query criteria for document collections, with one optional work order filter. Fetching passes
 * the whole criteria object to DocumentCollectionController.GetDocumentCollections, which also
 * applies the criteria's ordering and paging.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using WorkOrder = CYVIVO.Core.WorkOrders.WorkOrder;

namespace CYVIVO.ESop.Documents
{
    /// <summary>
    /// 文档集合查询：按工单（其产品关联的文档集合）
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("文档集合查询")]
    public class DocumentCollectionCriteria : Criteria
    {
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<DocumentCollectionCriteria>.RegisterRefId<double>(e => e.WorkOrderId);
        /// <summary>
        /// Null means no filter; a value limits the result to collections linked to that work
        /// order's product.
        /// </summary>
        public double? WorkOrderId
        {
            get { return GetRefNullableId<double>(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<DocumentCollectionCriteria>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        protected override EntityList Fetch()
        {
            return Resolve<DocumentCollectionController>().GetDocumentCollections(this);
        }
    }
}
