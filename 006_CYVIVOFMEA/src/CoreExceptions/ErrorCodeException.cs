/*
 * A ValidationException whose message comes either from an enum code's label or from a given
 * string, formatted with optional arguments. The code-based constructor also keeps the code,
 * exposed both as the enum and as its int value.
 */
using System;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Exceptions
{
    /// <summary>
    /// 带错误码的业务异常：错误码为枚举，消息取枚举的显示名并按参数格式化
    /// </summary>
    [Serializable]
    public class ErrorCodeException<TCode> : ValidationException where TCode : struct, Enum
    {
        /// <summary>
        /// 按错误码构造，消息为错误码的显示名（可含 {0}、{1} 占位）
        /// </summary>
        public ErrorCodeException(TCode code, params object[] args)
            : base(Format(code.ToLabel(), args))
        {
            // Only this constructor sets Code, so after the message constructor both Code and
            // ErrorCode stay null.
            Code = code;
        }

        /// <summary>
        /// 直接给出消息（可含占位）
        /// </summary>
        public ErrorCodeException(string message, params object[] args)
            : base(Format(message, args))
        {
        }

        /// <summary>
        /// 错误码；按消息构造时为空
        /// </summary>
        public TCode? Code { get; }

        /// <summary>
        /// 错误码的数值；按消息构造时为空
        /// </summary>
        public int? ErrorCode => Code.HasValue ? Convert.ToInt32(Code.Value) : (int?)null;

        private static string Format(string message, object[] args)
        {
            // Without arguments the text is returned as is, so braces in a label never reach
            // string.Format. For example, "{0}失败" with no args stays literal, and with args ("保存")
            // it becomes "保存失败".
            if (string.IsNullOrEmpty(message) || args == null || args.Length == 0) return message;
            return string.Format(message, args);
        }
    }
}
