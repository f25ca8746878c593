/*
 * Entity keyed by double that lists production work still waiting to be planned: one row per
 * process tech order, together with its customer and factory delivery dates and its total and
 * already-arranged quantities. Its rows come from the filtered and sorted query in
 * UnProcessPlanDetailViewModelEntityConfig. Every property reads and writes through its registered
 * Property field via GetProperty and SetProperty; there are no backing fields.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    /// <summary>
    /// 生产任务计划为包含有所有待处理的计划。
    /// 
    /// </summary>
    [RootEntity]
    [Serializable]
    public class UnProcessPlanDetailViewModel : Entity<double>
    {
        #region 属性

        /// <summary>
        /// 制程工艺单Id
        /// </summary>
        [Label("制程工艺单Id")]
        public static readonly Property<double> ProcessTechOrderIdProperty = P<UnProcessPlanDetailViewModel>.Register(e => e.ProcessTechOrderId);
        /// <summary>
        /// 获取或设置制程工艺单Id
        /// </summary>
        public double ProcessTechOrderId
        {
            // In rows from the view this carries the same value as Id, since both are taken from
            // the process tech order's Id.
            get { return GetProperty(ProcessTechOrderIdProperty); }
            set { this.SetProperty(ProcessTechOrderIdProperty, value); }
        }

        /// <summary>
        /// 制程工艺单状态
        /// </summary>
        [Label("制程工艺单状态")]
        public static readonly Property<ProcessTechOrderState> OrderStateProperty = P<UnProcessPlanDetailViewModel>.Register(e => e.OrderState);
        /// <summary>
        /// 获取或设置制程工艺单状态
        /// </summary>
        public ProcessTechOrderState OrderState
        {
            // Rows loaded from the view only ever hold Suspend or NotScheduling, because the query
            // filters out every other state.
            get { return GetProperty(OrderStateProperty); }
            set { this.SetProperty(OrderStateProperty, value); }
        }

        /// <summary>
        /// 客户交期
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<DateTime> RequireDeliveryProperty = P<UnProcessPlanDetailViewModel>.Register(e => e.RequireDelivery);
        /// <summary>
        /// 获取或设置客户交期
        /// </summary>
        public DateTime RequireDelivery
        {
            // Copied from the joined product order, not from the process tech order itself.
            get { return GetProperty(RequireDeliveryProperty); }
            set { this.SetProperty(RequireDeliveryProperty, value); }
        }

        /// <summary>
        /// 工厂交期
        /// </summary>
        [Label("工厂交期")]
        public static readonly Property<DateTime?> PromiseDeliveryProperty = P<UnProcessPlanDetailViewModel>.Register(e => e.PromiseDelivery);
        /// <summary>
        /// 获取或设置工厂交期
        /// </summary>
        public DateTime? PromiseDelivery
        {
            // Nullable, unlike RequireDelivery. It is also taken from the product order, and the
            // view sorts its rows by this value.
            get { return GetProperty(PromiseDeliveryProperty); }
            set { this.SetProperty(PromiseDeliveryProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<UnProcessPlanDetailViewModel>.Register(e => e.Qty);
        /// <summary>
        /// 获取或设置数量
        /// </summary>
        public decimal Qty
        {
            // The process tech order's full quantity, before any arranging is subtracted.
            get { return GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 已排数量
        /// </summary>
        [Label("已排数量")]
        public static readonly Property<decimal> ArrangeQtyProperty = P<UnProcessPlanDetailViewModel>.Register(e => e.ArrangeQty);
        /// <summary>
        /// 获取或设置已排数量
        /// </summary>
        public decimal ArrangeQty
        {
            // Computed in the view as Qty minus UnArrageQty, so Qty 100 with 40 still unarranged
            // gives 60.
            get { return GetProperty(ArrangeQtyProperty); }
            set { this.SetProperty(ArrangeQtyProperty, value); }
        }

        #endregion
    }
}
