namespace CYVIVO.WMS.Statistics.Commons
{
    /// <summary>
    /// 字段在透视表中所在的区域
    /// </summary>
    public enum FieldArea
    {
        /// <summary>
        /// 行区域
        /// </summary>
        RowArea = 0,
        /// <summary>
        /// 列区域
        /// </summary>
        ColumnArea = 1,
        /// <summary>
        /// 数据区域
        /// </summary>
        DataArea = 2
    }

    /// <summary>
    /// 总计方式
    /// </summary>
    public enum SummaryType
    {
        /// <summary>
        /// 平均值
        /// </summary>
        Average = 0,
        /// <summary>
        /// 自定义
        /// </summary>
        Custom = 1
    }
}
