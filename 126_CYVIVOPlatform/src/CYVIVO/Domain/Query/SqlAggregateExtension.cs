/*
 * Marker aggregates that return their argument when run in memory; `COUNT` returns 1 for non-null
 * and 0 for null. Inside a query the translator writes them as SQL functions named after the
 * method.
 */
namespace System
{
    /// <summary>
    /// 查询表达式中的聚合函数（翻译为 SQL 的 SUM/MAX/MIN/AVG/COUNT，只能用于实体查询的投影中）
    /// </summary>
    public static class SqlAggregateExtension
    {
        public static T SUM<T>(this T value) => value;
        public static T MAX<T>(this T value) => value;
        public static T MIN<T>(this T value) => value;
        public static T AVG<T>(this T value) => value;
        public static int COUNT<T>(this T value) => value == null ? 0 : 1;
    }
}
