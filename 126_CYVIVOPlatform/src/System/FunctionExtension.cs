namespace System
{
    /// <summary>
    /// 查询投影中的 SQL 聚合函数，写作 FunctionExtension.SUM(p.Qty)（与 p.Qty.SUM() 相同）：
    /// 只在实体查询的表达式中使用，由查询翻译为 SUM(...)、MAX(...) 等；直接调用时返回值本身。
    /// </summary>
    public static class FunctionExtension
    {
        public static T SUM<T>(T value) => value;
        public static T MAX<T>(T value) => value;
        public static T MIN<T>(T value) => value;
        public static T AVG<T>(T value) => value;
        public static int COUNT<T>(T value) => value == null ? 0 : 1;
    }
}
