/*
 * Holds the filter values for looking up outsourced stock-preparation orders, and runs the lookup
 * itself. Each filter is a registered managed property read and written through GetProperty and
 * SetProperty. Fetch resolves OutSourceStockController from the service container and passes this
 * whole object to GetOutSourceStocks, so that controller decides how each field becomes a
 * condition.
 */
using CYVIVO;
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.LES.StockOrders;

namespace CYVIVO.MES.OutSourceStocks
{
    /// <summary>
    /// OutSourceStockCriteria
    /// </summary>
    [QueryEntity]
    [Label("委外备料单查询")]
    [Serializable]
    public class OutSourceStockCriteria : Criteria
    {
        /// <summary>
        /// Sets a default plan-begin range as soon as the object is created, so a new query starts
        /// with a date window at whole-day granularity instead of no PlanBeginDate value.
        /// </summary>
        public OutSourceStockCriteria()
        {
            PlanBeginDate = new DateRange
            {
                DateTimePart = DateTimePart.Day,
                DateRangeType = DateRangeType.LastNDays,
            };
        }

        /// <summary>
        /// The metadata also sets day granularity, matching the DateRange the constructor builds.
        /// </summary>
        [Label("计划开始时间")]
        public static readonly Property<DateRange> PlanBeginDateProperty =
            P<OutSourceStockCriteria>.Register(e => e.PlanBeginDate, new PropertyMetadata<DateRange>()
            {
                DateTimePart = DateTimePart.Day,
            });

        public DateRange PlanBeginDate
        {
            get { return this.GetProperty(PlanBeginDateProperty); }
            set { this.SetProperty(PlanBeginDateProperty, value); }
        }

        [Label("产品编码")]
        public static readonly Property<string> ItemCodeProperty = P<OutSourceStockCriteria>.Register(e => e.ItemCode);

        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        [Label("委外备料单")]
        public static readonly Property<string> NoProperty = P<OutSourceStockCriteria>.Register(e => e.No);

        public string No
        {
            get { return this.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        [Label("委外订单号")]
        public static readonly Property<string> BillNoProperty = P<OutSourceStockCriteria>.Register(e => e.BillNo);

        public string BillNo
        {
            get { return this.GetProperty(BillNoProperty); }
            set { this.SetProperty(BillNoProperty, value); }
        }

        [Label("委外采购订单")]
        public static readonly Property<string> PoNoProperty = P<OutSourceStockCriteria>.Register(e => e.PoNo);

        public string PoNo
        {
            get { return this.GetProperty(PoNoProperty); }
            set { this.SetProperty(PoNoProperty, value); }
        }

        /// <summary>
        /// Nullable here, unlike the non-nullable StockState on OutSourceStockDetail, so the
        /// criteria can hold no state value at all.
        /// </summary>
        [Label("备料状态")]
        public static readonly Property<StockState?> StockStateProperty = P<OutSourceStockCriteria>.Register(e => e.StockState);

        public StockState? StockState
        {
            get { return this.GetProperty(StockStateProperty); }
            set { this.SetProperty(StockStateProperty, value); }
        }

        /// <summary>
        /// Resolves the controller on every call and returns its list as is, with no further
        /// filtering here.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<OutSourceStockController>().GetOutSourceStocks(this);
        }
    }
}
