/*
 * Defines the data portal's exchange types: the mode, the server interface, and request/response
 * pairs for two kinds of call. One pair calls an API by name with named parameters; the other
 * executes an intercepted service method. It also defines the caller context and the principal,
 * identity and exception types sent across. Most of them are Serializable. Every request and
 * response starts with an empty HybridDictionary Context, which is null only if a caller assigns
 * null.
 */
using System;
using System.Collections.Specialized;
using System.Security.Principal;
using CYVIVO.Security;

namespace CYVIVO.DataPortal
{
    /// <summary>
    /// 数据门户的模式
    /// </summary>
    public enum DataPortalMode
    {
        Local,
        Remote
    }

    /// <summary>
    /// 数据门户服务端
    /// </summary>
    public interface IDataPortalServer
    {
        /// <summary>
        /// Takes an optional callback for exceptions alongside the request.
        /// </summary>
        ApiResponse Invoke(ApiRequest request, Action<Exception> exceptionHandler = null);

        DataPortalResponse Execute(DataPortalRequest request, Action<Exception> exceptionHandler = null);
    }

    /// <summary>
    /// 按名称调用API的请求
    /// </summary>
    [Serializable]
    public class ApiRequest
    {
        public string ApiType { get; set; }

        public string Method { get; set; }

        public ApiMethodParameter[] Parameters { get; set; }

        public HybridDictionary Context { get; set; } = new HybridDictionary();
    }

    /// <summary>
    /// API方法的参数
    /// </summary>
    [Serializable]
    public class ApiMethodParameter
    {
        /// <summary>
        /// Each parameter pairs a name with a value rather than relying on position.
        /// </summary>
        public string Name { get; set; }

        public object Value { get; set; }
    }

    /// <summary>
    /// API调用的响应
    /// </summary>
    [Serializable]
    public class ApiResponse
    {
        public bool Success { get; set; }

        public string Message { get; set; }

        public object Result { get; set; }

        public HybridDictionary Context { get; set; } = new HybridDictionary();
    }

    /// <summary>
    /// 远程执行服务方法的请求
    /// </summary>
    [Serializable]
    public class DataPortalRequest
    {
        public string ServiceName { get; set; }

        public string Method { get; set; }

        /// <summary>
        /// Generic arguments and types travel as strings rather than Type objects, so the server
        /// has to resolve them back into types.
        /// </summary>
        public string[] MethodGenericArguments { get; set; }

        public string[] ArgumentDeclareTypes { get; set; }

        /// <summary>
        /// Kept beside ArgumentDeclareTypes, so an argument's runtime type can differ from its
        /// declared parameter type.
        /// </summary>
        public string[] ArgumentTypes { get; set; }

        public object[] Arguments { get; set; }

        public HybridDictionary Context { get; set; } = new HybridDictionary();
    }

    /// <summary>
    /// 远程执行服务方法的响应
    /// </summary>
    [Serializable]
    public class DataPortalResponse
    {
        public bool Success { get; set; }

        public object Data { get; set; }

        public HybridDictionary Context { get; set; } = new HybridDictionary();
    }

    /// <summary>
    /// 随请求传到服务端的调用者信息
    /// </summary>
    [Serializable]
    public class DataPortalContext
    {
        /// <summary>
        /// Null when no value is carried.
        /// </summary>
        public int? InvOrg { get; set; }

        /// <summary>
        /// Ids are double, matching the identity and user ids of DataPortalPrincipal.
        /// </summary>
        public double IdentityId { get; set; }

        public double UserId { get; set; }

        public string IdentityName { get; set; }

        public string Culture { get; set; }
    }

    /// <summary>
    /// 由数据门户请求还原的用户
    /// </summary>
    [Serializable]
    public class DataPortalPrincipal : IPlatformPrincipal
    {
        public DataPortalPrincipal(double identityId, double userId, string name)
        {
            // Each new identity starts with an empty Context.
            this.Identity = new DataPortalIdentity { Id = identityId, UserId = userId, Name = name };
        }

        /// <summary>
        /// 已登录用户的身份：身份 Id 为其员工 Id（没有员工时为用户 Id），名称为“姓名[编码]”
        /// </summary>
        public DataPortalPrincipal(LoginUser user)
            : this((user ?? throw new ArgumentNullException(nameof(user))).EmployeeId ?? user.Id, user.Id, user.Name + "[" + user.Code + "]")
        {
        }

        public IIdentity Identity { get; }

        /// <summary>
        /// 随身份传递的上下文数据（如当前库存组织）
        /// </summary>
        public HybridDictionary Context => ((DataPortalIdentity)this.Identity).Context;

        /// <summary>
        /// Role checks always return false, because this principal carries no roles.
        /// </summary>
        public bool IsInRole(string role) => false;

        [Serializable]
        private class DataPortalIdentity : IPlatformIdentity
        {
            /// <summary>
            /// Every identity reports the fixed type "DataPortal" and IsAuthenticated true,
            /// whatever ids it holds.
            /// </summary>
            public string AuthenticationType => "DataPortal";

            public bool IsAuthenticated => true;

            public string Name { get; set; }

            public double Id { get; set; }

            public double UserId { get; set; }

            /// <summary>
            /// The property is get-only but the dictionary can be changed. The principal's Context
            /// property returns this same dictionary.
            /// </summary>
            public HybridDictionary Context { get; } = new HybridDictionary();
        }
    }

    /// <summary>
    /// 数据门户异常
    /// </summary>
    [Serializable]
    public class DataPortalException : PlatformException
    {
        public DataPortalException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// 包装无法直接传回客户端的异常
    /// </summary>
    [Serializable]
    public class WrappedException : PlatformException
    {
        /// <summary>
        /// Keeps the detail text from GetExceptionDetail and the original type's full name, not the
        /// exception object itself.
        /// </summary>
        public WrappedException(Exception exc) : base(exc.GetExceptionDetail())
        {
            this.ExceptionType = exc.GetType().FullName;
        }

        public string ExceptionType { get; }

        /// <summary>
        /// Constructor used by serialization to rebuild the exception.
        /// </summary>
        protected WrappedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
