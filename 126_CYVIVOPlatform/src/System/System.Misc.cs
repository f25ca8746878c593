/*
 * Reduces an exception to the message of its root cause.
 */
using System;

namespace System
{
    /// <summary>
    /// 异常的扩展方法
    /// </summary>
    public static class MiscExceptionExtension
    {
        /// <summary>
        /// 异常的原因信息：取最内层（引发异常的根源）异常的消息。
        /// </summary>
        public static string GetExceptionMessage(this Exception exception)
        {
            if (exception == null) return string.Empty;
            // GetBaseException follows the InnerException chain, so a wrapper around an
            // IOException returns the IOException's message.
            return exception.GetBaseException().Message;
        }
    }
}
