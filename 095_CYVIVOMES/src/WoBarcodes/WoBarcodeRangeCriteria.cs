/*
 * Query criteria for work order barcode ranges, optionally filtered by one work order, using the
 * base criteria's sort order and paging.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WoBarcodes
{
    /// <summary>
    /// 条码领用 查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("条码领用查询")]
    public class WoBarcodeRangeCriteria : Criteria
    {
        [Label("工单")]
        public static readonly Property<double?> WorkOrderIdProperty = P<WoBarcodeRangeCriteria>.Register(e => e.WorkOrderId);
        public double? WorkOrderId
        {
            get => GetProperty(WorkOrderIdProperty);
            set => SetProperty(WorkOrderIdProperty, value);
        }

        /// <summary>
        /// 按工单查询领用的条码段（未选工单时查询全部）
        /// </summary>
        protected override EntityList Fetch()
        {
            var query = DB.Query<WoBarcodeRange>();
            // A null WorkOrderId adds no filter.
            if (this.WorkOrderId.HasValue) query.Where(p => p.WorkOrderId == this.WorkOrderId.Value);
            query.OrderBy(this.OrderInfoList);
            // Results come back one page at a time, with their view properties loaded.
            return query.ToList(this.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
