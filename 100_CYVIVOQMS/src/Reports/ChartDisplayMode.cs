namespace CYVIVO.QMS.Reports
{
    /// <summary>
    /// 图表显示方式
    /// </summary>
    public enum ChartDisplayMode
    {
        /// <summary>
        /// 按当天
        /// </summary>
        Day,
        /// <summary>
        /// 按周
        /// </summary>
        Week,
        /// <summary>
        /// 按月
        /// </summary>
        Montth,
        /// <summary>
        /// 按年
        /// </summary>
        Year,
        /// <summary>
        /// 累计
        /// </summary>
        Total,
        DayDisplay = Day,
        WeekDisplay = Week,
        MonthlyDisplay = Montth,
        YearDisplay = Year,
        TotalDisplay = Total
    }
}
