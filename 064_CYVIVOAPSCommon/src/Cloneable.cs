/*
 * Deep-copies plan objects by reflection. DeepCopier walks the object graph and keeps a map from
 * each source object to its copy, so a shared reference maps to one shared copy and cycles end.
 * Immutable types are returned as the same instance. Arrays, Dictionary<,> and HashSet<> get
 * special handling. Any other object is created without running a constructor, and its fields are
 * copied across the whole class hierarchy. CloneableExtension adds a typed x.Clone() that returns
 * null for null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace CYVIVO.APS.Common
{
    /// <summary>
    /// 可深拷贝的计划数据基类：Clone 复制整个对象图（字段逐个复制，[NonSerialized] 字段不复制），
    /// 副本与源对象不共享任何可变对象。
    /// </summary>
    [Serializable]
    public abstract class Cloneable
    {
        /// <summary>
        /// 深拷贝当前对象
        /// </summary>
        public T Clone<T>() where T : Cloneable
        {
            // The cast throws InvalidCastException if this object is not a T.
            return (T)DeepCopier.Copy(this);
        }
    }

    /// <summary>
    /// 对象图深拷贝
    /// </summary>
    internal static class DeepCopier
    {
        public static object Copy(object source)
        {
            // Each top-level call gets a fresh map, so two separate clones never share objects.
            return Copy(source, new Dictionary<object, object>(new ReferenceComparer()));
        }

        /// <summary>
        /// 按引用比较（同一对象只复制一次）
        /// </summary>
        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            /// <summary>
            /// Reference equality ensures that two distinct objects that override Equals each get
            /// their own copy.
            /// </summary>
            bool IEqualityComparer<object>.Equals(object x, object y) => ReferenceEquals(x, y);

            /// <summary>
            /// RuntimeHelpers.GetHashCode ignores any overridden GetHashCode, which keeps the map
            /// consistent with the reference equality above.
            /// </summary>
            public int GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);
        }

        private static bool IsImmutable(Type type)
        {
            // Instances of these types are returned as is. Any other struct is boxed and goes
            // through the field-by-field path below.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan)
                || type == typeof(Guid) || typeof(Type).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type)
                || typeof(MemberInfo).IsAssignableFrom(type) || type.IsPointer;
        }

        private static object Copy(object source, Dictionary<object, object> copied)
        {
            if (source == null) return null;
            var type = source.GetType();
            if (IsImmutable(type)) return source;
            // A source already in the map returns its copy. Copies are registered before their
            // children are visited, so a cycle gets back the partly built copy.
            if (copied.TryGetValue(source, out var done)) return done;

            if (type.IsArray)
            {
                var array = (Array)source;
                // Array.Clone is a shallow copy, which is enough when the element type is
                // immutable.
                var copyArray = (Array)array.Clone();
                copied[source] = copyArray;
                var elementType = type.GetElementType();
                if (!IsImmutable(elementType))
                {
                    // One index buffer is reused across the recursion over dimensions.
                    var indices = new int[array.Rank];
                    CopyArray(array, copyArray, 0, indices, copied);
                }
                return copyArray;
            }

            if (type.IsGenericType)
            {
                var def = type.GetGenericTypeDefinition();
                if (def == typeof(Dictionary<,>))
                {
                    // The source's comparer is carried over, so custom key equality still holds.
                    // Keys are deep-copied as well as values.
                    var comparer = type.GetProperty("Comparer").GetValue(source);
                    var dic = (IDictionary)Activator.CreateInstance(type, comparer);
                    copied[source] = dic;
                    foreach (DictionaryEntry entry in (IDictionary)source)
                    {
                        dic.Add(Copy(entry.Key, copied), Copy(entry.Value, copied));
                    }
                    return dic;
                }
                if (def == typeof(HashSet<>))
                {
                    var comparer = type.GetProperty("Comparer").GetValue(source);
                    var set = Activator.CreateInstance(type, comparer);
                    copied[source] = set;
                    // Add is called by reflection because the element type is not known at compile
                    // time.
                    var add = type.GetMethod("Add");
                    foreach (var item in (IEnumerable)source)
                    {
                        add.Invoke(set, new[] { Copy(item, copied) });
                    }
                    return set;
                }
            }

            // No constructor or field initializer runs, so fields marked NonSerialized stay at
            // their default, null or zero, in the copy.
            var copy = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
            copied[source] = copy;
            // With DeclaredOnly, GetFields returns only the fields declared on one type, so
            // walking each base type is what picks up the private fields of base classes.
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized) continue;
                    field.SetValue(copy, Copy(field.GetValue(source), copied));
                }
            }
            return copy;
        }

        private static void CopyArray(Array source, Array target, int dimension, int[] indices, Dictionary<object, object> copied)
        {
            // Reading the bounds handles arrays whose lower bound is not zero.
            var lower = source.GetLowerBound(dimension);
            var upper = source.GetUpperBound(dimension);
            for (var i = lower; i <= upper; i++)
            {
                indices[dimension] = i;
                // Recurses one dimension at a time. For a 2×3 array, dimension 0 fixes i, then
                // dimension 1 walks j and copies [i,j].
                if (dimension + 1 < source.Rank)
                {
                    CopyArray(source, target, dimension + 1, indices, copied);
                }
                else
                {
                    target.SetValue(Copy(source.GetValue(indices), copied), indices);
                }
            }
        }
    }
}

namespace CYVIVO.APS
{
    using CYVIVO.APS.Common;

    /// <summary>
    /// Cloneable 的扩展：x.Clone() 返回与 x 同类型的深拷贝
    /// </summary>
    public static class CloneableExtension
    {
        /// <summary>
        /// 深拷贝对象，返回同类型副本
        /// </summary>
        public static T Clone<T>(this T source) where T : Cloneable
        {
            // A null source returns null instead of throwing.
            return source == null ? null : source.Clone<T>();
        }
    }
}
