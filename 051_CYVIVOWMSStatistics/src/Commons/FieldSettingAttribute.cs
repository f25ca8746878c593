using System;

namespace CYVIVO.WMS.Statistics.Commons
{
    /// <summary>
    ///字段设置
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FieldSettingAttribute : Attribute
    {
        /// <summary>
        /// 字段设置
        /// </summary>
        /// <param name="caption">显示名称</param>
        /// <param name="area">所在区域</param>
        /// <param name="areaIndex">所在区域索引</param>
        public FieldSettingAttribute(string caption, FieldArea area, int areaIndex)
        {
            // Caption, area and area index are required. The remaining settings take defaults and
            // can be overridden with named arguments on the attribute.
            Caption = caption;
            Area = area;
            AreaIndex = areaIndex;
            // When not set, the summary type is Average and the width is 100. CellFormat stays
            // null, so no format is applied unless one is given.
            SummaryType = SummaryType.Average;
            With = 100;
        }
        /// <summary>
        /// 显示名称
        /// </summary>
        public string Caption { get; set; }
        /// <summary>
        /// 所在区域
        /// </summary>
        public FieldArea Area { get; set; }
        /// <summary>
        /// 索引
        /// </summary>
        public int AreaIndex { get; set; }
        /// <summary>
        /// 数据格式
        /// </summary>
        public string CellFormat { get; set; }
        /// <summary>
        /// 宽度
        /// </summary>
        public int With { get; set; }
        /// <summary>
        /// 总计方式
        /// </summary>
        public SummaryType SummaryType { get; set; }

    }
}
