/*
 * Marks a method (AttributeUsage Method only) with an optional call name, description, tag and
 * operation-log type. The lower-case name property reads and writes Description.
 */
using System;

namespace CYVIVO.Api
{
    /// <summary>
    /// 标记可由数据门户按名称调用的服务方法
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ApiServiceAttribute : Attribute
    {
        public ApiServiceAttribute() { }

        /// <summary>
        /// Sets only Description. Name and Tag stay null, and opLogType stays Edit, the enum's
        /// first and default value.
        /// </summary>
        public ApiServiceAttribute(string description)
        {
            this.Description = description;
        }

        /// <summary>
        /// 调用时使用的名称，默认为方法名
        /// </summary>
        public string Name { get; set; }

        public string Description { get; set; }

        public string Tag { get; set; }

        /// <summary>
        /// 说明（同 Description）
        /// </summary>
        public string name { get => Description; set => Description = value; }

        /// <summary>
        /// 操作日志类型
        /// </summary>
        public OperateLogType opLogType { get; set; }
    }
}
