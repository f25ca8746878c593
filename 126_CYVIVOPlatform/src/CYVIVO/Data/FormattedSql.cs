/*
 * Holds SQL text whose parameters are written by position as {0}, {1}… and keeps their values in a
 * list. FromCommand builds this form from executed command text. It first doubles every brace so
 * that literal braces survive later formatting, then replaces each @pN with {N}. For example, "a =
 * @p0 AND b = '{x}'" becomes "a = {0} AND b = '{{x}}'".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace CYVIVO.Data
{
    /// <summary>
    /// 已格式化好的 SQL 片段（表名、列名已按元数据填入）；参数以 {0}、{1}… 按位置写在文本中，值在 Parameters 中
    /// </summary>
    [Serializable]
    public class FormattedSql
    {
        public FormattedSql(string sql) : this(sql, null) { }

        public FormattedSql(string sql, IEnumerable<object> parameters)
        {
            Sql = sql ?? string.Empty;
            // Null parameters become an empty list; otherwise the sequence is copied into a new
            // list.
            Parameters = parameters?.ToList() ?? new List<object>();
        }

        /// <summary>
        /// SQL 文本
        /// </summary>
        public string Sql { get; }

        /// <summary>
        /// 参数值，按位置对应文本中的 {0}、{1}…
        /// </summary>
        public IList<object> Parameters { get; }

        /// <summary>
        /// 由执行的命令（参数名为 @p0、@p1…）得到格式化的 SQL
        /// </summary>
        internal static FormattedSql FromCommand(string sql, IEnumerable<object> parameters)
            => new FormattedSql(Regex.Replace(sql.Replace("{", "{{").Replace("}", "}}"), @"@p(\d+)\b", "{$1}"), parameters);

        public override string ToString() => Sql;
    }
}
