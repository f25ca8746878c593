/*
 * Three LabelAttribute subclasses that pass the label text straight to the base constructor and
 * differ only in their AttributeUsage. The first targets classes, enums, structs and interfaces,
 * the second fields, and the third fields and properties. Each allows one use per target and is
 * inherited by derived members.
 */
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.FMEA
{
    /// <summary>
    /// 类（实体、枚举类型）的显示名；与 Label 一样被读取。
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Struct | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
    public class LabelOfClassAttribute : LabelAttribute
    {
        public LabelOfClassAttribute(string label) : base(label) { }
    }

    /// <summary>
    /// 字段（枚举值、托管属性字段）的显示名；与 Label 一样被读取。
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class LabelOfFieldAttribute : LabelAttribute
    {
        public LabelOfFieldAttribute(string label) : base(label) { }
    }

    /// <summary>
    /// 属性（托管属性字段或 CLR 属性）的显示名；与 Label 一样被读取。
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class LabelOfPropertyAttribute : LabelAttribute
    {
        public LabelOfPropertyAttribute(string label) : base(label) { }
    }
}
