/*
 * Turns enum values into display records with value, name, label, category and description, and
 * maps display text back to values. GetByEnumType reflects the public static fields of an enum
 * type into one record per distinct value, and LabelToEnum searches those records by label, then
 * name, then LabelAttribute text, then number.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using CYVIVO.ObjectModel;

namespace CYVIVO.Utils
{
    /// <summary>
    /// 枚举值的显示模型：值、名称、显示名（经本地化）与分类
    /// </summary>
    [Serializable]
    public class EnumViewModel
    {
        public EnumViewModel() { }

        public EnumViewModel(Enum value)
        {
            this.EnumValue = value;
            this.Name = value.ToString();
            this.Label = value.ToLabel();
            // For a combined flags value or an undefined number, ToString is not a field name, so
            // GetField returns null and Category and Description stay null.
            var field = value.GetType().GetField(this.Name);
            this.Category = field?.GetCustomAttribute<CategoryAttribute>()?.Category;
            this.Description = field?.GetCustomAttribute<DescriptionAttribute>()?.Description;
        }

        /// <summary>
        /// 枚举值
        /// </summary>
        public Enum EnumValue { get; set; }

        /// <summary>
        /// 枚举值的名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 显示名
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// 翻译后的显示名称
        /// </summary>
        public string TranslatedLabel => this.Label.L10N();

        /// <summary>
        /// 分类（值上的 Category 特性）
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// 说明（值上的 Description 特性）
        /// </summary>
        public string Description { get; set; }

        public override string ToString() => this.Label;

        /// <summary>
        /// 枚举类型的所有值（同值的别名只取第一个），按值的顺序
        /// </summary>
        public static List<EnumViewModel> GetByEnumType(Type enumType)
        {
            if (enumType == null) throw new ArgumentNullException(nameof(enumType));
            // A Nullable of an enum is unwrapped to the enum itself; any other non-enum type
            // throws.
            enumType = Nullable.GetUnderlyingType(enumType) ?? enumType;
            if (!enumType.IsEnum) throw new ArgumentException($"{enumType.FullName} 不是枚举类型", nameof(enumType));
            var result = new List<EnumViewModel>();
            var seen = new HashSet<object>();
            foreach (var field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var value = (Enum)field.GetValue(null);
                // Boxed enums compare by value, so an alias with the same number as an earlier
                // field is skipped.
                if (!seen.Add(value)) continue;
                // The initializer runs after the constructor and replaces Name, Category and
                // Description with this field's own, which matters when value.ToString() names a
                // different alias.
                result.Add(new EnumViewModel(value)
                {
                    Name = field.Name,
                    Category = field.GetCustomAttribute<CategoryAttribute>()?.Category,
                    Description = field.GetCustomAttribute<DescriptionAttribute>()?.Description
                });
            }
            return result;
        }

        /// <summary>
        /// 枚举值的显示名；为空时为空串
        /// </summary>
        public static string EnumToLabel(object value)
        {
            if (value == null) return string.Empty;
            return value is Enum e ? e.ToLabel() : value.ToString();
        }

        /// <summary>
        /// 按显示名（或名称、数值）找枚举值；找不到时为 null
        /// </summary>
        public static object LabelToEnum(string label, Type enumType)
        {
            // A null label or type returns null, but a non-enum type throws from GetByEnumType.
            if (label == null || enumType == null) return null;
            enumType = Nullable.GetUnderlyingType(enumType) ?? enumType;
            var text = label.Trim();
            var models = GetByEnumType(enumType);
            // The input is trimmed; the label match is exact and case-sensitive, while the name
            // match ignores case.
            var match = models.FirstOrDefault(m => m.Label == text)
                ?? models.FirstOrDefault(m => string.Equals(m.Name, text, StringComparison.OrdinalIgnoreCase))
                ?? models.FirstOrDefault(m => string.Equals(LabelAttribute.GetLabel(enumType.GetField(m.Name)), text));
            if (match != null) return match.EnumValue;
            // As a last resort the text is read as a number: "2" returns the member with value 2
            // only if one is defined, and any other text gives null.
            return long.TryParse(text, out var number) && Enum.IsDefined(enumType, Enum.ToObject(enumType, number))
                ? Enum.ToObject(enumType, number)
                : null;
        }
    }
}
