/*
 * Declares the string-keyed entity base and a typed reader for managed property values.
 * GetProperty<T> takes the raw value from the entity and converts it to the caller's type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 主键为字符串的实体
    /// </summary>
    [Serializable]
    public abstract class StringEntity : Entity<string>
    {
        protected StringEntity()
        {
        }
    }
}

namespace CYVIVO.Domain
{
    /// <summary>
    /// 实体托管属性的读取扩展
    /// </summary>
    public static class EntityManagedPropertyExtension
    {
        /// <summary>
        /// 读取托管属性并转换为 <typeparamref name="T"/>（值为 null 时为 default）
        /// </summary>
        public static T GetProperty<T>(this IEntity entity, IManagedProperty property)
        {
            if (entity == null) throw new ArgumentNullException(nameof(entity));
            var value = entity.GetProperty(property);
            if (value == null) return default(T);
            if (value is T) return (T)value;
            // Nullable targets convert to the underlying type, so a stored long 5 read as int?
            // becomes int 5 first. Enum targets use Enum.ToObject, so a stored 2 gives the member
            // whose value is 2.
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (target.IsEnum) return (T)Enum.ToObject(target, value);
            return (T)Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
