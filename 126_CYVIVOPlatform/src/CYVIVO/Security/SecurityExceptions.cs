using System;

namespace CYVIVO.Security
{
    /// <summary>
    /// 身份验证的错误
    /// </summary>
    public enum AuthenticationErrorCode
    {
        InvalidTicket,
        WrongPassword
    }

    /// <summary>
    /// 身份验证失败
    /// </summary>
    [Serializable]
    public class AuthenticationException : PlatformException
    {
        public AuthenticationException(AuthenticationErrorCode errorCode, string message = null)
            : base(message ?? errorCode.ToString())
        {
            this.ErrorCode = errorCode;
        }

        public AuthenticationErrorCode ErrorCode { get; }
    }

    /// <summary>
    /// 安全异常
    /// </summary>
    [Serializable]
    public class SecurityException : PlatformException
    {
        public SecurityException(string message) : base(message) { }
    }
}
