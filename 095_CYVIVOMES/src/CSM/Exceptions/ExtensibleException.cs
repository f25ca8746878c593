/*
 * A serializable business exception that carries an IsLog flag; the constructor sets the flag
 * once, and it defaults to true.
 */
using System;

namespace CYVIVO.CSM.Exceptions
{
    /// <summary>
    /// 可扩展的业务异常
    /// </summary>
    [Serializable]
    public class ExtensibleException : Exception
    {
        public ExtensibleException(string message, bool isLog = true) : base(message)
        {
            IsLog = isLog;
        }

        /// <summary>
        /// 是否记录日志
        /// </summary>
        public bool IsLog { get; }
    }
}
