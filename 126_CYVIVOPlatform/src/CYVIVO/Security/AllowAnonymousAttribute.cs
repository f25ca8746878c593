using System;

namespace CYVIVO.Security
{
    /// <summary>
    /// 允许未登录的调用
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class AllowAnonymousAttribute : Attribute
    {
    }
}
