/*
 * Declares metadata attributes for properties and fields: a data type taken from the DataType
 * enum, a maximum string length, and a marker for composition references. All three inherit to
 * overriding members. They only carry values; nothing in these classes checks them.
 */
using System;

namespace CYVIVO.ObjectModel.Validation
{
    /// <summary>
    /// 属性值的数据类型（界面编辑与校验用）
    /// </summary>
    public enum DataType
    {
        String,
        Text,
        Int,
        Decimal,
        Double,
        Boolean,
        Date,
        DateTime,
        Time,
    }

    /// <summary>
    /// 标明属性的数据类型
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class DataTypeAttribute : Attribute
    {
        /// <summary>
        /// The value is fixed at construction because the setter is private.
        /// </summary>
        public DataTypeAttribute(DataType dataType) { this.DataType = dataType; }

        public DataType DataType { get; private set; }
    }

    /// <summary>
    /// 字符串属性的最大长度（验证实体时检查）
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class LengthAttribute : Attribute
    {
        /// <summary>
        /// The length is stored without checks, so zero or negative values are accepted as given.
        /// </summary>
        public LengthAttribute(int length) { this.Length = length; }

        public int Length { get; private set; }
    }

    /// <summary>
    /// 标明引用的实体与本实体是组合关系（随本实体一起编辑）
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class CompositionAttribute : Attribute
    {
    }
}
