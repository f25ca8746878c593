/*
 * Lists panel-code ranges issued to work orders, optionally for one work order, using the
 * criteria's ordering and paging.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.PanelBindings
{
    /// <summary>
    /// 拼板码领用 查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("拼板码领用查询")]
    public class WoPanelRangeCriteria : Criteria
    {
        /// <summary>
        /// Null selects ranges of all work orders.
        /// </summary>
        [Label("工单")]
        public static readonly Property<double?> WorkOrderIdProperty = P<WoPanelRangeCriteria>.Register(e => e.WorkOrderId);
        public double? WorkOrderId
        {
            get => GetProperty(WorkOrderIdProperty);
            set => SetProperty(WorkOrderIdProperty, value);
        }

        /// <summary>
        /// 按工单查询领用的拼板码段（未选工单时查询全部）
        /// </summary>
        protected override EntityList Fetch()
        {
            var query = DB.Query<WoPanelRange>();
            if (this.WorkOrderId.HasValue) query.Where(p => p.WorkOrderId == this.WorkOrderId.Value);
            // Ordering comes from the criteria's OrderInfoList and is applied before the paged
            // fetch.
            query.OrderBy(this.OrderInfoList);
            // The page size comes from PagingInfo, and view properties load with each row.
            return query.ToList(this.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
