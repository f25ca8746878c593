/*
 * Entity keyed by string that pairs a plan task with a production order it reaches and that
 * order's top-level order. Its rows come from the grouped query built in
 * TopProductPlanViewModelEntityConfig, not from a table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    /// <summary>
    /// 顶层ID，用于需求计划的
    /// </summary>
    [RootEntity]
    [Serializable]
    public class TopProductPlanViewModel : Entity<string>
    {
        /// <summary>
        /// 生产订单Id
        /// </summary>
        [Label("生产订单Id")]
        public static readonly Property<double> ProductOrderIdProperty = P<TopProductPlanViewModel>.Register(e => e.ProductOrderId);
        /// <summary>
        /// 获取或设置生产订单Id
        /// </summary>
        public double ProductOrderId
        {
            // There is no backing field: the value is kept under ProductOrderIdProperty and filled
            // from the view's Product_Order_Id column.
            get { return GetProperty(ProductOrderIdProperty); }
            set { this.SetProperty(ProductOrderIdProperty, value); }
        }
        /// <summary>
        /// 顶层生产订单Id
        /// </summary>
        [Label("顶层生产订单Id")]
        public static readonly Property<double> TopOrderIdProperty = P<TopProductPlanViewModel>.Register(e => e.TopOrderId);
        /// <summary>
        /// 获取或设置顶层生产订单Id
        /// </summary>
        public double TopOrderId
        {
            // Holds the TopOrderId of the same product order as ProductOrderId, taken from the
            // view's Top_Order_Id column.
            get { return GetProperty(TopOrderIdProperty); }
            set { this.SetProperty(TopOrderIdProperty, value); }
        }

    }
}
