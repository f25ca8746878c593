/*
 * Provides case-insensitive string equality and a way to list an assembly's types that tolerates
 * types that fail to load.
 */
using System;

namespace System
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// 程序集类型与字符串的扩展
    /// </summary>
    public static class TypeAndTextExtension
    {
        /// <summary>
        /// 忽略大小写比较两个字符串；两者都为 null 时相等
        /// </summary>
        public static bool EqualsIgnoreCase(this string value, string other)
        {
            // The comparison is ordinal, so null equals only null, and "" is not equal to null.
            return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 程序集中的类型；部分类型加载失败时返回能加载的那些，而不抛出异常
        /// </summary>
        public static IEnumerable<Type> GetTypesSafely(this Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exc)
            {
                // ReflectionTypeLoadException.Types holds null in the slots of types that failed
                // to load; filtering them out leaves the loadable ones.
                return exc.Types.Where(t => t != null);
            }
        }
    }
}
