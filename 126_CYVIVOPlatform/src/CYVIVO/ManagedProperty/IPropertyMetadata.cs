/*
 * Derives a property's metadata from the static field that registers it. EntityValidator.GetField
 * finds the field, and the first MaxLength attribute on it, inherited ones included, supplies
 * MaxLength.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.ManagedProperty
{
    /// <summary>
    /// 托管属性在一个实体类型上的元数据（由属性字段上的特性得出）
    /// </summary>
    public interface IPropertyMetadata
    {
        /// <summary>字符串的最大长度（[MaxLength]），没有限制时为空</summary>
        int? MaxLength { get; }
    }

    public static class PropertyMetadataExtension
    {
        private sealed class PropertyMetadata : IPropertyMetadata
        {
            public int? MaxLength { get; set; }
        }

        /// <summary>托管属性在 <paramref name="ownerType"/> 上的元数据</summary>
        public static IPropertyMetadata GetMeta(this IManagedProperty property, Type ownerType)
        {
            var field = EntityValidator.GetField(property);
            var max = field == null ? null : (MaxLengthAttribute)Attribute.GetCustomAttributes(field, typeof(MaxLengthAttribute), true).FirstOrDefault();
            // A length of zero or less is reported as null, meaning no limit, just like a missing
            // field or attribute.
            return new PropertyMetadata { MaxLength = max != null && max.Length > 0 ? max.Length : (int?)null };
        }
    }
}
