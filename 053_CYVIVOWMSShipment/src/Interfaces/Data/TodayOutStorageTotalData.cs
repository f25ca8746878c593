using System;

namespace CYVIVO.WMS.Shipment.Interfaces.Data
{
    /// <summary>
    /// DailyDate is a full DateTime; nothing here drops its time of day.
    /// </summary>
    public class WeekOutStorageTotalData
    {
        public DateTime DailyDate { get; set; }
        public decimal TotalQty { get; set; }
    }

    /// <summary>
    /// Percentages and pick counts are int, so fractions cannot be carried; for example, 33.3 must
    /// arrive as a whole number.
    /// </summary>
    public class TodayOutStorageTotalData
    {
        /// <summary>
        /// 平均捡货数量
        /// </summary>
        public int PickTaskAvgQty { get; set; }
        /// <summary>
        /// 最大捡货数量
        /// </summary>
        public int PickTaskMaxQty { get; set; }
        /// <summary>
        /// 拣货人
        /// </summary>
        public string PickTasker { get; set; }
        /// <summary>
        /// 发货完成百分比
        /// </summary>
        public int ShippPercent { get; set; }
        /// <summary>
        /// 未拣货百分比
        /// </summary>
        public int NotPickPercent { get; set; }
        /// <summary>
        /// 拣货中百分比
        /// </summary>
        public int PickingPercent { get; set; }
        /// <summary>
        /// 已拣货百分比
        /// </summary>
        public int PickedPercent { get; set; }

    }
}
