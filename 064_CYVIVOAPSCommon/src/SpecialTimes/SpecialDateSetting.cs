using System;
using System.Collections.Generic;
using CYVIVO.APS.Common.ShiftTypes;

namespace CYVIVO.APS.Common.SpecialTimes
{
    /// <summary>
    /// 特殊日期设置：按单个日期或日期范围（按星期几筛选）为资源设置休息/上班
    /// </summary>
    [Serializable]
    public class SpecialDateSetting
    {
        /// <summary>
        /// 是否按日期范围设置；为 false 时只设置 SelectedDate
        /// </summary>
        public bool UseRange { get; set; }

        /// <summary>
        /// 单个日期（UseRange 为 false 时使用）
        /// </summary>
        public DateTime SelectedDate { get; set; }

        /// <summary>
        /// 范围开始日期
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// 范围结束日期
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// 范围内是否包含节假日
        /// </summary>
        public bool Holidays { get; set; }

        /// <summary>
        /// 星期一
        /// </summary>
        public bool Mon { get; set; }

        /// <summary>
        /// 星期二
        /// </summary>
        public bool Tue { get; set; }

        /// <summary>
        /// 星期三
        /// </summary>
        public bool Wed { get; set; }

        /// <summary>
        /// 星期四
        /// </summary>
        public bool Thu { get; set; }

        /// <summary>
        /// 星期五
        /// </summary>
        public bool Fri { get; set; }

        /// <summary>
        /// 星期六
        /// </summary>
        public bool Sat { get; set; }

        /// <summary>
        /// 星期日
        /// </summary>
        public bool Sun { get; set; }

        /// <summary>
        /// 单双休：为 true 时星期六只在单数日期设置
        /// </summary>
        public bool Biweekly { get; set; }

        /// <summary>
        /// 设置为休息（true）还是上班（false）
        /// </summary>
        public bool IsRest { get; set; }

        /// <summary>
        /// 应用范围
        /// </summary>
        public ResourceScope ApplyScope { get; set; }

        /// <summary>
        /// 当前资源
        /// </summary>
        public double ResourceId { get; set; }

        /// <summary>
        /// 当前车间
        /// </summary>
        public double WorkshopId { get; set; }

        /// <summary>
        /// 备注（写入特殊时间的描述）
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 上班时间段（IsRest 为 false 时使用）
        /// </summary>
        public List<SpecialDateTimeItem> SpecialTimeList { get; set; } = new List<SpecialDateTimeItem>();
    }

    /// <summary>
    /// 特殊日期设置中的一个时间段：只取开始/结束时间的时分部分
    /// </summary>
    [Serializable]
    public class SpecialDateTimeItem
    {
        /// <summary>
        /// 是否加班
        /// </summary>
        public bool IsOT { get; set; }

        /// <summary>
        /// 时间类型
        /// </summary>
        public TypeOfTime Type { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime { get; set; }
    }
}
