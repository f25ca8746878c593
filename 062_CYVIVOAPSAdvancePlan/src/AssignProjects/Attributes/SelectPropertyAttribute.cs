/*
 * Attribute for a field that tags the value type of a filter property; one is allowed per field,
 * and the type string is set through the constructor and cannot be changed afterwards.
 */
using System;

namespace CYVIVO.APS.AdvancePlan.AssignProjects.Attributes
{
    /// <summary>
    /// 标记筛选属性的取值类型（如 "Num"、"Date"、"Str"），供分配规则编辑时选择比较方式。
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class SelectPropertyAttribute : Attribute
    {
        public SelectPropertyAttribute(string targetType)
        {
            TargetType = targetType;
        }

        /// <summary>
        /// 取值类型
        /// </summary>
        public string TargetType { get; }
    }
}
