using System;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 控制器（或其方法）不经数据门户代理转发到服务器，总在本地执行
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class IgnoreProxyAttribute : Attribute { }
}
