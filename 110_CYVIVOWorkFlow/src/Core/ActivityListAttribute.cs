/*
 * Attribute for a class or interface that takes the Type of a queryer in its constructor and keeps
 * it, for use in supplying dropdown options.
 */
using System;

namespace CYVIVO.WorkFlow.Core
{
    /// <summary>
    /// 指定关联查询器
    /// 用于获取下拉选项
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public sealed class ActivityListAttribute : Attribute
    {
        public Type QueryerType { get; set; }

        /// <param name="type">实现IQueryer接口</param>
        public ActivityListAttribute(Type type)
        {
            this.QueryerType = type;
        }
    }
}
