/*
 * An exception for platform errors whose message is meant to be shown to users. It provides the
 * usual constructor set, including the serialization constructor that rebuilds the exception on
 * deserialization.
 */
using System;

namespace CYVIVO
{
    /// <summary>
    /// 平台异常：带有可以直接给用户看的消息
    /// </summary>
    [Serializable]
    public class PlatformException : Exception
    {
        public PlatformException() { }

        public PlatformException(string message) : base(message) { }

        /// <summary>
        /// The inner exception is kept as InnerException, while the user-facing text stays in
        /// Message.
        /// </summary>
        public PlatformException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// 反序列化时还原异常
        /// </summary>
        protected PlatformException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
