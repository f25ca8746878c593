/*
 * Collects configuration key names declared as public static string constants on a type, and pairs
 * each key with the Description attribute text of its constant.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace CYVIVO.Configuration
{
    /// <summary>
    /// 标记一个类的常量是配置键的名称（常量上的 Description 为键的说明）
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ConfigKeyAttribute : Attribute
    {
        /// <summary>
        /// 类型中声明的配置键：键名 → 说明
        /// </summary>
        public static IDictionary<string, string> GetKeys(Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            // Only public static literal string fields count, and null constants are dropped. When
            // two constants hold the same value, the description comes from whichever field
            // reflection returns first. A missing Description becomes an empty string.
            return type.GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.IsLiteral && f.FieldType == typeof(string))
                .Select(f => new { Key = (string)f.GetRawConstantValue(), f.GetCustomAttribute<DescriptionAttribute>()?.Description })
                .Where(k => k.Key != null)
                .GroupBy(k => k.Key)
                .ToDictionary(g => g.Key, g => g.First().Description ?? string.Empty);
        }
    }
}
