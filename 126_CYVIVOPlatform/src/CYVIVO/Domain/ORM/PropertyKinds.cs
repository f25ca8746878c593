/*
 * Decides which managed properties can become columns and converts values between CLR properties
 * and database cells. DbTable calls ValueType to type its columns. IsColumnProperty relies on
 * IsSimpleType to accept value properties. ToDbValue shapes values for writing to match the column
 * types DbTable chooses, and FromDbValue turns read values back into property types.
 */
using System;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Domain.ORM
{
    /// <summary>
    /// 托管属性的持久化分类：哪些属性可以映射到列、如何转换为数据库类型
    /// </summary>
    public static class PropertyKinds
    {
        /// <summary>
        /// 是否可映射为列：值属性与引用 Id 属性；引用实体、列表、视图与只读属性不映射
        /// </summary>
        public static bool IsColumnProperty(IManagedProperty property)
        {
            // The checks run in order, so Id and reference-Id properties are accepted before the
            // list, read-only and type tests.
            if (property == null) return false;
            if (property == Entity.IdProperty) return true;
            if (property is IRefIdProperty) return true;
            if (property is IRefEntityProperty || property is IListProperty) return false;
            if (property.IsReadOnly) return false;
            return IsSimpleType(property.PropertyType);
        }

        /// <summary>
        /// 实体主键的类型（Entity&lt;TKey&gt; 的 TKey；否则为 double）
        /// </summary>
        public static Type KeyType(Type entityType)
        {
            // Walks the base types, so an entity that derives from Entity<int> through
            // intermediate classes still yields int.
            for (var t = entityType; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Entity<>)) return t.GetGenericArguments()[0];
            }
            return typeof(double);
        }

        /// <summary>
        /// 属性在实体上的值类型（主键为主键类型）
        /// </summary>
        public static Type ValueType(Type entityType, IManagedProperty property)
            => property == Entity.IdProperty ? KeyType(entityType) : property.PropertyType;

        /// <summary>
        /// 是否为可存入单列的简单类型
        /// </summary>
        public static bool IsSimpleType(Type type)
        {
            if (type == null) return false;
            // Nullable wrappers are unwrapped, so int? counts; IsPrimitive covers bool, char and
            // the built-in numeric types but not decimal, which is listed separately.
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(Guid)
                || type == typeof(TimeSpan) || type == typeof(byte[]);
        }

        /// <summary>
        /// 把 CLR 值转为写入数据库的值
        /// </summary>
        public static object ToDbValue(object value)
        {
            if (value == null) return DBNull.Value;
            var type = value.GetType();
            // Enums become Int32 and bools 1 or 0 to fit INT and TINYINT(1) columns; Guids become
            // text for CHAR(36), and DateTimeOffset is stored as its UTC DateTime.
            if (type.IsEnum) return Convert.ToInt32(value);
            if (value is bool b) return b ? 1 : 0;
            if (value is Guid g) return g.ToString();
            if (value is DateTimeOffset dto) return dto.UtcDateTime;
            return value;
        }

        /// <summary>
        /// 把数据库值转为属性类型的值
        /// </summary>
        public static object FromDbValue(object value, Type targetType)
        {
            // Callers get null for non-nullable target types too.
            if (value == null || value is DBNull) return null;
            var type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            if (type.IsInstanceOfType(value)) return value;
            if (type.IsEnum)
            {
                if (value is string s) return Enum.Parse(type, s, true);
                return Enum.ToObject(type, Convert.ToInt64(value));
            }
            if (type == typeof(bool))
            {
                // The text 1, true or Y (letter case ignored) reads as true and any other text as
                // false; numbers are true when non-zero.
                if (value is string sb) return sb == "1" || sb.Equals("true", StringComparison.OrdinalIgnoreCase) || sb.Equals("Y", StringComparison.OrdinalIgnoreCase);
                return Convert.ToInt64(value) != 0;
            }
            if (type == typeof(Guid)) return value is byte[] bytes ? new Guid(bytes) : Guid.Parse(value.ToString());
            if (type == typeof(TimeSpan)) return value is TimeSpan ts ? ts : TimeSpan.Parse(value.ToString());
            if (type == typeof(DateTimeOffset)) return new DateTimeOffset(Convert.ToDateTime(value));
            if (type == typeof(string)) return value is byte[] bs ? System.Text.Encoding.UTF8.GetString(bs) : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            if (type == typeof(byte[])) return value as byte[];
            // 空文本读作数值时同空值（如 111 的流程任务把流程进度的来源Id读作数值，通用表单的来源Id为空）
            if (value is string empty && empty.Length == 0 && (type.IsPrimitive || type == typeof(decimal))) return null;
            // Example: a long 5 read for an int property becomes 5 through ChangeType; values that
            // are not IConvertible are returned unchanged.
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            return value;
        }
    }
}
