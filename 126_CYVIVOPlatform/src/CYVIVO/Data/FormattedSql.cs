using System;

namespace CYVIVO.Data
{
    /// <summary>
    /// 已格式化好的 SQL 片段（表名、列名已按元数据填入）
    /// </summary>
    [Serializable]
    public class FormattedSql
    {
        public FormattedSql(string sql)
        {
            Sql = sql ?? string.Empty;
        }

        /// <summary>
        /// SQL 文本
        /// </summary>
        public string Sql { get; }

        public override string ToString() => Sql;
    }
}
