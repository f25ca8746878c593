/*
 * Groups connection-name constants, a reflection-based mapper from data reader rows to objects,
 * and a helper that runs one SQL statement with parameters taken from an object's properties.
 * ToList matches columns to properties once per reader and then fills one new T per row.
 * SqlExecuter opens an accessor for the given connection name, builds @-prefixed parameters and
 * disposes the accessor after the statement.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using CYVIVO.Services;

namespace CYVIVO.Data
{
    /// <summary>
    /// 数据库连接名
    /// </summary>
    public static class DBName
    {
        /// <summary>
        /// MES 模块的连接名
        /// </summary>
        public const string MES = DbAccesserFactory.MES_DB_KEY;
    }

    /// <summary>
    /// 数据读取器的扩展：把结果行读成对象
    /// </summary>
    public static class DataReaderExtension
    {
        /// <summary>
        /// 逐行读出对象：列按名称（不分大小写、不计下划线）填入可写的同名属性，空值不填；
        /// 值按属性类型转换（可空类型取其基础类型，枚举可由数值或名称转换）
        /// </summary>
        public static List<T> ToList<T>(this System.Data.IDataReader reader) where T : new()
        {
            var result = new List<T>();
            if (reader == null) return result;
            // Names are compared after removing underscores and upper-casing, so the column
            // order_no maps to the property OrderNo.
            static string Key(string name) => name.Replace("_", string.Empty).ToUpperInvariant();
            var properties = new Dictionary<string, System.Reflection.PropertyInfo>();
            foreach (var p in typeof(T).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
            {
                // Only public, settable, non-indexed properties take part. If two properties
                // normalise to the same key, the later one in reflection order wins.
                if (p.CanWrite && p.GetIndexParameters().Length == 0 && p.SetMethod != null && p.SetMethod.IsPublic)
                    properties[Key(p.Name)] = p;
            }
            var columns = new System.Reflection.PropertyInfo[reader.FieldCount];
            // The column-to-property match is worked out once. A column with no matching property
            // leaves a null slot and is skipped for every row.
            for (int i = 0; i < reader.FieldCount; i++)
                properties.TryGetValue(Key(reader.GetName(i)), out columns[i]);

            while (reader.Read())
            {
                var item = new T();
                for (int i = 0; i < columns.Length; i++)
                {
                    var property = columns[i];
                    // A NULL column leaves the property at whatever value the constructor gave it.
                    if (property == null || reader.IsDBNull(i)) continue;
                    property.SetValue(item, ConvertValue(reader.GetValue(i), property.PropertyType));
                }
                result.Add(item);
            }
            return result;
        }

        private static object ConvertValue(object value, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            // Nullable targets are unwrapped first, so an int value fits an int? property without
            // conversion.
            if (target.IsInstanceOfType(value)) return value;
            if (target.IsEnum)
            {
                // Enum names are matched ignoring case. Numeric values are first converted to the
                // enum's underlying type; for example, a long 2 becomes an int for an int-backed
                // enum.
                if (value is string text) return Enum.Parse(target, text, true);
                return Enum.ToObject(target, Convert.ChangeType(value, Enum.GetUnderlyingType(target), System.Globalization.CultureInfo.InvariantCulture));
            }
            if (target == typeof(Guid)) return value is Guid g ? g : Guid.Parse(value.ToString());
            // Everything else goes through invariant-culture Convert.ChangeType, which throws on
            // incompatible types rather than skipping the column.
            return Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// 各系统的数据库连接名
    /// </summary>
    public static class SystemCategory
    {
        /// <summary>WMS 库</summary>
        public const string WMS = "WMS";
    }

    /// <summary>
    /// 各模块的数据库连接名。
    /// </summary>
    public static class DataSources
    {
        /// <summary>
        /// WMS 库的连接名
        /// </summary>
        public const string WMS = DbAccesserFactory.WMS_DB_KEY;
    }

    /// <summary>
    /// 分布式部署时各模块的数据库连接名。
    /// </summary>
    public static class DistributeDb
    {
        /// <summary>
        /// MES 模块的连接名
        /// </summary>
        public const string MES = DbAccesserFactory.MES_DB_KEY;
    }

    /// <summary>
    /// 事务用的数据库连接名
    /// </summary>
    public static class TransConstant
    {
        /// <summary>
        /// WMS 库
        /// </summary>
        public const string WMS = DbAccesserFactory.WMS_DB_KEY;
    }

    /// <summary>
    /// 数据库连接名
    /// </summary>
    public static class DbNames
    {
        /// <summary>
        /// WMS 库
        /// </summary>
        public const string WMS = DbAccesserFactory.WMS_DB_KEY;
    }

    /// <summary>
    /// 直接执行 SQL：参数取自匿名对象的属性（@属性名）
    /// </summary>
    public static class SqlExecuter
    {
        /// <summary>
        /// Returns the affected-row count. Because the accessor is created by name, it borrows an
        /// active transaction scope's connection for that database when one exists.
        /// </summary>
        public static int Execute(string sql, object param = null, string dbSettingName = DbSetting.DefaultName)
        {
            using (var db = DbAccesserFactory.Create(dbSettingName))
            {
                return db.ExecuteNonQuery(sql, CreateParameters(db, param));
            }
        }

        private static IDbDataParameter[] CreateParameters(IDbAccesser db, object param)
        {
            // A null param gives no parameters. Otherwise every public property becomes a
            // parameter named @Name, whether or not the SQL uses it, and null values are sent as
            // DBNull.
            if (param == null) return new IDbDataParameter[0];
            var factory = new DbParameterFactory();
            return param.GetType().GetProperties()
                .Select(p => factory.CreateParameter("@" + p.Name, p.GetValue(param)))
                .ToArray();
        }
    }

    /// <summary>
    /// 数据库连接名
    /// </summary>
    public static class DbAccesserNames
    {
        public const string MES = DbAccesserFactory.MES_DB_KEY;
    }
}
