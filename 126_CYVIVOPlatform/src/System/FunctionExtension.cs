namespace System
{
    /// <summary>
    /// 查询投影中的 SQL 聚合函数，写作 FunctionExtension.SUM(p.Qty)（与 p.Qty.SUM() 相同）：
    /// 只在实体查询的表达式中使用，由查询翻译为 SUM(...)、MAX(...) 等；直接调用时返回值本身。
    /// 条件中的 YEAR()、MONTH() 与 IsIn(...) 同样翻译为 SQL。
    /// </summary>
    public static class FunctionExtension
    {
        public static T SUM<T>(T value) => value;
        public static T MAX<T>(T value) => value;
        public static T MIN<T>(T value) => value;
        public static T AVG<T>(T value) => value;
        public static int COUNT<T>(T value) => value == null ? 0 : 1;

        /// <summary>日期的年（查询中为 YEAR(列)）</summary>
        public static int YEAR(this DateTime value) => value.Year;

        /// <summary>日期的月（查询中为 MONTH(列)）</summary>
        public static int MONTH(this DateTime value) => value.Month;

        /// <summary>值是否在给出的值中（查询中为 列 IN (...)）</summary>
        public static bool IsIn<T>(this T value, Collections.IEnumerable values)
            => values != null && Linq.Enumerable.Any(Linq.Enumerable.Cast<object>(values), v => Equals(v, value));
    }
}
