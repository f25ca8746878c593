/*
 * Holds the search inputs for work orders and runs the query itself in Fetch. Work number, state
 * and the planned-begin date range are each applied only when given, so an empty criteria object
 * returns every work order. Results are sorted newest Id first and paged with the PagingInfo
 * carried by the base Criteria, and view properties are loaded eagerly.
 */
using System;
using System.Linq;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.WorkOrders
{
    /// <summary>
    /// 工单查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("工单查询")]
    public class WorkOrderCriteria : Criteria
    {
        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> NoProperty = P<WorkOrderCriteria>.Register(e => e.No);
        public string No
        {
            get { return this.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品")]
        public static readonly Property<string> ItemProperty = P<WorkOrderCriteria>.Register(e => e.Item);
        public string Item
        {
            get { return this.GetProperty(ItemProperty); }
            set { this.SetProperty(ItemProperty, value); }
        }

        /// <summary>
        /// 计划日期
        /// </summary>
        [Label("计划日期")]
        public static readonly Property<DateRange> PlanBeginDateProperty = P<WorkOrderCriteria>.Register(e => e.PlanBeginDate);
        public DateRange PlanBeginDate
        {
            get { return this.GetProperty(PlanBeginDateProperty); }
            set { this.SetProperty(PlanBeginDateProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<WorkOrderState?> StateProperty = P<WorkOrderCriteria>.Register(e => e.State);
        public WorkOrderState? State
        {
            get { return this.GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 按条件查询工单
        /// </summary>
        protected override EntityList Fetch()
        {
            var query = DB.Query<WorkOrder>();
            // Null or empty skips the filter. Otherwise Contains gives a substring match, so
            // entering "12" matches every work order whose number contains "12".
            if (!string.IsNullOrEmpty(No))
                query.Where(p => p.No.Contains(No));
            if (State.HasValue)
            {
                // The value is copied to a local so the lambda captures a plain WorkOrderState
                // rather than the nullable criteria property.
                var state = State.Value;
                query.Where(p => p.State == state);
            }
            // The range object and each of its ends are optional. With only BeginValue set, only
            // the lower bound applies, and both bounds are inclusive (>= and <=).
            var range = PlanBeginDate;
            if (range != null && range.BeginValue.HasValue)
            {
                var begin = range.BeginValue.Value;
                query.Where(p => p.PlanBeginDate >= begin);
            }
            if (range != null && range.EndValue.HasValue)
            {
                var end = range.EndValue.Value;
                query.Where(p => p.PlanBeginDate <= end);
            }
            // Descending Id order puts the most recently created work orders first.
            query.OrderByDescending(p => p.Id);
            // The query runs only here, with paging taken from the criteria's PagingInfo and view
            // properties such as item fields loaded together with each row.
            return query.ToList(PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
