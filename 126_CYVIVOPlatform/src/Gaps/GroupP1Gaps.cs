namespace CYVIVO.Data
{
    /// <summary>
    /// 各模块的数据库连接名（P1 缺口）。
    /// </summary>
    public static class DataSources
    {
        /// <summary>
        /// WMS 库的连接名
        /// </summary>
        public const string WMS = "WMS";
    }
}

namespace CYVIVO
{
    /// <summary>
    /// 值的类型转换（P1 缺口）。
    /// </summary>
    public static class GroupP1ObjectExtension
    {
        /// <summary>
        /// 把值转换为 T；T 为可空类型时转换为其基础类型，null 或 DBNull 得到 default(T)。
        /// </summary>
        public static T ChangeType<T>(this object value)
        {
            if (value == null || value is System.DBNull) return default(T);
            if (value is T t) return t;
            var type = System.Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type.IsEnum) return (T)System.Enum.ToObject(type, value);
            return (T)System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}

namespace CYVIVO
{
    /// <summary>
    /// 属性名帮助（P1 缺口）。
    /// </summary>
    public static class PropertyUtility
    {
        /// <summary>
        /// 取表达式 p => p.X 所指成员的名称（值类型成员外层的装箱转换会被去掉）。
        /// </summary>
        public static string NameOf<T>(System.Linq.Expressions.Expression<System.Func<T, object>> expression)
        {
            System.Linq.Expressions.Expression body = expression.Body;
            if (body is System.Linq.Expressions.UnaryExpression unary && (unary.NodeType == System.Linq.Expressions.ExpressionType.Convert || unary.NodeType == System.Linq.Expressions.ExpressionType.ConvertChecked))
                body = unary.Operand;
            if (body is System.Linq.Expressions.MemberExpression member)
                return member.Member.Name;
            throw new System.ArgumentException("表达式不是成员访问：" + expression);
        }
    }
}
