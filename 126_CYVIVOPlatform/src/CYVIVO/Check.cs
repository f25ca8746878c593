/*
 * Guard helpers that throw when an argument or value is missing and otherwise return it, so a
 * check can be written inline with an assignment. The argument checks throw ArgumentNullException
 * or ArgumentException carrying the parameter name. AssertNotNull throws PlatformException with
 * the caller's message.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO
{
    /// <summary>
    /// 参数与状态的检查
    /// </summary>
    public static class Check
    {
        /// <summary>
        /// 参数不能为 null
        /// </summary>
        public static T NotNull<T>(T value, string parameterName)
        {
            // For a non-nullable value type such as int the null test is always false, so only
            // reference and nullable types can fail.
            if (value == null) throw new ArgumentNullException(parameterName);
            return value;
        }

        /// <summary>
        /// 字符串参数不能为 null 或空
        /// </summary>
        public static string NotNullOrEmpty(string value, string parameterName)
        {
            // A string of spaces passes this check but fails NotNullOrWhiteSpace.
            if (string.IsNullOrEmpty(value)) throw new ArgumentException($"参数 {parameterName} 不能为空", parameterName);
            return value;
        }

        /// <summary>
        /// 集合参数不能为 null 或空
        /// </summary>
        public static ICollection<T> NotNullOrEmpty<T>(ICollection<T> value, string parameterName)
        {
            // Both a null collection and an empty one are rejected with the same
            // ArgumentException.
            if (value == null || value.Count == 0) throw new ArgumentException($"参数 {parameterName} 不能为空", parameterName);
            return value;
        }

        /// <summary>
        /// 字符串参数不能为 null、空或只有空白
        /// </summary>
        public static string NotNullOrWhiteSpace(string value, string parameterName)
        {
            if (string.IsNullOrWhiteSpace(value)) throw new ArgumentException($"参数 {parameterName} 不能为空", parameterName);
            return value;
        }

        /// <summary>
        /// 对象不能为 null，否则以给出的消息（给用户看的）抛出平台异常
        /// </summary>
        public static T AssertNotNull<T>(T value, string message)
        {
            // The message is passed through unchanged, unlike the argument checks, which build
            // their own message.
            if (value == null) throw new PlatformException(message);
            return value;
        }
    }
}
