/*
 * Filters entities in memory against the date ranges that date range editors have registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.ObjectModel;

namespace CYVIVO.Wpf
{
    public partial class QueryLogicalView
    {
        /// <summary>日期范围编辑器登记的范围（属性到范围）：查询时属性的值须在范围内</summary>
        public Dictionary<WPFEntityPropertyViewMeta, DateRange> DateRanges { get; } = new Dictionary<WPFEntityPropertyViewMeta, DateRange>();

        /// <summary>实体的日期属性是否都在登记的范围内（两端包含；只比较日期的精度去掉时间）</summary>
        private bool InDateRanges(Entity entity)
        {
            foreach (var pair in this.DateRanges.Where(r => r.Key.ManagedProperty != null))
            {
                var range = pair.Value;
                // A range with neither end set is not a condition.
                if (range.BeginValue == null && range.EndValue == null) continue;
                // A null or non-DateTime value fails any range that has an end.
                if (!(entity.GetProperty(pair.Key.ManagedProperty) is DateTime value)) return false;
                var dateOnly = range.DateTimePart == DateTimePart.YearMonthDay || range.DateTimePart == DateTimePart.Date
                    || range.DateTimePart == DateTimePart.Day || range.DateTimePart == DateTimePart.DateOnly
                    || range.DateTimePart == DateTimePart.OnlyDate || range.DateTimePart == DateTimePart.ShortDate;
                // Date-only parts drop the time on both sides. A value at 14:00 on the end day
                // stays inside a range that ends at 10:00 that day.
                if (dateOnly) value = value.Date;
                // Both ends are inclusive.
                if (range.BeginValue != null && value < (dateOnly ? range.BeginValue.Value.Date : range.BeginValue.Value)) return false;
                if (range.EndValue != null && value > (dateOnly ? range.EndValue.Value.Date : range.EndValue.Value)) return false;
            }
            return true;
        }
    }
}
