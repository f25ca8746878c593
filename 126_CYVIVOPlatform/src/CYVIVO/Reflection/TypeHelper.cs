/*
 * Type-name and reflection helpers. GetKnownTypeName produces names that Type.GetType can resolve
 * and uses a regex to strip version details. GetTypeWithAssemblyFile goes the other way: it
 * resolves such names through a process-wide cache and loads a missing assembly from the
 * application directory. The other methods walk inheritance chains, tolerate partial type loads
 * and read attributes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace CYVIVO.Reflection
{
    /// <summary>
    /// 类型帮助方法：可在远端还原的类型名称、程序集的类型、类型层次
    /// </summary>
    public static class TypeHelper
    {
        private static readonly Regex AssemblyDetail = new Regex(@",\s*(Version|Culture|PublicKeyToken)=[^,\]]*", RegexOptions.Compiled);
        /// <summary>
        /// Keyed by the exact input string. GetOrAdd also stores a null result, so a name that
        /// failed to resolve keeps returning null for the life of the process. The factory may run
        /// more than once under concurrent first calls.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Type> _typeCache = new ConcurrentDictionary<string, Type>();

        /// <summary>
        /// 可空类型的基础类型（int? 为 int）；其它类型为它自己
        /// </summary>
        public static Type IgnoreNullable(this Type type) => type == null ? null : Nullable.GetUnderlyingType(type) ?? type;

        /// <summary>
        /// 可由 <see cref="Type.GetType(string)"/> 还原的类型名称：核心库的类型只用全名，
        /// 其它类型带上程序集名；<paramref name="withVersion"/> 为假时去掉版本、文化与公钥
        /// </summary>
        public static string GetKnownTypeName(Type type, bool withVersion = false)
        {
            if (type == null) return null;
            // Non-generic core-library types resolve from their full name alone. Generic types
            // keep the assembly-qualified form even in the core library, because their type
            // arguments may live in other assemblies.
            var name = type.Assembly == typeof(object).Assembly && !type.IsGenericType
                ? type.FullName ?? type.Name
                : type.AssemblyQualifiedName ?? type.FullName ?? type.Name;
            return withVersion ? name : AssemblyDetail.Replace(name, string.Empty);
        }

        /// <summary>
        /// 对象是类型时，返回该类型可还原的名称；否则返回对象运行时类型的名称
        /// </summary>
        public static string GetRuntimeTypeFullName(object value)
        {
            if (value == null) return null;
            // A Type argument is named as itself rather than as its runtime reflection type.
            return GetKnownTypeName(value as Type ?? value.GetType(), false);
        }

        /// <summary>
        /// 类型所在程序集的简单名称
        /// </summary>
        public static string GetCompatibleAssemblyName(Type type) => type?.Assembly.GetName().Name;

        /// <summary>
        /// 按带程序集的类型名称找类型；程序集尚未加载时，从应用目录下的同名文件加载
        /// </summary>
        public static Type GetTypeWithAssemblyFile(string assemblyQualifiedName)
        {
            if (string.IsNullOrWhiteSpace(assemblyQualifiedName)) return null;
            return _typeCache.GetOrAdd(assemblyQualifiedName, name =>
            {
                // Tries the standard resolution first, with throwOnError false so that failures
                // fall through to the manual search.
                var type = Type.GetType(name, false);
                if (type != null) return type;
                var comma = name.IndexOf(',');
                // With no assembly part, the name is looked up in every loaded assembly and the
                // first match is used.
                if (comma < 0)
                    return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name, false)).FirstOrDefault(t => t != null);
                var typeName = name.Substring(0, comma).Trim();
                // The type name is the text before the first comma, and the assembly name is the
                // next comma-separated segment.
                var assemblyName = name.Substring(comma + 1).Split(',')[0].Trim();
                var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName);
                if (assembly == null)
                {
                    // Looks only for "<assemblyName>.dll" directly under AppContext.BaseDirectory.
                    // If that file is missing, the result is null, and that null is cached.
                    var file = Path.Combine(AppContext.BaseDirectory, assemblyName + ".dll");
                    if (!File.Exists(file)) return null;
                    assembly = Assembly.LoadFrom(file);
                }
                return assembly.GetType(typeName, false);
            });
        }

        /// <summary>
        /// 程序集中的所有类型；部分类型无法加载时，把错误交给处理方法并返回能加载的类型
        /// </summary>
        public static IEnumerable<Type> WithTypesHandler(this Assembly assembly, Action<object, Exception> errorHandler)
        {
            if (assembly == null) return Enumerable.Empty<Type>();
            try
            {
                // On success, every type of the assembly is returned and errorHandler is never
                // called.
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exc)
            {
                // Each non-null loader exception is reported with the assembly as the first
                // argument; a null handler is skipped.
                foreach (var loaderException in exc.LoaderExceptions.Where(e => e != null))
                    errorHandler?.Invoke(assembly, loaderException);
                // Returns only the types that loaded. The failed slots in exc.Types are null and
                // are filtered out.
                return exc.Types.Where(t => t != null).ToArray();
            }
        }

        /// <summary>
        /// 类型的继承层次：从类型自己到 object
        /// </summary>
        public static IList<Type> GetHierarchy(this Type type)
        {
            // The list starts with the type itself and ends with object. A null type yields an
            // empty list.
            var result = new List<Type>();
            for (var current = type; current != null; current = current.BaseType)
                result.Add(current);
            return result;
        }

        /// <summary>
        /// 类型的继承层次：从类型自己往上，到 <paramref name="stopAt"/> 为止（不含 stopAt；stopAt 为 null 时到 object）
        /// </summary>
        public static IList<Type> GetHierarchy(this Type type, Type stopAt)
        {
            var result = new List<Type>();
            // stopAt itself is excluded. If stopAt is not an ancestor, the walk simply runs up to
            // object.
            for (var current = type; current != null && current != stopAt; current = current.BaseType)
                result.Add(current);
            return result;
        }

        /// <summary>
        /// 类型的基类或接口中，由给定泛型定义构造的那一个；没有时为 null
        /// </summary>
        public static Type GetGenericType(this Type type, Type genericTypeDefinition)
        {
            if (type == null || genericTypeDefinition == null) return null;
            // For interface definitions, the type itself is checked first when it is an interface,
            // because GetInterfaces does not include it. Otherwise the first matching implemented
            // interface is returned.
            if (genericTypeDefinition.IsInterface)
                return (type.IsInterface ? new[] { type } : Type.EmptyTypes).Concat(type.GetInterfaces())
                    .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == genericTypeDefinition);
            // For class definitions, walks the base chain. For example, a class Foo : List<int>
            // asked for List<> returns List<int>.
            for (var current = type; current != null; current = current.BaseType)
            {
                if (current.IsGenericType && current.GetGenericTypeDefinition() == genericTypeDefinition)
                    return current;
            }
            return null;
        }

        /// <summary>
        /// 成员上标记的第一个指定特性（含继承的）；没有时为 null
        /// </summary>
        public static T GetSingleAttribute<T>(this MemberInfo member) where T : Attribute
            => member?.GetCustomAttributes(typeof(T), true).OfType<T>().FirstOrDefault();
    }
}
