// Stand-in for the CronExpressionDescriptor package, which no registry here serves: only
// ExpressionDescriptor.GetDescription, which 104's JobConfigExtend shows as the tip beside a job's
// cron expression. The expression is checked by the served Cronos parser (five fields, or six with
// the seconds first, as the scheduler reads them) and described field by field.
using System;
using System.Collections.Generic;
using System.Linq;
using Cronos;

namespace CronExpressionDescriptor
{
    public static class ExpressionDescriptor
    {
        private static readonly string[] WeekNames = { "SUN", "MON", "TUE", "WED", "THU", "FRI", "SAT" };
        private static readonly string[] MonthNames = { "JAN", "FEB", "MAR", "APR", "MAY", "JUN", "JUL", "AUG", "SEP", "OCT", "NOV", "DEC" };
        private static readonly string[] WeekDays = { "日", "一", "二", "三", "四", "五", "六", "日" };

        /// <summary>
        /// 由Cron表达式的各字段写出其说明，如“0 0 2 * * ?”为“每天 02:00:00”；表达式无效时抛出其错误
        /// </summary>
        public static string GetDescription(string expression)
        {
            var fields = (expression ?? string.Empty).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            // Seven-field expressions that end with a year are rejected here, while the
            // CronExpressionDescriptor package accepts them.
            if (fields.Length != 5 && fields.Length != 6) throw new FormatException("Cron表达式应有5个或6个字段：" + expression);
            CronExpression.Parse(expression, fields.Length == 6 ? CronFormat.IncludeSeconds : CronFormat.Standard);
            if (fields.Length == 5) fields = new[] { "0" }.Concat(fields).ToArray();

            var parts = new List<string>();
            if (!IsAny(fields[4])) parts.Add(Describe(fields[4], "月", "个月", MonthNames, 1));
            if (!IsAny(fields[3])) parts.Add(DescribeDayOfMonth(fields[3]));
            if (!IsAny(fields[5])) parts.Add(DescribeDayOfWeek(fields[5]));
            if (parts.Count == 0) parts.Add("每天");
            if (fields.Take(3).All(f => f.All(char.IsDigit)))
                parts.Add(string.Format("{0:00}:{1:00}:{2:00}", int.Parse(fields[2]), int.Parse(fields[1]), int.Parse(fields[0])));
            else
                parts.AddRange(new[] { Describe(fields[2], "时", "小时"), Describe(fields[1], "分", "分钟"), Describe(fields[0], "秒", "秒") });
            return string.Join(" ", parts);
        }

        private static bool IsAny(string field) => field == "*" || field == "?";

        /// <summary>
        /// 一个字段：* 每…，a/b 从a起每b…，a-b 区间，a,b 列举，其余为取值
        /// </summary>
        private static string Describe(string field, string unit, string everyUnit, string[] names = null, int firstName = 0)
        {
            return string.Join("、", field.Split(',').Select(item =>
            {
                var step = item.Split('/');
                if (step.Length == 2)
                    return (IsAny(step[0]) ? "" : "从" + Value(step[0], unit, names, firstName) + "起") + "每" + step[1] + everyUnit;
                if (IsAny(item)) return "每" + everyUnit;
                var range = item.Split('-');
                return range.Length == 2 ? Value(range[0], unit, names, firstName) + "至" + Value(range[1], unit, names, firstName) : Value(item, unit, names, firstName);
            }));
        }

        private static string Value(string value, string unit, string[] names, int firstName)
        {
            var index = names == null ? -1 : Array.IndexOf(names, value.ToUpperInvariant());
            return (index < 0 ? value : (index + firstName).ToString()) + unit;
        }

        private static string DescribeDayOfMonth(string field)
        {
            if (field == "L") return "每月最后一日";
            if (field == "LW") return "每月最后一个工作日";
            if (field.StartsWith("L-")) return "每月倒数第" + (int.Parse(field.Substring(2)) + 1) + "日";
            if (field.EndsWith("W")) return "每月离" + field.TrimEnd('W') + "日最近的工作日";
            return "每月" + Describe(field, "日", "天");
        }

        private static string DescribeDayOfWeek(string field)
        {
            if (field.EndsWith("L")) return "每月最后一个" + WeekDay(field.TrimEnd('L'));
            var nth = field.Split('#');
            if (nth.Length == 2) return "每月第" + nth[1] + "个" + WeekDay(nth[0]);
            return Describe(field, "", "天", WeekNames).Split('、').Aggregate("", (all, item) => all + (all == "" ? "" : "、") + WeekDayText(item));
        }

        private static string WeekDayText(string item)
        {
            var range = item.Split(new[] { "至" }, StringSplitOptions.None);
            if (range.Length == 2 && range.All(r => r.All(char.IsDigit))) return WeekDay(range[0]) + "至" + WeekDay(range[1]);
            return item.All(char.IsDigit) ? WeekDay(item) : item;
        }

        private static string WeekDay(string value)
        {
            var index = Array.IndexOf(WeekNames, value.ToUpperInvariant());
            return "星期" + WeekDays[index >= 0 ? index : int.Parse(value)];
        }
    }
}
