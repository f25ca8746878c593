using System;
using Castle.DynamicProxy;

namespace CYVIVO.DataPortal
{
    /// <summary>
    /// 数据门户客户端：把服务方法的调用转到远程服务端执行
    /// （实现见 035_App 的 DataPortalClient）
    /// </summary>
    public interface IDataPortalClient
    {
        /// <summary>
        /// 执行代理拦截到的服务方法：客户端远程执行，服务端直接执行
        /// </summary>
        void Execute(IInvocation invocation);

        /// <summary>
        /// 远程执行服务方法并返回结果
        /// </summary>
        object Execute(Type returnType, string serviceName, string method, Type[] genericArguments, Type[] argumentDeclareTypes,
            object[] arguments, Type[] argumentTypes, int? timeout = default, string route = null);
    }
}
