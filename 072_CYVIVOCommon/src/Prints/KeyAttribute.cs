/*
 * Class-level attribute, allowed once per class, that stores a single property name exactly as
 * given, null included, for code that reads it by reflection.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.Common.Prints
{
    /// <summary>
    /// 标注Key属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class KeyAttribute : Attribute
    {
        public KeyAttribute(string name)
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
