/*
 * Defines the error codes for a failed sign-in and the two exception types the security layer
 * throws. Both derive from PlatformException and keep its serialization constructor, so they can
 * be carried through serialization.
 */
using System;

namespace CYVIVO.Security
{
    /// <summary>
    /// 身份验证的错误
    /// </summary>
    public enum AuthenticationErrorCode
    {
        /// <summary>票据无效</summary>
        InvalidTicket,
        /// <summary>密码错误</summary>
        WrongPassword,
        /// <summary>其它错误</summary>
        Error,
        /// <summary>账号不存在</summary>
        NotFound,
        /// <summary>账号不可用</summary>
        Disable,
        /// <summary>账号被禁用</summary>
        UserDisabled,
        /// <summary>账号被锁定</summary>
        UserLocked,
        /// <summary>账号不存在或密码错误</summary>
        UserOrPasswordIncorrect,
        /// <summary>密码不正确</summary>
        PasswordIncorrect,
        /// <summary>密码已过期</summary>
        PasswordOutOfDate,
        /// <summary>需要修改密码</summary>
        PasswordChangeRequired,
        /// <summary>首次登录必须修改密码</summary>
        FirstTimePasswordMustBeChange,
        /// <summary>与 WrongPassword 相同</summary>
        WrongPassWord = WrongPassword
    }

    /// <summary>
    /// 身份验证失败
    /// </summary>
    [Serializable]
    public class AuthenticationException : PlatformException
    {
        /// <summary>
        /// When no message is given, the enum name becomes the message, so new
        /// AuthenticationException(AuthenticationErrorCode.UserLocked).Message reads UserLocked.
        /// </summary>
        public AuthenticationException(AuthenticationErrorCode errorCode, string message = null)
            : base(message ?? errorCode.ToString())
        {
            this.ErrorCode = errorCode;
        }

        /// <summary>
        /// Set only by the constructor. Callers can branch on it instead of on the message text,
        /// which may be custom.
        /// </summary>
        public AuthenticationErrorCode ErrorCode { get; }

        /// <summary>
        /// This is the serialization constructor that [Serializable] exceptions need; it hands all
        /// state to PlatformException.
        /// </summary>
        protected AuthenticationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// 安全异常
    /// </summary>
    [Serializable]
    public class SecurityException : PlatformException
    {
        public SecurityException(string message) : base(message) { }

        protected SecurityException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
