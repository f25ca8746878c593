/*
 * Exception for failed persistence operations, carrying a message and optionally the underlying
 * cause.
 */
using System;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 数据持久化（ORM）操作失败的异常
    /// </summary>
    [Serializable]
    public class ORMException : Exception
    {
        public ORMException(string message) : base(message) { }

        public ORMException(string message, Exception innerException) : base(message, innerException) { }
    }
}
