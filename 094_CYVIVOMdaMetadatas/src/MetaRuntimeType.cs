/*
 * A serializable value that describes a type by name, full name and assembly name, and converts to
 * and from System.Type through TypeHelper. Two values are equal when their assembly-qualified
 * names match ignoring case, and the hash code uses the same comparer, so the two stay consistent
 * when the struct is used as a dictionary key.
 */
using CYVIVO.Reflection;
using System;

namespace CYVIVO.Mda.Metadatas
{
    /// <summary>
    /// 运行时类型
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("{AssemblyQualifiedName}")]
    public struct MetaRuntimeType
    {
        public String Name { get; set; }
        public String AssemblyName { get; set; }
        public String FullName { get; set; }

        public String AssemblyQualifiedName
        {
            // Example: FullName "A.B" with AssemblyName "C" gives "A.B, C". On a default instance
            // both parts are null and concatenate as empty strings, giving ", ".
            get { return FullName + ", " + AssemblyName; }
        }
        /// <summary>
        /// 将Type包装成运行时类型
        /// </summary>
        /// <param name="type">输入类型</param>
        /// <returns>运行时类型</returns>
        public static MetaRuntimeType Wrapper(Type type)
        {
            // The assembly name comes from TypeHelper.GetCompatibleAssemblyName rather than
            // directly from the type's assembly.
            return new MetaRuntimeType
            {
                AssemblyName = TypeHelper.GetCompatibleAssemblyName(type),
                FullName = type.FullName,
                Name = type.Name
            };
        }

        /// <summary>
        /// 将运行时类型解包装为Type
        /// </summary>
        /// <param name="runtimeType">运行时类型</param>
        /// <returns>Type</returns>
        public static Type UnWrapper(MetaRuntimeType runtimeType)
        {
            // Resolves the type from the composed assembly-qualified string.
            return TypeHelper.GetTypeWithAssemblyFile(runtimeType.AssemblyQualifiedName);
        }

        /// <summary>
        /// 重写Equals
        /// </summary>
        /// <param name="obj">比较对象</param>
        /// <returns>是否相等</returns>
        public override bool Equals(Object obj)
        {
            if (obj == null)
                return false;
            if(obj is MetaRuntimeType)
            {
                // Case-insensitive comparison under the invariant culture, so names differing only
                // in letter case count as equal.
                return ((MetaRuntimeType)obj).AssemblyQualifiedName.Equals(this.AssemblyQualifiedName, StringComparison.InvariantCultureIgnoreCase);
            }
            return false;
        }
        /// <summary>
        /// 重写比较
        /// </summary>
        /// <returns>比较结果</returns>
        public override int GetHashCode()
        {
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(AssemblyQualifiedName);
        }

        public static bool operator ==(MetaRuntimeType left, MetaRuntimeType right)
        {
            // Both operators delegate to Equals, so they follow the same case-insensitive rule.
            return left.Equals(right);
        }

        public static bool operator !=(MetaRuntimeType left, MetaRuntimeType right)
        {
            return !(left == right);
        }
    }
}
