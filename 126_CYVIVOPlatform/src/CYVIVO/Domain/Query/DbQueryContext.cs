/*
 * Runs raw SQL on a named connection and returns the result as a DataTable, a one-table DataSet or
 * a list of rows read by column name, and also hands out entity queries. FromSql only captures the
 * connection name, SQL and arguments. Nothing touches the database until ToDataTable, which
 * ToDataSet and ToList both call, so every one of those calls runs the SQL again. SqlRow wraps one
 * DataRow and converts column values as they are read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using CYVIVO.Data;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 数据访问上下文（<see cref="Db.Context"/>）：实体查询与直接 SQL 查询的入口
    /// </summary>
    public class DbQueryContext
    {
        /// <summary>
        /// 使用给出连接名的上下文；FromSql 在该连接上执行，实体查询仍用各实体自己的连接
        /// </summary>
        public DbQueryContext(string dbSettingName = DbSetting.DefaultName)
        {
            // A null or empty name falls back to DbSetting.DefaultName, so DbSettingName is never
            // empty.
            this.DbSettingName = string.IsNullOrEmpty(dbSettingName) ? DbSetting.DefaultName : dbSettingName;
        }

        /// <summary>连接名</summary>
        public string DbSettingName { get; }

        /// <summary>以实体 <typeparamref name="T"/> 为主表的查询</summary>
        public IEntityQueryer<T> Query<T>() where T : Entity => DB.Query<T>();

        /// <summary>
        /// 直接执行的 SQL 查询；参数在 SQL 中写作 {0}、{1}…，执行时作为命令参数传入
        /// </summary>
        public SqlQueryResult FromSql(string sql, params object[] parameters) => new SqlQueryResult(this.DbSettingName, sql, parameters);
    }

    /// <summary>
    /// 直接 SQL 查询：ToList 取行，ToDataTable / ToDataSet 取表
    /// </summary>
    public class SqlQueryResult
    {
        private readonly string _dbSettingName;
        private readonly string _sql;
        private readonly object[] _parameters;

        internal SqlQueryResult(string dbSettingName, string sql, object[] parameters)
        {
            // Blank or whitespace-only SQL is rejected when FromSql is called rather than at
            // execution.
            if (string.IsNullOrWhiteSpace(sql)) throw new ArgumentNullException(nameof(sql));
            _dbSettingName = dbSettingName;
            _sql = sql;
            // An explicit null argument array becomes empty, so the SQL runs with no placeholders
            // replaced and no parameters.
            _parameters = parameters ?? Array.Empty<object>();
        }

        /// <summary>执行并返回结果表</summary>
        public DataTable ToDataTable()
        {
            // Each execution opens its own accessor and disposes it before the table is returned.
            using (var db = DbAccesserFactory.Create(_dbSettingName))
            {
                var sql = _sql;
                var args = new IDbDataParameter[_parameters.Length];
                for (int i = 0; i < _parameters.Length; i++)
                {
                    // Placeholders are swapped by plain text replacement: "A = {0} AND B = {1}"
                    // becomes "A = @p0 AND B = @p1"; "{1}" cannot match inside "{10}" because the
                    // closing brace is part of the search text.
                    sql = sql.Replace("{" + i + "}", "@p" + i);
                    // A null argument is sent as DBNull.Value.
                    args[i] = db.ParameterFactory.CreateParameter("p" + i, _parameters[i] ?? DBNull.Value);
                }
                return db.ExecuteDataTable(sql, args);
            }
        }

        /// <summary>执行并返回只含结果表的数据集</summary>
        public DataSet ToDataSet()
        {
            // The single result table is the only table in a new DataSet.
            var set = new DataSet();
            set.Tables.Add(this.ToDataTable());
            return set;
        }

        /// <summary>执行并返回各行（列名不分大小写）</summary>
        public List<SqlRow> ToList()
        {
            var table = this.ToDataTable();
            // Every row is wrapped once; the rows keep referring to their DataTable, which the
            // indexer uses to look up columns.
            return table.Rows.Cast<DataRow>().Select(r => new SqlRow(r)).ToList();
        }
    }

    /// <summary>
    /// 直接 SQL 查询的一行：按列名（不分大小写）取值
    /// </summary>
    public class SqlRow
    {
        private readonly DataRow _row;

        public SqlRow(DataRow row) { _row = row ?? throw new ArgumentNullException(nameof(row)); }

        /// <summary>列值（DBNull 为 null）；没有该列时抛出异常</summary>
        public object this[string column]
        {
            get
            {
                var table = _row.Table;
                var index = table.Columns.IndexOf(column);
                // A missing column throws ArgumentException rather than passing -1 on to the row.
                if (index < 0) throw new ArgumentException("结果中没有列 " + column, nameof(column));
                var value = _row[index];
                return value == DBNull.Value ? null : value;
            }
        }

        /// <summary>列值转换为 <typeparamref name="T"/>；null 时为 default</summary>
        public T Value<T>(string column)
        {
            var value = this[column];
            // A DBNull column gives default(T): 0 for int, null for int? or string.
            if (value == null) return default;
            if (value is T t) return t;
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            // Enums are built from the value's 64-bit integer form, so a numeric column such as
            // decimal 2 maps to the member with value 2; an unwrapped Nullable target is handled
            // the same way.
            if (target.IsEnum) return (T)Enum.ToObject(target, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            // Any non-string value is true when its integer form is nonzero; string values fall
            // through to Convert.ChangeType, which parses text such as "True".
            if (target == typeof(bool) && !(value is string)) return (T)(object)(Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0);
            return (T)Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        /// <summary>底层的数据行</summary>
        public DataRow Row => _row;
    }
}
