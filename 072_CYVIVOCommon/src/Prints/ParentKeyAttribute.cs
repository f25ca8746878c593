/*
 * Attribute placed at most once on a class, holding one property name as passed, null included,
 * for code that reads class metadata by reflection.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.Common.Prints
{
    /// <summary>
    /// 标记主打印内容索引属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ParentKeyAttribute : Attribute
    {
        public ParentKeyAttribute(string name)
        {
            Name = name;
        }

        /// <summary>
        /// 属性名：打印内容索引
        /// </summary>
        /// <returns></returns>
        public string Name { get; set; }
    }
}
