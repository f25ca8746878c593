/*
 * Holds the filter values for the bill-instruct report: bill number, optional order type, pile
 * code, warehouse and a carrying-date range. The constructor sets the date range to today,
 * compared on the date part only. When Fetch runs, the criteria object passes itself to
 * BillInstructReportController, so every filter value reaches the query through this one object.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using System;

namespace CYVIVO.WCS.Statistics
{
    /// <summary>
    /// BillInstructReportCriteria
    /// </summary>
    [QueryEntity]
    [Label("单据指令查询")]
    [Serializable]
    public class BillInstructReportCriteria : Criteria
    {

        public BillInstructReportCriteria()
        {
            // A new criteria starts with a range set to today. With the date part only, a query
            // created at any hour still covers the whole current day.
            CarryDate = new DateRange();
            CarryDate.DateTimePart = DateTimePart.Date;
            CarryDate.DateRangeType = DateRangeType.Today;
        }

        #region BillNo

        [Label("单据号")]
        public static readonly Property<String> BillNoProperty = P<BillInstructReportCriteria>.Register(e => e.BillNo);
        /// <summary>
        /// BillNo
        /// </summary>
        public String BillNo
        {
            get { return this.GetProperty(BillNoProperty); }
            set { this.SetProperty(BillNoProperty, value); }
        }

        #endregion
        #region OrderType

        /// <summary>
        /// Nullable here while the report entity's OrderType is not, so a null value leaves the
        /// order type unset instead of picking a default enum value.
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<OrderType?> OrderTypeProperty = P<BillInstructReportCriteria>.Register(e => e.OrderType);
        /// <summary>
        /// OrderType
        /// </summary>
        public OrderType? OrderType
        {
            get { return this.GetProperty(OrderTypeProperty); }
            set { this.SetProperty(OrderTypeProperty, value); }
        }

        #endregion
        #region PileCode

        /// <summary>
        /// BillInstructReport has no PileCode property; this value only travels to the query as
        /// part of the criteria.
        /// </summary>
        [Label("垛号")]
        public static readonly Property<String> PileCodeProperty = P<BillInstructReportCriteria>.Register(e => e.PileCode);
        /// <summary>
        /// PileCode
        /// </summary>
        public String PileCode
        {
            get { return this.GetProperty(PileCodeProperty); }
            set { this.SetProperty(PileCodeProperty, value); }
        }

        #endregion
        #region WarehouseId

        /// <summary>
        /// 所属仓库
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<BillInstructReportCriteria>.RegisterRefId(e => e.WarehouseId);
        /// <summary>
        /// 所属仓库
        /// </summary>
        public Double WarehouseId
        {
            // Same unboxing cast as on the report entity: the stored value must be a boxed Double.
            get { return (Double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// 所属仓库
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<BillInstructReportCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty); /// <summary>
        /// 所属仓库
        /// </summary>
        public Warehouse Warehouse
        {
            get { return this.GetRefEntity(WarehouseProperty); }
            set { this.SetRefEntity(WarehouseProperty, value); }
        }

        #endregion
        #region CarryDate

        [Label("搬运时间")]
        public static readonly Property<DateRange> CarryDateProperty = P<BillInstructReportCriteria>.Register(e => e.CarryDate);
        /// <summary>
        /// CarryDate
        /// </summary>
        public DateRange CarryDate
        {
            get { return this.GetProperty(CarryDateProperty); }
            set { this.SetProperty(CarryDateProperty, value); }
        }

        #endregion

        /// <summary>
        /// Resolves the controller from the service container on every fetch rather than holding
        /// one. The controller's NotSupport transaction option then applies to the query.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<BillInstructReportController>().GetBillInstructReports(this);
        }
    }
}
