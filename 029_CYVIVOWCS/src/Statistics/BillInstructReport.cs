/*
 * Defines a read-only report row that summarizes carrying work per bill. Its fields are the bill
 * number, order type, warehouse, total and finished pile counts, carrying start time and
 * accumulated carrying time. Each value is a registered managed property, read and written through
 * GetProperty/SetProperty rather than backing fields. Rows are read from the
 * wcs_billinstructreport view that BillInstructReportConfig maps to all properties.
 * BillInstructReportCriteria is declared as the query type that filters them.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using System;
using CYVIVO.Domain.Validation;

namespace CYVIVO.WCS.Statistics
{
    /// <summary>
    /// The ConditionQueryType attribute ties this entity to BillInstructReportCriteria as its
    /// filter form. The Id is a Double, inherited from Entity&lt;Double&gt;.
    /// </summary>
    [Serializable]
    [RootEntity]
    [CYVIVO.MetaModel.ConditionQueryType(typeof(BillInstructReportCriteria))]
    [Label("单据指令查询")]
    [DisplayMember("Id")]
    public class BillInstructReport : Entity<Double>
    {

        #region BillNo

        /// <summary>
        /// BillNo
        /// </summary>
        [Label("单据号")]
        public static readonly Property<String> BillNoProperty = P<BillInstructReport>.Register(e => e.BillNo);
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
        /// OrderType
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<BillInstructReport>.Register(e => e.OrderType);
        /// <summary>
        /// OrderType
        /// </summary>
        public OrderType OrderType
        {
            get { return this.GetProperty(OrderTypeProperty); }
            set { this.SetProperty(OrderTypeProperty, value); }
        }

        #endregion
        #region WarehouseId

        /// <summary>
        /// 所属仓库
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<BillInstructReport>.RegisterRefId(e => e.WarehouseId);
        /// <summary>
        /// 所属仓库
        /// </summary>
        public Double WarehouseId
        {
            // GetRefId returns an object, so this unboxing cast needs the stored value to be a
            // boxed Double; any other boxed numeric type throws InvalidCastException.
            get { return (Double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// 所属仓库
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<BillInstructReport>.RegisterRef(e => e.Warehouse, WarehouseIdProperty); /// <summary>
        /// 所属仓库
        /// </summary>
        public Warehouse Warehouse
        {
            // WarehouseProperty is registered together with WarehouseIdProperty, so the reference
            // and the id form one pair on the entity.
            get { return this.GetRefEntity(WarehouseProperty); }
            set { this.SetRefEntity(WarehouseProperty, value); }
        }

        #endregion
        #region PileTotalCount

        /// <summary>
        /// PileTotalCount
        /// </summary>
        [Label("垛总数")]
        public static readonly Property<int> PileTotalCountProperty = P<BillInstructReport>.Register(e => e.PileTotalCount);
        /// <summary>
        /// PileTotalCount
        /// </summary>
        public int PileTotalCount
        {
            // Pile counts are plain ints with no check here; nothing in this class makes
            // FinishPileCount stay at or below PileTotalCount.
            get { return this.GetProperty(PileTotalCountProperty); }
            set { this.SetProperty(PileTotalCountProperty, value); }
        }

        #endregion
        #region FinishPileCount

        /// <summary>
        /// FinishPileCount
        /// </summary>
        [Label("已完工垛数")]
        public static readonly Property<int> FinishPileCountProperty = P<BillInstructReport>.Register(e => e.FinishPileCount);
        /// <summary>
        /// FinishPileCount
        /// </summary>
        public int FinishPileCount
        {
            get { return this.GetProperty(FinishPileCountProperty); }
            set { this.SetProperty(FinishPileCountProperty, value); }
        }

        #endregion
        #region StartTime

        /// <summary>
        /// StartTime
        /// </summary>
        [Label("开始搬运时间")]
        public static readonly Property<DateTime?> StartTimeProperty = P<BillInstructReport>.Register(e => e.StartTime);
        /// <summary>
        /// StartTime
        /// </summary>
        public DateTime? StartTime
        {
            // Nullable, so a row can carry no start time, for example a bill whose carrying has
            // not begun.
            get { return this.GetProperty(StartTimeProperty); }
            set { this.SetProperty(StartTimeProperty, value); }
        }

        #endregion
        #region TotalTime

        /// <summary>
        /// TotalTime
        /// </summary>
        [Label("累计搬运时长(分钟)")]
        public static readonly Property<Decimal> TotalTimeProperty = P<BillInstructReport>.Register(e => e.TotalTime);
        /// <summary>
        /// TotalTime
        /// </summary>
        public decimal TotalTime
        {
            // The label gives the unit as minutes, and it is stored as a decimal, so fractional
            // minutes are kept.
            get { return this.GetProperty(TotalTimeProperty); }
            set { this.SetProperty(TotalTimeProperty, value); }
        }

        #endregion

    }
}
