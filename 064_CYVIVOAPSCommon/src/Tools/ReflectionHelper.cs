/*
 * Resolves a type from an assembly-qualified name and creates instances through
 * Activator.CreateInstance with the parameterless constructor.
 */
using System;
using System.Reflection;
using System.Linq;
using CYVIVO;

namespace CYVIVO.APS.Common.Tools
{
    /// <summary>
    /// 反射扩展操作实现类
    /// </summary>
    public static class ReflectionHelper
    {
        /// <summary>
        /// 通过类型限定名称来创建类型
        /// </summary>
        /// <param name="assemblyQualifiedName">类型限定名称</param>
        /// <returns></returns>
        public static System.Type CreateTypeByAssemblyQualifiedName(string assemblyQualifiedName)
        {
            var typeList = assemblyQualifiedName.Split(',');
            if (typeList.Length > 1)
            {
                // The text before the first comma is the type name, and the next part is the
                // assembly's simple name, matched case-insensitively against loaded assemblies.
                // Only when no loaded assembly matches is Assembly.Load given everything after the
                // first comma. For example, Ns.Foo, SomeLib asks the loaded SomeLib for Ns.Foo.
                var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => string.Equals(p.GetName().Name, typeList[1].Trim(), StringComparison.OrdinalIgnoreCase));

                if (assembly == null)
                {
                    assembly = Assembly.Load(string.Join(",", typeList.Skip(1)));
                    if (assembly == null)
                        throw new TypeLoadException("没有找到程序集:{0}".L10nFormat(assemblyQualifiedName));
                }


                Type type = assembly.GetType(typeList[0]);

                // Assembly.GetType returns null for an unknown name, and text without a comma also
                // gives null.
                return type;
            }

            return null;
        }
        /// <summary>
        /// 通过类型创建实例
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="type">类型</param>
        /// <returns></returns>
        public static T CreateInstance<T>(System.Type type)
        {
            T instance = (T)Activator.CreateInstance(type);
            return instance;
        }
        /// <summary>
        /// 通过类型限定名称创建实例
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="assemblyQualifiedName">类型限定名称</param>
        /// <returns></returns>
        public static T CreateInstance<T>(string assemblyQualifiedName)
        {
            // A null type makes Activator.CreateInstance throw ArgumentNullException.
            Type type = CreateTypeByAssemblyQualifiedName(assemblyQualifiedName);
            return CreateInstance<T>(type);
        }
    }
}
