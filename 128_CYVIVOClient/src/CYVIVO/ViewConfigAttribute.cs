using System;

namespace CYVIVO
{
    /// <summary>
    /// 标明视图配置所配置的实体类型（视图配置按 WPFViewConfig&lt;T&gt; 的 T 找到，本特性只作说明）
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ViewConfigAttribute : Attribute
    {
        /// <summary>配置的实体类型</summary>
        public Type TargetType { get; set; }
    }
}
