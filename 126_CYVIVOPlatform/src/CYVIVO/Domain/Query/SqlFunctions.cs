using System;
using System.Linq.Expressions;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 查询的入口（同 DB.Query）
    /// </summary>
    public static class Db
    {
        /// <summary>以实体 <typeparamref name="T"/> 为主表的查询</summary>
        public static IEntityQueryer<T> From<T>() where T : Entity => DB.Query<T>();

        /// <summary>
        /// 数据访问上下文：Query&lt;T&gt;() 实体查询，FromSql(sql) 直接执行 SQL（默认连接名，或给出的连接名）
        /// </summary>
        public static DbQueryContext Context(string dbSettingName = CYVIVO.Data.DbSetting.DefaultName) => new DbQueryContext(dbSettingName);
    }

    /// <summary>
    /// 查询表达式中的 SQL 函数与 SQL 片段（只能用于实体查询的表达式中，翻译为 SQL）
    /// </summary>
    public static class Sql
    {
        /// <summary>COUNT(值)</summary>
        public static int Count(object value) => value == null ? 0 : 1;

        /// <summary>原样写入 SQL 的片段，用 As 给出其值的类型</summary>
        public static SqlSection SqlSection(string sql) => new SqlSection(sql);
    }

    /// <summary>
    /// 原样写入 SQL 的片段
    /// </summary>
    public class SqlSection
    {
        public SqlSection(string sql) { this.Sql = sql; }

        /// <summary>SQL 片段</summary>
        public string Sql { get; }

        /// <summary>片段作为实体属性 <paramref name="property"/> 类型的值</summary>
        public object As<TEntity>(Expression<Func<TEntity, object>> property) => null;

        public override string ToString() => this.Sql;
    }
}
