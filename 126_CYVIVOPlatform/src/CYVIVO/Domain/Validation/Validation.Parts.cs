/*
 * Offers a fluent check where Is compares a value with an expected one using the default equality
 * comparer, and OrThrow turns a false result into a ValidationException carrying the message.
 */
using System.Collections.Generic;

namespace CYVIVO.Domain.Validation
{
    /// <summary>
    /// 断言式校验：value.Is(expected).OrThrow("消息")
    /// </summary>
    public static class ValidationAssertExtension
    {
        /// <summary>值是否等于期望值</summary>
        public static bool Is<T>(this T value, T expected) => EqualityComparer<T>.Default.Equals(value, expected);

        /// <summary>条件不成立时抛出校验异常</summary>
        public static void OrThrow(this bool condition, string message)
        {
            // The exception's BrokenRules collection stays empty, so the message is the only
            // description of the failure.
            if (!condition) throw new ValidationException(message);
        }
    }
}
