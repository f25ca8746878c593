/*
 * Supplies display names from attributes. LabelAttribute stores one text that several alias
 * properties read and write, and GetLabel reads it from any member through a per-member cache.
 * LabelExtension turns enum values into display text: it localizes labels with L10N, splits flag
 * combinations into their named parts, and falls back to a same-valued alias or the plain name.
 * DisplayMemberAttribute names the properties that stand for an entity.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace CYVIVO.ObjectModel
{
    /// <summary>
    /// 显示名：标在实体类、托管属性字段、枚举值等上。
    /// </summary>
    // AllowMultiple = false：派生类型、重写成员上的 Label 取代基类上的，
    // GetCustomAttribute<LabelAttribute>() 因而只得到一个，不会因继承来的第二个 Label 抛出 AmbiguousMatchException。
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class LabelAttribute : Attribute
    {
        public LabelAttribute() { }

        public LabelAttribute(string label) { this.Label = label; }

        /// <summary>显示名</summary>
        public string Label { get; set; }

        /// <summary>显示名（同 Label）</summary>
        public string Message { get { return this.Label; } set { this.Label = value; } }

        /// <summary>显示名（同 Label）</summary>
        public string Name { get { return this.Label; } set { this.Label = value; } }

        /// <summary>显示名（同 Label）</summary>
        public string Description { get { return this.Label; } set { this.Label = value; } }

        /// <summary>显示名（同 Label）</summary>
        public string Text { get { return this.Label; } set { this.Label = value; } }

        /// <summary>显示格式</summary>
        public string FormatString { get; set; }

        public override string ToString() { return this.Label; }

        /// <summary>
        /// Caches every lookup, including a null result, for the life of the process;
        /// ConcurrentDictionary lets threads share the cache.
        /// </summary>
        private static readonly ConcurrentDictionary<MemberInfo, string> _cache = new ConcurrentDictionary<MemberInfo, string>();

        /// <summary>
        /// 成员的显示名：有 Label 时为其（经本地化），否则为 null。
        /// </summary>
        public static string GetLabel(MemberInfo member)
        {
            // A null member gives null and is never cached, because the dictionary rejects null
            // keys.
            if (member == null) return null;
            return _cache.GetOrAdd(member, m =>
            {
                // Inherited labels count; AllowMultiple is false, so the first entry is the one
                // used. The raw Label is returned, and localization is applied in ToLabel.
                var all = Attribute.GetCustomAttributes(m, typeof(LabelAttribute), true);
                return all.Length == 0 ? null : ((LabelAttribute)all[0]).Label;
            });
        }
    }

    /// <summary>
    /// 实体的显示属性：列表、下拉中以此属性的值代表实体。
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class DisplayMemberAttribute : Attribute
    {
        public DisplayMemberAttribute() { }
        public DisplayMemberAttribute(string displayMember) { this.DisplayMember = displayMember; }

        /// <summary>显示属性名</summary>
        public string DisplayMember { get; set; }

        /// <summary>多个显示属性名</summary>
        public string[] MemberNames { get; set; }
    }
}

namespace CYVIVO
{
    using CYVIVO.ObjectModel;

    // 放在根命名空间 CYVIVO：所有 CYVIVO.* 命名空间中的代码不需 using 即可对枚举调用 ToLabel()。
    /// <summary>
    /// 枚举显示名的扩展方法
    /// </summary>
    public static class LabelExtension
    {
        /// <summary>
        /// 枚举值的显示名：值上的 Label（经本地化）；没有时为其名称。标志组合时以“,”连接。
        /// </summary>
        public static string ToLabel(this Enum value)
        {
            // A null value gives the empty string.
            if (value == null) return string.Empty;
            var type = value.GetType();
            // GetName returns null when the value matches no single member, for example a flag
            // combination or an undefined number.
            var name = Enum.GetName(type, value);
            if (name == null)
            {
                if (type.IsDefined(typeof(FlagsAttribute), false))
                {
                    // Enum.ToString lists flag parts as "A, B", and each part is looked up by
                    // name. Example: A|B with only A labelled gives A's localized label, then "B",
                    // joined with "," and no space. An undefined number has no field and stays as
                    // written.
                    var parts = value.ToString().Split(new[] { ", " }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < parts.Length; i++)
                    {
                        var f = type.GetField(parts[i].Trim());
                        var l = f == null ? null : LabelAttribute.GetLabel(f);
                        parts[i] = l == null ? parts[i] : l.L10N();
                    }
                    return string.Join(",", parts);
                }
                // A value that is not a flags combination and has no name shows as its number.
                return value.ToString();
            }
            var field = type.GetField(name);
            var label = field == null ? null : LabelAttribute.GetLabel(field);
            if (label == null)
            {
                // 同值的别名中有带 Label 的，取它的显示名
                foreach (var other in type.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    // Boxed values of the same enum type compare by value, so every alias that
                    // shares the number is checked, and the first labelled one is used.
                    if (!object.Equals(other.GetValue(null), value)) continue;
                    label = LabelAttribute.GetLabel(other);
                    if (label != null) break;
                }
            }
            // Labels are localized, and an unlabelled value falls back to its member name.
            return label == null ? name : label.L10N();
        }

        /// <summary>可空枚举值的显示名，为空时为空串</summary>
        public static string ToLabel<T>(this T? value) where T : struct, Enum
        {
            // Null gives the empty string; otherwise the value is boxed as Enum and handled by
            // ToLabel(Enum).
            return value.HasValue ? ToLabel((Enum)value.Value) : string.Empty;
        }

        /// <summary>枚举值的说明（即其显示名，同 <see cref="ToLabel(Enum)"/>）</summary>
        public static string ToDescription(this Enum value)
        {
            // ToDescription and EnumToLabel are plain aliases of ToLabel and give identical
            // results.
            return ToLabel(value);
        }

        /// <summary>可空枚举值的说明，为空时为空串</summary>
        public static string ToDescription<T>(this T? value) where T : struct, Enum
        {
            return ToLabel(value);
        }

        /// <summary>枚举值的显示名（同 <see cref="ToLabel(Enum)"/>）</summary>
        public static string EnumToLabel(this Enum value)
        {
            return ToLabel(value);
        }

        /// <summary>可空枚举值的显示名，为空时为空串</summary>
        public static string EnumToLabel<T>(this T? value) where T : struct, Enum
        {
            return ToLabel(value);
        }
    }
}
