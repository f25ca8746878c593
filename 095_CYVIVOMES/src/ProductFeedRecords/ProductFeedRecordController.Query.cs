/*
 * Queries product feed records. GetItems applies optional criteria filters, and
 * GetProductFeedRecordByWoProd finds the label of the latest feed for a work order and production
 * note. Several filters reach through related entities. Product is matched on the work order, and
 * machine and process on the production note. A label-number filter first collects matching feed
 * detail rows and then restricts records by their ids.
 */
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Packages.ItemLabels;

namespace CYVIVO.MES.ProductFeedRecords
{
    public partial class ProductFeedRecordController
    {
        /// <summary>
        /// 按查询条件分页查询投料记录；产品按工单产品，工序、机台按通知单，标签号按投料明细匹配
        /// </summary>
        /// <param name="criteria">查询条件</param>
        public virtual EntityList<ProductFeedRecord> GetItems(ProductFeedRecordCriteria criteria)
        {
            var query = Query<ProductFeedRecord>();
            // Contract and work-order number filters match substrings, while the id filters need
            // an exact match.
            if (criteria.ContractNo.IsNotEmpty()) query.Where(p => p.ContractNo.Contains(criteria.ContractNo));
            if (criteria.ProductionNoteId.HasValue) query.Where(p => p.ProductionNoteId == criteria.ProductionNoteId.Value);
            if (criteria.MachineId.HasValue) query.Where(p => p.ProductionNote.MachineId == criteria.MachineId.Value);
            if (criteria.WorkOrderNo.IsNotEmpty()) query.Where(p => p.WorkOrder.No.Contains(criteria.WorkOrderNo));
            if (criteria.ProcessId.HasValue) query.Where(p => p.ProductionNote.ProcessId == criteria.ProcessId.Value);
            if (criteria.ProductId.HasValue) query.Where(p => p.WorkOrder.ProductId == criteria.ProductId.Value);
            if (criteria.ComponentId.HasValue) query.Where(p => p.ComponentId == criteria.ComponentId.Value);
            if (criteria.DataSource.HasValue) query.Where(p => p.DataSource == criteria.DataSource.Value);
            if (criteria.CheckState.HasValue) query.Where(p => p.CheckState == criteria.CheckState.Value);
            // Each date range is skipped when null, and its begin and end bounds apply
            // independently and inclusively.
            if (criteria.CheckTime != null)
            {
                if (criteria.CheckTime.BeginValue.HasValue) query.Where(p => p.CheckTime >= criteria.CheckTime.BeginValue.Value);
                if (criteria.CheckTime.EndValue.HasValue) query.Where(p => p.CheckTime <= criteria.CheckTime.EndValue.Value);
            }
            if (criteria.CreateDate != null)
            {
                if (criteria.CreateDate.BeginValue.HasValue) query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
                if (criteria.CreateDate.EndValue.HasValue) query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            }
            if (criteria.PostingDate != null)
            {
                if (criteria.PostingDate.BeginValue.HasValue) query.Where(p => p.PostingDate >= criteria.PostingDate.BeginValue.Value);
                if (criteria.PostingDate.EndValue.HasValue) query.Where(p => p.PostingDate <= criteria.PostingDate.EndValue.Value);
            }
            // Label numbers live on the detail rows, so the matching records are found in two
            // steps, with the detail ids loaded first.
            if (criteria.LabelNo.IsNotEmpty())
            {
                // For example, details in records 5, 5 and 9 that match give the record ids [5,
                // 9].
                var recordIds = Query<FeedRecordDetail>().Where(d => d.LabelNo.Contains(criteria.LabelNo)).ToList()
                    .Select(d => d.ProductFeedRecordId).Distinct().ToList();
                // When no detail matches, an empty list is returned at once and the main query,
                // its ordering and its paging are not run.
                if (recordIds.Count == 0) return new EntityList<ProductFeedRecord>();
                query.Where(p => recordIds.Contains(p.Id));
            }
            // Ordering is applied before the paged fetch.
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 工单、生产通知单最近一次投料的物料标签（小标签打印取其锭筒类型）；没有投料时为 null
        /// </summary>
        public virtual ItemLabel GetProductFeedRecordByWoProd(double workOrderId, double productionNoteId)
        {
            // Joins the detail rows to the records of this work order and note and takes the
            // detail with the highest Id, which is the latest one inserted.
            var detail = Query<FeedRecordDetail>()
                .Join<ProductFeedRecord>((d, r) => d.ProductFeedRecordId == r.Id && r.WorkOrderId == workOrderId && r.ProductionNoteId == productionNoteId)
                .OrderByDescending(p => p.Id).FirstOrDefault();
            // Returns null when there is no feed detail or when no ItemLabel has that label
            // number.
            return detail == null ? null : Query<ItemLabel>().Where(p => p.Label == detail.LabelNo).FirstOrDefault();
        }
    }
}
