/*
 * A set of small extensions and shortcuts used across the platform. It covers configuration
 * lookups, service resolution through AppRuntime.Service, list and number helpers, batched entity
 * queries, logging with attached key-value pairs, and copying properties between objects. Most
 * members hold no state and only forward to another API. APILogEntry is different: it collects
 * pairs until one of its log methods formats them. LogProvider is also different, because it
 * shares a single CategoryLogger. Batched queries remove duplicate keys, run one query per slice
 * and join the results, and MapTo copies same-named public properties through TryConvert.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using CYVIVO.Domain;
using CYVIVO.Logging;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;

namespace CYVIVO
{
    /// <summary>
    /// 配置节的扩展
    /// </summary>
    public static class ConfigurationSectionExtension
    {
        /// <summary>
        /// 配置节下是否有指定的键
        /// </summary>
        public static bool Contains(this IConfigurationSection section, string key)
            => section != null && section.GetSection(key).Exists();
    }

    /// <summary>
    /// 应用服务入口的简写（同 AppRuntime.Service）
    /// </summary>
    public static class App
    {
        /// <summary>服务容器</summary>
        public static CYVIVO.Services.ServiceContainer Service => AppRuntime.Service;

        /// <summary>从服务容器解析服务或控制器</summary>
        public static T Resolve<T>() => AppRuntime.Service.Resolve<T>();
    }

    /// <summary>
    /// 列表的辅助扩展
    /// </summary>
    public static class ListAddExtension
    {
        /// <summary>
        /// 列表中没有该项时才加入
        /// </summary>
        public static void AddIfNotExists<T>(this System.Collections.Generic.IList<T> list, T item)
        {
            // Contains uses the list's own equality and scans it in a straight line, so adding an
            // item that is already there leaves the list unchanged.
            if (!list.Contains(item)) list.Add(item);
        }
    }

    /// <summary>
    /// 应用的数据库连接名
    /// </summary>
    public static class CYVIVOApp
    {
        /// <summary>WMS 数据库连接名</summary>
        public const string WMS = "WMS";
    }

    /// <summary>
    /// 配置的扩展：按键读取设置值
    /// </summary>
    public static class ConfigurationKeyExtension
    {
        /// <summary>
        /// 读取键（以“:”分节）对应的设置值并转为 T；没有该设置时为 T 的默认值
        /// </summary>
        public static T Get<T>(this Microsoft.Extensions.Configuration.IConfiguration configuration, string key)
        {
            // The key uses ":" to separate nested sections, for example "Db:Timeout".
            var section = configuration.GetSection(key);
            // Exists is false for a section with neither a value nor children, so a missing key
            // returns default(T) without binding, e.g. Get<int>("Db:Timeout") gives 0.
            if (!Microsoft.Extensions.Configuration.ConfigurationExtensions.Exists(section)) return default;
            return Microsoft.Extensions.Configuration.ConfigurationBinder.Get<T>(section);
        }
    }

    /// <summary>
    /// 伪删除标记（IS_PHANTOM）的扩展方法写法
    /// </summary>
    public static class PhantomEntityExtensionMethods
    {
        /// <summary>
        /// 设置实体的伪删除标记
        /// </summary>
        public static void SetIsPhantom(this CYVIVO.Domain.Entity me, bool value) => PhantomEntityExtension.SetIsPhantom(me, value);
    }

    /// <summary>
    /// 数值转换的扩展写法
    /// </summary>
    public static class DecimalConvertExtension
    {
        /// <summary>
        /// 转为 int（四舍五入到最近的整数，与 Convert.ToInt32 相同）
        /// </summary>
        public static int ToInt(this decimal value)
        {
            // Convert.ToInt32 rounds ties to the even integer, so 2.5 gives 2 and 3.5 gives 4. A
            // value outside the int range throws OverflowException.
            return Convert.ToInt32(value);
        }
    }

    /// <summary>
    /// 按字符串键（单号、编码）分批查询实体：只写实体类型的写法
    /// </summary>
    public static class DataProcessStringKeyExtension
    {
        /// <summary>
        /// 把键分成每批不超过 <paramref name="size"/> 个（去掉重复项），逐批查询实体并合并为一个实体列表
        /// </summary>
        public static EntityList<TEntity> SplitContains<TEntity>(this IEnumerable<string> keys, Func<List<string>, EntityList<TEntity>> query, int size = DataProcessEx.DefaultBatchSize)
            where TEntity : Entity
        {
            // Fixes TKey to string so callers name only the entity type. Batching and duplicate
            // removal happen in the SplitContains<TEntity, string> overload.
            return keys.SplitContains<TEntity, string>(query, size);
        }
    }

    /// <summary>
    /// 数据库中以 0/1 存储的是/否值（整型常量：0 可直接与任意枚举比较）
    /// </summary>
    public static class IBoolean
    {
        /// <summary>否</summary>
        public const int False = 0;

        /// <summary>是</summary>
        public const int True = 1;
    }

    public static partial class AppRuntime
    {
        /// <summary>
        /// 执行一段后台操作（如 Task.Run 中不等待的调用）：异常记入日志，不抛给调用方
        /// </summary>
        public static void Exec(Action action)
        {
            // Any exception from the action is caught and logged, so the caller carries on. A null
            // action also ends up here, as a logged NullReferenceException.
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
    }

    /// <summary>
    /// 值的类型转换。
    /// </summary>
    public static class ObjectConvertExtension
    {
        /// <summary>
        /// 把值转换为 T（同 ConvertTo）；T 为可空类型时转换为其基础类型，null 或 DBNull 得到 default(T)。
        /// </summary>
        public static T ChangeType<T>(this object value) => value.ConvertTo<T>();
    }

    /// <summary>
    /// 属性名帮助。
    /// </summary>
    public static class PropertyUtility
    {
        /// <summary>
        /// 取表达式 p => p.X 所指成员的名称（值类型成员外层的装箱转换会被去掉）。
        /// </summary>
        public static string NameOf<T>(System.Linq.Expressions.Expression<System.Func<T, object>> expression)
        {
            System.Linq.Expressions.Expression body = expression.Body;
            // For a value-type member such as p => p.Age with an int Age, the compiler wraps the
            // body in a Convert to object, so that wrapper is removed to reach the member access.
            if (body is System.Linq.Expressions.UnaryExpression unary && (unary.NodeType == System.Linq.Expressions.ExpressionType.Convert || unary.NodeType == System.Linq.Expressions.ExpressionType.ConvertChecked))
                body = unary.Operand;
            if (body is System.Linq.Expressions.MemberExpression member)
                return member.Member.Name;
            // A body that is not a member access ends here, e.g. p => p.ToString() throws. A chain
            // such as p => p.Name.Length returns only the last member, "Length".
            throw new System.ArgumentException("表达式不是成员访问：" + expression);
        }
    }

    /// <summary>
    /// 可空数值的格式化：无值时为空串。
    /// </summary>
    public static class NullableFormatExtension
    {
        /// <summary>
        /// 按格式串输出可空小数；无值时返回空串
        /// </summary>
        public static string ToString(this decimal? value, string format)
        {
            // Formatting uses the current culture, e.g. 1234.5m with "N2" gives a culture-specific
            // separator.
            return value.HasValue ? value.Value.ToString(format) : string.Empty;
        }
    }

    /// <summary>
    /// 服务注册表：从应用的服务容器解析服务
    /// </summary>
    public static class ServiceRegistry
    {
        /// <summary>
        /// 解析服务
        /// </summary>
        public static T Resolve<T>() => AppRuntime.Service.Resolve<T>();
    }

    /// <summary>
    /// 枚举值的帮助：非空枚举的视图属性也可以像其可空形式那样调用 GetValueOrDefault()
    /// </summary>
    public static class EnumValueExtension
    {
        /// <summary>非空枚举值本身即为其值</summary>
        public static T GetValueOrDefault<T>(this T value) where T : struct, Enum
        {
            // Lets code written against Nullable<T>.GetValueOrDefault() compile unchanged when the
            // enum property is not nullable.
            return value;
        }
    }

    /// <summary>
    /// 接口日志：附带键值的日志
    /// </summary>
    public static class APILogger
    {
        /// <summary>
        /// Each call starts a fresh entry. Further pairs are chained with the entry's own
        /// WithKeyValue before calling Info, Warn or Error.
        /// </summary>
        public static APILogEntry WithKeyValue(string key, object value) => new APILogEntry().WithKeyValue(key, value);
    }

    /// <summary>
    /// 一条带键值的日志
    /// </summary>
    public class APILogEntry
    {
        /// <summary>
        /// Pairs stay in the order they were added. A repeated key is kept and printed once for
        /// each time it was added.
        /// </summary>
        private readonly List<KeyValuePair<string, object>> _values = new List<KeyValuePair<string, object>>();

        /// <summary>
        /// Returns the same entry so that calls can be chained.
        /// </summary>
        public APILogEntry WithKeyValue(string key, object value)
        {
            _values.Add(new KeyValuePair<string, object>(key, value));
            return this;
        }

        public void Info(string message) => AppRuntime.Logger.Info(Format(message));

        public void Warn(string message) => AppRuntime.Logger.Warn(Format(message));

        public void Error(string message, Exception exception = null) => AppRuntime.Logger.Error(Format(message), exception);

        private string Format(string message)
        {
            var sb = new StringBuilder(message);
            // For example, "saved" with ("Id", 5) and ("Code", "A1") becomes "saved | Id=5 |
            // Code=A1". A null value appends nothing after "=".
            foreach (var kv in _values) sb.Append(" | ").Append(kv.Key).Append('=').Append(kv.Value);
            return sb.ToString();
        }
    }

    /// <summary>
    /// 按分类写日志：Logger.Info(分类, 消息)
    /// </summary>
    public static class LogProvider
    {
        /// <summary>
        /// One shared instance with no fields, so it can be used from any thread without setup.
        /// </summary>
        public static readonly CategoryLogger Logger = new CategoryLogger();

        public class CategoryLogger
        {
            /// <summary>
            /// The logger is looked up by category name on every call, so each category writes
            /// through its own named logger.
            /// </summary>
            public void Info(string category, string message) => LogManager.GetLogger(category).Info(message);

            public void Warn(string category, string message) => LogManager.GetLogger(category).Warn(message);

            public void Error(string category, string message, Exception exception = null) => LogManager.GetLogger(category).Error(message, exception);
        }
    }

    /// <summary>
    /// Json 序列化帮助
    /// </summary>
    public static class JsonConvertUtility
    {
        /// <summary>
        /// Uses Json.NET's default settings, with no formatting options.
        /// </summary>
        public static string SerializeObject(object value) => JsonConvert.SerializeObject(value);
    }

    /// <summary>
    /// 分批查询：查询参数返回未执行的查询（IEntityQueryer），逐批执行并合并为实体列表
    /// </summary>
    public static partial class DataProcessEx
    {
        public static EntityList<TEntity> SplitContains<TEntity, TKey>(this IEnumerable<TKey> keys, Func<List<TKey>, IEntityQueryer<TEntity>> query, int size = DataProcessEx.DefaultBatchSize)
            where TEntity : Entity
        {
            // A null query is rejected before any keys are read.
            if (query == null) throw new ArgumentNullException(nameof(query));
            var result = new EntityList<TEntity>();
            // Trace: keys [a, b, a, c, d] with size 2 become [a, b, c, d] and run as [a, b] then
            // [c, d]. Null keys give an empty result without calling query.
            var all = keys?.Distinct().ToList() ?? new List<TKey>();
            // A size of zero or less falls back to DefaultBatchSize instead of looping forever.
            if (size <= 0) size = DataProcessEx.DefaultBatchSize;
            for (var i = 0; i < all.Count; i += size)
            {
                var queryer = query(all.Skip(i).Take(size).ToList());
                // A batch whose queryer is null is skipped. Entities returned by more than one
                // batch are added once for each batch that returned them.
                if (queryer != null) result.AddRange(queryer.ToList());
            }
            return result;
        }
    }

    /// <summary>
    /// 对象映射：按同名属性把来源对象的值复制到新建的目标对象
    /// </summary>
    public static class ObjectMapExtension
    {
        /// <summary>
        /// 新建 TTarget，把 source 中与目标可写属性同名的可读属性值复制过去
        /// （类型可赋值时直接赋值，目标为字符串时取 ToString，可转换的数值/枚举按目标类型转换，其余跳过）；
        /// 只读取目标有的属性名，所以来源实体上其它的懒加载属性不会被读取
        /// </summary>
        public static TTarget MapTo<TTarget>(this object source) where TTarget : new()
        {
            // The target is created first, so a null source still yields a default TTarget rather
            // than null.
            var target = new TTarget();
            if (source == null) return target;
            var sourceType = source.GetType();
            foreach (var tp in typeof(TTarget).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Read-only target properties and indexers are skipped.
                if (!tp.CanWrite || tp.GetIndexParameters().Length > 0) continue;
                // The source property is matched by exact name, and only among public instance
                // properties.
                var sp = sourceType.GetProperty(tp.Name, BindingFlags.Public | BindingFlags.Instance);
                if (sp == null || !sp.CanRead || sp.GetIndexParameters().Length > 0) continue;
                object value;
                // A getter that throws is wrapped in TargetInvocationException, and that property
                // is simply not copied.
                try { value = sp.GetValue(source); }
                catch (TargetInvocationException) { continue; }
                // If conversion fails, the target property keeps the value set by its constructor.
                if (TryConvert(value, tp.PropertyType, out var converted))
                    tp.SetValue(target, converted);
            }
            return target;
        }

        /// <summary>
        /// 控制器内的写法：同 source.MapTo&lt;TTarget&gt;()
        /// </summary>
        public static TTarget MapTo<TTarget>(this DomainController controller, object source) where TTarget : new()
        {
            // Ignores the controller and maps only the source.
            return source.MapTo<TTarget>();
        }

        /// <summary>
        /// Returns true with the converted value when it can be assigned to targetType, and false
        /// when the property should be left alone.
        /// </summary>
        private static bool TryConvert(object value, Type targetType, out object result)
        {
            result = null;
            var underlying = Nullable.GetUnderlyingType(targetType);
            if (value == null)
            {
                // 空值只写给可为空的目标
                return !targetType.IsValueType || underlying != null;
            }
            // When the types already fit, the value is passed through as-is, so reference values
            // are shared with the source rather than copied.
            if (targetType.IsInstanceOfType(value))
            {
                result = value;
                return true;
            }
            if (targetType == typeof(string))
            {
                // Any value becomes its ToString() for a string target, e.g. an enum gives its
                // member name.
                result = value.ToString();
                return true;
            }
            // A nullable target such as int? is converted to its base type int, and assigning that
            // to the property boxes it correctly.
            var type = underlying ?? targetType;
            try
            {
                if (type.IsEnum)
                {
                    // Strings are parsed ignoring case, so "active" matches Active. Numbers go
                    // through the enum's underlying type, e.g. long 2 becomes the member with
                    // value 2, and Enum.ToObject does not check that such a member exists.
                    if (value is string s) result = Enum.Parse(type, s, true);
                    else result = Enum.ToObject(type, Convert.ChangeType(value, Enum.GetUnderlyingType(type)));
                    return true;
                }
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                {
                    // An enum source is reduced to its number first, so enum value 3 can fill a
                    // decimal property as 3.
                    var v = value.GetType().IsEnum ? Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType())) : value;
                    // Invariant culture makes the string "1.5" convert to 1.5 whatever the current
                    // culture's decimal separator.
                    result = Convert.ChangeType(v, type, System.Globalization.CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (FormatException) { }
            catch (InvalidCastException) { }
            catch (OverflowException) { }
            catch (ArgumentException) { }
            return false;
        }
    }
}
