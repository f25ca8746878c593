/*
 * Child entity of StockPlan that holds a quantity from a given start date. Each detail is tied to
 * its parent by StockPlanId and may not repeat a BeginDate within the same plan. Its Qty must not
 * be below the parent's MinStock.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.StockPlans
{
    /// <summary>
    /// 库存计划明细类
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("安全库存明细")]
    public class StockPlanDetail : DataEntity
    {
        /// <summary>
        /// 安全库存计划Id
        /// </summary>
        public static readonly IRefIdProperty StockPlanIdProperty = P<StockPlanDetail>.RegisterRefId(e => e.StockPlanId, ReferenceType.Parent);
        /// <summary>
        /// Registered as a Parent reference, which ties the detail to one StockPlan; the
        /// duplicate-date rule keys on this id together with BeginDate.
        /// </summary>
        public double StockPlanId
        {
            get { return (double)GetRefId(StockPlanIdProperty); }
            set { SetRefId(StockPlanIdProperty, value); }
        }

        /// <summary>
        /// 安全库存计划
        /// </summary>
        public static readonly RefEntityProperty<StockPlan> StockPlanProperty = P<StockPlanDetail>.RegisterRef(e => e.StockPlan, StockPlanIdProperty);
        public StockPlan StockPlan
        {
            get { return GetRefEntity(StockPlanProperty); }
            set { SetRefEntity(StockPlanProperty, value); }
        }

        /// <summary>
        /// 开始日期
        /// </summary>
        [Label("开始日期")]
        public static readonly Property<DateTime> BeginDateProperty = P<StockPlanDetail>.Register(e => e.BeginDate);
        public DateTime BeginDate
        {
            get { return GetProperty(BeginDateProperty); }
            set { this.SetProperty(BeginDateProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<StockPlanDetail>.Register(e => e.Qty);
        /// <summary>
        /// Non-nullable, so DetailQtyRule always has a value to compare. For example, with a parent
        /// MinStock of 50, a Qty of 40 breaks the rule and a Qty of 50 passes.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }
    }
}
